/*
 * Popup that lets the user pick this week or last week, placed at a transform the caller gives.
 * Show expects, in order, that transform, the last-week action, the this-week action and the
 * current Select_Week_Type. The panel scales up from zero height over 0.1 seconds and back down on
 * hide, and each tween calls the matching completion method when it ends.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpWeekSelectPopup : PopupUI
{
    [SerializeField]    private RectTransform       m_SelectRectTransform = null;            // 선택된 rect transform

    [SerializeField]    private List<GameObject>    m_SelectedImage = null;

    Action m_SelectThisWeekAction = null;
    Action m_SelectLastWeekAction = null;

    public override void Show(params object[] values)
    {
        base.Show(values);
        // With fewer than four values or any null among them, nothing is set up, and neither the
        // show tween nor its completion call runs.
        if (values.Length > 3 && values[0] != null && values[1] != null && values[2] != null && values[3] != null)
        {
            Transform posTransform = (Transform)values[0];
            m_SelectLastWeekAction = (Action)values[1];
            m_SelectThisWeekAction = (Action)values[2];
            Select_Week_Type weektype = (Select_Week_Type)values[3];
            // The enum's int value picks the marked image: for value 1, image 1 shows and image 0
            // hides, so the list needs at least two entries.
            for (int i = 0; i < 2; i++)
            {
                if (i == (int)weektype)
                {
                    m_SelectedImage[i].SetActive(true);
                }
                else
                {
                    m_SelectedImage[i].SetActive(false);
                }
            }

            // 버튼 포지션 변경
            m_SelectRectTransform.transform.position = posTransform.position;

            // 팝업창 띵기기
            m_SelectRectTransform.transform.localScale = new Vector3(1f, 0f, 1f);
            // DOKill(true) first completes any tween still running on this rect, so a hide still
            // in progress finishes before the scale-up starts.
            m_SelectRectTransform.DOKill(true);
            m_SelectRectTransform.transform.DOScaleY(1f, 0.1f).OnComplete(() =>
            {

                CompleteShowAnimation();
            });
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        m_SelectRectTransform.DOKill(true);
        m_SelectRectTransform.transform.DOScaleY(0f, 0.1f).OnComplete(() =>
        {
            CompleteHideAnimation();
        });
    }

    public void OnClickBtnThisWeek()
    {
        if (m_SelectThisWeekAction != null)
            m_SelectThisWeekAction();
        Hide();
    }

    public void OnClickBtnLastWeek()
    {
        if (m_SelectLastWeekAction != null)
            m_SelectLastWeekAction();
        Hide();
    }

    public void OnClickBtnOuside()
    {
        Hide();
    }
}
