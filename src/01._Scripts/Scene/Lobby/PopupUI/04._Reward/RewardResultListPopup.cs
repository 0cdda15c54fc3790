/*
 * Lists several rewards in a scroll view under a title chosen by RewardResultPopupType. Show
 * dispatches on the argument count and the second value's type. A single type reads the integrated
 * reward list from account data. A type plus an int goods id reads the same list but uses the
 * goods name as title. A type plus a list shows that list directly. Hide checks the item and
 * subquest tutorial triggers at once, then defers HidePopup, which completes the hide and checks
 * the hero triggers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardResultListPopup : PopupUI
{
    /// <summary>
    /// Either replaced by a caller-supplied list or passed by ref to account data to be filled.
    /// </summary>
    private List<GiantRewardData> m_RewardList = new List<GiantRewardData>();

    [SerializeField] STText m_TitleText;
    [SerializeField] STScrollRect m_ScrollRect;
    [SerializeField] STImage m_ScrollRectImage;
    [SerializeField] RewardNameItem m_RewardListItemPrefab;

    private float m_BGImageOriginalHeight;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Show(params object[] values)
    {
        base.Show(values);

        // Any other argument shape runs only base Show; nothing is listed and
        // CompleteShowAnimation is not called.
        if (values != null && values.Length == 1)
        {
            ShowPopup((RewardResultPopupType)values[0]);
        }
        else if (values != null && values.Length == 2)
        {
            // An exact type match: only a boxed int passes. Other numeric types fall through to
            // the list check.
            if (values[1].GetType() == typeof(int))
            {
                ShowPopup((RewardResultPopupType)values[0], (int)values[1]);
            }
            else if (values[1] is List<GiantRewardData>)
            {
                ShowPopup((RewardResultPopupType)values[0], (List<GiantRewardData>)values[1]);
            }
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        Finish();
        Global.Inst.PushTask(HidePopup);
    }

    private void ShowPopup(RewardResultPopupType type, List<GiantRewardData> rewardList)
    {
        m_RewardList = rewardList;

        Init(type);
    }

    private void ShowPopup(RewardResultPopupType type, int idGoods)
    {
        // Used for purchases: the list comes from account data and the title from the goods id.
        AccountDataStore.instance.GetIntegratedRewardDataList(ref m_RewardList);

        SetTitle(type, idGoods);
        SetRewardList(m_RewardList, type);

        CompleteShowAnimation();
    }

    private void ShowPopup(RewardResultPopupType type)
    {
        AccountDataStore.instance.GetIntegratedRewardDataList(ref m_RewardList);

        Init(type);
    }

    private void Init(RewardResultPopupType type)
    {
        SetTitle(type);
        SetRewardList(m_RewardList, type);

        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
        UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.HERO_NUMBER, EVENT_TRIGGER.HERO_SUMMONED);
    }

    /// <summary>
    /// A public overload that lets callers replace the title after Show.
    /// </summary>
    public void SetTitle(string text)
    {
        m_TitleText.text = text;
    }

    /// <summary>
    /// Only Purchase uses idGoods. A type missing from the switch leaves the previous title in
    /// place.
    /// </summary>
    private void SetTitle(RewardResultPopupType type, int idGoods = 0)
    {
        switch (type)
        {
            case RewardResultPopupType.Purchase:
                {
                    var goods = Datatable.Inst.dtGoods[idGoods];

                    m_TitleText.text = goods.Name;
                }
                break;

            case RewardResultPopupType.Post:
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_LIST_TITLE_POST);
                break;

            case RewardResultPopupType.Gather:
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_LIST_TITLE_GATHER);
                break;

            case RewardResultPopupType.WorkRoom:
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_LIST_TITLE_WORKROOM);
                break;

            case RewardResultPopupType.GuildShop:
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_LIST_TITLE_GUILD_SHOP);
                break;

            case RewardResultPopupType.WorldBossBase:
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_LIST_TITLE_WORLDBOSS_BASE);
                break;
            
            case RewardResultPopupType.Duel:
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_LIST_TITLE_DUEL);
                break;

            case RewardResultPopupType.Decomposition:
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_DECOMPOSITION);
                break;
        }
    }

    private void SetRewardList(List<GiantRewardData> rewardList, RewardResultPopupType popupType)
    {
        m_ScrollRect.Clear();

        for (int i = 0; i < rewardList.Count; i++)
        {
            // Rows are reused from the scroll rect, which was cleared above, so each reward gets
            // exactly one row.
            RewardNameItem rewardNameItem = m_ScrollRect.GetReuseItem(m_RewardListItemPrefab) as RewardNameItem;
            rewardNameItem.SetReward(rewardList[i]);
        }

        // The background takes raycasts only when the list is scrollable.
        m_ScrollRectImage.raycastTarget = m_ScrollRect.isEnableScroll;
    }

    private void Finish()
    {
        // Runs immediately in Hide, before the queued HidePopup.
        UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.OWN_ITEM, EVENT_TRIGGER.ANY_SUBQUEST_CLEAR);
    }
}
