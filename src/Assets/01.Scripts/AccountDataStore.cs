/*
 * Holds the player's account state in one scene component reached through a static instance:
 * currencies, heroes, items, search areas, base buildings, guild and battle-mode data, quests,
 * achievements, pending rewards and timed buff events. Start publishes the instance, waits for the
 * data tables to load, then builds locked placeholder heroes and towers and hooks change callbacks
 * on the item and search-buff dictionaries. Most methods are queries that join these collections
 * with Datatable rows, and the cost checks can also open shortage popups. Reward methods keep a
 * pending list that is offset by overflow counters, so overflow must be recorded before the
 * matching rewards are added. Many area queries depend on GetCurrentIDSearch, which falls back
 * from the in-memory id to the device save and then to the user's last search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each instance's Start overwrites the shared s_Instance, so the accessor returns whichever
/// instance started last.
/// </summary>
public class AccountDataStore : MonoBehaviour
{
	/// <summary>
	/// Stays null until Start first runs, so code that reads instance earlier in the same frame
	/// gets null.
	/// </summary>
	private static AccountDataStore s_Instance;

	public static AccountDataStore instance
	{
		get
		{
			return s_Instance;
		}
	}

	/// <summary>
	/// Set through SetIsUpdateClientData and consumed by DoClientData, which sends clientData only
	/// while this is true and then clears it.
	/// </summary>
	private bool isUpdateClientData;

	/// <summary>
	/// Only stored and returned through LastPvpDataRequest; no method in this class reads it.
	/// </summary>
	private long m_LastPvpDataRequestTime;

	public long LastPvpDataRequest
	{
		get { return m_LastPvpDataRequestTime; }
		set { m_LastPvpDataRequestTime = value; }
	}

	/// <summary>
	/// [NonSerialized] keeps these public runtime fields out of Unity serialization and the
	/// Inspector, so each run starts them at their defaults. extraBossResetSvrTime is compared
	/// against GiantHandler's serverTime by remainExtraBossResetTime.
	/// </summary>
	[NonSerialized]
	public long extraBossResetSvrTime;

	private int currentCrmID;

	public int CurrentCrmID
	{
		get { return currentCrmID; }
		set { currentCrmID = value; }
	}

	[NonSerialized]
	public CONTENT_TYPE currentContentType;

	[NonSerialized]
	public bool isShowBattleLoseMsg;

	[NonSerialized]
	public int pveCheckCount;

	[NonSerialized]
	public int otherPveCheckCount;

	public GiantSingData sing = new GiantSingData();

	public GiantUserData user = new GiantUserData();
	public GiantClientData clientData = new GiantClientData();
	/// <summary>
	/// Presence of a key is what IsExistArea treats as an opened area; lookups for missing keys go
	/// through GetAreaData, which hands back an unstored empty object instead.
	/// </summary>
	public GiantDictionary<int /*idSearch*/, GiantAreaData> areas = new GiantDictionary<int, GiantAreaData>();
	public GiantDictionary<int /*idHero*/, GiantHeroData> heroes = new GiantDictionary<int, GiantHeroData>();
	/// <summary>
	/// Item id to owned count. After Start, every update fires UpdateItemData, which copies ids 201
	/// and 202 into the PlayerData ticket fields.
	/// </summary>
	public GiantDictionary<int /*idItem*/, int /*itemCount*/> items = new GiantDictionary<int, int>();
	public GiantCore core = new GiantCore();

	public GiantBaseData baseData = new GiantBaseData();
	public GiantHallData hall = new GiantHallData();
	public GiantDictionary<int /*idPlant*/, GiantPlantData> plants = new GiantDictionary<int, GiantPlantData>();

	public GiantDictionary<int /*idGiant*/, GiantGiantData> giants = new GiantDictionary<int, GiantGiantData>();

	public GiantDictionary<int /*idTower*/, GiantTowerData> towers = new GiantDictionary<int, GiantTowerData>();

	public GiantDictionary<long /*uidLog*/, GiantPlantLogData> lootingLogs = new GiantDictionary<long, GiantPlantLogData>();
	public GiantDictionary<long /*uidBaseRaid*/, GiantPlantLogData> plantLogs = new GiantDictionary<long, GiantPlantLogData>();

	public GiantDictionary<int /*idEventTrigger*/, int /*count*/> eventLogs = new GiantDictionary<int, int>();
	public GiantDictionary<int /*idQuest*/, int /*isComplete*/> mainQuests = new GiantDictionary<int, int>();
	public GiantList<int /*idQuest*/> mainQuestLogs = new GiantList<int>();


	public GiantDictionary<int /*idSearch*/, GiantStageLogData> stageLogs = new GiantDictionary<int, GiantStageLogData>();
	public GiantTreasureChestData treasureChest = new GiantTreasureChestData();

	public GiantDictionary<int /*researchID*/, int /*level*/> researchSkill = new GiantDictionary<int, int>();

	public GiantDictionary<int /*idStorage*/, GiantStorageData> giantStorage = new GiantDictionary<int, GiantStorageData>();
	public GiantDictionary<string /*sid*/, int /*count*/> resourceStorage = new GiantDictionary<string, int>();
	/// <summary>
	/// Start hooks newDelegate so each newly created buff entry gets InitStatData;
	/// GetSearchBuffByType reads key 1 for elixir types and key 2 for scroll types.
	/// </summary>
	public GiantDictionary<int /*1:Elixir, 2:Scroll*/ , GiantSearchBuff> searchBuff = new GiantDictionary<int, GiantSearchBuff>();

	[NonSerialized]
	public List<int> maxOverNotiOffIDItems = new List<int>();

	[NonSerialized]
	public List<ExplorationWarningType> explorationWarningTypes = new List<ExplorationWarningType>();

	public GiantDictionary<string /*idMarket*/, GiantPostData> posts = new GiantDictionary<string, GiantPostData>();
	public GiantDictionary<int /*nID*/, GiantGoodsLog> goodsLogs = new GiantDictionary<int, GiantGoodsLog>();

	public GuildData guildData = new GuildData();
	public GuildData reviewGuildData = new GuildData();

	public GuildBattleData guildBattleData = new GuildBattleData();
	public GuildBattleData targetGuildBattleData = new GuildBattleData();
	public GiantDictionary<string /*gid*/, GuildBattleTarget> guildBattleTargetDic = new GiantDictionary<string, GuildBattleTarget>();

	public GiantDictionary<string /*gid*/, GuildInfoData> suggestGuildInfoData = new GiantDictionary<string, GuildInfoData>();

	public GuildBattleRankingData guildBattleRankingData = new GuildBattleRankingData();
	public GuildBattleMyRankingData guildBattleMyRankingData = new GuildBattleMyRankingData();

	public List<GuildBattleLogData> guildBattleAttackLogs = new List<GuildBattleLogData>();
	public List<GuildBattleLogData> guildBattleDefenseLogs = new List<GuildBattleLogData>();

	public List<GuildBattleFullyLogData> guildBattleFullyLogs = new List<GuildBattleFullyLogData>();

	/// <summary>
	/// Invoked through ExecuteUpdateBuffEventDelegate, for example after the player confirms the
	/// hot-time change popup raised by CheckBuffEvent.
	/// </summary>
	public System.Action updateBuffEventDelegate;

	[NonSerialized]
	public bool isGuildBattleJoin;

	/// <summary>
	/// Pending rewards filled by AddReward after overflow offsets are applied, read by the reward
	/// list methods and emptied by ClearReward.
	/// </summary>
	private List<GiantRewardData> rewards = new List<GiantRewardData>();
	/// <summary>
	/// Shared scratch list that several region queries clear and refill from Datatable; its
	/// contents are only meaningful until the next such call.
	/// </summary>
	private List<int> TempAreasList = new List<int>();

	/// <summary>
	/// Categories already reported by IsCheckFirstFindEP, so that method returns true at most once
	/// per category for the life of this instance.
	/// </summary>
	private HashSet<EP_CATEGORY> m_CheckedFirstFindEPEvent = new HashSet<EP_CATEGORY>();

	public GiantDictionary<int /*idNpc*/, GiantNPCData> npc = new GiantDictionary<int, GiantNPCData>();

	public GiantDictionary<int /*idGather*/, int /*count*/> gather = new GiantDictionary<int, int>();

	public GiantDictionary<int /*chestCount*/, GiantGroupBattleChestData> groupBattleChest = new GiantDictionary<int, GiantGroupBattleChestData>();

	/// <summary>
	/// Hot-time buff events keyed by their _id; filled by GenerateBuffEvent and MotifyBuffEvent and
	/// read by the buff count and value queries.
	/// </summary>
	public Dictionary<int /*_id*/ , HotTimeBuff> m_BuffEventDic = new Dictionary<int, HotTimeBuff>();

	public PvpSeasonInfo pvpSeasonInfo = new PvpSeasonInfo();
	public PvpLog pvpLog = new PvpLog();
	public List<PvpHeroRanking> pvpHeroRanking = new List<PvpHeroRanking>();
	public List<PvpHeroRanking> pvpHeroRankingLastWeek = new List<PvpHeroRanking>();

	public ArenaSeasonInfo arenaSeasonInfo = new ArenaSeasonInfo();
	public GiantArenaData arena = new GiantArenaData();
	public List<GiantArenaRankingData> arenaRanking = new List<GiantArenaRankingData>();

	public DuelSeasonInfo duelSeasonInfo = new DuelSeasonInfo();
	public GiantDuelData duel = new GiantDuelData();
	public GiantUserRankingData duelUserRanking = new GiantUserRankingData();
	public List<GiantRankingData> duelRanking = new List<GiantRankingData>();

	public WorldBossSeasonInfo worldBossSeasonInfo = new WorldBossSeasonInfo();
	public GiantUserRankingData worldBossUserTotalRanking = new GiantUserRankingData();
	public GiantUserRankingData worldBossUserBestRanking = new GiantUserRankingData();
	public List<GiantRankingData> worldBossTotalRanking = new List<GiantRankingData>();
	public List<GiantRankingData> worldBossBestRanking = new List<GiantRankingData>();

	public Dictionary<int /*idDecktype*/, List<int>> saveDecks = new Dictionary<int, List<int>>();

	// 출석 체크
	public AttendCheck attendCheck = new AttendCheck();

	// 업적
	public GiantDictionary<int, Achieve> achieve = new GiantDictionary<int, Achieve>();

	/// <summary>
	/// Achievement ids whose effect is already marked; GetAchieveClearList skips these ids and
	/// InitAchievementEffect sets every listed id to 1.
	/// </summary>
	public GiantDictionary<int, int> achieveEffect = new GiantDictionary<int, int>();

	/// <summary>
	/// A single shared object; GetWorldBossData reseasons and returns this same instance for every
	/// matching call.
	/// </summary>
	private GiantWorldBossData worldBossData = new GiantWorldBossData();

	/// <summary>
	/// Accumulated by AddMaxOverReward and drawn down by ApplyMaxOverReward as matching stackable
	/// rewards are added.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, int> maxOverRewards = new System.Collections.Generic.Dictionary<int, int>();	//key : id, value : overCount

	/// <summary>
	/// Same bookkeeping as maxOverRewards but fed by AddLimitOverReward and consumed by
	/// ApplyLimitOverReward.
	/// </summary>
	public System.Collections.Generic.Dictionary<int/*reward_type*/, int /*reward_count*/> limitOverRewards = new Dictionary<int, int>();

	/// <summary>
	/// Placeholder heroes built in Start for table rows with ListState 1; GetHeroData and
	/// GetLockedHeroDatas fall back to them for heroes the player does not own.
	/// </summary>
	private Dictionary<int, GiantHeroData> Dic_LockedHeroDataList = new Dictionary<int, GiantHeroData>();
    /// <summary>
    /// One locked placeholder per tower table row, built in Start; GetLockedTowerDatas returns the
    /// ones not present in towers.
    /// </summary>
    private Dictionary<int, GiantTowerData> Dic_LockedTowerDataList = new Dictionary<int, GiantTowerData>();

    #region Unity
    /// <summary>
    /// Runs as a coroutine. The instance is published before the wait so other scripts can reach
    /// the store at once, but the locked lists and delegate hooks exist only after Datatable
    /// reports isLoaded. Dictionary.Add throws if two hero rows share a HeroID or two tower rows
    /// share a TowerID.
    /// </summary>
    IEnumerator Start()
	{
		s_Instance = this;

		// 데이터테이블 로딩 대기
		while (Datatable.Inst == null || !Datatable.Inst.isLoaded)
		{
			// Waits one frame per iteration until the data tables exist and finish loading.
			yield return null;
		}

		// 미생성 캐릭터 리스트 - 잠긴 ListState
		foreach (var item in Datatable.Inst.dtHeroData)
		{
			Datatable.HeroData tempData = item.Value;

			// Only rows with ListState 1 get a placeholder; other hero rows are left out of the
			// locked list.
			if (tempData.ListState == 1)
			{
				GiantHeroData giantHero = new GiantHeroData();
				giantHero.isLocked = true;
				giantHero.idHero = item.Key;
				// A placeholder starts at level 1, rank 1 and the row's initial evolution grade.
				giantHero.level = 1;
				giantHero.rank = 1;
				giantHero.evo = tempData.InitEvoGrade;

				giantHero.item = new GiantDictionary<int, int>();
				// Slots 0 to 5 set to 0 mean nothing equipped; IsEquipedHeroItem and
				// GetCraftItemListForEquipItemAll read the same six-slot layout.
				for (int i = 0; i < 6; i++)
				{
					giantHero.item[i] = 0;
				}

				// Keyed by the row's HeroID while idHero takes the table key, so the two must
				// agree for GetHeroData lookups by id to find the placeholder.
				Dic_LockedHeroDataList.Add(tempData.HeroID, giantHero);
			}
		}

        // 미생성 다이몬 리스트
        foreach(var item in Datatable.Inst.dtTowerData)
        {
            Datatable.TowerData tempData = item.Value;

            // Every tower row gets a placeholder at level 1, with no ListState filter as heroes
            // have.
            GiantTowerData lockedGiantTower = new GiantTowerData();
            lockedGiantTower.isLocked = true;
            lockedGiantTower.idTower = item.Key;
            lockedGiantTower.level = 1;
            Dic_LockedTowerDataList.Add(item.Value.TowerID, lockedGiantTower);
        }

		// Hooked only after loading, so item or search-buff changes made before this point do not
		// reach the handlers.
		searchBuff.newDelegate += NewSearchBuffData;
		items.updateDelegate += UpdateItemData;
	}

	/// <summary>
	/// Removing a handler that was never added is a no-op in C#, so this is harmless even if Start
	/// was still waiting when the object was destroyed.
	/// </summary>
	void OnDestroy()
	{
		searchBuff.newDelegate -= NewSearchBuffData;
		items.updateDelegate -= UpdateItemData;
	}
    #endregion

    #region SearchBuff, Item
    void NewSearchBuffData(int key, GiantSearchBuff data)
	{
		data.InitStatData();
	}

	/// <summary>
	/// Mirrors only ids 201 and 202 into PlayerData's NormalTicket and SpecialTicket; every other
	/// item id is ignored.
	/// </summary>
	void UpdateItemData(int key, int value)
	{
		switch (key)
		{
			case 201:
				PlayerDataStore.PlayerData.NormalTicket = value;
				break;
			case 202:
				PlayerDataStore.PlayerData.SpecialTicket = value;
				break;
		}
	}
	#endregion

	#region Check
	/// <summary>
	/// Routes an item id to the matching currency or base-resource check; any id not listed falls
	/// back to the owned count in items. Pass enoughPopup false to test without showing UI.
	/// </summary>
	public bool CheckEnoughCostType(int idItem, int cost, bool enoughPopup = true)
	{
		switch (idItem)
		{
			case 2: return IsEnoughEnergy(cost, enoughPopup);
			case 11: return IsEnoughGold(cost, enoughPopup);
			case 12: return IsEnoughCash(cost, enoughPopup);
			case 13: return IsEnoughEther(cost, enoughPopup);
			case 14: return IsEnoughEthereum(cost, enoughPopup);
			case 15: return IsEnoughDungeonToken(cost, enoughPopup);

			case 21: return IsEnoughDarkEther(cost, enoughPopup);
			case 22: return IsEnoughLumber(cost, enoughPopup);
			case 23: return IsEnoughCubic(cost, enoughPopup);

			case 93: return IsEnoughArenaCurrency(cost, enoughPopup);

			case 9: return IsEnoughGuildPoint(cost, enoughPopup);
			case 10: return IsEnoughGuildCoin(cost, enoughPopup);

			default: return IsEnoughItem(idItem, cost, enoughPopup);
		}
	}

	/// <summary>
	/// Converts the resource enum to a PlayerDataFieldType and reuses that overload.
	/// </summary>
	public bool CheckEnoughCostType(RESOURCE type, int cost, bool enoughPopup = true)
	{
		return CheckEnoughCostType(type.ConvertPlayerDataFieldType(), cost, enoughPopup);
	}

	/// <summary>
	/// Tickets map to item ids 201 and 202; any field type not listed returns false without a
	/// popup.
	/// </summary>
	public bool CheckEnoughCostType(PlayerDataFieldType type, int cost, bool enoughPopup = true)
	{
		switch (type)
		{
			case PlayerDataFieldType.Gold: return IsEnoughGold(cost, enoughPopup);
			case PlayerDataFieldType.Cash: return IsEnoughCash(cost, enoughPopup);

			case PlayerDataFieldType.Ether: return IsEnoughEther(cost, enoughPopup);
			case PlayerDataFieldType.Ethereum: return IsEnoughEthereum(cost, enoughPopup);
			case PlayerDataFieldType.DungeonToken: return IsEnoughDungeonToken(cost, enoughPopup);

			case PlayerDataFieldType.DarkEther: return IsEnoughDarkEther(cost, enoughPopup);
			case PlayerDataFieldType.Lumber: return IsEnoughLumber(cost, enoughPopup);
			case PlayerDataFieldType.Cubic: return IsEnoughCubic(cost, enoughPopup);

			case PlayerDataFieldType.ArenaCurrency: return IsEnoughArenaCurrency(cost, enoughPopup);

			case PlayerDataFieldType.GuildPoint: return IsEnoughGuildPoint(cost, enoughPopup);
			case PlayerDataFieldType.GuildCoin: return IsEnoughGuildCoin(cost, enoughPopup);

			case PlayerDataFieldType.Energy: return IsEnoughEnergy(cost, enoughPopup);
			case PlayerDataFieldType.NormalTicket: return IsEnoughItem(201, cost, enoughPopup);
			case PlayerDataFieldType.SpecialTicket: return IsEnoughItem(202, cost, enoughPopup);
		}
		return false;

	}



	/// <summary>
	/// Returns how much more of a base resource is needed. Example: lumber 320 and cost 500 give
	/// 180. It returns 0 when the stock covers the cost or the type is not one of the three base
	/// resources.
	/// </summary>
	public int GetNeedBaseResource(PlayerDataFieldType playerDataFieldType, int cost)
	{
		switch (playerDataFieldType)
		{
			case PlayerDataFieldType.DarkEther:
				if (cost > baseData.darkether)
					return cost - baseData.darkether;
				break;
			case PlayerDataFieldType.Lumber:
				if (cost > baseData.lumber)
					return cost - baseData.lumber;
				break;
			case PlayerDataFieldType.Cubic:
				if (cost > baseData.cubic)
					return cost - baseData.cubic;
				break;
		}
		return 0;
	}

	/// <summary>
	/// On a shortfall the popup's OK button opens the gold purchase panel when a PanelManager
	/// exists, and otherwise the global overlay purchase popup.
	/// </summary>
	bool IsEnoughGold(int cost, bool enoughPopup)
	{
		if (this.user.tGold >= cost) return true;

		if (enoughPopup)
		{
			string itemName = Datatable.Inst.GetItemName(11);

			SystemPopupManager.Inst.ShowTwoButtonPopup(
				Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, itemName),
				Datatable.Inst.GetUIText(UITextEnum.PURCHASE_REFILL),
				Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL)).SetClickOKButtonAction(() =>
				{
					if (PanelManager.inst != null)
						PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.GOLD);
					else
						GlobalOverlayPopupManager.Inst.ShowPurchaseGoldPopup();
				}).SetAlias("notenoughgold");
		}

		// Fires the low-gold tutorial trigger on every shortfall, even when enoughPopup is false.
		UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.LOW_GOLD);
		return false;
	}

	/// <summary>
	/// Same flow as gold but for cash, and without a tutorial trigger.
	/// </summary>
	bool IsEnoughCash(int cost, bool enoughPopup)
	{
		if (this.user.tCash >= cost) return true;

		if (enoughPopup)
		{
			string itemName = Datatable.Inst.GetItemName(12);

			SystemPopupManager.Inst.ShowTwoButtonPopup(
				Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, itemName),
				Datatable.Inst.GetUIText(UITextEnum.COMMON_BUY),
				Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL)).SetClickOKButtonAction(() =>
				{
					if (PanelManager.inst != null)
						PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.CASH);
					else
						GlobalOverlayPopupManager.Inst.ShowPurchaseCashPopup();
				});
		}
		return false;
	}

	/// <summary>
	/// The buy popup is offered only when a PanelManager exists; otherwise only the shared
	/// not-enough message for item 13 is shown.
	/// </summary>
	bool IsEnoughEther(int cost, bool enoughPopup)
	{
		if (this.user.ether >= cost) return true;

		if (enoughPopup)
		{
			if (PanelManager.inst != null)
			{
				string itemName = Datatable.Inst.GetItemName(13);

				SystemPopupManager.Inst.ShowTwoButtonPopup(
					Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, itemName),
					Datatable.Inst.GetUIText(UITextEnum.COMMON_BUY),
					Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL)).SetClickOKButtonAction(() =>
					{
						PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.ETHER);
					});
			}
			else
			{
				GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(13);
			}
		}

		return false;
	}

	/// <summary>
	/// This and the following base-resource, arena and guild checks only show the shared not-enough
	/// message, using the same id that CheckEnoughCostType maps to them.
	/// </summary>
	bool IsEnoughEthereum(int cost, bool enoughPopup)
	{
		if (this.user.ethereum >= cost) return true;

		if (enoughPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(14);
		}

		return false;
	}

	bool IsEnoughDungeonToken(int cost, bool enoughPopup)
	{
		if (this.user.dungeonTokenCount >= cost) return true;

		if (enoughPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(15);
		}

		return false;
	}

	/// <summary>
	/// Base resources are read from baseData rather than the user record.
	/// </summary>
	bool IsEnoughDarkEther(int cost, bool enoughPopup)
	{
		if (this.baseData.darkether >= cost) return true;

		if (enoughPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(21);
		}
		return false;
	}

	bool IsEnoughLumber(int cost, bool enoughPopup)
	{
		if (this.baseData.lumber >= cost) return true;

		if (enoughPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(22);
		}
		return false;
	}

	bool IsEnoughCubic(int cost, bool enoughPopup)
	{
		if (this.baseData.cubic >= cost) return true;

		if (enoughPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(23);
		}
		return false;
	}

	bool IsEnoughArenaCurrency(int cost, bool enoughPopup)
	{
		if (this.user.arenaCurrency >= cost) return true;

		if (enoughPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(93);
		}

		return false;
	}

	bool IsEnoughGuildPoint(int cost, bool enoughPopup)
	{
		return false;
	}

	/// <summary>
	/// Guild coins are read from guildData, not from the user record.
	/// </summary>
	bool IsEnoughGuildCoin(int cost, bool enoughPopup)
	{
		if (this.guildData.coin >= cost) return true;

		if (enoughPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(10);
		}
		return false;
	}

	/// <summary>
	/// Mirrors the ether check: a buy popup when a PanelManager exists, otherwise the shared
	/// message for item 2.
	/// </summary>
	bool IsEnoughEnergy(int cost, bool enoughPopup)
	{
		if (this.user.energyCount >= cost) return true;

		if (enoughPopup)
		{
			if (PanelManager.inst != null)
			{
				string itemName = Datatable.Inst.GetItemName(2);

				SystemPopupManager.Inst.ShowTwoButtonPopup(
					Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, itemName),
					Datatable.Inst.GetUIText(UITextEnum.COMMON_BUY),
					Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL)).SetClickOKButtonAction(() =>
					{
						PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.ENERGY);
					});
			}
			else
			{
				GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(2);
			}
		}

		return false;
	}

	/// <summary>
	/// An item that is missing from items counts as 0, so any positive cost fails, while a cost of
	/// 0 or less always passes.
	/// </summary>
	bool IsEnoughItem(int idItem, int cost, bool isShowPopup)
	{
		bool isEnough = GetItemCount(idItem) >= cost;

		if (!isEnough & isShowPopup)
		{
			GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(idItem);
		}
		return isEnough;
	}

	/// <summary>
	/// Decides whether receiving itemCount more of idItem keeps it within its caps. baseCount is
	/// added to the current PlayerData value first, so callers can account for amounts already
	/// pending. Id 1 always passes, id 99 checks core.isOver only when isCheckCore is set, and
	/// isShowMsg shows the max-resource message on failure.
	/// </summary>
	public bool IsEnableReceiveItemMaxValue(int idItem, int baseCount = 0, int itemCount = 1, bool isCheckCore = false, bool isShowMsg = false)
	{
		bool result = false;
		switch (idItem)
		{
			case 1:
				return true;

			// Currencies use the three-int CheckLimit. Example: gold 9,990 under MaxGold 10,000
			// passes when adding 50, since only the global LimitMoneyAndResource bounds the sum.
			case 11: result = CheckLimit(PlayerDataStore.PlayerData.Gold + baseCount, Datatable.Inst.settingData.MaxGold, itemCount); break;
			case 12: result = CheckLimit(PlayerDataStore.PlayerData.Cash + baseCount, Datatable.Inst.settingData.MaxCash, itemCount); break;

			case 13: result = CheckLimit(PlayerDataStore.PlayerData.Ether + baseCount, PlayerDataStore.PlayerData.MaxEther, itemCount); break;
			case 14:
				result = CheckLimit(PlayerDataStore.PlayerData.Ethereum + baseCount, Datatable.Inst.settingData.MaxEthereum, itemCount);
				return true;
			case 15: result = CheckLimit(PlayerDataStore.PlayerData.DungeonToken + baseCount, PlayerDataStore.PlayerData.MaxDungeonToken, itemCount); break;

			// The bool argument selects the other CheckLimit overload, so arena currency has no
			// per-type cap and is bounded only by the global limit.
			case 93: result = CheckLimit(PlayerDataStore.PlayerData.ArenaCurrency + baseCount, itemCount, false); break;

			case 21: result = CheckLimit(PlayerDataStore.PlayerData.DarkEther + baseCount, PlayerDataStore.PlayerData.MaxDarkEther, itemCount); break;
			case 22: result = CheckLimit(PlayerDataStore.PlayerData.Lumber + baseCount, PlayerDataStore.PlayerData.MaxLumber, itemCount); break;
			case 23: result = CheckLimit(PlayerDataStore.PlayerData.Cubic + baseCount, PlayerDataStore.PlayerData.MaxCubic, itemCount); break;

			case 99:
				if (isCheckCore == false)
				{
					return true;
				}
				return !core.isOver;

			default:
				// Other items are bounded by LimitNumPerItem; an item not yet owned starts from
				// baseCount alone.
				if (items.ContainsKey(idItem))
					result = CheckLimit(items[idItem] + baseCount, itemCount, true);
				else
					result = CheckLimit(baseCount, itemCount, true);
				break;
		}

		if (!result && isShowMsg)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_MAX, Datatable.Inst.GetItemName(idItem)));
		}

		return result;
	}

	/// <summary>
	/// The current count must be strictly below its own cap: at current 100 and max 100 the result
	/// is false even when adding 0. The sum must also not exceed the global limit.
	/// </summary>
	bool CheckLimit(int currentCount, int maxCount, int addCount)
	{
		return currentCount < maxCount && !(currentCount + addCount > Datatable.Inst.settingData.LimitMoneyAndResource);
	}

	/// <summary>
	/// Chosen by overload resolution when the third argument is a bool; isItem selects the per-item
	/// limit over the money and resource limit.
	/// </summary>
	bool CheckLimit(int currentCount, int addCount, bool isItem)
	{
		if (isItem)
		{
			return (currentCount + addCount) <= Datatable.Inst.settingData.LimitNumPerItem;
		}
		else
		{
			return (currentCount + addCount) <= Datatable.Inst.settingData.LimitMoneyAndResource;
		}
	}

	/// <summary>
	/// True if either the giant storage or the resource storage holds at least one entry.
	/// </summary>
	public bool IsExistBaseStorage()
	{
		return giantStorage.Count > 0 || resourceStorage.Count > 0;
	}

	/// <summary>
	/// Hard mode is shown once any owned area has difficulty 1 or the tables report a hard search
	/// area that can now be unlocked.
	/// </summary>
	public bool IsShowHardMode()
	{
		Dictionary<int, GiantAreaData>.Enumerator enumerator = areas.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.difficulty == 1)
			{
				return true;
			}
		}

		// 지역 열려야지 볼 수 있음.
		if (Datatable.Inst.IsExistPossibleUnlockSearchArea(SEARCH_DIFFICULTY.HARD))
			return true;

		return false;
	}

	public bool IsExistArea(int idSearch)
	{
		return areas.ContainsKey(idSearch);
	}

	/// <summary>
	/// Expands the region id into its area ids through Datatable and checks whether any of them is
	/// owned.
	/// </summary>
	public bool IsExistArea_With_IdSearchRegion(int idSearch)
	{
		TempAreasList.Clear();
		Datatable.Inst.GetIDAreaListWithIDSearchRegion(idSearch, ref TempAreasList);

		for (int i = 0; i < TempAreasList.Count; i++)
		{
			if (areas.ContainsKey(TempAreasList[i]))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Every area in the region must carry a clear flag; a region that expands to no areas counts
	/// as all clear.
	/// </summary>
	public bool IsAllClearRegion(int idSearch)
	{
		TempAreasList.Clear();
		Datatable.Inst.GetIDAreaListWithIDSearchRegion(idSearch, ref TempAreasList);

		for (int i = 0; i < TempAreasList.Count; i++)
		{
			if (!IsExistAreaClearFlag(TempAreasList[i])) return false;
		}

		return true;
	}

	/// <summary>
	/// Resolves the search id from region and difficulty, then applies the check above.
	/// </summary>
	public bool IsAllClearRegion(int idRegion, int difficulty)
	{
		int idSearch = Datatable.Inst.GetIDSearchRegion(idRegion, difficulty);

		return IsAllClearRegion(idSearch);
	}

	/// <summary>
	/// An unknown region returns false; otherwise only the first area listed for the region decides
	/// the result.
	/// </summary>
	public bool IsPossibleUnlockDungeon(int idSearch_Region)
	{
		TempAreasList.Clear();
		Datatable.Inst.GetIDAreaListWithIDSearchRegion(idSearch_Region, ref TempAreasList);

		Datatable.Search_Region searchRegion = null;
		Datatable.Inst.dtSearch_Region.TryGetValue(idSearch_Region, out searchRegion);
		if (!Datatable.Inst.dtSearch_Region.ContainsKey(idSearch_Region))
		{
			return false;
		}

		if (IsPossibleUnlockArea(TempAreasList[0]))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Also rejects regions beyond the opened limit for their difficulty. Example:
	/// OpenedRegionNormal 3 makes a normal region with Region 4 return false before any area is
	/// checked.
	/// </summary>
	public bool IsPossibleUnlockRegion(int idSearch)
	{
		TempAreasList.Clear();
		Datatable.Inst.GetIDAreaListWithIDSearchRegion(idSearch, ref TempAreasList);

		Datatable.Search_Region searchRegion = null;
		Datatable.Inst.dtSearch_Region.TryGetValue(idSearch, out searchRegion);
		// ContainsKey is tested first so the || stops before searchRegion, which TryGetValue
		// leaves null for unknown ids, is read.
		if (!Datatable.Inst.dtSearch_Region.ContainsKey(idSearch)
			|| (int)searchRegion.Region > (int)(searchRegion.Difficulty == SEARCH_DIFFICULTY.NORMAL ? Datatable.Inst.settingData.OpenedRegionNormal : Datatable.Inst.settingData.OpenedRegionHard))
		{
			return false;
		}

		if (IsPossibleUnlockArea(TempAreasList[0]))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Unknown or already owned areas cannot be unlocked. A hard area also needs a clear flag on
	/// every normal area of the same region, found by scanning the whole area table, and every area
	/// needs the clear flag of its SearchIDForUnlock.
	/// </summary>
	public bool IsPossibleUnlockArea(int idSearch)
	{
		if (!Datatable.Inst.dtSearch_Area.ContainsKey(idSearch))
		{
			return false;
		}
		else if (IsExistArea(idSearch))
		{
			return false;
		}

		Datatable.Search_Area area = Datatable.Inst.dtSearch_Area[idSearch];

		// 이전 난이도 클리어
		if (area.Difficulty == SEARCH_DIFFICULTY.HARD)
		{
			Dictionary<int, Datatable.Search_Area>.Enumerator enumerator = Datatable.Inst.dtSearch_Area.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Datatable.Search_Area tempArea = enumerator.Current.Value;
				if (tempArea.Region == area.Region && tempArea.Difficulty == SEARCH_DIFFICULTY.NORMAL && !IsExistAreaClearFlag(tempArea.ID))
				{
					return false;
				}
			}
		}

		return IsExistAreaClearFlag(area.SearchIDForUnlock);
	}

	public bool IsPossibleUnlockArena()
	{
		return IsExistAreaClearFlag(Datatable.Inst.settingData.ArenaSearchIDForUnlock);
	}

	/// <summary>
	/// Returns true only for an area with no clear flag yet whose boss stage log holds at least one
	/// star.
	/// </summary>
	public bool IsClearArea(int idSearch)
	{
		if (IsExistAreaClearFlag(idSearch))
		{
			return false;
		}

		int bossStage = Datatable.Inst.GetAreaBossStage(idSearch);
		return stageLogs.ContainsKey(idSearch) && stageLogs[idSearch].stage.ContainsKey(bossStage) && stageLogs[idSearch].stage[bossStage].stageStar > 0;
	}

	/// <summary>
	/// Clear flags live in clientData, which DoClientData sends when flagged.
	/// </summary>
	public bool IsExistAreaClearFlag(int idSearch)
	{
		return clientData.areaClearFlags.ContainsKey(idSearch);
	}

	/// <summary>
	/// isBySaveCount chooses whether saveCount or count must be positive; a missing area or null
	/// fever gives false.
	/// </summary>
	public bool IsFeverArea(int idSearch, bool isBySaveCount = false)
	{
		if (!areas.ContainsKey(idSearch) || areas[idSearch].fever == null)
		{
			return false;
		}

		return isBySaveCount ? areas[idSearch].fever.saveCount > 0 : areas[idSearch].fever.count > 0;
	}

	public bool IsExistEps(int idSearch)
	{
		return areas.ContainsKey(idSearch) && areas[idSearch].eps.Count > 0;
	}

	/// <summary>
	/// True when the current search id is one of the region's areas.
	/// </summary>
	public bool IsCurrentIDSearchRegieon(int idSearch)
	{
		TempAreasList.Clear();
		Datatable.Inst.GetIDAreaListWithIDSearchRegion(idSearch, ref TempAreasList);

		for (int i = 0; i < TempAreasList.Count; i++)
		{
			if (IsCurrentIDSearch(TempAreasList[i])) return true;
		}
		return false;
	}

	/// <summary>
	/// Same test as IsCurrentIDSearchRegieon under another name.
	/// </summary>
	public bool IsExistCurrentArea(int idSearc_Region)
	{
		TempAreasList.Clear();
		Datatable.Inst.GetIDAreaListWithIDSearchRegion(idSearc_Region, ref TempAreasList);

		for (int i = 0; i < TempAreasList.Count; i++)
		{
			if (IsCurrentIDSearch(TempAreasList[i])) return true;
		}
		return false;
	}

	public bool IsCurrentIDSearch(int idSearch)
	{
		return GetCurrentIDSearch() == idSearch;
	}

	/// <summary>
	/// The current search counts as a dungeon when Datatable maps it to a positive dungeon id.
	/// </summary>
	public bool IsCurrentDungeonSearch()
	{
		return Datatable.Inst.GetIDDungeon(GetCurrentIDSearch()) > 0;
	}

	/// <summary>
	/// The positive-id guard keeps a zero search id from matching a dungeon lookup.
	/// </summary>
	public bool IsCurrentDungeonSearch(int idDungeon)
	{
		int idSearch = GetCurrentIDSearch();
		return idSearch > 0 && Datatable.Inst.GetIDDungeon(idSearch) == idDungeon;
	}

	public int GetCurrentIDArea()
	{
		return Datatable.Inst.GetIDArea(GetCurrentIDSearch());
	}

	[NonSerialized]
	public int idSearchCurrent;
	/// <summary>
	/// With isFirst the raw field is returned even when it is 0. Otherwise the order is the
	/// in-memory id, then the device-saved id, then user.idSearchLast. Example: field 0 and saved 0
	/// return idSearchLast.
	/// </summary>
	public int GetCurrentIDSearch(bool isFirst = false)
	{
		if (isFirst)
		{
			return idSearchCurrent;
		}

		if (idSearchCurrent > 0)
		{
			return idSearchCurrent;
		}

		int savedCurrentIDSearch = DeviceSaveManager.Inst.LoadCurrentSearchID();
		if (savedCurrentIDSearch > 0)
		{
			return savedCurrentIDSearch;
		}

		return user.idSearchLast;
	}

	public GiantEPData GetAreaEP(int idSearch, int epNum)
	{
		if (areas.ContainsKey(idSearch) && areas[idSearch].eps.ContainsKey(epNum))
		{
			return areas[idSearch].eps[epNum];
		}

		return null;
	}

	/// <summary>
	/// A missing area yields a new empty object that is not added to areas, so changes made to it
	/// are not kept.
	/// </summary>
	public GiantAreaData GetAreaData(int idSearch)
	{
		if (areas.ContainsKey(idSearch))
		{
			return areas[idSearch];
		}

		return new GiantAreaData();
	}

	public int GetAreaSearchCount(int idSearch)
	{
		if (areas.ContainsKey(idSearch))
		{
			return areas[idSearch].count;
		}
		return 0;
	}

	public int GetCurrentAreaSearchCount()
	{
		return GetAreaSearchCount(GetCurrentIDSearch());
	}

	/// <summary>
	/// Looks through the current area's EPs for a stage or flower-battle monster or boss whose
	/// value equals the argument.
	/// </summary>
	public bool IsFindStageEP(int value)
	{
		return IsFindEP((epData) =>
		{
			EP_CATEGORY category = (EP_CATEGORY)epData.category;
			return (category == EP_CATEGORY.STAGE_MONSTER || category == EP_CATEGORY.STAGE_BOSS ||
				category == EP_CATEGORY.FLOWER_BATTLE_MONSTER || category == EP_CATEGORY.FLOWER_BATTLE_BOSS) && epData.value.Equals(value);
		});
	}

	/// <summary>
	/// Matches a battle EP that has been lost at least once and is not yet cleared.
	/// </summary>
	public bool IsFindDefeatStageEP()
	{
		return IsFindEP((epData) =>
		{
			EP_CATEGORY category = (EP_CATEGORY)epData.category;
			return (category == EP_CATEGORY.STAGE_MONSTER || category == EP_CATEGORY.STAGE_BOSS ||
				category == EP_CATEGORY.FLOWER_BATTLE_MONSTER || category == EP_CATEGORY.FLOWER_BATTLE_BOSS) && epData.failBattleCount > 0 && !epData.clear;
		});
	}

	public bool IsFindNPCEP(int value)
	{
		return IsFindEP((epData) =>
		{
			return epData.category == (int)EP_CATEGORY.NPC && epData.value.Equals(value);
		});
	}

	/// <summary>
	/// Treats the EP value as a treasure chest table key and compares that row's Grade; values
	/// missing from the table do not match.
	/// </summary>
	public bool IsFindTreasureNormalEP(int grade)
	{
		return IsFindEP((epData) =>
		{
			Datatable.TreasureChest temp;
			return epData.category == (int)EP_CATEGORY.TREASURE_CHAMBER && Datatable.Inst.dtTreasureChest.TryGetValue(epData.value, out temp) &&
				temp.Grade == grade;
		});
	}

	/// <summary>
	/// Dungeon areas never report one; otherwise the current area must hold an EP keyed by its
	/// maxNormalEP.
	/// </summary>
	public bool IsFindExtraEP()
	{
		GiantAreaData buidlder = GetAreaData(GetCurrentIDSearch());
		if (buidlder.isDungeon)
		{
			return false;
		}

		return buidlder.eps.ContainsKey(buidlder.maxNormalEP);
	}

	/// <summary>
	/// The predicate records the category as it matches, so once true is returned, later calls for
	/// that category return false immediately.
	/// </summary>
	public bool IsCheckFirstFindEP(EP_CATEGORY category)
	{
		if (m_CheckedFirstFindEPEvent.Contains(category))
			return false;

		return IsFindEP((epData) =>
		{
			if (epData.category == (int)category)
			{
				m_CheckedFirstFindEPEvent.Add(category);
				return true;
			}
			return false;
		});
	}

	/// <summary>
	/// Scans only the current area's EPs and stops at the first match; an area the player does not
	/// own is checked through GetAreaData's empty object.
	/// </summary>
	bool IsFindEP(Func<GiantEPData, bool> checkFunc)
	{
		GiantAreaData area = GetAreaData(GetCurrentIDSearch());

		Dictionary<int, GiantEPData>.Enumerator enumerator = area.eps.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (checkFunc(enumerator.Current.Value))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns -1 when no log exists, which callers use to tell an unplayed stage from one with 0
	/// stars.
	/// </summary>
	public int GetStageStar(int idSearch, int idStage)
	{
		if (stageLogs.ContainsKey(idSearch) && stageLogs[idSearch].stage.ContainsKey(idStage))
		{
			return stageLogs[idSearch].stage[idStage].stageStar;
		}

		return -1;
	}

	/// <summary>
	/// Builds the maximum stars per bucket using the same keys as GetStageStarByGrade: -1 for every
	/// stage, 0 for boss stages and the Grade of each monster stage, each stage adding 3 through
	/// AddValue. An unknown search id gives an empty dictionary.
	/// </summary>
	public Dictionary<int, int> GetMaxStageStarByGrade(int idSearch)
	{
		Dictionary<int, int> newDictionary = new Dictionary<int, int>();

		if (!Datatable.Inst.dtStageDataGroups.ContainsKey(idSearch))
		{
			return newDictionary;
		}

		List<Datatable.StageData> stageDataGroup = Datatable.Inst.dtStageDataGroups[idSearch];
		for (int i = 0; i < stageDataGroup.Count; i++)
		{
			newDictionary.AddValue(-1, 3);
			EP_CATEGORY type = (EP_CATEGORY)stageDataGroup[i].Type;
			if (type == EP_CATEGORY.STAGE_MONSTER)
			{
				newDictionary.AddValue(stageDataGroup[i].Grade, 3);
			}
			else if (type == EP_CATEGORY.STAGE_BOSS)
			{
				newDictionary.AddValue(0, 3);
			}
		}

		return newDictionary;
	}

	/// <summary>
	/// Number of main-quest stages defined for the search id, or 0 when none are defined.
	/// </summary>
	public int GetMaxMainQuestCount(int idSearch)
	{
		if (!Datatable.Inst.mainQuestStageIDGroup.ContainsKey(idSearch))
		{
			return 0;
		}

		return Datatable.Inst.mainQuestStageIDGroup[idSearch].Count;
	}

	/// <summary>
	/// Counts main-quest stages whose log shows at least one star; a search with no stage log
	/// counts 0.
	/// </summary>
	public int GetClearMainQuestCount(int idSearch)
	{
		if (!Datatable.Inst.mainQuestStageIDGroup.ContainsKey(idSearch))
		{
			return 0;
		}

		int clearCount = 0;
		List<MainQuestStageData> stageDataGroup = Datatable.Inst.mainQuestStageIDGroup[idSearch];
		if (!stageLogs.ContainsKey(idSearch))
		{
			return 0;
		}
		GiantDictionary<int, GiantStageClearData> stageClearInfos = stageLogs[idSearch].stage;

		for (int i = 0; i < stageDataGroup.Count; i++)
		{
			int idStage = stageDataGroup[i].idStage;
			if (stageClearInfos.ContainsKey(idStage))
			{
				if (stageClearInfos[idStage].stageStar > 0)
				{
					++clearCount;
				}
			}
		}

		return clearCount;
	}

	/// <summary>
	/// Three stars per stage; a group of 5 stages gives 15.
	/// </summary>
	public int GetMaxStageStar(int idSearch)
	{
		if (!Datatable.Inst.dtStageDataGroups.ContainsKey(idSearch))
		{
			return 0;
		}

		return Datatable.Inst.dtStageDataGroups[idSearch].Count * 3;
	}

	/// <summary>
	/// Stages without a log (star -1) are skipped entirely, so their buckets may be absent rather
	/// than 0.
	/// </summary>
	public Dictionary<int, int> GetStageStarByGrade(int idSearch)
	{
		Dictionary<int, int> newDictionary = new Dictionary<int, int>();

		if (!Datatable.Inst.dtStageDataGroups.ContainsKey(idSearch))
		{
			return newDictionary;
		}

		List<Datatable.StageData> stageDataGroup = Datatable.Inst.dtStageDataGroups[idSearch];
		for (int i = 0; i < stageDataGroup.Count; i++)
		{
			int star = GetStageStar(idSearch, stageDataGroup[i].StageID);
			if (star >= 0)
			{
				newDictionary.AddValue(-1, star);

				EP_CATEGORY type = (EP_CATEGORY)stageDataGroup[i].Type;
				if (type == EP_CATEGORY.STAGE_MONSTER)
				{
					newDictionary.AddValue(stageDataGroup[i].Grade, star);
				}
				else if (type == EP_CATEGORY.STAGE_BOSS)
				{
					newDictionary.AddValue(0, star);
				}
			}
		}

		return newDictionary;
	}

	/// <summary>
	/// The -1 bucket holds the star total across all played stages; with none played the result is
	/// 0.
	/// </summary>
	public int GetGainStageStar(int idSearch)
	{
		Dictionary<int, int> newDictionary = GetStageStarByGrade(idSearch);
		if (newDictionary.ContainsKey(-1))
		{
			return newDictionary[-1];
		}

		return 0;
	}

	public GiantFeverData GetFeverData(int idSearch)
	{
		if (!areas.ContainsKey(idSearch))
		{
			return null;
		}
		return areas[idSearch].fever;
	}

	/// <summary>
	/// A negative idSearch means the current search. Only a fever with a positive count is Active;
	/// a missing area or null fever counts as Normal.
	/// </summary>
	public FeverState GetFeverState(int idSearch = -1)
	{
		if (idSearch < 0)
		{
			idSearch = GetCurrentIDSearch();
		}

		if (!areas.ContainsKey(idSearch))
		{
			return FeverState.Normal;
		}

		GiantFeverData fever = areas[idSearch].fever;
		if (fever == null)
		{
			return FeverState.Normal;
		}

		if (fever.count > 0)
		{
			return FeverState.Active;
		}

		return FeverState.Normal;
	}


	/// <summary>
	/// Requests a search of the area. When the warning is not muted and another owned area of the
	/// same dungeon still has EPs but is not all clear, a confirmation popup runs first and the
	/// request is sent only after OK.
	/// </summary>
	public void DoSearchArea(int idSearch, bool isReset, Action<bool, bool> successAction)
	{
		Action doAction = () =>
		{
			// Captured before the request so that 0 marks the first search of this area.
			int searchCount = GetAreaSearchCount(idSearch);
			Action callAction = () =>
			{
				// The popup flag needs both a levelUp reward in the pending list and a stacked
				// treasure chest at the moment the request succeeds.
				bool isExsitNewLvUpItem = GetRewardByType("levelUp") != null;
				bool isShowPopup = isExsitNewLvUpItem && IsStackedTreasureChest();
				bool isSearchFirst = searchCount == 0;
				successAction(isShowPopup, isSearchFirst);
			};

			// Reset before every search request.
			isShowBattleLoseMsg = false;
			GiantHandler.Inst.doSearchArea(idSearch).SetSuccessAction(callAction);
		};
		if (explorationWarningTypes.Contains(ExplorationWarningType.OtherSearch) == false)
		{
			GiantAreaData areaData = FindCurrentAreaByDungeonID(Datatable.Inst.GetIDDungeon(idSearch));
			if (areaData != null && areaData.isAllClear == false)
			{
				SystemPopupManager.Inst.ShowCheckSystemPopup(Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_RESEARCH_OTHER_ALERT, Datatable.Inst.GetAreaName(areaData.idSearch)), Datatable.Inst.GetUIText(UITextEnum.COMMON_NEVER_SEE_AGAIN))
				.SetOnClickOKButton((isCheck) =>
				{
					// The never-see-again checkbox mutes this warning for later calls in this run.
					if (isCheck)
						instance.explorationWarningTypes.Add(ExplorationWarningType.OtherSearch);
					doAction();
				});
				return;
			}
		}
		doAction();
	}

	/// <summary>
	/// Returns the first owned area in table order that belongs to the dungeon and still has EPs,
	/// or null.
	/// </summary>
	GiantAreaData FindCurrentAreaByDungeonID(int idDungeon)
	{
		foreach (var item in Datatable.Inst.dtSearch_Area)
		{
			var searchArea = item.Value;
			GiantAreaData giantArea;

			if (searchArea.DungeonID == idDungeon && areas.TryGetValue(searchArea.ID, out giantArea) && giantArea.eps.Count > 0)
				return giantArea;
		}
		return null;
	}

	public int GetHeroCount()
	{
		return heroes.Count;
	}

	/// <summary>
	/// Counts heroes with isEnableBattle, excluding heroes the given world boss data bans and, for
	/// guild battle, heroes that are broken or below GBMinHeroRank.
	/// </summary>
	public int GetEnableBattleHeroCount(GiantWorldBossData worldBossData, bool isGuildBattle)
	{
		int result = 0;

		int minimumRank = Datatable.Inst.settingData.GBMinHeroRank;
		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			GiantHeroData tempData = enumerator.Current.Value;
			if (tempData.isEnableBattle)
			{
				if (worldBossData != null && worldBossData.IsHeroBan(tempData))
				{
					continue;
				}
				if (isGuildBattle && (tempData.isBroken || tempData.rank < minimumRank))
				{
					continue;
				}
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Owned data comes first, then the Start placeholder, then a new locked object with only
	/// idHero set that is not stored.
	/// </summary>
	public GiantHeroData GetHeroData(int idHero)
	{
		if (heroes.ContainsKey(idHero))
		{
			return heroes[idHero];
		}

		if (Dic_LockedHeroDataList.ContainsKey(idHero))
		{
			return Dic_LockedHeroDataList[idHero];
		}

		return new GiantHeroData
		{
			idHero = idHero,
			isLocked = true
		};
	}

	public GiantHeroData[] GetAllHeroDatas()
	{
		return heroes.Values.ToArray();
	}

	public List<GiantHeroData> GetAllHeroDatasList()
	{
		List<GiantHeroData> result = new List<GiantHeroData>();
		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			result.Add(enumerator.Current.Value);
		}
		return result;
	}

	/// <summary>
	/// Placeholders for heroes not currently owned; a hero that is acquired drops out of this
	/// result automatically.
	/// </summary>
	public GiantHeroData[] GetLockedHeroDatas()
	{
		List<GiantHeroData> result = new List<GiantHeroData>();

		foreach (var item in Dic_LockedHeroDataList)
		{
			if (!heroes.ContainsKey(item.Key))
			{
				result.Add(item.Value);
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// True if any owned hero has a nonzero value in any core slot.
	/// </summary>
	public bool IsFindEquipCoreHero()
	{
		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Dictionary<int, int>.Enumerator coreEnumerator = enumerator.Current.Value.core.GetEnumerator();
			while (coreEnumerator.MoveNext())
			{
				if (coreEnumerator.Current.Value != 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if any hero has assignment data with a nonzero idAssign.
	/// </summary>
	public bool IsFindAssignHero()
	{
		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			GiantHeroData tempData = enumerator.Current.Value;
			if (tempData.assign != null)
			{
				if (tempData.assign.idAssign != 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool IsExistHero(int idHero)
	{
		return heroes.ContainsKey(idHero);
	}

	/// <summary>
	/// A positive idHero checks that one hero; 0 or less asks whether any owned hero reaches the
	/// rank. IsReachedHeroLevel uses the same convention.
	/// </summary>
	public bool IsReachedHeroRank(int idHero, int rank)
	{
		if (idHero > 0)
		{
			return heroes.ContainsKey(idHero) && heroes[idHero].rank >= rank;
		}

		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.rank >= rank)
			{
				return true;
			}
		}

		return false;
	}

	public bool IsReachedHeroLevel(int idHero, int level)
	{
		if (idHero > 0)
		{
			return heroes.ContainsKey(idHero) && heroes[idHero].level >= level;
		}

		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.level >= level)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Also requires the hero's initial evolution grade to be below the target, so a hero that
	/// starts at the grade does not count. Example: initial 3 and evo 3 against target 3 is false;
	/// initial 2 and evo 4 is true.
	/// </summary>
	public bool IsReachedHeroEvo(int idHero, int evo)
	{
		if (idHero > 0)
		{
			return heroes.ContainsKey(idHero) && heroes[idHero].evo >= evo && Datatable.Inst.GetHeroInitEvoGrade(idHero) < evo;
		}

		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.evo >= evo)
			{
				if (Datatable.Inst.GetHeroInitEvoGrade(enumerator.Current.Key) < evo)
				{
					return true;
				}
			}
		}

		return false;
	}

	public bool IsPossibleHeroRankUp(int idHero)
	{
		if (idHero > 0)
		{
			return heroes.ContainsKey(idHero) && heroes[idHero].isPossibleRankUp;
		}

		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.isPossibleRankUp)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// slotIndex is 1-based; slot 1 reads item key 0.
	/// </summary>
	public bool IsEquipedHeroItem(int idHero, int slotIndex)
	{
		if (heroes.ContainsKey(idHero))
		{
			return !heroes[idHero].item[slotIndex - 1].Equals(0);
		}

		return false;
	}

	public bool IsEquipedHeroCore(int idHero, int slotIndex)
	{
		if (heroes.ContainsKey(idHero))
		{
			return !heroes[idHero].core[slotIndex - 1].Equals(0);
		}

		return false;
	}

	/// <summary>
	/// Priority is Main over Equip over None: any rank-up or evolution notice returns Main at once,
	/// and summon notices on placeholders for heroes not owned also give Main. The enumerator
	/// variable can be reused because both dictionaries yield the same enumerator type.
	/// </summary>
	public HeroMainNotiType CheckHeroMainNotification()
	{
		HeroMainNotiType resultType = HeroMainNotiType.None;
		Dictionary<int, GiantHeroData>.Enumerator enumerator = heroes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			GiantHeroData tempData = enumerator.Current.Value;
			if (tempData.isRankUpNotification || tempData.isEvolutionNotification)
			{
				return HeroMainNotiType.Main;
			}
			if (resultType == HeroMainNotiType.None && tempData.isEquipNotification)
			{
				resultType = HeroMainNotiType.Equip;
			}
		}

		enumerator = Dic_LockedHeroDataList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var tempItem = enumerator.Current.Value;
			if (false == heroes.ContainsKey(tempItem.idHero) && tempItem.isSummonNotification)
			{
				return HeroMainNotiType.Main;
			}
		}

		return resultType;
	}
	#endregion

	#region Item
	public int GetItemCount(int idItem)
	{
		if (items.ContainsKey(idItem))
		{
			return items[idItem];
		}

		return 0;
	}

	/// <summary>
	/// Walks the craft chain downward. Each level may consume a sub material from a shared
	/// remaining pool, then needs reqCount times MaterialNum of its main material; if owned stock
	/// covers that, the result is true, otherwise the shortfall becomes the count to craft one
	/// level down. Example: the target needs 3 of A and 1 is owned, so 2 of A are crafted; if A
	/// needs 4 of B, 8 of B are required, and owning 10 gives true.
	/// </summary>
	public bool IsPossibleCraftItem(Datatable.ItemBase targetItem, bool isCheckGold, out int requireGold)
	{
		int idItem = 0, reqCount = 1, curCount = 0;
		int remainCount = 0;

		Datatable.ItemBase craftItem = targetItem;

		requireGold = 0;

		Dictionary<int, int> materialRemainCountDic = new Dictionary<int, int>();

		while (craftItem.MaterialID > 0)
		{
			//합성할 재료템있는 경우
			if (craftItem.MaterialSubID != 0 && craftItem.MaterialSubNum > 0)
			{
				idItem = craftItem.MaterialSubID;
				remainCount = reqCount * craftItem.MaterialSubNum;

				if (!materialRemainCountDic.ContainsKey(idItem))
				{
					materialRemainCountDic.Add(idItem, GetItemCount(idItem));
				}
				if (materialRemainCountDic[idItem] < remainCount)
				{
					return false;
				}

				// 바로 차감해버리기.
				materialRemainCountDic[idItem] -= remainCount;
			}

			idItem = craftItem.MaterialID;
			curCount = GetItemCount(idItem);
			remainCount = reqCount * craftItem.MaterialNum;

			requireGold += (craftItem.GoldForCraft * reqCount);

			// Gold is tested after each level, so requireGold holds the partial sum when false is
			// returned.
			if (isCheckGold && user.tGold < requireGold)
			{
				return false;
			}

			// The main material's stock is read fresh each level and not deducted, unlike sub
			// materials.
			if (curCount >= remainCount)
			{
				return true;
			}

			// The chain ends with false when the next material has no recipe row or its MaterialID
			// is 0.
			reqCount = remainCount - curCount;

			if (!Datatable.Inst.dtItemBase.ContainsKey(idItem))
			{
				return false;
			}

			craftItem = Datatable.Inst.dtItemBase[idItem];
		}

		return false;
	}

	/// <summary>
	/// Same walk as IsPossibleCraftItem, but it always checks gold and records each level's craft
	/// step. Any shortfall or broken chain returns null.
	/// </summary>
	public List<CraftItemData> GetCraftItemListForEquipItem(Datatable.ItemBase targetItem)
	{
		int idItem = 0, reqCount = 1, curCount = 0;
		int remainCount = 0;

		Datatable.ItemBase craftItem = targetItem;

		int spentGold = 0;

		List<CraftItemData> result = new List<CraftItemData>();

		Dictionary<int, int> materialRemainCountDic = new Dictionary<int, int>();

		while (craftItem.MaterialID > 0)
		{
			//합성할 재료템있는 경우
			if (craftItem.MaterialSubID != 0 && craftItem.MaterialSubNum > 0)
			{
				idItem = craftItem.MaterialSubID;
				remainCount = reqCount * craftItem.MaterialSubNum;

				if (!materialRemainCountDic.ContainsKey(idItem))
				{
					materialRemainCountDic.Add(idItem, GetItemCount(idItem));
				}
				if (materialRemainCountDic[idItem] < remainCount)
				{
					return null;
				}

				// 바로 차감해버리기.
				materialRemainCountDic[idItem] -= remainCount;
			}

			idItem = craftItem.MaterialID;
			curCount = GetItemCount(idItem);
			remainCount = reqCount * craftItem.MaterialNum;

			spentGold += (craftItem.GoldForCraft * reqCount);

			if (user.tGold < spentGold)
			{
				return null;
			}

			CraftItemData temp = new CraftItemData();
			temp.idItem = craftItem.ID;
			temp.count = reqCount;

			result.Add(temp);

			if (curCount >= remainCount)
			{
				// Reversed so the deepest material comes first, the order in which the steps would
				// be crafted.
				result.Reverse();
				return result;
			}

			reqCount = remainCount - curCount;

			if (!Datatable.Inst.dtItemBase.ContainsKey(idItem))
			{
				break;
			}

			craftItem = Datatable.Inst.dtItemBase[idItem];
		}

		return null;

	}

	/// <summary>
	/// Plans crafting for each empty slot of the hero's current equip tree whose item level the
	/// hero meets. An owned finished item is reserved from a shared pool; otherwise a trial chain
	/// runs against a temporary pool layered over the shared one, and both the pool and the gold
	/// total are committed only if the chain completes. Slots that cannot be completed are skipped
	/// without failing the whole plan.
	/// </summary>
	public List<CraftItemData> GetCraftItemListForEquipItemAll(GiantHeroData heroData)
	{
		GiantDictionary<int, int> equipItmeDic = heroData.item;
		Datatable.EquipTree reqList = heroData.curEquipTree;
		int heroLevel = heroData.level;

		int[] reqListIndex = new int[] { reqList.Item_0, reqList.Item_1, reqList.Item_2, reqList.Item_3, reqList.Item_4, reqList.Item_5 };

		int idItem = 0, reqCount = 1, curCount = 0;
		int remainCount = 0;
		int idx;
		int totalSpentGold = 0;
		List<CraftItemData> result = new List<CraftItemData>();
		List<CraftItemData> tempBuffer = new List<CraftItemData>();

		Dictionary<int, int> materialRemainCountDic = new Dictionary<int, int>();
		Dictionary<int, int> tempMaterialRemainCountDic = new Dictionary<int, int>();

		// The shared pool falls back to live item counts for ids it has not touched yet.
		Func<int, int> getRemainCountFunc = (id) =>
		{
			return materialRemainCountDic.ContainsKey(id) ? materialRemainCountDic[id] : GetItemCount(id);
		};

		// The trial pool sees its own pending deductions first, then the shared pool.
		Func<int, int> getTempRemainCountFunc = (id) =>
		{
			return tempMaterialRemainCountDic.ContainsKey(id) ? tempMaterialRemainCountDic[id] : getRemainCountFunc(id);
		};

		for (int i = 0; i < 6; i++)
		{
			if (equipItmeDic[i] > 0)
				continue;

			Datatable.ItemBase craftItem = Datatable.Inst.dtItemBase[reqListIndex[i]];
			if (craftItem.Level > heroLevel)
			{
				continue;
			}

			idItem = craftItem.ID;
			if (!materialRemainCountDic.ContainsKey(idItem)) materialRemainCountDic.Add(idItem, GetItemCount(idItem));
			// Reserves one owned copy so a second slot needing the same item cannot count it
			// again.
			if (materialRemainCountDic[idItem] > 0)
			{
				--materialRemainCountDic[idItem];
				continue;
			}

			tempBuffer.Clear();
			tempMaterialRemainCountDic.Clear();

			reqCount = 1;
			// idx starts from gold already committed by earlier slots, so the gold test covers the
			// whole plan.
			idx = totalSpentGold;
			bool isAdd = false;
			while (craftItem.MaterialID > 0)
			{
				//합성할 재료템있는 경우
				if (craftItem.MaterialSubID != 0 && craftItem.MaterialSubNum > 0)
				{
					idItem = craftItem.MaterialSubID;
					remainCount = reqCount * craftItem.MaterialSubNum;
					if (!tempMaterialRemainCountDic.ContainsKey(idItem)) tempMaterialRemainCountDic.Add(idItem, getRemainCountFunc(idItem));
					if (tempMaterialRemainCountDic[idItem] < remainCount)
					{
						break;
					}

					tempMaterialRemainCountDic[idItem] -= remainCount;
				}

				idItem = craftItem.MaterialID;
				curCount = getTempRemainCountFunc(idItem);
				remainCount = reqCount * craftItem.MaterialNum;

				idx += (craftItem.GoldForCraft * reqCount);

				if (this.user.tGold < idx)
				{
					break;
				}

				CraftItemData temp = new CraftItemData();
				temp.idItem = craftItem.ID;
				temp.count = reqCount;

				tempBuffer.Add(temp);

				// The main material's entry is created before it is deducted so the commit below
				// carries it into the shared pool.
				if (false == tempMaterialRemainCountDic.ContainsKey(idItem))
				{
					tempMaterialRemainCountDic.Add(idItem, getRemainCountFunc(idItem));
				}

				if (curCount >= remainCount)
				{
					tempMaterialRemainCountDic[idItem] -= remainCount;
					isAdd = true;
					break;
				}

				// On a shortfall every owned unit is used and only the remainder goes on to be
				// crafted.
				tempMaterialRemainCountDic[idItem] -= curCount;
				reqCount = remainCount - curCount;

				if (!Datatable.Inst.dtItemBase.ContainsKey(idItem))
				{
					break;
				}

				craftItem = Datatable.Inst.dtItemBase[idItem];
			}

			// Commit happens only on completion; a failed trial leaves the shared pool and
			// totalSpentGold unchanged.
			if (isAdd)
			{
				totalSpentGold = idx;

				Dictionary<int, int>.Enumerator enumerator = tempMaterialRemainCountDic.GetEnumerator();
				while (enumerator.MoveNext())
				{
					idItem = enumerator.Current.Key;
					curCount = enumerator.Current.Value;
					if (materialRemainCountDic.ContainsKey(idItem))
					{
						materialRemainCountDic[idItem] = curCount;
					}
					else
					{
						materialRemainCountDic.Add(idItem, curCount);
					}
				}

				// Each slot's steps are appended deepest first, after the steps of earlier slots.
				for (int j = tempBuffer.Count - 1; j >= 0; j--)
				{
					result.Add(tempBuffer[j]);
				}
			}
		}

		return result;
	}
	#endregion

	#region Baseship
	public bool IsExistPlant(int _id)
	{
		return plants.ContainsKey(_id);
	}

	public GiantPlantData GetPlantData(int idPlant)
	{
		if (plants.ContainsKey(idPlant))
		{
			return plants[idPlant];
		}

		// A missing plant yields a new empty object that is not stored.
		return new GiantPlantData();
	}

	/// <summary>
	/// The level of product slot 0, or 0 when the plant or slot is missing.
	/// </summary>
	public int GetPlantFirstProductSlotLevel(int idPlant)
	{
		if (plants.ContainsKey(idPlant))
		{
			GiantPlantData plantData = plants[idPlant];
			if (plantData.productSlot.ContainsKey(0))
			{
				return plantData.productSlot[0].level;
			}
		}

		return 0;
	}

	public int GetPlantFirstStorageSlotSlotLevel(int idPlant)
	{
		if (plants.ContainsKey(idPlant))
		{
			GiantPlantData plantData = plants[idPlant];
			if (plantData.storageSlot.ContainsKey(0))
			{
				return plantData.storageSlot[0].level;
			}
		}

		return 0;
	}

	/// <summary>
	/// Picks the earliest end time among the hall (reported as id 1) and all plants'
	/// upgradeEndTime. Example: hall 5000, plant 7 ending at 3000 and serverTime 1000 give
	/// idBuilding 7 and timeLeft 2000. If the winning time is not after serverTime, timeLeft stays
	/// long.MaxValue.
	/// </summary>
	public void GetBuildingUpgradeTimeLeft(out int idBuilding, out long timeLeft)
	{
		idBuilding = 0;
		timeLeft = long.MaxValue;

		long endTime = long.MaxValue;
		if (hall.upgradeTime != 0)
		{
			endTime = hall.upgradeTime;
			idBuilding = 1;
		}

		Dictionary<int, GiantPlantData>.Enumerator enumerator = plants.GetEnumerator();
		while (enumerator.MoveNext())
		{
			int key = enumerator.Current.Key;
			if (endTime > plants[key].upgradeEndTime)
			{
				endTime = plants[key].upgradeEndTime;
				idBuilding = key;
			}
		}

		if (endTime < long.MaxValue)
		{
			if (endTime > GiantHandler.Inst.serverTime)
			{
				timeLeft = endTime - GiantHandler.Inst.serverTime;
			}
		}
	}

	public GiantPlantData[] GetAllPlantData()
	{
		List<GiantPlantData> result = new List<GiantPlantData>();
		Dictionary<int, GiantPlantData>.Enumerator enumerator = plants.GetEnumerator();
		while (enumerator.MoveNext())
		{
			result.Add(enumerator.Current.Value);
		}

		return result.ToArray();
	}

	/// <summary>
	/// True if any product or storage slot of any plant is at or above the level.
	/// </summary>
	public bool IsExistPlantSlotLevel(int level)
	{
		Dictionary<int, GiantPlantData>.Enumerator planetEnumerator = plants.GetEnumerator();
		while (planetEnumerator.MoveNext())
		{
			GiantPlantData plant = planetEnumerator.Current.Value;
			Dictionary<int, GiantPlantProductionData>.Enumerator productEnumerator = plant.productSlot.GetEnumerator();
			while (productEnumerator.MoveNext())
			{
				if (productEnumerator.Current.Value.level >= level)
				{
					return true;
				}
			}
			Dictionary<int, GiantPlantStorageData>.Enumerator storageEnumerator = plant.storageSlot.GetEnumerator();
			while (storageEnumerator.MoveNext())
			{
				if (storageEnumerator.Current.Value.level >= level)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// True if any slot is currently upgrading into exactly this level, for example a level 2 slot
	/// with isUpgrade set for level 3.
	/// </summary>
	public bool IsUpgradeToPlantSlotLevel(int level)
	{
		Dictionary<int, GiantPlantData>.Enumerator planetEnumerator = plants.GetEnumerator();
		while (planetEnumerator.MoveNext())
		{
			GiantPlantData plant = planetEnumerator.Current.Value;
			Dictionary<int, GiantPlantProductionData>.Enumerator productEnumerator = plant.productSlot.GetEnumerator();
			while (productEnumerator.MoveNext())
			{
				if (productEnumerator.Current.Value.isUpgrade)
				{
					if (productEnumerator.Current.Value.level + 1 == level)
					{
						return true;
					}
				}
			}
			Dictionary<int, GiantPlantStorageData>.Enumerator storageEnumerator = plant.storageSlot.GetEnumerator();
			while (storageEnumerator.MoveNext())
			{
				if (storageEnumerator.Current.Value.isUpgrade)
				{
					if (storageEnumerator.Current.Value.level + 1 == level)
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Every resource from DARKETHER up to but not including ENDINDEX needs its plant with at least
	/// one product and one storage slot; when a plant has a single slot, that slot must have a
	/// level above 0.
	/// </summary>
	public bool IsFullSetPlant()
	{
		for (RESOURCE i = RESOURCE.DARKETHER; i < RESOURCE.ENDINDEX; ++i)
		{
			int idBuilidng = Datatable.Inst.ConvertResourceToIDBuilding(i);
			if (!plants.ContainsKey(idBuilidng))
			{
				return false;
			}

			GiantPlantData data = plants[idBuilidng];
			if (data.productSlot.Count <= 0 || data.storageSlot.Count <= 0)
			{
				return false;
			}
			if (data.productSlot.Count == 1 && data.productSlot[0].level <= 0)
			{
				return false;
			}
			if (data.storageSlot.Count == 1 && data.storageSlot[0].level <= 0)
			{
				return false;
			}
		}

		return true;
	}

	public void ClearLootingLogData()
	{
		lootingLogs.Clear();
	}

	/// <summary>
	/// Sums looting losses into three entries indexed by RESOURCE value minus 1. Example: two logs
	/// for resource 2 with rewards 100 and 50 give entry 1 a count of 150 with lost set. Logs
	/// marked ENDINDEX are skipped.
	/// </summary>
	public void GetLootingReward(out PlantLostRewardData[] data)
	{
		data = new PlantLostRewardData[3];

		for (int i = 0; i < data.Length; i++)
		{
			data[i] = new PlantLostRewardData();
			data[i].count = 0;
			data[i].lost = false;
		}

		Dictionary<long, GiantPlantLogData>.Enumerator enumerator = lootingLogs.GetEnumerator();
		while (enumerator.MoveNext())
		{
			RESOURCE resource = enumerator.Current.Value.idResource;
			if (resource != RESOURCE.ENDINDEX)
			{
				data[(int)resource - 1].count += enumerator.Current.Value.reward;
				data[(int)resource - 1].lost = true;
			}
		}
	}

	/// <summary>
	/// Valid only when revenge raid data exists and its raid uid still has a plant log.
	/// </summary>
	public bool IsVaildRevengeRaidInfo()
	{
		if (baseData.revengeRaid == null)
		{
			return false;
		}

		long uidBaseRaid = baseData.revengeRaid.uidBaseRaid;
		return plantLogs.ContainsKey(uidBaseRaid);
	}

	/// <summary>
	/// Round-trips revengeRaid through JSON to get the IDictionary form that evtRevengeRaid takes,
	/// and returns true only when that event was raised.
	/// </summary>
	public bool IsUpdateRevengeRaidInfo(long uidBaseRaid)
	{
		if (baseData.revengeRaid == null || baseData.revengeRaid.uidBaseRaid != uidBaseRaid)
		{
			return false;
		}

		if (!plantLogs.ContainsKey(uidBaseRaid))
		{
			return false;
		}

		string revengeRaidJson = AL.Util.JsonEncode2(baseData.revengeRaid);
		GiantHandler.Inst.evtRevengeRaid((IDictionary)AL.Util.JsonDecode(revengeRaidJson));
		return true;
	}
	#endregion

	#region Giant
	/// <summary>
	/// A missing giant yields a new empty object that is not stored.
	/// </summary>
	public GiantGiantData GetGiantData(int idGiant)
	{
		if (giants.ContainsKey(idGiant))
		{
			return giants[idGiant];
		}

		return new GiantGiantData();
	}

	public List<GiantGiantData> GetAllGiantData()
	{
		List<GiantGiantData> result = new List<GiantGiantData>();
		Dictionary<int, GiantGiantData>.Enumerator enumerator = giants.GetEnumerator();
		while (enumerator.MoveNext())
		{
			result.Add(enumerator.Current.Value);
		}

		return result;
	}
	#endregion

	#region Tower
	public bool IsExistTower(int _id)
	{
		return towers.ContainsKey(_id);
	}

	/// <summary>
	/// Unlike GetHeroData, a missing tower returns null rather than its locked placeholder.
	/// </summary>
	public GiantTowerData GetTowerData(int idTower)
	{
		if (towers.ContainsKey(idTower))
		{
			return towers[idTower];
		}
		return null;
	}

	public List<GiantTowerData> GetAllTowerData()
	{
		List<GiantTowerData> result = new List<GiantTowerData>();
		Dictionary<int, GiantTowerData>.Enumerator enumerator = towers.GetEnumerator();
		while (enumerator.MoveNext())
		{
			result.Add(enumerator.Current.Value);
		}

		return result;
	}

	/// <summary>
	/// Placeholders for towers not currently owned.
	/// </summary>
	public GiantTowerData[] GetLockedTowerDatas()
	{
		List<GiantTowerData> result = new List<GiantTowerData>();

		foreach (var item in Dic_LockedTowerDataList)
		{
			if (!towers.ContainsKey(item.Key))
			{
				result.Add(item.Value);
			}
		}
		return result.ToArray();
	}
	#endregion

	#region ResearchSkill
	public int GetResearchSkillLevel(int researchID)
	{
		if (researchSkill.ContainsKey(researchID))
		{
			return researchSkill[researchID];
		}

		return 0;
	}

	/// <summary>
	/// True if any research skill is at or above the level.
	/// </summary>
	public bool IsExistResearchSkillLevel(int level)
	{
		Dictionary<int, int>.Enumerator enumerator = researchSkill.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value >= level)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Without research upgrade data the answer is false.
	/// </summary>
	public bool CheckCompleteResarch()
	{
		if (baseData.researchUpgrade != null)
		{
			return baseData.researchUpgrade.isCompleteResearch; // 완료/실패
		}
		return false;
	}

	/// <summary>
	/// True if any work room slot reports isComplete.
	/// </summary>
	public bool CheckCompleteWorkRoom()
	{
		Dictionary<int, GiantWorkRoomSlot>.Enumerator enumerator = baseData.workRoom.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.isComplete) // 완료/실패
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	#region NavigationNoti
	/// <summary>
	/// Only the workshop reports a notice, and only for the craft button when a work room slot is
	/// complete.
	/// </summary>
	public bool CheckNavigationNoti(BUILDING idBuilding, BaseNavigationButtonType navigationButtonType)
	{
		if (idBuilding == BUILDING.WORKSHOP)
		{
			if (CheckWorkRoomNoti(navigationButtonType))
				return true;
		}

		return false;
	}

	/// <summary>
	/// slotIndex is 1-based and checks the slot before it. Example: slotIndex 2 checks slot 1,
	/// which must exist with a level above 0; slotIndex 1 or less always passes.
	/// </summary>
	public bool CheckPlantLastSlot(int idPlant, PlantSlotType type, int slotIndex)
	{
		slotIndex--;
		if (slotIndex < 0)
			return true;

		GiantPlantData plantData = GetPlantData(idPlant);
		if (type == PlantSlotType.Product && plantData.productSlot.ContainsKey(slotIndex) && plantData.productSlot[slotIndex].level > 0)
			return true;
		if (type == PlantSlotType.Storage && plantData.storageSlot.ContainsKey(slotIndex) && plantData.storageSlot[slotIndex].level > 0)
			return true;

		return false;
	}

	bool CheckWorkRoomNoti(BaseNavigationButtonType navigationButtonType)
	{
		if (navigationButtonType == BaseNavigationButtonType.Craft)
		{
			if (CheckCompleteWorkRoom()) // 제작물 받을 수있는지.
			{
				return true;
			}
		}

		return false;
	}

	bool CheckLaboratory(BaseNavigationButtonType navigationButtonType)
	{
		if (navigationButtonType == BaseNavigationButtonType.Laboratory)
		{
			if (CheckCompleteResarch())
			{
				return true;
			}
		}

		return false;
	}

	#endregion

	#region Treasure
	/// <summary>
	/// A chest grade above 0 means a chest is stacked.
	/// </summary>
	public bool IsStackedTreasureChest()
	{
		return treasureChest.grade > 0;
	}
	#endregion

	#region FreeTreasure
	//--------------------------------------------------------------------------
	// 화면터치로 무료 보물상자 획득 

	public int GetFreeTreasureBoxCount()
	{
		return this.user.freeTreasureCount;
	}

	/// <summary>
	/// Invokes cb synchronously on every call.
	/// </summary>
	public void CheckFreeTreasureBox(Action cb)
	{
		int giveFreeBoxCount = GetFreeTreasureBoxCount();

		cb();
	}
	#endregion

	#region Reward
	/// <summary>
	/// Shows one message per pending reward with a positive value.
	/// </summary>
	public void ShowRewardMsg()
	{
		GiantRewardData[] reward = GetRewardDataList();
		for (int i = 0; i < (int)reward.Length; i++)
		{
			if (reward[i].value > 0)
			{
				GlobalSystemRewardMsgHandler.instance.ShowMessage(reward[i]);
			}
		}
	}

	public int GetRewardDataCount()
	{
		return rewards.Count;
	}

	public GiantRewardData[] GetRewardDataList()
	{
		return rewards.ToArray();
	}

	/// <summary>
	/// Clears the caller's list and adds pending rewards with a positive value that are not marked
	/// isExceptable; the entries are the same objects held in rewards.
	/// </summary>
	public void GetRewardDataList(ref List<GiantRewardData> rewardList)
	{
		rewardList.Clear();

		for (int i = 0; i < rewards.Count; ++i)
		{
			GiantRewardData temp = rewards[i];
			if (temp.value <= 0)
				continue;

			if (temp.isExceptable)
				continue;

			rewardList.Add(temp);
		}
	}
	/// <summary>
	/// 이벤트 팝업 연출 시 물품의 byType 카운트를 보이도록 하기 위해
	/// 리스트 요소가 중복되지 않도록 리스트 작성 함수 _170629~
	/// </summary>
	/// <param name="rewardList"></param>
	public void GetIntegratedRewardDataList(ref List<GiantRewardData> rewardList)
	{
		rewardList.Clear();

		Dictionary<int, GiantRewardData> stack = new Dictionary<int, GiantRewardData>();

		for (int i = 0; i < rewards.Count; ++i)
		{
			GiantRewardData temp = rewards[i];
			if (temp.value <= 0)
				continue;

			if (temp.isExceptable)
				continue;

			// 중복되어도 상관없는 아이템은 그대로 넣어줌
			if (!temp.isStackable)
			{
				rewardList.Add(temp);
				continue;
			}

			if (stack.ContainsKey(temp.id))
			{
				stack[temp.id].value += temp.value;
			}
			else
			{
				stack[temp.id] = temp;
			}
		}

		var enumerator = stack.GetEnumerator();
		while (enumerator.MoveNext())
		{
			rewardList.Add(enumerator.Current.Value);
		}
	}
	#endregion

	#region EventTrigger
	/// <summary>
	/// A trigger counts as completed only with a nonzero logged count.
	/// </summary>
	public bool IsCompletedEventTrigger(int idEventTrigger)
	{
		return eventLogs.ContainsKey(idEventTrigger) && eventLogs[idEventTrigger] != 0;
	}
	#endregion

	#region Quest
	/// <summary>
	/// Returns the first main quest, in dictionary order, whose search id equals the current
	/// search, or 0.
	/// </summary>
	public int GetMainQuest()
	{
		int currentQuestSearchID = GetCurrentIDSearch();
		Dictionary<int, int>.Enumerator questEnumerator = mainQuests.GetEnumerator();
		while (questEnumerator.MoveNext())
		{
			int idQuest = questEnumerator.Current.Key;
			if (Datatable.Inst.GetMainQuestSearchID(idQuest) == currentQuestSearchID)
			{
				return idQuest;
			}
		}

		return 0;
	}

	public int GetMainQuestSearchID()
	{
		int idMainQuest = GetMainQuest();
		return Datatable.Inst.GetMainQuestSearchID(idMainQuest);
	}

	public int GetMainQuestStageID()
	{
		int idMainQuest = GetMainQuest();
		return Datatable.Inst.GetMainQuestStageID(idMainQuest);
	}

	/// <summary>
	/// Completion is tracked by presence in mainQuestLogs.
	/// </summary>
	public bool IsCompletedMainQuest(int idQuest)
	{
		return mainQuestLogs.Contains(idQuest);
	}

	/// <summary>
	/// The quest's objective stage must be the last stage cleared and must have at least one star
	/// in the quest's search log.
	/// </summary>
	public bool IsCompleteMainQuest()
	{
		int idMainQuest = GetMainQuest();
		if (idMainQuest == 0)
		{
			return false;
		}

		Datatable.MainQuest mainQuest = Datatable.Inst.dtMainQuest[idMainQuest];
		if (mainQuest.ObjStageID != clientData.idLastClearStage)
		{
			return false;
		}

		if (!stageLogs.ContainsKey(mainQuest.SearchID))
		{
			return false;
		}
		GiantStageLogData stageData = stageLogs[mainQuest.SearchID];
		if (!stageData.stage.ContainsKey(mainQuest.ObjStageID))
		{
			return false;
		}
		return stageData.stage[mainQuest.ObjStageID].stageStar > 0;
	}

	/// <summary>
	/// True when the EP is a stage monster or boss whose value is the active main quest's objective
	/// stage.
	/// </summary>
	public bool IsMainQuestTarget(GiantEPData epData)
	{
		if (epData == null)
		{
			return false;
		}

		int idMainQuest = GetMainQuest();
		if (idMainQuest == 0)
		{
			return false;
		}

		EP_CATEGORY category = (EP_CATEGORY)epData.category;
		return (category == EP_CATEGORY.STAGE_MONSTER || category == EP_CATEGORY.STAGE_BOSS) && epData.value == Datatable.Inst.dtMainQuest[idMainQuest].ObjStageID;
	}

	/// <summary>
	/// True whenever the current search has an active main quest.
	/// </summary>
	public bool IsMainQuestArea(int idSearch)
	{
		return GetMainQuest() != 0;
	}
	#endregion

	#region ServerTime
	public void SetIsUpdateClientData(bool isUpdate)
	{
		isUpdateClientData = isUpdate;
	}

	/// <summary>
	/// When flagged, sends clientData and calls cb on success or after default failure handling;
	/// otherwise calls cb at once. The flag is cleared as soon as the request is issued, not on
	/// success.
	/// </summary>
	public void DoClientData(Action cb)
	{
		if (isUpdateClientData)
		{
			GiantHandler.Inst.doClientData(clientData).SetSuccessAction(cb).SetFailureAction((error) =>
			{
				GiantHandler.DefaultRequestFailure(error);
				if (cb != null) cb();
			});
		}
		else if(cb != null)
		{
			cb();
		}
		isUpdateClientData = false;
	}
	#endregion

	#region Reward
	/// <summary>
	/// Clears the reward.
	/// </summary>
	public void ClearReward()
	{
		rewards.Clear();
		maxOverRewards.Clear();
        limitOverRewards.Clear();
    }

	/// <summary>
	/// Gets the reward.
	/// </summary>
	/// <returns>The reward.</returns>
	/// <param name="rewardTypeName">Reward type name.</param>
	public GiantRewardData GetRewardByType(string rewardTypeName)
	{
		for (int i = 0; i < rewards.Count; ++i)
		{
			if (rewards[i].type == rewardTypeName)
			{
				return rewards[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Normalizes the id, then offsets the value by max-over and then by limit-over counters. The
	/// reward is kept only if a positive value remains after both.
	/// </summary>
	public void AddReward(GiantRewardData reward)
	{
		reward = MakeClientReward(reward);

        if (reward == null)
			return;

		if (!ApplyMaxOverReward(reward))
			return;

        if (!ApplyLimitOverReward(reward))
            return;

		rewards.Add(reward);
	}

	public void RemoveReward(GiantRewardData reward)
	{
		rewards.Remove(reward);
	}

	/// <summary>
	/// Reward types that are kept even when their value is 0 or less.
	/// </summary>
	bool IsIgnoreValueType(string rewardType)
	{
        return rewardType == "pvpHeroPoint"
            || rewardType == "arenaPoint"
            || rewardType == "arenaGrade"
            || rewardType == "inscription"
            || rewardType == "duelPoint";
	}

	/// <summary>
	/// Sets reward.id in place from its type. groupBattleChest takes its value as the id, core gets
	/// 99 only when its id is 0, and unlisted types keep their id. Non-ignored types with a value
	/// of 0 or less return null.
	/// </summary>
	GiantRewardData MakeClientReward(GiantRewardData reward)
	{
		if (IsIgnoreValueType(reward.type) == false && reward.value <= 0)
		{
			return null;
		}

		switch (reward.type)
		{
			case "exp": reward.id = 1; break;
			case "energy": reward.id = 2; break;
			case "gold": reward.id = 11; break;
			case "cash": reward.id = 12; break;
			case "ether": reward.id = 13; break;
			case "ethereum": reward.id = 14; break;
			case "dungeonToken": reward.id = 15; break;

			case "darkether": reward.id = 21; break;
			case "lumber": reward.id = 22; break;
			case "cubic": reward.id = 23; break;

			case "groupBattleChest": reward.id = reward.value; break;

			case "core": if (reward.id == 0) reward.id = 99; break;

			case "arenaCurrency": reward.id = 93; break;

			case "guildPoint": reward.id = 9; break;
			case "guildCoin": reward.id = 10; break;
		}

		return reward;
	}

	/// <summary>
	/// Accumulates the overflow per id and shows the overflow message on every call.
	/// </summary>
	public void AddMaxOverReward(GiantRewardData reward)
	{
		reward = MakeClientReward(reward);

        if (reward == null)
            return;

        int idRewardItem = reward.id;
        if (maxOverRewards.ContainsKey(idRewardItem))
		{
			maxOverRewards[idRewardItem] += reward.value;
		}
		else
		{
			maxOverRewards[idRewardItem] = reward.value;
		}

		GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_OVERFLOW, Datatable.Inst.GetItemName(idRewardItem)));
	}

	/// <summary>
	/// Subtracts the pending overflow from a stackable reward. Example: overflow 30 and reward 50
	/// leave a reward of 20 and remove the counter, returning true; a reward of 20 against overflow
	/// 30 becomes -10, leaves 10 pending and returns false.
	/// </summary>
	bool ApplyMaxOverReward(GiantRewardData reward)
	{
		if (reward.isStackable == false)
		{
			return true;
		}

		if (!maxOverRewards.ContainsKey(reward.id))
		{
			return true;
		}

		if (maxOverRewards[reward.id] <= 0)
		{
			return true;
		}

		int valueTemp = reward.value;
		int overCount = maxOverRewards[reward.id];
		reward.value -= overCount;
		overCount -= valueTemp;

        if (overCount <= 0)
		{
			maxOverRewards.Remove(reward.id);
		}
		else
		{
			maxOverRewards[reward.id] = overCount;
		}
		return reward.value > 0;
	}

    /// <summary>
    /// Same accumulation as AddMaxOverReward, into limitOverRewards.
    /// </summary>
    public void AddLimitOverReward(GiantRewardData reward)
    {
        reward = MakeClientReward(reward);

        if (reward == null)
            return;

        int type = reward.id;
        if (limitOverRewards.ContainsKey(type))
        {
            limitOverRewards[type] += reward.value;
        }
        else
        {
            limitOverRewards[type] = reward.value;
        }

        GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_OVERFLOW, Datatable.Inst.GetItemName(type)));
    }

    /// <summary>
    /// Same offset arithmetic as ApplyMaxOverReward, against limitOverRewards.
    /// </summary>
    private bool ApplyLimitOverReward(GiantRewardData reward)
    {
        if (!reward.isStackable)
        {
            return true;
        }

        if (!limitOverRewards.ContainsKey(reward.id))
        {
            return true;
        }

        if (limitOverRewards[reward.id] <= 0)
        {
            return true;
        }

        int valueTemp = reward.value;
        int overCount = limitOverRewards[reward.id];
        reward.value -= overCount;
        overCount -= valueTemp;

        if (overCount <= 0)
        {
            limitOverRewards.Remove(reward.id);
        }
        else
        {
            limitOverRewards[reward.id] = overCount;
        }
        return reward.value > 0;
    }

    /// <summary>
    /// Determines whether this instance is our guild the specified gid.
    /// </summary>
    /// <returns><c>true</c> if this instance is our guild the specified gid; otherwise, <c>false</c>.</returns>
    /// <param name="gid">Gid.</param>
    public bool IsOurGuild(string gid)
	{
		return guildData != null
			&& guildData._id.Equals(gid);
	}

	/// <summary>
	/// Id 1 returns the guild level; other ids are looked up in the building dictionary with a long
	/// key, and missing ones give 0.
	/// </summary>
	public int GetGuildBuildingLevel(int id)
	{
		if (guildData != null)
		{
			if (id == 1)
			{
				return guildData.level;
			}
			else
			{
				GuildBuilding building;
				if (guildData.building.TryGetValue((long)id, out building))
				{
					return building.level;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Membership means guildData exists with a non-empty _id.
	/// </summary>
	public bool IsOnGuildMembership()
	{
		if (guildData == null || string.IsNullOrEmpty(guildData._id))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Replaces the attack or defense log list with fresh entries built from each IDictionary in
	/// list.
	/// </summary>
	public void UpdateGuildBattleLogList(System.Collections.IList list, bool isAttack)
	{
		List<GuildBattleLogData> target = isAttack ? guildBattleAttackLogs : guildBattleDefenseLogs;
		target.Clear();

		for (int i = 0; i < list.Count; ++i)
		{
			GuildBattleLogData temp = new GuildBattleLogData();
			temp.UpdateValues(list[i] as IDictionary, true);
			target.Add(temp);
		}
	}

	/// <summary>
	/// When guildBattleData.placement is 1 the battle data's research skills are used; otherwise
	/// the guild's own.
	/// </summary>
	public GiantDictionary<int /*idResearch*/, int /*level*/> GetMyGuildResearchSkill()
	{
		if (guildBattleData.placement == 1) // 내가 공격자
		{
			return guildBattleData.guildResearchSkill;
		}

		return guildData.guildResearchSkill;
	}

	/// <summary>
	/// Checks the current user's giant in the guild battle data.
	/// </summary>
	public bool IsBrokenGiant(int idGiant)
	{
		return guildBattleData.IsBrokenGiant(GiantHandler.Inst.GetUidUser(), idGiant);
	}
	#endregion

	#region Achieve
	/// <summary>
	/// Is the exist achieve reward able.
	/// </summary>
	/// <returns><c>true</c>, if exist achieve reward able was ised, <c>false</c> otherwise.</returns>
	/// <param name="category">Category.</param>
	public bool IsExistAchieveRewardAble(ACHIEVE_CATEGORY category)
	{
		Dictionary<int, Achieve>.Enumerator enumerator = achieve.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Achieve tempAchieve = enumerator.Current.Value;
			if (!tempAchieve.isComplete)
			{
				Datatable.Achieve temp;
				if (Datatable.Inst.dtAchieve.TryGetValue(enumerator.Current.Key, out temp))
				{
					if (temp.Category == (int)category && tempAchieve.isClear(temp))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Is the exist achieve reward able.
	/// </summary>
	/// <returns><c>true</c>, if exist achieve reward able was ised, <c>false</c> otherwise.</returns>
	public bool IsExistAchieveRewardAble()
	{
		// Same test as the category overload, across all categories.
		Dictionary<int, Achieve>.Enumerator enumerator = achieve.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Achieve tempAchieve = enumerator.Current.Value;
			if (!tempAchieve.isComplete)
			{
				Datatable.Achieve temp;
				if (Datatable.Inst.dtAchieve.TryGetValue(enumerator.Current.Key, out temp))
				{
					if (tempAchieve.isClear(temp))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Gets the aleady clear achieve list.
	/// </summary>
	/// <returns>The aleady clear achieve list.</returns>
	public List<int> GetAchieveClearList()
	{
		List<int> result = new List<int>();

		Dictionary<int, Achieve>.Enumerator enumerator = achieve.GetEnumerator();
		while (enumerator.MoveNext())
		{
			int key = enumerator.Current.Key;
			if (!achieveEffect.ContainsKey(key))
			{
				Achieve tempAchieve = enumerator.Current.Value;
				if (tempAchieve.isComplete)
				{
					result.Add(key);
				}
				else
				{
					Datatable.Achieve temp;
					if (Datatable.Inst.dtAchieve.TryGetValue(key, out temp))
					{
						if (tempAchieve.isClear(temp))
						{
							result.Add(key);
						}
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Determines whether this instance can get achieve reward the specified idAchieve.
	/// </summary>
	/// <returns><c>true</c> if this instance can get achieve reward the specified idAchieve; otherwise, <c>false</c>.</returns>
	/// <param name="idAchieve">Identifier achieve.</param>
	public bool CanGetAchieveReward(int idAchieve)
	{
		// False for unknown or completed achievements, or ids missing from the table.
		if (achieve.ContainsKey(idAchieve))
		{
			Achieve tempAchieve = achieve[idAchieve];
			Datatable.Achieve temp;
			if (!tempAchieve.isComplete && Datatable.Inst.dtAchieve.TryGetValue(idAchieve, out temp))
			{
				return tempAchieve.isClear(temp);
			}
		}

		return false;
	}

	/// <summary>
	/// Marks every id returned by GetAchieveClearList, so a later call to that method returns none
	/// of them.
	/// </summary>
	public void InitAchievementEffect()
	{
		List<int>.Enumerator enumerator = GetAchieveClearList().GetEnumerator();
		while (enumerator.MoveNext())
		{
			achieveEffect[enumerator.Current] = 1;
		}
	}
	#endregion

	#region Search
	/// <summary>
	/// Matches only when key 1 holds a buff of the requested elixir type.
	/// </summary>
	public GiantSearchBuff GetSearchBuffByType(SB_ELIXIR_TYPE type)
	{
		if (searchBuff.ContainsKey(1) && searchBuff[1].type == (int)type)
		{
			return searchBuff[1];
		}
		return null;
	}
	public GiantSearchBuff GetSearchBuffByType(SB_SCROLL_TYPE type)
	{
		if (searchBuff.ContainsKey(2) && searchBuff[2].type == (int)type)
		{
			return searchBuff[2];
		}
		return null;
	}
	/// <summary>
	/// True when the key 1 buff has a positive count.
	/// </summary>
	public bool IsExistExplorationBuff()
	{
		if (!searchBuff.ContainsKey(1))
		{
			return false;
		}

		return searchBuff[1].count > 0;
	}
	#endregion

	#region Core
	public GiantCoreData GetCoreData(int idCore)
	{
		if (!core.inventory.ContainsKey(idCore))
		{
			return null;
		}

		return core.inventory[idCore];
	}

	/// <summary>
	/// 0 for a core not in the inventory.
	/// </summary>
	public int GetCoreEvo(int idCore)
	{
		if (GetCoreData(idCore) == null)
		{
			return 0;
		}
		return GetCoreData(idCore).evo;
	}

	/// <summary>
	/// int.MaxValue is the result for a core not in the inventory.
	/// </summary>
	public int GetEnableSelectCoreFlag(int idCore, CoreListType type)
	{
		if (GetCoreData(idCore) == null)
		{
			return int.MaxValue;
		}

		return GetCoreData(idCore).GetEnableSelectFlag(type);
	}

	/// <summary>
	/// True if any inventory core reports isMaxEnchant.
	/// </summary>
	public bool HasMaxCore()
	{
		Dictionary<int, GiantCoreData>.Enumerator enumerator = core.inventory.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.isMaxEnchant)
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	#region PVP
	/// <summary>
	/// Returns the first defense log whose _id matches.
	/// </summary>
	public PvpUserLog GetPvpDefenseLog(long uidLog)
	{
		return pvpLog.defenseLog.Find((item) =>
		{
			return item._id == uidLog;
		});
	}
	#endregion

	#region NPC
	/// <summary>
	/// int.MaxValue is the result for an NPC with no data.
	/// </summary>
	public int GetNPCLike(int id)
	{
		if (!npc.ContainsKey(id))
			return int.MaxValue;

		return npc[id].like;
	}
	#endregion

	#region GroupBattleChest
	/// <summary>
	/// True when a chest is waiting to be started or one is complete and can be taken.
	/// </summary>
	public bool IsNotiGroupBattleChest()
	{
		return IsNotYetOpenGroupBattleChest() || IsEnableTakeGroupBattleChest();
	}

	public bool IsEnableTakeGroupBattleChest()
	{
		var e = groupBattleChest.Values.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.isComplete)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Once any chest has a grade above 0, the answer is whether no chest has started yet.
	/// </summary>
	public bool IsNotYetOpenGroupBattleChest()
	{
		var e = groupBattleChest.Values.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.grade > 0)
			{
				return IsEnableStartGroupBattleChest();
			}
		}
		return false;
	}

	/// <summary>
	/// True when every chest has startTime 0, including when there are no chests.
	/// </summary>
	public bool IsEnableStartGroupBattleChest()
	{
		var e = groupBattleChest.Values.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.startTime != 0)
			{
				return false;
			}
		}
		return true;
	}
	#endregion

	#region BaseUnlocks
	/// <summary>
	/// Collects every base unlock row whose Level equals the argument.
	/// </summary>
	public List<Datatable.BaseUnlock> GetBaseUnlockList(int level)
	{
		List<Datatable.BaseUnlock> nextLevelBaseUnlcokList = new List<Datatable.BaseUnlock>();

		var e = Datatable.Inst.dtBaseUnlock.GetEnumerator();
		while (e.MoveNext())
		{
			if (level == e.Current.Value.Level)
			{
				nextLevelBaseUnlcokList.Add(e.Current.Value);
			}
		}

		return nextLevelBaseUnlcokList;
	}
	#endregion


	#region BuffEvent
	/// <summary>
	/// Copies fields from obj, parses the start and end strings with DateTime.Parse and keeps only
	/// their time of day in milliseconds. One range is then added per day from startDate while it
	/// stays before endDate. Example: 18:00 to 20:00 over two days gives ranges at startDate plus
	/// 64,800,000 to 72,000,000 ms, and the same one day later.
	/// </summary>
	HotTimeBuff ParseHotTimeBuff(object obj)
	{
		HotTimeBuff hotTimeBuff = new HotTimeBuff();

		AL.Util.GetFields(hotTimeBuff, obj);

		DateTime startTime = DateTime.Parse(hotTimeBuff.startTime);
		DateTime endTime = DateTime.Parse(hotTimeBuff.endTime);

		long splitStartTime = (startTime.Hour * 60 * 60 + startTime.Minute * 60 + startTime.Second) * 1000;
		long splitEndTime = (endTime.Hour * 60 * 60 + endTime.Minute * 60 + endTime.Second) * 1000;

		for (long i = hotTimeBuff.startDate; i < hotTimeBuff.endDate; i += 24 * 60 * 60 * 1000)
		{
			BuffTimeRange buffTimeRange = new BuffTimeRange();
			buffTimeRange.startTime = i + splitStartTime;
			buffTimeRange.endTime = i + splitEndTime;
			hotTimeBuff.timeRange.Add(buffTimeRange);
		}
		return hotTimeBuff;
	}

	/// <summary>
	/// Drops events already ended by server time, and the whole event if any buff key is missing
	/// from dtBuffEvent; otherwise inserts or replaces it by _id.
	/// </summary>
	public void GenerateBuffEvent(object obj)
	{
		HotTimeBuff hotTimeBuff = ParseHotTimeBuff(obj);
		if (hotTimeBuff == null)
			return;

		//버프 종료 시간 얻어옴.
		if (hotTimeBuff.endDate <= GiantHandler.Inst.serverTime)
		{
			return;
		}

		var e = hotTimeBuff.buff.GetEnumerator();
		while (e.MoveNext())
		{
			//서버에서 보낸 버프 키 얻어옴 
			if (!Datatable.Inst.dtBuffEvent.ContainsKey(e.Current.buff_key))
			{
				return;
			}
		}

		if (m_BuffEventDic.ContainsKey(hotTimeBuff._id))
		{
			m_BuffEventDic[hotTimeBuff._id] = hotTimeBuff;
		}
		else
		{
			m_BuffEventDic.Add(hotTimeBuff._id, hotTimeBuff);
		}
	}

	/// <summary>
	/// Applies the same checks as GenerateBuffEvent; the indexer assignment adds the event when its
	/// _id is not present.
	/// </summary>
	public void MotifyBuffEvent(object obj)
	{
		HotTimeBuff hotTimeBuff = ParseHotTimeBuff(obj);
		if (hotTimeBuff == null)
			return;

		//버프 종료 시간 얻어옴.
		if (hotTimeBuff.endDate <= GiantHandler.Inst.serverTime)
		{
			return;
		}

		var e = hotTimeBuff.buff.GetEnumerator();
		while (e.MoveNext())
		{
			//서버에서 보낸 버프 키 얻어옴 
			if (!Datatable.Inst.dtBuffEvent.ContainsKey(e.Current.buff_key))
			{
				return;
			}
		}

		m_BuffEventDic[hotTimeBuff._id] = hotTimeBuff;
	}

	/// <summary>
	/// Convert.ToInt32 throws if obj cannot be converted; an unknown id does nothing.
	/// </summary>
	public void RemoveBuffEvent(object obj)
	{
		int _id = Convert.ToInt32(obj);

		if (m_BuffEventDic.ContainsKey(_id))
		{
			m_BuffEventDic.Remove(_id);
		}
	}

	/// <summary>
	/// Clears stopActivation unless the event has already ended.
	/// </summary>
	public void RestartBuffEvent(object obj)
	{
		int _id = Convert.ToInt32(obj);

		if (m_BuffEventDic.ContainsKey(_id))
		{
			//버프 종료 시간 얻어옴.
			if (m_BuffEventDic[_id].endDate <= GiantHandler.Inst.serverTime)
			{
				return;
			}

			m_BuffEventDic[_id].stopActivation = 0;
		}
	}

	/// <summary>
	/// Records the stop moment as the current server time.
	/// </summary>
	public void StopBuffEvent(object obj)
	{
		int _id = Convert.ToInt32(obj);
		if (m_BuffEventDic.ContainsKey(_id))
		{
			m_BuffEventDic[_id].stopActivation = GiantHandler.Inst.serverTime;
		}
	}

	/// <summary>
	/// Counts events whose isProgress is true.
	/// </summary>
	public int GetBuffCount()
	{
		int nCount = 0;

		var e = m_BuffEventDic.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.Value.isProgress == true)
				nCount++;
		}

		return nCount;
	}

	/// <summary>
	/// Two passes: find the smallest reservationTime, then collect every event that has it.
	/// Example: times 500, 300 and 300 give the two events at 300. No events, or all at
	/// long.MaxValue, give an empty list.
	/// </summary>
	public List<HotTimeBuff> GetReservedBuff()
	{
		List<HotTimeBuff> reserveData = new List<HotTimeBuff>();

		long reservatedTime = long.MaxValue;
		var e = m_BuffEventDic.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.Value.reservationTime < reservatedTime)
			{
				reservatedTime = e.Current.Value.reservationTime;
			}
		}

		if (reservatedTime < long.MaxValue)
		{
			e = m_BuffEventDic.GetEnumerator();
			while (e.MoveNext())
			{
				if (e.Current.Value.reservationTime == reservatedTime)
				{
					reserveData.Add(e.Current.Value);
				}
			}
		}
		return reserveData;
	}

	//
	//버프 상태 체크 
	//버프,디버프가 true 리턴 
	public bool IsExistBuff(BUFF_EVENT buffEvent)
	{
		int nEvent = (int)buffEvent;

		var e = m_BuffEventDic.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.Value.isProgress == true)
			{
				if (e.Current.Value.IsExistBuff(nEvent) == true)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sums the value for this buff type across every event in progress.
	/// </summary>
	public float GetBuffValue(BUFF_EVENT buffEvent)
	{
		int nType = (int)buffEvent;
		float fBuffValue = 0;

		var e = m_BuffEventDic.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.Value.isProgress == true)
			{
				fBuffValue += e.Current.Value.GetBuffValue(nType);
			}
		}
		return fBuffValue;
	}

	//버프에의해 할인되는 비용만 체크
	public int GetCostValueByBuff(int cost, BUFF_EVENT buffEvent)
	{
		float fBuffValue = GetBuffValue(buffEvent);
		if (fBuffValue > 0f)
		{
			cost -= (int)(fBuffValue * cost);
		}
		return cost;
	}

	/// <summary>
	/// isBuffFlag is the state the caller last saw; if it no longer matches, a popup is shown, the
	/// update delegate runs on confirm and false is returned.
	/// </summary>
	public bool CheckBuffEvent(BUFF_EVENT buffEvent, bool isBuffFlag)
	{
		if (IsExistBuff(buffEvent) != isBuffFlag)
		{
			//버프 타입이 바뀌었다.
			SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.COMMON_CHANGE_HOTTIME, UITextEnum.COMMON_OK)
				.SetClickButtonAction(() =>
				{
					ExecuteUpdateBuffEventDelegate();
				});
			return false;
		}
		return true;
	}

	public void ExecuteUpdateBuffEventDelegate()
	{
		if (updateBuffEventDelegate != null)
			updateBuffEventDelegate();
	}

	#endregion

	#region ExtraBossReset
	/// <summary>
	/// Time until reset, in the same unit as serverTime, clamped at 0.
	/// </summary>
	public float remainExtraBossResetTime
	{
		get
		{
			float restTimeSeconds = (float)(extraBossResetSvrTime - GiantHandler.Inst.serverTime);
			if(restTimeSeconds < 0)
			{
				return 0;
			}
			return restTimeSeconds;
		}
	}
	#endregion

	#region WorldBoss
	/// <summary>
	/// Null when the season differs from worldBossSeasonInfo; otherwise the shared object after
	/// SetSeason.
	/// </summary>
	public GiantWorldBossData GetWorldBossData(int idSeason)
	{
		if (worldBossSeasonInfo.idSeason != idSeason)
		{
			return null;
		}
		worldBossData.SetSeason(idSeason);
		return worldBossData;
	}
	#endregion WorldBoss

	#region Account
	/// <summary>
	/// Copies user fields into PlayerDataStore.PlayerData; IsEnableReceiveItemMaxValue reads these
	/// copies, so they are only as current as the last call.
	/// </summary>
	public void UpdateAccountInfo()
	{
		PlayerDataStore.PlayerData.MaxEther = user.maxEther;
		PlayerDataStore.PlayerData.MaxDungeonToken = user.maxDungeonToken;
		PlayerDataStore.PlayerData.PlayerLv = user.level;
		PlayerDataStore.PlayerData.Ether = user.ether;
		PlayerDataStore.PlayerData.Ethereum = user.ethereum;
		PlayerDataStore.PlayerData.DungeonToken = user.dungeonTokenCount;
		PlayerDataStore.PlayerData.Gold = user.tGold;
		PlayerDataStore.PlayerData.Cash = user.tCash;
		PlayerDataStore.PlayerData.PlayerXP = user.exp;
		PlayerDataStore.PlayerData.PlayerName = user.nickname;
		PlayerDataStore.PlayerData.ArenaCurrency = user.arenaCurrency;
		PlayerDataStore.PlayerData.Energy = user.energyCount;
		PlayerDataStore.PlayerData.MaxEnergy = user.maxEnergy;        
    }
    #endregion

    #region Guild
    /// <summary>
    /// Copies guild coin and each storage's capacity and stored amount into PlayerData.
    /// </summary>
    public void UpdateGuildData()
	{
		PlayerDataStore.PlayerData.GuildCoin = guildData.coin;
		PlayerDataStore.PlayerData.MaxGuildDarkEther = guildData.GetStorageCapacity(GUILD_BUILDING.STORAGE_DARK);
		PlayerDataStore.PlayerData.MaxGuildLumber = guildData.GetStorageCapacity(GUILD_BUILDING.STORAGE_LUMBER);
		PlayerDataStore.PlayerData.MaxGuildCubic = guildData.GetStorageCapacity(GUILD_BUILDING.STORAGE_CUBIC);

		PlayerDataStore.PlayerData.GuildDarkEther = guildData.GetGuildBuildingPoint(GUILD_BUILDING.STORAGE_DARK);
		PlayerDataStore.PlayerData.GuildLumber = guildData.GetGuildBuildingPoint(GUILD_BUILDING.STORAGE_LUMBER);
		PlayerDataStore.PlayerData.GuildCubic = guildData.GetGuildBuildingPoint(GUILD_BUILDING.STORAGE_CUBIC);
	}
	#endregion

	#region Arena&Duel
	/// <summary>
	/// Arena takes priority when both seasons are on and is also the default when neither is.
	/// </summary>
	public ARENADUEL_TYPE GetArenaDuelType()
	{
		if (arenaSeasonInfo.IsOnSeason())
		{
			return ARENADUEL_TYPE.ARENA;
		}
		else if (duelSeasonInfo.IsOnSeason())
		{
			return ARENADUEL_TYPE.DUEL;
		}

		return ARENADUEL_TYPE.ARENA;
	}
	#endregion

	#region Deck
	/// <summary>
	/// Returns null when nothing changed; otherwise stores and returns a new list of the first
	/// deckCount entries. Example: deck [5, 7, 9, 0] with count 3 saves [5, 7, 9].
	/// </summary>
	public List<int> ChangeSaveDeck(DECK_TYPE type, int[] deck, int deckCount)
	{
		if (!IsChangeSaveDeck(type, deck, deckCount))
		{
			return null;
		}

		List<int> saveDeck = new List<int>();
		for (int i = 0; i < deckCount; ++i)
		{
			saveDeck.Add(deck[i]);
		}

		saveDecks[(int)type] = saveDeck;

		return saveDeck;
	}

	/// <summary>
	/// Compares order-sensitively: a missing saved deck, a different length or any differing
	/// position counts as a change.
	/// </summary>
	bool IsChangeSaveDeck(DECK_TYPE type, int[] deck, int deckCount)
	{
		int key = (int)type;

		List<int> saveDeck;
		if (!saveDecks.TryGetValue(key, out saveDeck))
		{
			return true;
		}

		if (saveDeck.Count != deckCount)
		{
			return true;
		}

		for (int i = 0; i < deckCount; ++i)
		{
			if (saveDeck[i] != deck[i])
			{
				return true;
			}
		}

		return false;
	}
	#endregion Deck
}
