/*
 * Runs a roulette over 20 pooled slots, each holding a random item from dtItemBase. SetData picks
 * a total step count, places the selector on the first slot and starts StartEffect. That coroutine
 * moves the selector slot to slot at a fixed delay, then slows over the last m_CurveMoveRange
 * steps with eased delays. When the select effect completes, the slot grid is hidden and the
 * end-reward animator is shown. Show completes the show animation at once, without waiting for the
 * spin. Hide returns the slots to the pool and turns the effects off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using STDOTweenExtensions;

public class RewardGotchaBoxPopup : PopupUI
{
    [SerializeField] GameObject     m_RewardItemPrefab; 
    [SerializeField] RectTransform  m_RewardParent;
    [SerializeField] Transform      m_SelectObject;
    [SerializeField] Animator       m_EndRewardAnimator; 
    [SerializeField] STEffectItem   m_SelectEffect;

    private List<RewardItemSlotItem> m_RewardItemList = new List<RewardItemSlotItem>();
    /// <summary>
    /// Total selector steps. With the defaults, 30 + Random.Range(0, 10) gives 30 to 39, since the
    /// integer Range excludes its maximum.
    /// </summary>
    private int m_TargetIndex;
    /// <summary>
    /// How many of the final steps slow down.
    /// </summary>
    [SerializeField] int m_CurveMoveRange = 10;
    [SerializeField] int m_DefaultMoveRange = 30;
    [SerializeField] float m_NormalMoveDealy = 0.1f;
    [SerializeField] float m_MaxMoveDealy = 0.5f;

    public override void Show(params object[] values)
    {
        base.Show(values);
        SetData();   
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        Clear();
        CompleteHideAnimation();
    }  

    void Clear()
    {
        for (int i = 0; i < m_RewardItemList.Count; i++)
        {
            // Slots go back to the pool. Clearing the list afterwards lets the next Show start
            // empty.
            GameObjectPool.Push(m_RewardItemList[i].gameObject);
        }

        m_RewardItemList.Clear();

        m_EndRewardAnimator.gameObject.SetActive(false);
        m_SelectEffect.gameObject.SetActive(false);
    }
 
    void SetData()
    {
        m_RewardParent.gameObject.SetActive(true);

        for (int i = 0; i < 20; ++i)
        {
            RewardItemSlotItem item = GameObjectPool.Pop(m_RewardItemPrefab, false, m_RewardParent).GetComponent<RewardItemSlotItem>();
            // Picks a dtItemBase key uniformly at random. The key list is rebuilt on every
            // iteration.
            int idItem = Datatable.Inst.dtItemBase.Keys.ToList()[UnityEngine.Random.Range(0, Datatable.Inst.dtItemBase.Count)];
            item.SetItem(idItem, 5);
            m_RewardItemList.Add(item);
        }

        m_TargetIndex = m_DefaultMoveRange + UnityEngine.Random.Range(0, m_CurveMoveRange);

        // The layout is rebuilt now so slot positions are final before the selector is placed on
        // slot 0.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_RewardParent);

        m_SelectObject.position = m_RewardItemList[0].transform.position;

        // Stopping by name first keeps a re-shown popup from running two spins at once.
        StopCoroutine("StartEffect");
        StartCoroutine("StartEffect");
    }

    IEnumerator StartEffect()
    {
        m_SelectObject.gameObject.SetActive(true);

        // Steps wrap around the slots by modulo, so step 25 lands on slot 5.
        for (int i = 0; i < m_TargetIndex - m_CurveMoveRange; ++i)
        {
            yield return new WaitForSeconds(m_NormalMoveDealy);
            int idx = i % m_RewardItemList.Count;
            m_SelectObject.DOMoveXY(m_RewardItemList[idx].transform.position.x, m_RewardItemList[idx].transform.position.y, m_NormalMoveDealy);
        }

        int index = 0;
        for (int i = m_TargetIndex - m_CurveMoveRange; i < m_TargetIndex ; ++i)
        {
            // f runs from 0 to 1 across the slow steps. With m_CurveMoveRange 10, index 0 to 9
            // gives 0, 1/9, …, 1.
            float f = ((float)index / (m_CurveMoveRange - 1));
        
            // The delay eases from m_NormalMoveDealy to m_MaxMoveDealy. The tween lasts as long as
            // the wait, so each move ends as the next begins.
            float easeValue = DOVirtual.EasedValue( m_NormalMoveDealy, m_MaxMoveDealy, f, Ease.InOutQuart);

            yield return new WaitForSeconds(easeValue);

            index++;

            // The last step is m_TargetIndex - 1, so a target of 35 stops the selector on slot 34
            // % 20 = 14.
            int idx = i % m_RewardItemList.Count;
            m_SelectObject.DOMoveXY(
                m_RewardItemList[idx].transform.position.x,
                m_RewardItemList[idx].transform.position.y,
                easeValue);
        }

        yield return new WaitForSeconds(0.5f);

        m_SelectEffect.gameObject.SetActive(true);
        // Swapping the grid for the end animator waits until the select effect reports completion.
        m_SelectEffect.SetOnCompleteAction((item) =>
        {
            m_RewardParent.gameObject.SetActive(false);
            m_EndRewardAnimator.gameObject.SetActive(true);
        });
    }

    public void OnClickBtnClose()
    {
        Hide();
    }
}
