/*
 * Shows the upgrade screen for guild building key 7. It shows the building's current and next
 * member slot counts, the stock of resource buildings 2, 3 and 4 against their storage capacity,
 * and the upgrade cost. UpdateUI reads everything from cached guild data and the data tables and
 * records in m_BuildingStatus whether the stock covers the cost. OnClickUpgrade uses that status
 * to send the upgrade request or show a shortage message. Only leaders and submasters see upgrade
 * buttons, and a successful upgrade plays an effect and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildBattleSubPageUpgrade : MonoBehaviour
{
    [SerializeField]
    private STText m_TextCurrentMemberCount;
    [SerializeField]
    private STText m_TextNextMemberCount;
    [SerializeField]
    private STText m_TextDarkEther;
    [SerializeField]
    private STText m_TextLumber;
    [SerializeField]
    private STText m_TextCubic;
    [SerializeField]
    private STText m_TextCost;
    [SerializeField]
    private STGauge m_GaugeDarkEther;
    [SerializeField]
    private STGauge m_GaugeLumber;
    [SerializeField]
    private STGauge m_GaugeCubic;
    [SerializeField]
    private GameObject m_MaxUpgradeButton;
    [SerializeField]
    private GameObject m_UpgradeButton;
    [SerializeField]
    private RectTransform m_CostLayout;
    [SerializeField]
    private STEffectGenerator m_EffectGenerator;
    [SerializeField]
    private GameObject[] m_CostIconObject;
    [SerializeField]
    private GameObject m_NextLevelInfo;
    [SerializeField]
    private GameObject m_MaxLevelInfo;
    [SerializeField]
    private STText m_TextMaxMemberCount;

    /// <summary>
    /// Set by UpdateUI and read by OnClickUpgrade. It starts as Normal on each redraw and becomes
    /// LackOfMoney only when a cost check fails.
    /// </summary>
    private GuildBuildingStatus m_BuildingStatus;
    /// <summary>
    /// Saved in Awake so the cost text can return to its normal colour after being shown in the
    /// warning colour.
    /// </summary>
    private Color m_DefaultCostTextColor;

    void Awake()
    {
        m_DefaultCostTextColor = m_TextCost.color;
    }

    void OnEnable()
    {
        // The effect starts hidden on every enable; its completion action hides it again after
        // each play.
        m_EffectGenerator.gameObject.SetActive(false);
        m_EffectGenerator.SetOnCompleteAction(() =>
        {
            m_EffectGenerator.gameObject.SetActive(false);
        });

        UpdateUI();
    }

    void UpdateUI()
    {
        // Reads building 7 and its table row with the indexer, so the guild must have that
        // building.
        GuildBuilding bd = AccountDataStore.instance.guildData.building[7];
        Datatable.GuildBuilding gbDt = Datatable.Inst.dtGuildBuilding[7];
        
        HudManager.inst.SetTitle(Datatable.Inst.GetGuildBuildingName(7));
        m_BuildingStatus = GuildBuildingStatus.GuildBuildingNormal;

        
        int maxLevel = gbDt.GetMaxUpgradeLevel();
        int currentLevel = bd.level;
        int nextLevel = currentLevel + 1;

        // A resource building missing from the guild's dictionary keeps a newly constructed
        // GuildBuilding, so its level and points are whatever that constructor sets.
        GuildBuilding darkEather = new GuildBuilding();
        GuildBuilding lumber = new GuildBuilding();
        GuildBuilding cubic = new GuildBuilding();

        if (AccountDataStore.instance.guildData.building.ContainsKey(2))
        {
            darkEather = AccountDataStore.instance.guildData.building[2];
        }

        if (AccountDataStore.instance.guildData.building.ContainsKey(3))
        {
            lumber = AccountDataStore.instance.guildData.building[3];
        }

        if (AccountDataStore.instance.guildData.building.ContainsKey(4))
        {
            cubic = AccountDataStore.instance.guildData.building[4];;
        }

        // Each resource's storage row is looked up by that building's own level.
        Datatable.GuildUpgrade darkData = Datatable.Inst.dtGuildUpgrade[darkEather.level];
        Datatable.GuildUpgrade lumberData = Datatable.Inst.dtGuildUpgrade[lumber.level];
        Datatable.GuildUpgrade cubicData = Datatable.Inst.dtGuildUpgrade[cubic.level];


        Datatable.GuildUpgrade currentLevelData = Datatable.Inst.dtGuildUpgrade[currentLevel];
        Datatable.GuildUpgrade nextLevelData = null;

        m_TextCurrentMemberCount.text = currentLevelData.BattleTowerSlot.ToString();
        // The next-level row is read only if the table has it; otherwise the next-count text keeps
        // its old value.
        if (Datatable.Inst.dtGuildUpgrade.ContainsKey(nextLevel))
        {
            nextLevelData = Datatable.Inst.dtGuildUpgrade[nextLevel];
            m_TextNextMemberCount.text = nextLevelData.BattleTowerSlot.ToString();
        }

        // 길드 관리자만 수정가능       
        GuildAuthority auth = (GuildAuthority)AccountDataStore.instance.guildData.GetGuildMyMemberData().authority;
        // Leaders and submasters are the only members who get an upgrade or max button.
        if (auth == GuildAuthority.Leader || auth == GuildAuthority.Submaster)
        {
            // At or above the maximum level only the max button shows, and no cost is computed.
            if (currentLevel >= maxLevel)
            {
                m_MaxUpgradeButton.SetActive(true);
                m_UpgradeButton.SetActive(false);
            }
            else
            {
                m_UpgradeButton.SetActive(true);
                m_MaxUpgradeButton.SetActive(false);

                // A resource's cost icon shows only when its UpgradeRes type is SHOP_BUY.
                m_CostIconObject[0].SetActive(gbDt.UpgradeRes_Dark == DataResType.SHOP_BUY);
                m_CostIconObject[1].SetActive(gbDt.UpgradeRes_Lumber == DataResType.SHOP_BUY);
                m_CostIconObject[2].SetActive(gbDt.UpgradeRes_Cubic == DataResType.SHOP_BUY);

                // A resource flagged SHOP_BUY costs the next level's BattleTowerUpCost and the
                // others cost 0; e.g. Dark and Cubic flagged with a cost of 500 gives {500, 0,
                // 500}.
                int[] cost = new int[3] { 0, 0, 0 };
                if (gbDt.UpgradeRes_Dark == DataResType.SHOP_BUY)
                {
                    cost[0] = nextLevelData.BattleTowerUpCost;
                }

                if (gbDt.UpgradeRes_Lumber == DataResType.SHOP_BUY)
                {
                    cost[1] = nextLevelData.BattleTowerUpCost;
                }

                if (gbDt.UpgradeRes_Cubic == DataResType.SHOP_BUY)
                {
                    cost[2] = nextLevelData.BattleTowerUpCost;
                }

                // One amount is shown however many resources are charged.
                m_TextCost.text = Giant.Util.GetGuildResourceUnit(nextLevelData.BattleTowerUpCost);

                // Every charged resource must hold at least the cost. One short resource turns the
                // text to the warning colour and sets LackOfMoney.
                if (darkEather.point >= cost[0] && lumber.point >= cost[1] && cubic.point >= cost[2])
                {
                    m_TextCost.color = m_DefaultCostTextColor;
                }
                else
                {
                    m_BuildingStatus = GuildBuildingStatus.GuildBuildingLackOfMoney;
                    m_TextCost.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
                }
            }
        }
        else
        {
            m_MaxUpgradeButton.SetActive(false);
            m_UpgradeButton.SetActive(false);
        }

        //인원수 부분
        if (currentLevel < maxLevel)
        {

            // Below the maximum the next-level block is shown; at the maximum only the max block
            // shows, with the current slot count.
            m_MaxLevelInfo.SetActive(false);
            m_NextLevelInfo.SetActive(true);
        }
        else
        {
            m_MaxLevelInfo.SetActive(true);
            m_NextLevelInfo.SetActive(false);
            m_TextMaxMemberCount.text = currentLevelData.BattleTowerSlot.ToString();
        }

        // Formats "stored / capacity", with the capacity wrapped in a rich-text colour tag using
        // the Rank5 colour.
        m_TextDarkEther.text = string.Format("{0} / <color=#{1}> {2} </color>", darkEather.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), darkData.GetStorageCapacityUnit());
        m_TextLumber.text = string.Format("{0} / <color=#{1}> {2} </color>", lumber.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), lumberData.GetStorageCapacityUnit());
        m_TextCubic.text = string.Format("{0} / <color=#{1}> {2} </color>", cubic.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), cubicData.GetStorageCapacityUnit());

        // Gauge fill is points divided by capacity; e.g. 250 of 1000 gives 0.25.
        m_GaugeDarkEther.fillAmount = (float)darkEather.point / (float)darkData.StorageCapacity;
        m_GaugeLumber.fillAmount = (float)lumber.point / (float)lumberData.StorageCapacity;
        m_GaugeCubic.fillAmount = (float)cubic.point / (float)cubicData.StorageCapacity;

        // Invoke with zero delay runs the layout rebuild later instead of within this call, after
        // the new cost text and icons are set.
        Invoke("CostLayoutRefresh", 0f);
    }

    void CostLayoutRefresh()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_CostLayout);
    }

    public void OnClickUpgrade()
    {
        // Upgrades are refused while a guild battle season is current, before the cost status is
        // checked.
        if (Datatable.Inst.GetCurrentGBSeason() > 0)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_CANNOT_UPGRADE_ON_GUILD_BATTLE));
            return;
        }

        // Uses the status from the last UpdateUI, so the cost check is not repeated here.
        switch (m_BuildingStatus)
        {
            case GuildBuildingStatus.GuildBuildingNormal:
                GiantHandler.Inst.doUpgradeGuildBuilding(7).SetSuccessAction(() =>
                {
                    m_EffectGenerator.gameObject.SetActive(true);

                    UpdateUI();
                }).SetFailureAction(OnRequestFailure);
                break;
            case GuildBuildingStatus.GuildBuildingLackOfMoney:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
                break;
        }
        
    }

    public void OnClickUpgradeMax()
    {
        GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVELUP_MAXLEVEL));
    }

    /// <summary>
    /// The default failure handling runs first; for guild-refresh errors only, its follow-up
    /// reloads guild data and then redraws.
    /// </summary>
    void OnRequestFailure(object error)
    {
        GiantHandler.DefaultRequestFailure(error, () => {
            if (Giant.Util.IsGuildRefreshError(error))
            {
                GiantHandler.Inst.doGetGuildData().SetSuccessAction(() => {
                    UpdateUI();
                });
            }
        });
    }
}
