/*
 * Fills one guild battle ranking row in one of two modes. While the battle runs, it shows the
 * guild's coin, attack, defense and member counts. Once the battle is complete, it shows coin,
 * members, the MVP name and up to two reward items looked up by rank. SetData picks the mode from
 * isComplete. Both paths share the rank text and the two name/level sub-items, which Awake
 * creates, so Awake must run before any SetData call.
 */
using UnityEngine;

public class GuildBattleRankingListItem : STScrollRectItem
{
    [SerializeField] GameObject m_NowObject;
    [SerializeField] GameObject m_AfterObject;

    [SerializeField] STText m_RankingText;
    [SerializeField] STPrefabGenerator m_GuildInfoItemGenerator;
    [SerializeField] STPrefabGenerator m_GuildMasterInfoItemGenerator;

    #region Now
    [SerializeField] STText m_NowGuildCoinText;
    [SerializeField] STText m_NowAttackCountText;
    [SerializeField] STText m_NowDefenseCountText;
    [SerializeField] STText m_NowGuildMemeberCountText;
    #endregion

    #region After
    [SerializeField] STText m_AfterGuildCoinText;
    [SerializeField] GameObject m_Reward0Object;
    [SerializeField] GameObject m_Reward1Object;
    [SerializeField] RewardItemSlotItem m_RewardItemSlotItem0;
    [SerializeField] RewardItemSlotItem m_RewardItemSlotItem1;
    [SerializeField] STText m_Reward0ValueText;
    [SerializeField] STText m_Reward1ValueText;
    [SerializeField] STText m_AfterGuildMemberCountText;
    [SerializeField] STText m_AfterMVPGuildMemberNameText;
    #endregion


    NameLevelInfoItem guildInfoItem;
    NameLevelInfoItem guildMasterItem;

    /// <summary>
    /// Builds each name/level sub-item once from its generator and caches it; both SetData paths
    /// dereference these fields without a null check.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        guildInfoItem = m_GuildInfoItemGenerator.Get<NameLevelInfoItem>();
        guildMasterItem = m_GuildMasterInfoItemGenerator.Get<NameLevelInfoItem>();

    }

    /// <summary>
    /// isComplete false routes to the live battle view and true routes to the reward view; nothing
    /// else differs in the choice.
    /// </summary>
    public void SetData(int ranking, bool isComplete, GiantGuildBattleRankingListData data)
    {
        if (isComplete == false)
        {
            SetBattleData(ranking, data);
            return;
        }
        SetRewardData(ranking, data);
    }

    private void SetBattleData(int ranking, GiantGuildBattleRankingListData data)
    {
        m_RankingText.text = ranking.ToString();
        // Both panels are set on every call, so a row that earlier showed the other mode ends up
        // showing only this one.
        m_NowObject.SetActive(true);
        m_AfterObject.SetActive(false);
        guildInfoItem.SetData(level:data.gLevel, data.gName);
        guildMasterItem.SetData(level:data.uLevel, data.GetMasterNickname());
        guildMasterItem.SetGuildAuthority(GuildAuthority.Master);

        // Each number is wrapped in a size-35 rich-text tag first, then inserted into a format
        // string taken from the UI text table.
        m_NowGuildCoinText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_COIN_FORMAT,AL.Util.StringFormat("<size=35>{0}</size>",data.coin));
        m_NowAttackCountText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_COUNT_FORMAT, AL.Util.StringFormat("<size=35>{0}</size>", data.attack));
        m_NowDefenseCountText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_COUNT_FORMAT, AL.Util.StringFormat("<size=35>{0}</size>", data.defense));
        m_NowGuildMemeberCountText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_HUMAN_COUNT_FORMAT, AL.Util.StringFormat("<size=35>{0}</size>", data.members));
    }

    public void SetRewardData(int ranking, GiantGuildBattleRankingListData data)
    {
        m_RankingText.text = ranking.ToString();
        m_NowObject.SetActive(false);
        m_AfterObject.SetActive(true);
        guildInfoItem.SetData(level: data.gLevel, data.gName);
        guildMasterItem.SetData(level: data.uLevel, data.GetMasterNickname());
        guildMasterItem.SetGuildAuthority(GuildAuthority.Master);

        m_AfterGuildCoinText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_COIN_FORMAT, AL.Util.StringFormat("<size=35>{0}</size>", data.coin));
        m_AfterGuildMemberCountText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_HUMAN_COUNT_FORMAT, AL.Util.StringFormat("<size=35>{0}</size>", data.members));
        m_AfterMVPGuildMemberNameText.text = data.GetMvpNickname();

        // A rank with no entry in the ranking table falls back to the entry keyed -1; for example,
        // if only ranks 1 to 3 have entries, rank 7 shows the -1 entry's rewards.
        Datatable.GBRanking rankData;
        if(Datatable.Inst.dtGBRanking.TryGetValue(ranking, out rankData) == false)
        {
            rankData = Datatable.Inst.dtGBRanking[-1];
        }

        // A reward item ID of 0 means the slot is empty, so its object is hidden and its icon and
        // amount text are left untouched.
        bool isActive = rankData.RewardItemID_0 != 0;
        m_Reward0Object.SetActive(isActive);
        if(isActive)
        {
            m_RewardItemSlotItem0.SetItem(rankData.RewardItemID_0, 0);
            m_Reward0ValueText.text = rankData.RewardItemVal_0.ToString();
        }
        
        // The second slot is decided separately, so it can show while the first is hidden.
        isActive = rankData.RewardItemID_1 != 0;
        m_Reward1Object.SetActive(isActive);
        if (isActive)
        {
            m_RewardItemSlotItem1.SetItem(rankData.RewardItemID_1, 0);
            m_Reward1ValueText.text = rankData.RewardItemVal_1.ToString();
        }
    }
}
