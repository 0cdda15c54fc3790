/*
 * Shows this week's or last week's PvP hero ranking in a dynamic scroll. m_SelectedWeek picks the
 * source list, and UpdateData clears and re-inits the scroll with a callback that binds rows
 * through makeItemList. The period popup gets two actions that switch the week and reload only on
 * a real change. Clicking a row stores the user's nickname and level and requests that user's
 * deck. The reply opens the deck popup and removes the handler.
 */
using System.Collections.Generic;
using UnityEngine;
using Giant;

public class UIPvpRankingListPageHandler : MonoBehaviour
{
    [SerializeField] private PvpRankingHeroListItem m_RankingListItemPrefab;
    [SerializeField] private STDynamicScrollRect m_DynamicScroll;
    [SerializeField] private STText m_TextSelectedWeek;
    [SerializeField] private STText m_TextOnCheck;
    [SerializeField] private STText m_TextFinishTitle;
    [SerializeField] private TimeTextLinker m_TextRankCloseTime;
    [SerializeField] private PvpWeekSelectPopup m_WeekSelectPopupPrefab;
    [SerializeField] private Transform m_SelectPopupParent;
    [SerializeField] private GameObject m_EmptyObject;
    [SerializeField] private TargetUserDeckInfoPopup m_TargetUserDeckInfoPopupPrefab;

    private List<PvpRankingHeroListItem> m_ListRankingItem = new List<PvpRankingHeroListItem>();

    // 후면에 리스트에 넘겨줄 정보
    private List<PvpHeroRanking> m_CurrentRankingList;

    // 팝업 최상단 기간 선택
    private Select_Week_Type m_SelectedWeek;

    // 유저정보데이터 임시 저장
    private string m_TargetUserNickname;
    private string m_TargetUserLevel;

    public void InitData()
    {
        m_SelectedWeek = Select_Week_Type.ThisWeek;
        UpdateData();
    }

    public void UpdateData()
    {
        Clear();

        if (m_SelectedWeek == Select_Week_Type.LastWeek)
        {
            // The list is taken from AccountDataStore on every UpdateData, so it reflects whatever
            // the store holds at that moment.
            m_CurrentRankingList = AccountDataStore.instance.pvpHeroRankingLastWeek;
            m_TextSelectedWeek.text = Datatable.Inst.GetUIText(UITextEnum.PVP_LAST_WEEK);
        }
        else
        {
            m_CurrentRankingList = AccountDataStore.instance.pvpHeroRanking;
            m_TextSelectedWeek.text = Datatable.Inst.GetUIText(UITextEnum.PVP_THIS_WEEK);
        }

        if (m_CurrentRankingList.Count > 0)
        {
            m_DynamicScroll.gameObject.SetActive(true);
            // Rows are built lazily per index. An empty list shows the empty object instead of the
            // scroll.
            m_DynamicScroll.InitList(m_CurrentRankingList.Count, (index, item) =>
            {
                return makeItemList(m_CurrentRankingList[index], (PvpRankingHeroListItem)item);
            });
            m_EmptyObject.SetActive(false);
        }
        else
        {
            m_DynamicScroll.gameObject.SetActive(false);
            m_EmptyObject.SetActive(true);
        }
    }

    private STScrollRectItem makeItemList(PvpHeroRanking rankData, PvpRankingHeroListItem item)
    {
        if (item == null)
        {
            item = (PvpRankingHeroListItem)m_DynamicScroll.GetReuseItem<PvpRankingHeroListItem>(m_RankingListItemPrefab);
        }
        else
        {
            if (item.IsActive())
            {
                // The reuse key is uidUser cast to int. An active row with the same key is
                // returned without rebinding.
                if (item.idItemInitData == (int)rankData.uidUser)
                    return item;
            }
        }

        item.idItemInitData = (int)rankData.uidUser;

        // The rank number and the full ranking entry are passed together to the row.
        item.SetData(rankData.Rank, rankData);

        item.SetOnClickThisItem(OnClickRankingItem);
        m_ListRankingItem.Add(item);
        return item;
    }

    private void Clear()
    {
        m_DynamicScroll.Clear();
        m_ListRankingItem.Clear();
    }

    public void OnClickBtnSelectPeriod()
    {
        System.Action clickLastWeekAction = new System.Action(OnClickBtnSelectLastWeek);
        System.Action clickThisWeekAction = new System.Action(OnClickBtnSelectThisWeek);
        // The current week is passed so the popup can mark it. Each action reloads only if it
        // changes the week.
        GlobalPopupManager.Inst.ShowPopup<PvpWeekSelectPopup>(m_WeekSelectPopupPrefab, m_SelectPopupParent, clickLastWeekAction, clickThisWeekAction, m_SelectedWeek);
    }

    public void OnClickBtnSelectThisWeek()
    {
        if (m_SelectedWeek != Select_Week_Type.ThisWeek)
        {
            m_SelectedWeek = Select_Week_Type.ThisWeek;
            UpdateData();
        }
    }

    public void OnClickBtnSelectLastWeek()
    {
        if (m_SelectedWeek != Select_Week_Type.LastWeek)
        {
            m_SelectedWeek = Select_Week_Type.LastWeek;
            UpdateData();
        }
    }

    /// <summary>
    /// 랭킹 리스트의 아이템을 선택했을 경우
    /// </summary>
    /// <param name="uidUser">uidUser</param>
    /// <param name="nickname">닉네임</param>
    /// <param name="level">레벨</param>
    private void OnClickRankingItem(long uidUser, string nickname, string level)
    {
        // Kept in fields because the deck reply carries only DeckInfo, and the popup also needs
        // the name and level.
        m_TargetUserNickname = nickname;
        m_TargetUserLevel = level;

        // The handler is added before the request so the reply reaches it.
        // OnCompletePvpHeroDeckInfo removes it again after one reply.
        GiantHandler.Inst.deckInfoDelegate += OnCompletePvpHeroDeckInfo;
        GiantHandler.Inst.doPvpHeroDeckInfo(uidUser);
    }

    private void OnCompletePvpHeroDeckInfo(DeckInfo deckInfo)
    {
        GlobalPopupManager.Inst.ShowPopup<TargetUserDeckInfoPopup>(m_TargetUserDeckInfoPopupPrefab, m_TargetUserNickname, m_TargetUserLevel, deckInfo);

        GiantHandler.Inst.deckInfoDelegate -= OnCompletePvpHeroDeckInfo;
    }
}
