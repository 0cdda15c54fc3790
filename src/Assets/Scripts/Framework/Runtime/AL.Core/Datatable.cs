/*
 * Declares data-table row types as nested classes of the partial Datatable, each holding one row's
 * values as public fields. Text columns are not stored; each text property calls
 * Datatable.Inst.GetML on every read, passing the row's runtime type, the column name and the
 * row's key as a string. Season, shop and event rows keep raw date strings and fill matching long
 * fields only when OnLoaded runs MakeTime on them. SettingData copies SettingWorld key/value rows
 * into its fields, and RankingRewardDataGroup folds ranking reward rows into a ranked group with a
 * display title. Two loaders parse on a worker task, flag _failure on error and then queue the
 * caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DT = Datatable;

public partial class Datatable
{
	#region Game table
	public partial class PassiveSkill
	{
	}

	public class PlantLimit
	{
		public int BuildingID;
		public int ID;
		public int Limit;
		public int ProductionEnableHallLevel;
		public int StorageEnableHallLevel;
	}

	/// <summary>
	/// Integer-only row with no derived values; every field keeps its default 0 until the loader
	/// sets it.
	/// </summary>
	public class PlantProduction
	{
		public int BuildingID;
		public int BuildTime;
		public int Capacity;
		public int CostItemID;
		public int CostItemVal;
		public int EnableHallLevel;
		public int ID;
		public int IsFreeComplete;
		public int Level;
		public int ProductionPower;
	}

	public class PlantStorage
	{
		public int BuildingID;
		public int BuildTime;
		public int Capacity;
		public int CapacityGap;
		public int CostItemID;
		public int CostItemVal;
		public int EnableHallLevel;
		public int ID;
		public int IsFreeComplete;
		public int Level;
	}

	/// <summary>
	/// Name is not a stored column: each read calls GetML with this type, the column "Name" and ID
	/// as text, so ID must be set before Name is read, and nothing is cached between reads.
	/// </summary>
	public class PurchaseCategory
	{
		public string Icon;
		public int ID;
		public int IsVisible;
		public int LootBoxNotice;
		public int Order;
		public int Width;
		public virtual string Name
		{
			get
			{
				// GetType() returns the runtime type, so a subclass of this row would look up its
				// text under its own type, not under PurchaseCategory.
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
	}

	public class PurchaseHitCategory
	{
		public int GoodsID;
		public int Key;
	}

	/// <summary>
	/// Text for this row is keyed by Key rather than an ID field, for example Key 12 looks up "12"
	/// in the "Name" column.
	/// </summary>
	public class PurchaseSubCategory
	{
		public int CategoryID;
		public int IsVisible;
		public int Key;
		public int LootBoxNotice;
		public int Width;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", Key.ToString());
			}
		}
	}

	public class PushLeftUser
	{
		public int Key;
		public int Seconds;
		/// <summary>
		/// Message and Title use the same Key and differ only in the column name passed to GetML.
		/// </summary>
		public virtual string Message
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Message", Key.ToString());
			}
		}
		public virtual string Title
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Title", Key.ToString());
			}
		}
	}

	public class PushMsg
	{
		public int ID;
		public virtual string Message
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Message", ID.ToString());
			}
		}
		public virtual string SettingName
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "SettingName", ID.ToString());
			}
		}
		public virtual string Title
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Title", ID.ToString());
			}
		}
	}

	public class PvpCost
	{
		public int Count;
		public int RevengeRetryGold;
		public int SearchRetryGold;
	}

	/// <summary>
	/// Several rows can share a Grade and differ in InnerGrade, and they then share one Name.
	/// </summary>
	public class PvpGrade
	{
		public int AccumPoint;
		public int Cash;
		public int Class;
		public int Gold;
		public int Grade;
		public int InnerGrade;
		public virtual string Name
		{
			get
			{
				// The lookup uses Grade, not InnerGrade, so rows with Grade 3 and InnerGrade 1 or
				// 2 both read the text stored under "3".
				return Datatable.Inst.GetML(GetType(), "Name", Grade.ToString());
			}
		}
	}

	/// <summary>
	/// Start, End, RewardStart and RewardEnd are the loaded strings, and the four long fields below
	/// are derived from them.
	/// </summary>
	public class PvpSeason
	{
		public string End;
		public string RewardEnd;
		public string RewardStart;
		public int Season;
		public string Start;

		/// <summary>
		/// These stay 0 until OnLoaded runs, so a time check made before loading compares against
		/// 0.
		/// </summary>
		public long StartTime;
		public long EndTime;
		public long RewardStartTime;
		public long RewardEndTime;

		/// <summary>
		/// Each string is passed to MakeTime and the result is stored in the long field of the same
		/// role, for example Start becomes StartTime.
		/// </summary>
		public void OnLoaded()
		{
			StartTime = MakeTime(Start);
			EndTime = MakeTime(End);
			RewardStartTime = MakeTime(RewardStart);
			RewardEndTime = MakeTime(RewardEnd);
		}
	}

	public class PvpWeeklyReward
	{
		public int Cash;
		public int MedalImage;
		public int Ranking;
		public int RewardGroup;
	}

	public class ResearchCost
	{
		public int CostItemID;
		public int CostItemVal;
		public int CostType;
		public int EnableHallLevel;
		public int ID;
		public int IsFreeComplete;
		public int Level;
		public int UpgradeTime;
	}

	/// <summary>
	/// Desc, Name and Summary all use the same ID and differ only in the column name given to
	/// GetML.
	/// </summary>
	public class ResearchSkill
	{
		public int GroupID;
		public int ID;
		public int ResearchCostType;
		public int Stat1;
		public int Stat2;
		public float StatAdd;
		public int StatCal;
		public int StatDisplay;
		public int StatType;
		public string TargetGroup;
		public string TargetRole;
		public virtual string Desc
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Desc", ID.ToString());
			}
		}
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
		public virtual string Summary
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Summary", ID.ToString());
			}
		}
	}

	public class ReservedPos
	{
		public string MeleePositions;
		public int PosID;
		public string RangePositions;
	}

	/// <summary>
	/// List-like columns appear as separate fields with numeric suffixes: six OneMoreCash values
	/// and three each of RetryCostItemID and RetryCostItemVal.
	/// </summary>
	public class Search_Area
	{
		public int Area;
		public int AutoExplorationMainQuest;
		public int AutoExplorationSearchCount;
		public int BossStage;
		public int Difficulty;
		public int DungeonID;
		public int ID;
		public int MaxBossPoint_0;
		public int MaxBossPoint_1;
		public int MaxDungeonEP;
		public int MaxFeverStar;
		public int NumEP;
		public int NumFloor;
		public int OneMoreCash_0;
		public int OneMoreCash_1;
		public int OneMoreCash_2;
		public int OneMoreCash_3;
		public int OneMoreCash_4;
		public int OneMoreCash_5;
		public int Region;
		public int RetryCostItemID_0;
		public int RetryCostItemID_1;
		public int RetryCostItemID_2;
		public int RetryCostItemVal_0;
		public int RetryCostItemVal_1;
		public int RetryCostItemVal_2;
		public int SearchCostItemID;
		public int SearchCostItemVal;
		public int SearchIDForUnlock;
		public int StartFloor;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
	}

	public class Search_Region
	{
		public int Difficulty;
		public int DungeonID;
		public int ID;
		public int Region;
		/// <summary>
		/// This string field has the same name as the Search_Area row class. Inside Search_Region
		/// the simple name means this field, so the class has to be reached as
		/// Datatable.Search_Area here.
		/// </summary>
		public string Search_Area;
		public int StartFloor;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
	}

	public class SearchBuff
	{
		public int ID;
		public int StatDisplay;
		public int StatID;
		public int StatIDType;
		public int StatOperator;
		public int StatType;
		public float StatVal_0;
		public float StatVal_1;
		public float StatVal_2;
		public int Type;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
		public virtual string Tooltip
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Tooltip", ID.ToString());
			}
		}
	}

	/// <summary>
	/// ID is a string, so ToString hands it back unchanged as the lookup key, and a null ID throws
	/// when Text is read.
	/// </summary>
	public class ServerErrorText
	{
		public string ID;
		public virtual string Text
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Text", ID.ToString());
			}
		}
	}

	/// <summary>
	/// MakeSettingData reads only Key and Value from these rows. Type is carried along but not
	/// consulted there.
	/// </summary>
	public class SettingWorld
	{
		public string Key;
		public string Type;
		public string Value;
	}

	/// <summary>
	/// Costs are spread over four numbered ID and value columns instead of a list.
	/// </summary>
	public class SkillHeroCost
	{
		public int CostItemID_0;
		public int CostItemID_1;
		public int CostItemID_2;
		public int CostItemID_3;
		public int CostItemVal_0;
		public int CostItemVal_1;
		public int CostItemVal_2;
		public int CostItemVal_3;
		public int Key;
		public int Level;
		public int SkillIndex;
	}

	public class SkillInitLevel
	{
		public int AcquireEvo;
		public int RefRank;
		public int SkillIndex;
	}

	public class SkillSet
	{
		public int CharID;
		public int CharSkillIndex;
		public int FakeKey;
		public int IsDanger;
		public int SkillID;
		public int Type;
	}

	public class StageData
	{
		public float FatalGaugeRate;
		public int Grade;
		public int Scene;
		public int StageHelperIndex;
		public int StageID;
		public int SupportHero;
		public int Type;
		public int ValidArea;
	}

	public class StageEnemiesInfo
	{
		public int AdjustEvo;
		public int AdjustLevel;
		public int AdjustRank;
		public float Damage;
		public float Def;
		public int EnemyID;
		public int FakeKey;
		public int Leader;
		public float MaxHP;
		public int RandomGroup;
		public int StageID;
	}

	public class StageReward
	{
		public int DisplayOnCard;
		public int ItemID;
		public int ItemValMax;
		public int ItemValMin;
		public int Key;
		public float Rate;
		public int StageID;
	}

	public class StatData
	{
		public float DexBase;
		public float DexUp;
		public int ID;
		public float IntBase;
		public float IntUp;
		public float StrBase;
		public float StrUp;
		public float VitBase;
		public float VitUp;
	}

	public class SummonData
	{
		public string BirthEffect;
		public int BonusStatGroupID;
		public int CharID;
		public int ItemTreeID;
		public int MaxNum;
		public int StatDataID;
		public int SummonID;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", SummonID.ToString());
			}
		}
	}

	/// <summary>
	/// Sale dates arrive as SaleStartDate and SaleEndDate strings and become StartTime and EndTime
	/// in OnLoaded.
	/// </summary>
	public class SummonShop
	{
		public int Category;
		public int GoodsId_0;
		public int GoodsId_1;
		public int ID;
		public string ImageRes;
		public int MainQuestID;
		public int MaxSummonCount;
		public string SaleEndDate;
		public string SaleStartDate;
		public int SortOrder;
		public int TagType;
		public int TriggerSummonShopID;

		public long StartTime;
		public long EndTime;

		public virtual string DescText
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "DescText", ID.ToString());
			}
		}
		public virtual string GoodsLabel_0
		{
			get
			{
				// The column name passed here uses a dot ("GoodsLabel.0") while the property uses
				// an underscore. The dotted string is what reaches GetML.
				return Datatable.Inst.GetML(GetType(), "GoodsLabel.0", ID.ToString());
			}
		}
		public virtual string GoodsLabel_1
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "GoodsLabel.1", ID.ToString());
			}
		}
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
		public virtual string UnlockText
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "UnlockText", ID.ToString());
			}
		}

		/// <summary>
		/// The field names do not match the columns: SaleStartDate fills StartTime and SaleEndDate
		/// fills EndTime. Both stay 0 until this runs.
		/// </summary>
		public void OnLoaded()
		{
			StartTime = MakeTime(SaleStartDate);
			EndTime = MakeTime(SaleEndDate);
		}
	}

	public class SummonShopCategory
	{
		public int ID;
		public int IsVisible;
		public int LootBoxNotice;
		public int Order;
		public int Width;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
	}

	public class Tip
	{
		public string Image;
		public int Key;
		public int LvMax;
		public int LvMin;
		public virtual string Text
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Text", Key.ToString());
			}
		}
		public virtual string Title
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Title", Key.ToString());
			}
		}
	}

	public class TowerData
	{
		public int CharID;
		public int CostItemID;
		public int CostItemVal;
		public int EnableHallLevel;
		public int Grade;
		public int ItemTreeID;
		public int StatDataID;
		public int TowerID;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", TowerID.ToString());
			}
		}
	}

	public class TowerUpCost
	{
		public int BattleEvo;
		public int BattleLevel;
		public int BattleRank;
		public int CostItemID_0;
		public int CostItemID_1;
		public int CostItemID_2;
		public int CostItemVal_0;
		public int CostItemVal_1;
		public int CostItemVal_2;
		public int EnableHallLevel;
		public int Level;
	}

	public class Transmute
	{
		public string ChoiceCostIcon;
		public int ChoiceCostItemGroupID;
		public int CostItemID_0;
		public int CostItemID_1;
		public int CostItemID_2;
		public int CostItemVal_0;
		public int CostItemVal_1;
		public int CostItemVal_2;
		public string Icon;
		public int ID;
		public int TargetItemID;
		public int TargetItemVal;
		public int Tier;
		public int Time;
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}
		public virtual string Tooltip
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Tooltip", ID.ToString());
			}
		}
	}

	public class TransSlot
	{
		public int EnableCash;
		public int EnableHallLevel;
		public int ID;
	}

	public class TreasureChest
	{
		public int Grade;
		public int ID;
	}

	/// <summary>
	/// Text is read through GetML on every access, keyed by ID as text.
	/// </summary>
	public class UIText
	{
		public int ID;
		public virtual string Text
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Text", ID.ToString());
			}
		}
	}

	public class WebEvent
	{
		public string BeginDate;
		public string EndDate;
		public string IconLink;
		public int ID;
		public int MainIcon;
		public string MainIconLink;
		public string WebAddress;

		public long StartTime;
		public long EndTime;

		public virtual string IconName
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "IconName", ID.ToString());
			}
		}
		public virtual string Name
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Name", ID.ToString());
			}
		}

		/// <summary>
		/// BeginDate feeds StartTime and EndDate feeds EndTime. The other string fields are left as
		/// loaded.
		/// </summary>
		public void OnLoaded()
		{
			StartTime = MakeTime(BeginDate);
			EndTime = MakeTime(EndDate);
		}
	}

	public class WorldBoss
	{
		public int ID;
		public int MinDamage;
		public int WorldBossOption_ID1;
		public int WorldBossOption_ID2;
		public int WorldBossStageID;
	}

	public class WorldBossBaseReward
	{
		public int Count;
		public int FakeKey;
		public int Grade;
		public int RewardBundleID;
		public int TreasureChestID;
	}

	/// <summary>
	/// Same shape as WorldBossTotalReward. A RankingRewardDataGroup constructor reads its
	/// RewardGroup, RankingNum, RankingRate and its two item slots.
	/// </summary>
	public class WorldBossBestReward
	{
		public int ID;
		public int RankingNum;
		public float RankingRate;
		public int RewardBundleID;
		public int RewardGroup;
		public int RewardItemID_0;
		public int RewardItemID_1;
		public int RewardItemVal_0;
		public int RewardItemVal_1;
	}

	public class WorldBossOption
	{
		public int HeroBan;
		public string Icon;
		public int ID;
		public int NumberColor;
		public int Stat1;
		public int Stat2;
		public float StatAdd;
		public int StatCal;
		public int StatDisplay;
		public int StatType;
		public string TargetGroup;
		public int TargetMethod;
		public string TargetRole;
		public virtual string Desc
		{
			get
			{
				return Datatable.Inst.GetML(GetType(), "Desc", ID.ToString());
			}
		}
	}

	public class WorldBossRage
	{
		public int Key;
		public float Multiplier;
		public int Second;
	}

	public class WorldBossSeason
	{
		public string End;
		public int RewardBundleID;
		public string RewardEnd;
		public string RewardStart;
		public int Season;
		public string Start;
		public int WorldBossID;

		public long StartTime;
		public long EndTime;
		public long RewardStartTime;
		public long RewardEndTime;

		/// <summary>
		/// Same conversion as PvpSeason.OnLoaded, one MakeTime call per date string.
		/// </summary>
		public void OnLoaded()
		{
			StartTime = MakeTime(Start);
			EndTime = MakeTime(End);
			RewardStartTime = MakeTime(RewardStart);
			RewardEndTime = MakeTime(RewardEnd);
		}
	}

	public class WorldBossTotalReward
	{
		public int ID;
		public int RankingNum;
		public float RankingRate;
		public int RewardBundleID;
		public int RewardGroup;
		public int RewardItemID_0;
		public int RewardItemID_1;
		public int RewardItemVal_0;
		public int RewardItemVal_1;
	}
	#endregion

	#region Custom Table
	/// <summary>
	/// Holds world settings as typed fields. They keep their defaults, 0 or null for strings, until
	/// MakeSettingData is run.
	/// </summary>
	public class SettingData
	{
		public int ServerTimeOffsetHour;
		public int TermsOfServiceVersion;
		public int LimitMoneyAndResource;
		public int LimitNumPerItem;
		public int MaxCash;
		public int MaxGold;
		public int MaxEthereum;
		public int OpenedRegionNormal;
		public int OpenedRegionHard;
		public int OpenedRegionDungeon;
		public int FreeTreasureAddTime;
		public int FreeTreasureMaxStock;
		public int FeverCountPerLv;
		public int MaxCraftNumTimeFactor;
		public int MailForeverTime;
		public int RaidJoinTime;
		public int RaidBattleTime;
		public int RaidServerTime;
		public float RaidWinHP;
		public int RaidHistoryNum;
		public int DungeonOpenArea;
		public int DungeonTokenChargeCoolTime;
		public int EnergyChargeCoolTime;
		public int TickerShowTime;
		public int HotTimeReservationTime;
		public int HeroMaxLevel;
		public int HeroMaxLevelPerEvo;
		public int HeroMaxRank;
		public float EvoUpStatMultiplier;
		public int FpsGrade1;
		public int FpsGrade2;
		public int FpsGrade3;
		public int MonsterTime;
		public int BossTime;
		public int PvpTime;
		public int GroupBattleTime;
		public int TouchMaxCharge;
		public int OneMoreLimit;
		public int MaxEliteHeroNum;
		public int MaxSupportHeroNum;
		public float FatalRankRate;
		public int InscriptionMaxLv;
		public int InscriptionEnchantMaxPerLv;
		public float InscriptionEnchantPower;
		public float InscriptionEnchantBonusPower;
		public int SearchBuffLife;
		public int HqRewardOfItemGrade;
		public int HqRewardOfGold;
		public int HqRewardOfEther;
		public int HqRewardOfCash;
		public int HallEnableMasterLevel;
		public int CoreMaxEnchantLevel;
		public int CoreNotAllowedGradeDiffOnEnchant;
		public int HeroMaxEvo;
		public int CoreMaxEvo;
		public int CoreMaxRank;
		public int CoreMaxEnchantMaterial;
		public int CoreSalePriceFactor;
		public int CoreMaxSaleCount;
		public int CoreSaleWarningEvo;
		public int CoreSaleWarningRank;
		public int CoreEnchantCostEvoFactor;
		public int CoreMaxInvenLevel;
		public float CoreEnchantCostRankFactor;
		public float CoreStatFactorAsRank;
		public int CoreSynthesisEnableEvo;
		public int CoreDecomposeEnableEvo;
		public int PvpInfoRequestTime;
		public int PvpWeeklyRewardMatchCount;
		public int PvpDefenseGoldBase;
		public int PvpDefenseEnableArea;
		public int PvpRevengeEnableArea;
		public int PvpResetPoint;
		public int GuildCreationGold;
		public int GuildDonationCoolTime;
		public int GuildDonationNum0;
		public int GuildDonationNum1;
		public int GuildDonationNum2;
		public int CheckPostPollingInterval;
		public string PublicIpCheckUrl;
		public string DownloadLinkUrl;
		public float TransmuteCancelReturnRate;
		public int BossPointBoxValue;
		public int ArenaSearchIDForUnlock;
		public int ArenaMatchingLimitTime;
		public int ArenaBattleTime;
		public int MaxArenaSupportHeroNum;
		public int ArenaResetCalculateStart;
		public int DuelEnableArea;
		public int DuelTime;
		public int DuelDailyMaxCount;
		public int DuelAttendRewardCount;
		public int DuelAttendCash;
		public float DuelBattleAdvantage;
		public int PurchaseSubCategoryGroupBattle;
		public int PurchaseSubCategoryArena;
		public int ChatCheckTime;
		public int ChatCheckCount;
		public int ChatInputLimit;
		public int AllChatHeroEvo;
		public string NoLastOneChar;
		public float InstantCompleteCostOnWorkroom;
		public float InstantCompleteCostOnBuild;
		public float InstantCompleteCostOnResearch;
		public float InstantCompleteCostOnAssign;
		public float InstantCompleteCostOnInscription;
		public float InstantCompleteCostOnGroupBattle;
		public float InstantCompleteCostOnHeroCoolTime;
		public int PveCheckCycle;
		public int PackageDownloadCount;
		public float PackageDownloadSize;
		public int AutoSettingEnableArea;
		public int DeckSlotEnableArea;
		public int GlobalThreadCount;
		public float ChainTouchDelay;
		public int WorldBossTime;
		public int WorldBossToken;
		public int WorldBossTokenCash;
		public int WorldBossEnableSearchID_Normal;
		public int WorldBossEnableSearchID_Hard;
		public int GBCalculateTime;
		public int GBGiantNumMin;
		public int GBGiantSettingEndTime;
		public int GBGiantSettingCost;
		public int GBMinHeroRank;
		public int GBHeroCoolTime;
		public int GBOneAttackTime;
		public float GBMinDealRate;
		public int GBGiantHpBoost;
		public int GBBetaSeasonActive; // 베타시즌 여부
		public int GBOffSeasonDay; // 비시즌 기간
		public int HeroEquipSwapCost;
		public int AutoExplorationMaxCount;
		public float AutoExplorationCardOpenTime;
		public float AutoExplorationWaitTime;
		public int AutoExplorationEnableArea;
		public int AchieveNPCCharacterID;
		public int LobbyCharacterReplaceDurationSec;

		/// <summary>
		/// Builds a Hashtable from each row's own Key and Value strings, then hands that table and
		/// this instance to AL.Util.GetFields. The outer dictionary key is ignored.
		/// </summary>
		public void MakeSettingData(Dictionary<string, SettingWorld> dtSettingWorld)
		{
			Hashtable keyPairTable = new Hashtable();
			foreach (var kp in dtSettingWorld)
			{
				SettingWorld settingWorld = kp.Value;
				// Hashtable.Add throws ArgumentException when two rows share a Key and
				// ArgumentNullException on a null Key, and that happens before GetFields is
				// reached. An empty dictionary passes an empty table.
				keyPairTable.Add(settingWorld.Key, settingWorld.Value);
			}
			AL.Util.GetFields(this, keyPairTable);
		}
	}

	/// <summary>
	/// One group starts from a single reward row with minRanking and maxRanking both set to its
	/// RankingNum. ApplyReward widens the range from further rows, and GetTitle turns the range or
	/// the rate into display text.
	/// </summary>
	public class RankingRewardDataGroup
	{
		public int rewardGroup;
		public int minRanking;
		public int maxRanking;
		public float rate;
		/// <summary>
		/// Each entry pairs an item ID with its value, in slot order.
		/// </summary>
		public List<IntVector2> rewards = new List<IntVector2>();

		public RankingRewardDataGroup(WorldBossTotalReward data)
		{
			rewardGroup = data.RewardGroup;
			// A RankingNum of 0 leaves both bounds at 0, and GetTitle then shows the rate instead
			// of a rank.
			minRanking = maxRanking = data.RankingNum;
			rate = data.RankingRate;
			rewards.Clear();
			// Slots with item ID 0 are skipped, so the list holds zero to two pairs. For example,
			// ID_0 1001 with value 50 and ID_1 0 give the single pair (1001, 50).
			if (data.RewardItemID_0 != 0)
				rewards.Add(new IntVector2(data.RewardItemID_0, data.RewardItemVal_0));
			if (data.RewardItemID_1 != 0)
				rewards.Add(new IntVector2(data.RewardItemID_1, data.RewardItemVal_1));
		}

		public RankingRewardDataGroup(WorldBossBestReward data)
		{
			rewardGroup = data.RewardGroup;
			minRanking = maxRanking = data.RankingNum;
			rate = data.RankingRate;
			rewards.Clear();
			if (data.RewardItemID_0 != 0)
				rewards.Add(new IntVector2(data.RewardItemID_0, data.RewardItemVal_0));
			if (data.RewardItemID_1 != 0)
				rewards.Add(new IntVector2(data.RewardItemID_1, data.RewardItemVal_1));
		}

		/// <summary>
		/// Same as the other constructors, except it reads a third item slot, so the list can hold
		/// up to three pairs.
		/// </summary>
		public RankingRewardDataGroup(DuelRankReward data)
		{
			rewardGroup = data.RewardGroup;
			minRanking = maxRanking = data.RankingNum;
			rate = data.RankingRate;
			rewards.Clear();
			if (data.RewardItemID_0 != 0)
				rewards.Add(new IntVector2(data.RewardItemID_0, data.RewardItemVal_0));
			if (data.RewardItemID_1 != 0)
				rewards.Add(new IntVector2(data.RewardItemID_1, data.RewardItemVal_1));
			if (data.RewardItemID_2 != 0)
				rewards.Add(new IntVector2(data.RewardItemID_2, data.RewardItemVal_2));
		}

		/// <summary>
		/// Widens the rank range by one bound per call. With min=max=5, a call with 3 sets min to 3
		/// and returns, a later call with 8 sets max to 8, and a call with 6 changes nothing.
		/// </summary>
		public void ApplyReward(int ranking, float rate)
		{
			// A ranking of 0 never lowers minRanking, so a zero-ranked call cannot push the group
			// into the rate title in GetTitle.
			if (ranking != 0 && minRanking > ranking)
			{
				minRanking = ranking;
				return;
			}
			// Because of the early return above, a call that lowered min never also raises max.
			if (maxRanking < ranking)
			{
				maxRanking = ranking;
				return;
			}
		}

		/// <summary>
		/// Picks one of three titles. Nonzero equal bounds show a single rank, nonzero differing
		/// bounds show a range, and minRanking 0 shows the rate as a percentage.
		/// </summary>
		public string GetTitle()
		{
			if (minRanking != 0 && minRanking == maxRanking)
			{
				return Datatable.Inst.GetUIText(UITextEnum.WORLD_BOSS_REWARD_RANKING_FORMAT, new object[]{ minRanking });
			}
			else if (minRanking != 0 && minRanking != maxRanking)
			{
				// The range string is built first, for example 3 and 8 give "3~8", and is then
				// passed as the one argument of the same format used for a single rank.
				return Datatable.Inst.GetUIText(UITextEnum.WORLD_BOSS_REWARD_RANKING_FORMAT, new object[]{ AL.Util.StringFormat("{0}~{1}", new object[]{ minRanking, maxRanking }) });
			}
			else
			{
				// The rate is scaled by 100 before formatting, so 0.05 is passed as 5.
				return Datatable.Inst.GetUIText(UITextEnum.WORLD_BOSS_REWARD_RATE_FORMAT, new object[]{ rate * 100 });
			}
		}
	}
	#endregion

	/// <summary>
	/// A null obj sets _failure and calls cb at once on the caller's path. Otherwise LoadDatatable
	/// runs inside a thread task, and cb is queued afterwards whether or not loading succeeded, so
	/// callers must check _failure.
	/// </summary>
	void LoadSettingData(IDictionary obj, Action cb)
	{
		if (obj == null)
		{
			_failure = true;
			if (cb != null)
				cb();
			return;
		}

		// Parsing runs inside Global.Inst.PushThreadTask, so this method returns before
		// LoadDatatable has finished.
		Global.Inst.PushThreadTask(() => {
			try
			{
				LoadDatatable(obj);
			}
			catch (Exception e)
			{
				// The exception object is not kept. _failure is the only record of the failure,
				// and cb still runs afterwards.
				_failure = true;
			}

			// The callback is queued through Global.Inst.PushTask from inside the thread task
			// rather than called there, so it runs only after parsing has finished or failed.
			Global.Inst.PushTask(() => {
				if (cb != null)
					cb();
			});
		});
	}

	/// <summary>
	/// Same flow as LoadSettingData, but the work is ToJson with the optional loadDT delegate. cb
	/// and loadDT both default to null, and a null cb is skipped on every path.
	/// </summary>
	void LoadPureJSON(IDictionary obj, Action cb = null, Action<object, object> loadDT = null)
	{
		if (obj == null)
		{
			_failure = true;
			if (cb != null)
				cb();
			return;
		}

		Global.Inst.PushThreadTask(() => {
			try
			{
				ToJson(obj, loadDT);
			}
			catch (Exception e)
			{
				// As in LoadSettingData, the error only sets _failure and the queued callback
				// still follows.
				_failure = true;
			}

			Global.Inst.PushTask(() => {
				if (cb != null)
					cb();
			});
		});
	}
}
