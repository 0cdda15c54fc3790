/*
 * Shows a tutorial answer popup and reports which answer the player picked. Show takes four
 * positional arguments: a callback taking a trigger id, x and y anchor strings, and a string
 * array. From these it positions the answer container, builds parallel text and trigger-id lists,
 * and lays out one pooled answer item per pair. Clicking an answer passes that item's trigger id
 * to the callback and then hides the popup, which runs CallNextAction.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using STExtensions;

public class UITutorialEventAnswerPopupItem : UITutorialEventItem
{
    #region Field
    [SerializeField]
    private RectTransform m_AnswerItemParentRectTransform;

    [SerializeField]
    private VerticalLayoutGroup m_VerticalLayoutGroup;

    [SerializeField]
    private UITutorialEventAnswerItem m_TutorialEventAnswerItemPrefab;

    private List<UITutorialEventAnswerItem> m_AnswerItemList = new List<UITutorialEventAnswerItem>();

    private List<string> m_TextList = new List<string>();

    private List<int> m_IDEventTriggerList = new List<int>();

    private Action<int> m_ClickAction;
    #endregion // Field

    #region Function
    public override void Show(params object[] values)
    {
        base.Show(values);

        // values must hold, in order, an Action<int>, two strings and a string[]; a wrong type or
        // a shorter array throws here.
        ShowItem((Action<int>)values[0], (string)values[1], (string)values[2], (string[])values[3]);
    }

    public override void OnClickSkip()
    {
        // Hiding first means CallNextAction runs before the manager's Skip.
        Hide();
        UITutorialEventManager.instance.Skip(false);
    }

    private void ShowItem(Action<int> clickAction, string xDirection, string yDirection, string[] datas)
    {
        m_ClickAction = clickAction;

        gameObject.SetActive(true);

        SetAnchorAndPivot(xDirection, yDirection);

        MakeData(datas);
        ShowAnswer(m_TextList, m_IDEventTriggerList);
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HideItem();
    }

    private void HideItem()
    {
        // Runs on every hide path, including after an answer click and after a skip.
        CallNextAction();

        gameObject.SetActive(false);
    }

    private void SetAnchorAndPivot(string xDirection, string yDirection)
    {
        float xValue = 0f;
        float yValue = 0f;

        // Invariant culture parses "0.5" the same in every locale; a failed parse leaves 0.
        float.TryParse(xDirection, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out xValue);
        float.TryParse(yDirection, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out yValue);

        // Anchors and pivot all take the same point, so "0.5","1" pins the container at
        // top-centre, growing from that point.
        m_AnswerItemParentRectTransform.anchorMin = new Vector2(xValue, yValue);
        m_AnswerItemParentRectTransform.anchorMax = new Vector2(xValue, yValue);
        m_AnswerItemParentRectTransform.pivot = new Vector2(xValue, yValue);
    }

    private void MakeData(string[] datas)
    {
        m_TextList.Clear();
        m_IDEventTriggerList.Clear();

        // An empty array leaves both lists empty, so ShowAnswer only hides old items.
        if (datas.Length == 0)
            return;

        int idText = 0;
        // The first entry is a text id; an unparseable one becomes 0 and is still looked up.
        int.TryParse(datas[0], out idText);
        m_TextList.AddRange(Datatable.Inst.GetEventActionDialogTexts(idText));

        // For {"12","301","302"}, the texts come from id 12 and the triggers are [301, 302],
        // matched to the texts by index.
        for (int i = 1; i < datas.Length; i++)
        {
            int value = 0;
            // A bad entry adds 0 instead of being skipped, which keeps the indexes aligned with
            // the texts.
            int.TryParse(datas[i], out value);

            m_IDEventTriggerList.Add(value);
        }
    }

    private void ShowAnswer(List<string> textList, List<int> idEventTriggerList)
    {
        InitAnswerItem();

        // Extra entries in the longer list are dropped; 3 texts and 2 ids give 2 answers.
        int answerCount = Mathf.Min(textList.Count, idEventTriggerList.Count);

        if (answerCount <= 0)
            return;

        for (int i = 0; i < answerCount; i++)
        {
            var item = MakeAnswerItem(textList[i], idEventTriggerList[i]);

            // Staggers the items, so the third one starts after 0.3 s.
            item.PlayShowAnimation()
                .SetDelay(i * 0.15f); // Anim Speed
        }

        // The height is n item heights plus n-1 gaps: 3 items of 80 with spacing 10 give 260. The
        // prefab's height is used for every item.
        m_AnswerItemParentRectTransform.SetHeight(m_TutorialEventAnswerItemPrefab.layoutHeight * answerCount + (m_VerticalLayoutGroup.spacing * (answerCount - 1)));
    }

    private void InitAnswerItem()
    {
        for (int i = 0; i < m_AnswerItemList.Count; i++)
        {
            m_AnswerItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses the first inactive item, which relies on InitAnswerItem having deactivated them all.
    /// The click handler is attached only when an item is created.
    /// </summary>
    private UITutorialEventAnswerItem MakeAnswerItem(string text, int idEventTrigger)
    {
        UITutorialEventAnswerItem ret = null;

        for (int i = 0; i < m_AnswerItemList.Count; i++)
        {
            if (!m_AnswerItemList[i].gameObject.activeSelf)
            {
                ret = m_AnswerItemList[i];
                break;
            }
        }

        if (ret == null)
        {
            ret = Giant.Util.MakeItem(m_TutorialEventAnswerItemPrefab, m_AnswerItemParentRectTransform);
            ret.SetClickAction(OnClickAnswerItem);
            m_AnswerItemList.Add(ret);
        }

        ret.gameObject.SetActive(true);

        ret.SetData(text, idEventTrigger);
        return ret;
    }

    private void OnClickAnswerItem(UITutorialEventAnswerItem item)
    {
        if (m_ClickAction != null)
        {
            // The callback runs while the popup is still active; Hide follows and triggers
            // CallNextAction.
            m_ClickAction(item.idEventTrigger);
        }

        Hide();
    }
    #endregion // Function
}
