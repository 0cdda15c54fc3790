/*
 * Models expedition-side data: a raided base snapshot, item entries, a PVP opponent's loadout and
 * world boss season settings. The raid data keeps mainPlant in step with its plant dictionary
 * through an update callback. From that plant it derives lootable resources out of the production
 * slots, and combat power out of the giant sitting in the plant's giant socket. The join and
 * server deadlines add table-driven second counts, scaled to milliseconds, to raidStartTime. The
 * world boss class needs SetSeason called first, since idStage and minDamage read the row that
 * call caches and return zero while it is null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class _GiantEPBaseRaidData : GiantNameElement
{
	public long uidBaseRaid;
	public int level;
	public int hallLevel;
	public long raidStartTime;
	public int check;
	public int resource;
	public GiantDictionary<int, GiantPlantData> plant = new GiantDictionary<int, GiantPlantData>();
	public GiantDictionary<int, GiantGiantData> giant = new GiantDictionary<int, GiantGiantData>();
	public GiantDictionary<int, GiantTowerData> tower = new GiantDictionary<int, GiantTowerData>();
	public GiantDictionary<int, int> researchSkill = new GiantDictionary<int, int>();
}
public class GiantEPBaseRaidData : _GiantEPBaseRaidData
{
	[NonSerialized] public GiantPlantData mainPlant;

	public GiantEPBaseRaidData()
	{
		// Each update the plant dictionary reports replaces mainPlant with the reported plant, so
		// the last plant updated is the one totalResource and mainGiant read; the finalizer
		// removes this handler again.
		plant.updateDelegate += OnUpdatePlant;
	}

	~GiantEPBaseRaidData()
	{
		plant.updateDelegate -= OnUpdatePlant;
	}

	public bool isCheck => check != 0;

	/// <summary>
	/// Joining is open only while server time is strictly before raidStartTime plus the join
	/// window.
	/// </summary>
	public bool isAbleJoin => raidJoinEndTime > GiantHandler.Inst.serverTime;

	/// <summary>
	/// Table times are in seconds and raidStartTime is in milliseconds; e.g. a 3600 s setting ends
	/// the raid 3,600,000 ms after it starts.
	/// </summary>
	public long raidServerEndTime => raidStartTime + (Datatable.Inst.settingData.RaidServerTime * 1000);

	public long raidJoinEndTime => raidStartTime + (Datatable.Inst.settingData.RaidJoinTime * 1000);

	/// <summary>
	/// Null when no main plant is set or its giantSocket has no entry in giant.
	/// </summary>
	public GiantGiantData mainGiant => (mainPlant == null || !giant.ContainsKey(mainPlant.giantSocket)) ? null : giant[mainPlant.giantSocket];

	public int totalResource
	{
		get
		{
			if (!Datatable.Inst.dtHall.ContainsKey(hallLevel)) return 0;
			// Stored loot is the hall's raid rate times resource, truncated; e.g. rate 0.2 and
			// 1,000 resource give 200.
			var total = (int)(Datatable.Inst.dtHall[hallLevel].StorageRaidRate * resource);

			if (mainPlant != null)
			{
				int ability, capacity;

				var idBuilding = (BUILDING)mainPlant.idPlant;
				// Slots are probed by index 0 to Count-1, so a key outside that range is never
				// counted.
				for (var i = 0; i < mainPlant.productSlot.Count; i++)
				{
					if (mainPlant.productSlot.ContainsKey(i))
					{
						var production = mainPlant.productSlot[i];
						if (production.level > 0
							&& production.productTime > 0
							&& Datatable.Inst.GetPlantProductionAbility(idBuilding, production.level, out ability, out capacity))
						{
							// Output accrued from productTime up to raid start: hourly ability
							// scaled by elapsed milliseconds and capped per slot; e.g. ability 600
							// with 1,800,000 ms elapsed gives 300, cut to 250 if capacity is 250.
							total += Mathf.Min((int)(ability * (float)(raidStartTime - production.productTime) / 3600000f), capacity);
						}
					}
				}
			}

			return total;
		}
	}

	public long combatPoint
	{
		get
		{
			var giantData = mainGiant;
			return giantData == null ? 0 : Giant.Util.GetGiantCombatPoint(giantData, researchSkill);
		}
	}

	void OnUpdatePlant(int idPlant, GiantPlantData plant)
	{
		mainPlant = plant;
	}
}
public class _GiantEPItemData : GiantNetElement
{
	public int value;
	public int quantity;
}
public class GiantEPItemData : _GiantEPItemData
{
	[NonSerialized] public int idItem;

	protected override bool SetKey(object key)
	{
		return int.TryParse(key.ToString(), out idItem);
	}
}
public class _GiantEPPVPData : GiantNameElement
{
	//유저 레벨
	public int level;

	//유저 랭크
	public int grade;

	//PVP DuelPoint
	public int duelPoint;

	//PVP 장착 영웅,장착 강화점수(ResearchSkill)
	public GiantDictionary<int, GiantHeroData> hero = new GiantDictionary<int, GiantHeroData>();
	public GiantDictionary<int, int> researchSkill = new GiantDictionary<int, int>();

	//PVP 장착 코어
	public GiantDictionary<int, GiantCoreData> core = new GiantDictionary<int, GiantCoreData>();
}
public class GiantEPPVPData : _GiantEPPVPData
{
	public long uidPvpHeroLog;

	public long combatPoint
	{
		get
		{
			int heroCount = hero.Count;
			// No heroes returns zero, which also keeps the average below from dividing by zero.
			if (heroCount <= 0) return 0;

			double combatPoint = 0;
			Dictionary<int, GiantHeroData>.Enumerator enumerator = hero.GetEnumerator();
			StatCalculator statCalc = Giant.Util.GetStatCalculator();
			while (enumerator.MoveNext())
			{
				// One shared calculator is reloaded for each hero with the shared core and
				// researchSkill sets plus that hero's costume.
				statCalc.SetData(enumerator.Current.Value, null, core, researchSkill, enumerator.Current.Value.GetEquipCostumeID());
				combatPoint += statCalc.GetCombatPoint(true);
			}

			// Mean power over the heroes, truncated; e.g. 1000 and 1501 give 1250.
			return (long)(combatPoint / heroCount);
		}
	}
}
public class GiantWorldBossData
{
	public int idSeason;

	Datatable.WorldBoss dtWorldBoss;

	public void SetSeason(int idSeason)
	{
		this.idSeason = idSeason;
		// The cached row may be null for an unknown season.
		this.dtWorldBoss = Datatable.Inst.GetWorldBoss(idSeason);
	}

	public int idStage => dtWorldBoss == null ? 0 : dtWorldBoss.WorldBossStageID;

	public int minDamage => dtWorldBoss == null ? 0 : dtWorldBoss.MinDamage;

	public float hp
	{
		get
		{
			var worldBossSeasonInfo = AccountDataStore.instance.worldBossSeasonInfo;
			// Only the season the account is currently in reports health; any other season shows
			// zero.
			if (idSeason == worldBossSeasonInfo.idSeason)
			{
				// Health drains linearly through the season window; e.g. start 0, end 1000, now
				// 250 gives 0.75, and times outside the window clamp to 1 or 0.
				return 1f - Mathf.Clamp01((float)(GiantHandler.Inst.serverTime - worldBossSeasonInfo.startDate) / (worldBossSeasonInfo.endDate - worldBossSeasonInfo.startDate));
			}
			else
			{
				return 0f;
			}
		}
	}

	public List<Datatable.WorldBossOption> options => Datatable.Inst.GetWorldBossOptions(idSeason);

	public bool IsHeroBan(GiantHeroData heroData) => DatatableExtensions.IsHeroBan(dtWorldBoss, heroData);

	public string GetHeroBanText(GiantHeroData heroData) => DatatableExtensions.GetHeroBanText(dtWorldBoss, heroData);
}
