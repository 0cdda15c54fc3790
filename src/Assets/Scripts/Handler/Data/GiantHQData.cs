/*
 * Models headquarters state: base resources and timers, giants, towers, the hall, production
 * plants with their product and storage slots, and research. Most derived values are computed on
 * read from Datatable rows and AccountDataStore, often by adding a table build time in seconds to
 * a stored millisecond timestamp. A plant stamps its own idPlant onto each slot through the slot
 * dictionaries' new-entry callbacks, and the slots need that id to look up their upgrade times.
 * OnUpdate recomputes productCapacity and activeProductPower. Giants and towers supply Sort
 * comparisons that put higher levels first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class _GiantBaseData : GiantNetElement
{
	public int darkether;
	public int lumber;
	public int cubic;
	public int plantUpMax;
	public int plantUpNow;
	public long raidShieldTime;
	public GiantResearchUpgrade researchUpgrade;
	public GiantEPBaseRaidData revengeRaid;
	public GiantDictionary<int, GiantWorkRoomSlot> workRoom = new GiantDictionary<int, GiantWorkRoomSlot>();
}
public class GiantBaseData : _GiantBaseData
{
	/// <summary>
	/// Each cap is the capacity of the account plant that produces that resource, or zero when the
	/// account has no such plant.
	/// </summary>
	public int maxDarkether { get { return GetMaxResource(RESOURCE.DARKETHER); } }
	public int maxLumber { get { return GetMaxResource(RESOURCE.LUMBER); } }
	public int maxCubic { get { return GetMaxResource(RESOURCE.CUBIC); } }

	public bool isEnablePlantUp => plantUpNow < plantUpMax;

	public bool isResearchComplete => researchUpgrade != null && researchUpgrade.isCompleteResearch;

	public bool isWorkRoomComplete
	{
		get
		{
			// True as soon as any work room slot reports completion; an empty workRoom gives
			// false.
			Dictionary<int, GiantWorkRoomSlot>.Enumerator enumerator = workRoom.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.isComplete)
				{
					return true;
				}
			}

			return false;
		}
	}

	public long GetWorkRoomEndTime
	{
		get
		{
			// Returns the end time of the first slot still counting down, in dictionary order,
			// which need not be the earliest; zero when none is running.
			Dictionary<int, GiantWorkRoomSlot>.Enumerator enumerator = workRoom.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.remainTime > 0)
				{
					return enumerator.Current.Value.endTime;
				}
			}

			return 0;
		}
	}

	int GetMaxResource(RESOURCE resource)
	{
		// Maps the resource to its building id so the account's plant of that building can be
		// found.
		var idBuilding = Datatable.Inst.ConvertResourceToIDBuilding(resource);
		return AccountDataStore.instance.plants.ContainsKey(idBuilding) ? AccountDataStore.instance.plants[idBuilding].capacity : 0;
	}
}
public class _GiantGiantData : GiantNetElement
{
	public int idGiant;
	public int level;
	public int exp;
}
public class GiantGiantData : _GiantGiantData
{
	public int idCharData => charData == null ? 0 : charData.ID;

	public Datatable.CharData charData => Datatable.Inst.GetCharData(CHARACTER_TYPE.GIANT, idGiant);

	/// <summary>
	/// Null when the exp table has no row for the current level.
	/// </summary>
	public Datatable.GiantExp giantExp => Datatable.Inst.dtGiantExp.ContainsKey(level) ? Datatable.Inst.dtGiantExp[level] : null;
	public int skillLevel => Datatable.Inst.GetGiantSkillLevel(level);

	public string name => Datatable.Inst.dtGiantData.ContainsKey(idGiant) ? Datatable.Inst.dtGiantData[idGiant].Name : string.Empty;

	public string faceImage
	{
		get
		{
			var charData = this.charData;
			return charData == null ? string.Empty : charData.FaceImage;
		}
	}

	public string prefabName
	{
		get
		{
			var charData = this.charData;
			return charData == null ? string.Empty : charData.PrefabName;
		}
	}

	public bool isLevelUpNotification
	{
		get
		{
			// Level-up is flagged when the next level exists and the darkether on hand covers the
			// missing exp; e.g. with 500 required and 200 exp held, 300 darkether passes and 299
			// fails.
			var nextLevel = level + 1;
			if (!Datatable.Inst.IsPossibleLevelUp(CHARACTER_TYPE.GIANT, nextLevel)) return false;

			var requireExp = Datatable.Inst.GetRequireExp(CHARACTER_TYPE.GIANT, nextLevel);
			var curExp = exp;
			var resource = AccountDataStore.instance.baseData.darkether;
			if (requireExp - curExp > resource) return false;

			return true;
		}
	}

	public bool isGuildBattleBroken
	{
		get
		{
			return AccountDataStore.instance.IsBrokenGiant(idGiant);
		}
	}

	public static int Sort(GiantGiantData data1, GiantGiantData data2)
	{
		return data1.CompareTo(data2);
	}

	/// <summary>
	/// Higher level sorts first, and equal levels fall back to ascending idGiant; e.g. level 5
	/// precedes level 3, and two level 5 giants order by id.
	/// </summary>
	public int CompareTo(GiantGiantData data)
	{
		if (level == data.level)
		{
			return idGiant.CompareTo(data.idGiant);
		}
		else
		{
			return data.level.CompareTo(level);
		}
	}
}
public class _GiantTowerData : GiantNetElement
{
	public int level;
}
public class GiantTowerData : _GiantTowerData
{
	public int idTower;
	public bool isLocked;

	/// <summary>
	/// The dictionary key arrives as an object and is parsed into idTower; a non-numeric key
	/// returns false.
	/// </summary>
	protected override bool SetKey(object key)
	{
		return int.TryParse(key.ToString(), out idTower);
	}

	public int idCharData => charData == null ? 0 : charData.ID;

	public Datatable.CharData charData => Datatable.Inst.GetCharData(CHARACTER_TYPE.TOWER, idTower);

	/// <summary>
	/// Level 0 is read as level 1, so an unbuilt tower shows the first-level cost row; a missing
	/// row gives null.
	/// </summary>
	public Datatable.TowerUpCost towerUpCost => Datatable.Inst.dtTowerUpCost.ContainsKey(Mathf.Max(level, 1)) ? Datatable.Inst.dtTowerUpCost[Mathf.Max(level, 1)] : null;

	public int skillLevel => Datatable.Inst.GetTowerSkillLevel(Mathf.Max(level, 1));

	public string name => Datatable.Inst.dtTowerData.ContainsKey(idTower) ? Datatable.Inst.dtTowerData[idTower].Name : string.Empty;

	public string faceImage => charData.FaceImage;

	public string prefabName => charData.PrefabName;

	/// <summary>
	/// Only a locked tower can be unlocked, and only when its hall level requirement is met and the
	/// account holds its unlock cost.
	/// </summary>
	public bool IsCanUnlock()
	{
		if (!isLocked)
		{
			return false;
		}

		Datatable.TowerData data = Datatable.Inst.dtTowerData[idTower];
		if (!DatatableExtensions.CheckEnableHallLevel(data)
			|| !AccountDataStore.instance.CheckEnoughCostType(data.CostItemID, data.CostItemVal))
		{
			return false;
		}

		return true;
	}

	public bool isLevelUpNotification
	{
		get
		{
			var nextLevel = level + 1;
			if (!Datatable.Inst.IsPossibleLevelUp(CHARACTER_TYPE.TOWER, nextLevel))
			{
				return false;
			}

			Datatable.TowerUpCost upCost = Datatable.Inst.dtTowerUpCost[nextLevel];

			// Each of the three cost entries is checked only when its value is positive, so an
			// unused entry with value 0 never blocks the level-up.
			if(!DatatableExtensions.CheckEnableHallLevel(upCost)
			   || (upCost.CostItemVal_0 > 0 && !AccountDataStore.instance.CheckEnoughCostType(upCost.CostItemID_0, upCost.CostItemVal_0))
			   || (upCost.CostItemVal_1 > 0 && !AccountDataStore.instance.CheckEnoughCostType(upCost.CostItemID_1, upCost.CostItemVal_1))
			   || (upCost.CostItemVal_2 > 0 && !AccountDataStore.instance.CheckEnoughCostType(upCost.CostItemID_2, upCost.CostItemVal_2))
			){
				return false;
			}

			return true;
		}
	}

	public static int Sort(GiantTowerData data1, GiantTowerData data2)
	{
		return data1.CompareTo(data2);
	}

	/// <summary>
	/// Unlocked towers come before locked ones because false compares below true; unlocked ones
	/// order by level descending then id, locked ones put unlockable first then id.
	/// </summary>
	public int CompareTo(GiantTowerData data)
	{
		if (isLocked != data.isLocked) // 잠김
		{
			return isLocked.CompareTo(data.isLocked);
		}

		if (!isLocked) // 잠김 실행
		{
			if (level == data.level) // 같은 레벨
			{
				return idTower.CompareTo(data.idTower); //인덱스
			}
			else
			{
				return data.level.CompareTo(level); // 레벨순
			}
		}
		else // 잠김상태
		{
			bool enableUnlock = IsCanUnlock();
			bool enableUnlock2 = data.IsCanUnlock();
			if (enableUnlock == enableUnlock2) //해금가능
			{
				return idTower.CompareTo(data.idTower); //인덱스
			}
			else
			{
				return enableUnlock2.CompareTo(enableUnlock); // 해금 가능순
			}
		}
	}
}
public class _GiantHallData : GiantNetElement
{
	public int level;
	public long upgradeTime;
}
public class GiantHallData : _GiantHallData
{
	[NonSerialized] public Action m_UpdateDelegate;

	/// <summary>
	/// Zero means no upgrade is running; otherwise the result is the milliseconds left, which goes
	/// negative once the end time has passed.
	/// </summary>
	public long GetUpgradeTimeLeft()
	{
		if (upgradeTime <= 0) return 0;
		return upgradeTime - GiantHandler.Inst.serverTime;
	}

	/// <summary>
	/// Build time of the next hall level from the table, or zero at the last level, where level + 1
	/// has no row.
	/// </summary>
	public int GetUpgradeTime()
	{
		if (Datatable.Inst.GetLastHallLevel() != level)
		{
			return Datatable.Inst.dtHall[level + 1].BuildTime;
		}

		return 0;
	}

	public bool IsComplete()
	{
		// Complete only when an upgrade was started and its end time has been reached.
		if( upgradeTime > 0 &&  GetUpgradeTimeLeft() <= 0)
		{
			return true;
		}

		return false;
	}

	public override bool UpdateValues(IDictionary value, bool isClear)
	{
		// Listeners are notified after the base class has applied the new values, so they read the
		// updated fields.
		var ret = base.UpdateValues(value, isClear);
		if (m_UpdateDelegate != null)
		{
			m_UpdateDelegate();
		}

		return ret;
	}
}
public class _GiantPlantData : GiantNetElement
{
	//건물 인덱스
	public int idPlant;

	//보관할수있는 재화 수
	public int capacity;

	public int giantSocket;

	public GiantDictionary<int, int> towerSocket = new GiantDictionary<int, int>();
	public GiantDictionary<int, GiantPlantProductionData> productSlot = new GiantDictionary<int, GiantPlantProductionData>();
	public GiantDictionary<int, GiantPlantStorageData> storageSlot = new GiantDictionary<int, GiantPlantStorageData>();
}
public class GiantPlantData : _GiantPlantData
{
	public int productCapacity;
	public int activeProductPower;

	public GiantPlantData()
	{
		// The callbacks give each new slot this plant's idPlant; the finalizer detaches them.
		productSlot.newDelegate += OnNewProductSlot;
		storageSlot.newDelegate += OnNewStorageSlot;
	}

	~GiantPlantData()
	{
		productSlot.newDelegate -= OnNewProductSlot;
		storageSlot.newDelegate -= OnNewStorageSlot;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		// Totals are reset and rebuilt from every slot found in the production table: capacity
		// sums over all of them, ability only over slots whose productTime is nonzero.
		productCapacity = 0;
		activeProductPower = 0;

		int ability, capacity;
		Dictionary<int, GiantPlantProductionData>.Enumerator iter = productSlot.GetEnumerator();
		while (iter.MoveNext())
		{
			var production = iter.Current.Value;
			if (!Datatable.Inst.GetPlantProductionAbility((BUILDING)idPlant, production.level, out ability, out capacity))
			{
				continue;
			}

			productCapacity += capacity;
			if (production.productTime != 0)
			{
				activeProductPower += ability;
			}
		}
	}

	public RESOURCE idResource => Datatable.Inst.ConvertIDBuildingToResource(idPlant);
	public string name => Datatable.Inst.GetBuildingName(idPlant);

	public int curResource
	{
		get
		{
			// The plant's building id maps to one of three base resources; any other resource
			// gives zero.
			switch (idResource)
			{
				case RESOURCE.DARKETHER:
					return AccountDataStore.instance.baseData.darkether;
				case RESOURCE.LUMBER:
					return AccountDataStore.instance.baseData.lumber;
				case RESOURCE.CUBIC:
					return AccountDataStore.instance.baseData.cubic;
			}

			return 0;
		}
	}

	public int curProduction
	{
		get
		{
			int resource = 0;
			int singleAbility, singleCapacity;
			var curTime = GiantHandler.Inst.serverTime;

			Dictionary<int, GiantPlantProductionData>.Enumerator iter = productSlot.GetEnumerator();
			while (iter.MoveNext())
			{
				var production = iter.Current.Value;
				// Idle slots and levels missing from the table are skipped.
				if (production.productTime <= 0) continue;
				if (!Datatable.Inst.GetPlantProductionAbility((BUILDING)idPlant, production.level, out singleAbility, out singleCapacity)) continue;

				var diffTime = curTime - production.productTime;
				// Per slot, hourly ability times elapsed hours, truncated and capped; e.g. ability
				// 1200 with 900,000 ms elapsed adds 300 unless capacity is lower.
				resource += Mathf.Min((int)(singleAbility * (float)diffTime / 3600000f), singleCapacity);
			}

			return resource;
		}
	}

	/// <summary>
	/// Compares the account's resource total, not this plant's production, against the plant's
	/// capacity.
	/// </summary>
	public bool isStorageFull => curResource >= capacity;

	public bool isUpgradeComplete => curCompleteUpgradeInfo != null;

	public CurrentUpgradeInfo curCompleteUpgradeInfo
	{
		get
		{
			// Returns the first slot whose upgrade end time has passed, checking product slots
			// before storage slots; null when none has.
			var serverTime = GiantHandler.Inst.serverTime;
			long upgradeEndTime;

			// productSlot
			var productSlotIter = productSlot.GetEnumerator();
			while (productSlotIter.MoveNext())
			{
				upgradeEndTime = productSlotIter.Current.Value.upgradeEndTime;
				if (upgradeEndTime != 0 && upgradeEndTime <= serverTime)
				{
					return new CurrentUpgradeInfo(PlantSlotType.Production, productSlotIter.Current.Key);
				}
			}

			// storageSlot
			var storageSlotIter = storageSlot.GetEnumerator();
			while (storageSlotIter.MoveNext())
			{
				upgradeEndTime = storageSlotIter.Current.Value.upgradeEndTime;
				if (upgradeEndTime != 0 && upgradeEndTime <= serverTime)
				{
					return new CurrentUpgradeInfo(PlantSlotType.Storage, storageSlotIter.Current.Key);
				}
			}

			return null;
		}
	}

	public long upgradeEndTime
	{
		get
		{
			// Tracks the earliest positive upgrade end time across both slot kinds; long.MaxValue
			// is returned when no slot is upgrading.
			long minUpgradeEndTime = long.MaxValue;
			long upgradeEndTime;

			// 생산 시설
			var productSlotIter = productSlot.GetEnumerator();
			while (productSlotIter.MoveNext())
			{
				upgradeEndTime = productSlotIter.Current.Value.upgradeEndTime;
				if (upgradeEndTime <= 0) continue;
				if (upgradeEndTime >= minUpgradeEndTime) continue;
				minUpgradeEndTime = upgradeEndTime;
			}

			// 저장 시설
			var storageSlotIter = storageSlot.GetEnumerator();
			while (storageSlotIter.MoveNext())
			{
				upgradeEndTime = storageSlotIter.Current.Value.upgradeEndTime;
				if (upgradeEndTime <= 0) continue;
				if (upgradeEndTime >= minUpgradeEndTime) continue;
				minUpgradeEndTime = upgradeEndTime;
			}

			return minUpgradeEndTime;
		}
	}

	void OnNewProductSlot(int index, GiantPlantProductionData production)
	{
		// Stamps the owning plant id so upgradeEndTime can look up build times for this building;
		// null entries are left alone.
		if (production != null)
		{
			production.idPlant = idPlant;
		}
	}

	void OnNewStorageSlot(int index, GiantPlantStorageData storage)
	{
		if (storage != null)
		{
			storage.idPlant = idPlant;
		}
	}

	public class CurrentUpgradeInfo
	{
		public PlantSlotType plantSlotType;
		public int slotIndex;

		public CurrentUpgradeInfo(PlantSlotType type, int index)
		{
			plantSlotType = type;
			slotIndex = index;
		}
	}
}
public class _GiantPlantProductionData : GiantNetElement
{
	public int level; // 1부터
	public long upgradeTime;
	public long productTime;
}
public class GiantPlantProductionData : _GiantPlantProductionData
{
	public int idPlant;

	public bool isUpgrade => upgradeTime > 0;

	public long upgradeEndTime
	{
		get
		{
			long upgradeEndTime = 0;
			// Zero when not upgrading; otherwise start plus the build time of level + 1, the level
			// being built, converted from seconds; e.g. a start of 10,000 ms with 30 s gives
			// 40,000 ms.
			if (upgradeTime > 0)
			{
				var buildTime = Datatable.Inst.GetPlantProductionBuildTime((BUILDING)idPlant, level + 1);
				upgradeEndTime = upgradeTime + (buildTime * 1000);
			}

			return upgradeEndTime;
		}
	}
}
public class _GiantPlantStorageData : GiantNetElement
{
	public int level; // 1부터
	public long upgradeTime;
}
public class GiantPlantStorageData : _GiantPlantStorageData
{
	public int idPlant;

	public bool isUpgrade => upgradeTime > 0;

	public long upgradeEndTime
	{
		get
		{
			long upgradeEndTime = 0;
			// Same rule as the production slot, using the storage build time table.
			if (upgradeTime > 0)
			{
				var buildTime = Datatable.Inst.GetPlantStorageBuildTime((BUILDING)idPlant, level + 1);
				upgradeEndTime = upgradeTime + (buildTime * 1000);
			}

			return upgradeEndTime;
		}
	}
}
public class _GiantResearchUpgrade : GiantNetElement
{
	// 원천 기술
	public int idResearchSkill;
	// 원천기술 레벨업 비용
	public int idResearchCost;
	//레벨
	public int level;
	//타임
	public long time;
}
public class GiantResearchUpgrade : _GiantResearchUpgrade
{
	/// <summary>
	/// A research counts as complete when a skill is set and its time has been reached; an
	/// idResearchSkill of zero or less never counts.
	/// </summary>
	public bool isCompleteResearch => idResearchSkill > 0 && time <= GiantHandler.Inst.serverTime;
}
