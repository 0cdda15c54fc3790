/*
 * Lists the web events whose time window is currently open, with a staggered widening animation.
 * Show rebuilds the list through UpdateUI and Hide clears it; Clear kills running tweens before
 * the scroll view is emptied, so reused slots do not keep old animations.
 */
using System.Collections.Generic;
using DG.Tweening;
using STExtensions;
using UnityEngine;

public class WebEventPopup : PopupUI
{
    [SerializeField]
    private STScrollRect m_ScrollRect;
    [SerializeField]
    private WebEventSlotItem m_WebEventSlotItem;

    private List<WebEventSlotItem> m_WebEventList = new List<WebEventSlotItem>();

    public override void Show(params object[] values)
    {
        base.Show(values);
        
        UpdateUI();

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        
        Clear();
        
        CompleteHideAnimation();
    }

    private void Clear()
    {
        for (int i = 0; i < m_WebEventList.Count; i++)
        {
            m_WebEventList[i].transform.DOKill();
        }
        
        m_ScrollRect.Clear();
        m_WebEventList.Clear();
    }

    private void UpdateUI()
    {
        // Clearing first keeps a reopened popup from adding slots on top of the previous ones.
        Clear();

        Dictionary<int, Datatable.WebEvent>.Enumerator e = Datatable.Inst.dtWebEvent.GetEnumerator();
        
        while (e.MoveNext())
        {
            if (Datatable.IsVisibleByTime(e.Current.Value.StartTime, e.Current.Value.EndTime))
            {
                WebEventSlotItem webEventSlotItem = m_ScrollRect.GetReuseItem(m_WebEventSlotItem);
                webEventSlotItem.SetData(e.Current.Value.ID);

                m_WebEventList.Add(webEventSlotItem);
            }
        }
        
        StartAnimation();
    }

    private void StartAnimation()
    {
        // 처음에 찌그러 뜨려주고
        for (int i = 0; i < m_WebEventList.Count; i++)
        {
            m_WebEventList[i].transform.SetLocalScaleX(0f);
        }
        
        // 늘려줌
        for (int i = 0; i < m_WebEventList.Count; i++)
        {
            // Each slot widens over 0.15 s after a delay of i times 0.08 s, so with four slots the
            // last starts at 0.24 s and finishes at 0.39 s.
            m_WebEventList[i].transform.DOScaleX(1f, 0.15f).SetDelay(i * 0.08f);
        }
    }

    public void OnClickBtnClose()
    {
        Hide();
    }
}
