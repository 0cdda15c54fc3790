/*
 * Lists every duel ranking reward group and highlights the one that matches the user's current
 * rank or rate.
 */
using UnityEngine;

public class DuelSubPageReward : DuelSubPageBase {
    [SerializeField]
    private STScrollRect m_ScrollRect;

    [SerializeField]
    private WorldBossRewardListItem m_RewardListItemPrefab;

    private void OnEnable() {
        Init();
    }

    void Init() {
        // 랭킹 보상 그룹 찾기
        // 1. 내 랭킹 등급으로 검색
        int myRanking = AccountDataStore.instance.duelUserRanking.rank;
        float rate = AccountDataStore.instance.duelUserRanking.GetRate();
        int idRewardGroup = 0;

        // Groups with a nonzero minRanking match when the rank lies within min..max. Other groups
        // are rate tiers, taken when their rate is at least the user's and either no group is
        // chosen yet or their id is smaller. For example, with a rate of 12.5 and tiers id 6 at 20
        // and id 5 at 10, id 6 qualifies and id 5 does not, so 6 is chosen.
        foreach (var rewardDataGroup in Datatable.Inst.duelRankingRewardDataGroup) {
            var rewardGroup = rewardDataGroup.Value;

            // 랭킹으로 표시하는 등급인경우
            if (rewardGroup.minRanking != 0) {
                if (rewardGroup.minRanking <= myRanking && rewardGroup.maxRanking >= myRanking) {
                    idRewardGroup = rewardGroup.rewardGroup;
                }
            // 비율로 표시하는 등급
            } else if (idRewardGroup == 0 || idRewardGroup > rewardGroup.rewardGroup) {
                if (rewardGroup.rate >= rate) {
                    idRewardGroup = rewardGroup.rewardGroup;
                }
            }
        }

        m_ScrollRect.Clear();

        // A second pass shows all groups in table order and flags the chosen one.
        foreach (var rewardDataGroup in Datatable.Inst.duelRankingRewardDataGroup) {
            var rewardGroup = rewardDataGroup.Value;

            var item = m_ScrollRect.GetReuseItem(m_RewardListItemPrefab);
            item.SetData(rewardGroup, idRewardGroup == rewardGroup.rewardGroup);
        }
    }
}
