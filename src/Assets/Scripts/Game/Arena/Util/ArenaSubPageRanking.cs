/*
 * Lists arena rankings in a virtualised scroll view and opens a hero-deck popup for a tapped
 * player. On enable, the list is rebuilt from the ranking data, or an empty marker is shown when
 * rankings are hidden or absent. The scroll view asks MakeItem for each visible row, reusing rows
 * already bound to the same index. A tap requests that player's deck info, keeping the nickname
 * and level until the reply arrives. The reply handler shows the popup and then unsubscribes
 * itself.
 */
using UnityEngine;

public class ArenaSubPageRanking : ArenaSubPageBase
{
    [SerializeField]
    private STDynamicScrollRect m_ScrollRect = null;

    [SerializeField]
    private GameObject m_EmptyObject = null;

    [SerializeField]
    private ArenaRankingListItem m_ArenaRankingListItemPrefab = null;

    [SerializeField]
    private TargetUserDeckInfoPopup m_TargetUserDeckInfoPopupPrefab = null;

    /// <summary>
    /// Held between a tap and the deck-info reply; a later tap overwrites it.
    /// </summary>
    private string m_Nickname;

    private string m_Level;

    void OnEnable()
    {
        m_ScrollRect.Clear();

        if (AccountDataStore.instance.arenaSeasonInfo.IsShowRanking() == false)
        {
            m_EmptyObject.SetActive(true);
            return;
        }

        int myRanking = AccountDataStore.instance.user.arenaRanking;

        m_ScrollRect.InitList(AccountDataStore.instance.arenaRanking.Count, delegate (int index, STScrollRectItem tempItem)
        {
            // The own row is found by comparing ranking values, not user ids, so every entry with
            // the player's ranking number is marked.
            bool isMyRanking = AccountDataStore.instance.arenaRanking[index].ranking == myRanking;
            return MakeItem(index, (ArenaRankingListItem)tempItem, AccountDataStore.instance.arenaRanking[index], isMyRanking);
        });

        m_EmptyObject.SetActive(AccountDataStore.instance.arenaRanking.Count < 1);
    }

    private ArenaRankingListItem MakeItem(int index, ArenaRankingListItem tempItem, GiantArenaRankingData rankingData, bool isMyRanking)
    {
        if (tempItem == null)
        {
            tempItem = m_ScrollRect.GetReuseItem<ArenaRankingListItem>(m_ArenaRankingListItemPrefab);
        }
        else if (tempItem.IsActive() && tempItem.idItemInitData == index)
        {
            return tempItem;
        }

        tempItem.SetActive(true);
        tempItem.idItemInitData = index;
        tempItem.SetArenaData(rankingData, isMyRanking);
        tempItem.SetOnClickThisItem(OnClickRankingItem);

        return tempItem;
    }

    private void OnClickRankingItem(long uidUser, string nickname, string level)
    {
        m_Nickname = nickname;
        m_Level = level;
        // The handler is added per request and removed in the reply handler, so each tap adds one
        // subscription that lasts until its reply.
        GiantHandler.Inst.deckInfoDelegate += OnCompleteArenaHeroDeckInfo;
        GiantHandler.Inst.doArenaDeckInfo(uidUser);        
    }

    private void OnCompleteArenaHeroDeckInfo(DeckInfo deckInfo)
    {
        GlobalPopupManager.Inst.ShowPopup(m_TargetUserDeckInfoPopupPrefab, m_Nickname, m_Level, deckInfo);
        GiantHandler.Inst.deckInfoDelegate -= OnCompleteArenaHeroDeckInfo;
    }
}
