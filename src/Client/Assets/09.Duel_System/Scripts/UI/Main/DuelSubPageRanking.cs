/*
 * Fills a dynamic scroll list with the stored duel ranking, marks the entry whose ranking equals
 * the user's own rank, and shows an empty placeholder when there are no entries. Tapping an entry
 * requests that user's duel deck. The reply arrives through a delegate on GiantHandler and opens a
 * deck popup with the name and level saved from the tap.
 */
using System.Collections.Generic;
using UnityEngine;

public class DuelSubPageRanking : DuelSubPageBase {
    [SerializeField]
    private STDynamicScrollRect m_ScrollRect;

    [SerializeField]
    private GameObject m_EmptyObject;

    [SerializeField]
    private ArenaRankingListItem m_ArenaRankingListItemPrefab;

    [SerializeField]
    private TargetUserDeckInfoPopup m_TargetUserDeckInfoPopupPrefab;

    private string m_Nickname;

    private string m_Level;

    private void OnEnable() {
        m_ScrollRect.Clear();

        int myRanking = AccountDataStore.instance.duelUserRanking.rank;
        List<GiantRankingData> rankingDatas = AccountDataStore.instance.duelRanking;
        m_ScrollRect.InitList(rankingDatas.Count, (index, tempItem) => {
            bool isMyRanking = rankingDatas[index].ranking == myRanking;
            return MakeItem(index, (ArenaRankingListItem) tempItem, rankingDatas[index], isMyRanking);
        });

        m_EmptyObject.SetActive(rankingDatas.Count < 1);
    }

    /// <summary>
    /// Called by the scroll rect for each visible index. An item that is active and already bound
    /// to the same index is returned untouched. Otherwise a reused item is rebound to this index's
    /// data.
    /// </summary>
    private ArenaRankingListItem MakeItem(int index, ArenaRankingListItem tempItem, GiantRankingData rankingData, bool isMyRanking) {
        if (tempItem == null) {
            tempItem = m_ScrollRect.GetReuseItem(m_ArenaRankingListItemPrefab);
        } else {
            if (tempItem.IsActive() && tempItem.idItemInitData == index) {
                return tempItem;
            }
        }

        tempItem.SetActive(true);
        tempItem.idItemInitData = index;

        tempItem.SetData(rankingData, isMyRanking);
        tempItem.SetOnClickThisItem(OnClickRankingItem);

        return tempItem;
    }

    private void OnClickRankingItem(long uidUser, string nickname, string level) {
        m_Nickname = nickname;
        m_Level = level;

        // Subscribes before sending so that the reply is caught. The handler unsubscribes itself
        // after showing one popup.
        GiantHandler.Inst.deckInfoDelegate += OnCompleteHeroDeckInfo;
        GiantHandler.Inst.doDuelDeckInfo(uidUser);
    }

    private void OnCompleteHeroDeckInfo(DeckInfo deckInfo) {
        GlobalPopupManager.Inst.ShowPopup(m_TargetUserDeckInfoPopupPrefab, m_Nickname, m_Level, deckInfo);
        GiantHandler.Inst.deckInfoDelegate -= OnCompleteHeroDeckInfo;
    }
}
