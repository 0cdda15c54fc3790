/*
 * Extension methods that turn data-table rows into answers for UI and gameplay code. They cover
 * costume status, guild limits, stage leader details, crafting chains, tooltips, research and
 * world-boss option text, inscription and core stat values, and shop goods visibility and
 * notifications. Most methods combine static rows from Datatable.Inst with the player's heroes,
 * items and purchase logs from AccountDataStore.instance. The class keeps no fields, so each
 * result is recomputed from those two sources on every call. Stage helpers go through
 * EnemyLeaderInfo, and the StageEnemiesInfo helpers return 0 or an empty string when the monster
 * row is absent.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

// 데이터들에 대한 Extension 이랑 모여있는 부분입니다, 되도록 로직은 넣지 않기로 했는데 필요하다면 이곳으로 만들어주세요

public static class DatatableExtensions
{
	/// <summary>
	/// Picks a CostumeStatus from whether the player owns the hero and, for non-default costumes,
	/// whether the costume item is owned or can be bought as goods. A default costume (IsDefault ==
	/// 1) needs no item, so only hero ownership and the equipped ID matter. For a non-default
	/// costume the order is: owned item first, then the linked goods row, then Unreceived.
	/// </summary>
	public static CostumeStatus GetCostumeStatus (this Datatable.CostumeData costumeData)
	{
		if (costumeData.IsDefault == 1)
		{
			if (AccountDataStore.instance.heroes.ContainsKey(costumeData.HeroID))
			{
				// Equipped means the hero's currently equipped costume ID equals this row's
				// CostumeID; any other costume worn by the hero yields UnEquiped.
				int equipCostumeID = AccountDataStore.instance.heroes[costumeData.HeroID].GetEquipCostumeID();
				return (equipCostumeID.Equals(costumeData.CostumeID)) ? CostumeStatus.Equiped : CostumeStatus.UnEquiped;
			}
			else
			{
				// Default costume of a hero the player does not own.
				return CostumeStatus.EmptyHeroUnEquiped;
			}
		}
		else
		{
			if (AccountDataStore.instance.heroes.ContainsKey(costumeData.HeroID))
			{
				// Owning the costume item puts an owned hero's costume into the same
				// equipped/unequipped pair as a default costume.
				if (AccountDataStore.instance.items.ContainsKey(costumeData.ItemID))
				{
					return (AccountDataStore.instance.heroes[costumeData.HeroID].GetEquipCostumeID().Equals(costumeData.CostumeID)) ? CostumeStatus.Equiped : CostumeStatus.UnEquiped;
				}
				else if (Datatable.Inst.dtGoods.ContainsKey(costumeData.GoodsID))
				{
					Datatable.Goods goodsData = Datatable.Inst.dtGoods[costumeData.GoodsID];

					// Only an expired time-limited sale returns early; NoneTimeLimit and
					// TimeLimitOnSale both fall through to the market-info check.
					switch (goodsData.GetTimeLimitType())
					{
					case TimeLimitSaleType.TimeLimitOnClose:
						return CostumeStatus.SaleExpired;
					}

					// Goods that Datatable reports as having invalid market info show
					// InvalidMarketInfo instead of Buyable.
					return (Datatable.Inst.IsInvalidGoodsInfo(goodsData.ID)) ? CostumeStatus.InvalidMarketInfo : CostumeStatus.Buyable;
				}
				else
				{
					return CostumeStatus.Unreceived;
				}
			}
			else
			{
				// Without the hero, an owned costume item cannot be worn, so it reports
				// EmptyHeroUnEquiped, the same status as a default costume of a missing hero.
				if (AccountDataStore.instance.items.ContainsKey(costumeData.ItemID))
				{
					return CostumeStatus.EmptyHeroUnEquiped;
				}
				else if (Datatable.Inst.dtGoods.ContainsKey(costumeData.GoodsID))
				{
					// Same goods logic as the owned-hero branch; hero ownership does not change
					// SaleExpired, InvalidMarketInfo or Buyable.
					Datatable.Goods goodsData = Datatable.Inst.dtGoods[costumeData.GoodsID];

					switch (goodsData.GetTimeLimitType())
					{
					case TimeLimitSaleType.TimeLimitOnClose:
						return CostumeStatus.SaleExpired;
					}

					return (Datatable.Inst.IsInvalidGoodsInfo(goodsData.ID)) ? CostumeStatus.InvalidMarketInfo : CostumeStatus.Buyable;
				}
				else
				{
					// The costume item is neither owned nor listed in dtGoods.
					return CostumeStatus.Unreceived;
				}
			}
		}
	}

	//! Guild
	//! Datatable 에 있는 GuildBuilding 중 건물업그레이드 최대값 카운트를 리턴한다
	public static int GetMaxUpgradeLevel (this Datatable.GuildBuilding guildBuilding)
	{
		// The highest key in dtGuildUpgrade caps the row's MaxUpgradeLevel. For example, with keys
		// up to 10, MaxUpgradeLevel 12 returns 10 and MaxUpgradeLevel 8 returns 8. Enumerable.Max
		// throws InvalidOperationException on an empty key set.
		int maxLevel = Datatable.Inst.dtGuildUpgrade.Keys.Max();
		return (guildBuilding.MaxUpgradeLevel > maxLevel) ? maxLevel : guildBuilding.MaxUpgradeLevel;
	}

	//! Datatable 에 있는 GuildShop 의 정보로 하루에 구입가능한 횟수를 리턴한다.
	public static int GetGuildShopItemCount (this Datatable.GuildShop guildShopData)
	{
		int count = 0;
		// The result is Num plus NumAddPerGuildLv times the guild level, truncated to int, minus
		// the purchases in the member's shopList. For example, Num 2, NumAddPerGuildLv 0.5 and
		// level 3 give 2 + (int)1.5 = 3, minus the count.
		GuildMemberData myMemberData = AccountDataStore.instance.guildData.GetGuildMyMemberData();

		if (myMemberData != null && myMemberData.shopList.ContainsKey(guildShopData.Key))
		{
			count = myMemberData.shopList[guildShopData.Key];
		}

		// 구매 횟수 = 기본 arg2 + ( 데이터 arg3 * 길드레벨 ) - 유저정보 arg4
		return (guildShopData.Num + (int)((decimal)guildShopData.NumAddPerGuildLv * AccountDataStore.instance.guildData.level) - count);
	}

	//! Datatable 에 있는 GuildUpgrade 에 StorageCapacity 를 단위환산한 문자열을 리턴한다
	public static string GetStorageCapacityUnit (this Datatable.GuildUpgrade guildUpgrade)
	{
		// Converting the capacity into unit text is left entirely to
		// Giant.Util.GetGuildResourceUnit.
		return Giant.Util.GetGuildResourceUnit(guildUpgrade.StorageCapacity);
	}

	// Datatable.CharData
	//해당 abnormalState를 면역할 수 있으면 true를 리턴한다
	public static bool IsImmuneAbnormalState (this Datatable.CharData charData, int abnormalState)
	{
		// A character whose ImmuneAbnormalID has no list in dtImmuneAbnormalList is immune to
		// nothing.
		if (!Datatable.Inst.dtImmuneAbnormalList.ContainsKey(charData.ImmuneAbnormalID))
			return false;

		// Plain membership test of the abnormal-state ID in the character's immunity list.
		return Datatable.Inst.dtImmuneAbnormalList[charData.ImmuneAbnormalID].IndexOf(abnormalState) >= 0;
	}

	//면역할 수 있는 상태이상놈을 문자열로 변환해서 보여줄 때 사용
	public static string GetImmuneAbnormalString (this Datatable.CharData charData)
	{
		// With no immunity list, the shared COMMON_NONE UI text is shown instead of an empty
		// string.
		if (!Datatable.Inst.dtImmuneAbnormalList.ContainsKey(charData.ImmuneAbnormalID))
			return Datatable.Inst.GetUIText(UITextEnum.COMMON_NONE);
		List<int> list = Datatable.Inst.dtImmuneAbnormalList[charData.ImmuneAbnormalID];
		StringBuilder sb = Giant.Util.GetStringBuilder();
		for (int i = 0; i < list.Count; ++i)
		{
			// Each abnormal-state ID is an offset from ABNORMAL_STATE_START in UITextEnum, so ID 3
			// reads the entry three past the start value. Names are separated by line breaks, with
			// none after the last.
			sb.Append(Datatable.Inst.GetUIText((UITextEnum)((int)UITextEnum.ABNORMAL_STATE_START + list[i])));
			if (i < list.Count - 1)
				sb.AppendLine();
		}
		return sb.ToString();
	}

	/// <summary>
	/// Returns null rather than an empty list when the ReservedPos row has no entry, so callers
	/// have to check for null.
	/// </summary>
	public static List<List<float>> MeleePositionsXYZ (this Datatable.ReservedPos reservedPos)
	{
		return !Datatable.Inst.dtReservedPos_MeleePositionsXYZ.ContainsKey(reservedPos) ? null : Datatable.Inst.dtReservedPos_MeleePositionsXYZ[reservedPos];
	}

	/// <summary>
	/// Same null-on-missing lookup as MeleePositionsXYZ, over the range-position table.
	/// </summary>
	public static List<List<float>> RangePositionsXYZ (this Datatable.ReservedPos reservedPos)
	{
		return !Datatable.Inst.dtReservedPos_RangePositionsXYZ.ContainsKey(reservedPos) ? null : Datatable.Inst.dtReservedPos_RangePositionsXYZ[reservedPos];
	}

#region Datatable.StageData.EnemyLeader
	//Datatable.StageData와 divide 둘 중 하나라도 없으면 null을 리턴한다
	public static Datatable.StageEnemiesInfo EnemyLeaderInfo (this Datatable.StageData stageData)
	{
		// A fixed leader takes priority: a stage in dtStageData_EnemyLeader returns that entry
		// without looking at random leaders.
		if (Datatable.Inst.dtStageData_EnemyLeader.ContainsKey(stageData))
		{
			return Datatable.Inst.dtStageData_EnemyLeader[stageData];
		}
		else if (Datatable.Inst.dtStageData_EnemyRandomLeader.ContainsKey(stageData))
		{
			Dictionary<int, Datatable.StageEnemiesInfo> dict = Datatable.Inst.dtStageData_EnemyRandomLeader[stageData];
			// The random leader is the candidate at position (current area search count modulo
			// candidate count), in the order Keys enumerates. For example, 3 candidates and search
			// count 7 pick position 1. While the count stays the same, repeated calls pick the
			// same leader.
			return dict[dict.Keys.ToList()[AccountDataStore.instance.GetCurrentAreaSearchCount() % dict.Count]];
		}
		else
		{
			// Neither leader table lists the stage.
			return null;
		}
	}

	/// <summary>
	/// This and the following stage helpers call EnemyLeaderInfo and forward to the matching
	/// StageEnemiesInfo extension. They return an empty string or 0 when there is no leader, and a
	/// random leader is re-picked on each call.
	/// </summary>
	public static string EnemyFaceImage (this Datatable.StageData stageData)
	{
		Datatable.StageEnemiesInfo stageEnemiesInfo = stageData.EnemyLeaderInfo();
		if (stageEnemiesInfo == null)
			return string.Empty;
		else
			return stageEnemiesInfo.FaceImage();
	}

	public static string EnemyWorldBossImage (this Datatable.StageData stageData)
	{
		Datatable.StageEnemiesInfo stageEnemiesInfo = stageData.EnemyLeaderInfo();
		if (stageEnemiesInfo == null)
			return string.Empty;
		else
			return stageEnemiesInfo.WorldBossImage();
	}

	public static CHARACTER_TYPE CharType (this Datatable.StageData stageData)
	{
		// Both a missing leader and a leader whose EnemyID has no monster CharData give ENDINDEX.
		// Otherwise BOSS or MONSTER comes from the leader's character role.
		Datatable.StageEnemiesInfo stageEnemiesInfo = stageData.EnemyLeaderInfo();
		if (stageEnemiesInfo == null)
			return CHARACTER_TYPE.ENDINDEX;
		else if (Datatable.Inst.GetCharData(CHARACTER_TYPE.MONSTER, stageEnemiesInfo.EnemyID) == null)
			return CHARACTER_TYPE.ENDINDEX;
		else
			return stageEnemiesInfo.CharType();
	}

	public static int EnemyLevel (this Datatable.StageData stageData)
	{
		Datatable.StageEnemiesInfo stageEnemiesInfo = stageData.EnemyLeaderInfo();
		if (stageEnemiesInfo == null)
			return 0;
		else
			return stageEnemiesInfo.Level();
	}

	public static int EnemySkillLevel (this Datatable.StageData stageData)
	{
		Datatable.StageEnemiesInfo stageEnemiesInfo = stageData.EnemyLeaderInfo();
		if (stageEnemiesInfo == null)
			return 0;
		else
			return stageEnemiesInfo.SkillLv();
	}

	public static string EnemyName (this Datatable.StageData stageData)
	{
		Datatable.StageEnemiesInfo stageEnemiesInfo = stageData.EnemyLeaderInfo();
		if (stageEnemiesInfo == null)
			return string.Empty;
		else
			return stageEnemiesInfo.Name();
	}

	/// <summary>
	/// Builds the leader's combat power with a StatCalculator fed the leader entry, its MonsterData
	/// row and a stat bonus ID. The dtMonsterData indexer is used directly, so the leader's EnemyID
	/// is expected to exist there.
	/// </summary>
	public static long CombatPoint (this Datatable.StageData stageData, int idSearch)
	{
		Datatable.StageEnemiesInfo stageEnemiesInfo = stageData.EnemyLeaderInfo();
		if (stageEnemiesInfo == null)
			return 0;
		Datatable.MonsterData monsterData = Datatable.Inst.dtMonsterData[stageEnemiesInfo.EnemyID];

		// World boss stages use bonus ID 0. Other stages pack search, grade and boss flag through
		// MonsterStatBonusID; for example idSearch 12, Grade 3 and a boss leader give 1231.
		int monsterStatBonusID = (stageData.Type == (int)STAGE_TYPE.WORLDBOSS) ? 0 : stageEnemiesInfo.MonsterStatBonusID(idSearch, stageData.Grade);

		StatCalculator stat = Giant.Util.GetStatCalculator();
		stat.SetData(stageEnemiesInfo, monsterData, monsterStatBonusID);
		// The cast truncates the calculator's combat point toward zero.
		return (long)stat.GetCombatPoint(true);
	}
#endregion
	//! Datatable 에 있는 StageData 의 SupportHero 가 0 보다 크면 dtSetting 의 MaxSupportHeroNum 을 리턴한다. 0이면 0을 리턴
	public static int MaxSupportHeroNum (this Datatable.StageData stageData)
	{
		// SupportHero works as an on/off flag here: any positive value returns the global
		// MaxSupportHeroNum, whatever its size.
		return (stageData.SupportHero > 0) ? Datatable.Inst.settingData.MaxSupportHeroNum : 0;
	}

	//! 스테이지 타입이 보스거나 산타스테이지면 true를 리턴한다
	public static bool IsBoss (this Datatable.StageData stageData)
	{
		return (stageData.Type == (int)STAGE_TYPE.BOSS) || (stageData.Type == (int)STAGE_TYPE.SANTA_BOSS);
	}

	/// <summary>
	/// ItemTreeID 안에 현재 rank 보다 하나 낮은 데이터 리턴
	/// </summary>
	public static Datatable.EquipTree PrevEquipTree (this Datatable.GiantData giantData, int rank)
	{
		// Ranks are looked up one below the given rank, so rank 1 asks GetEquipTree for rank 0.
		return Datatable.Inst.GetEquipTree(giantData.ItemTreeID, rank - 1);
	}

	/// <summary>
	/// Same rank - 1 tree lookup, for towers.
	/// </summary>
	public static Datatable.EquipTree PrevEquipTree (this Datatable.TowerData towerData, int rank)
	{
		return Datatable.Inst.GetEquipTree(towerData.ItemTreeID, rank - 1);
	}

	public static bool CheckEnableHallLevel (this Datatable.TowerData towerData)
	{
		// Unlock check against the player's hall level; equal levels pass, e.g. HallLv 5 against
		// EnableHallLevel 5 is true.
		return PlayerDataStore.PlayerData.HallLv >= towerData.EnableHallLevel;
	}

	public static bool CheckEnableHallLevel (this Datatable.TowerUpCost towerUpCost)
	{
		return PlayerDataStore.PlayerData.HallLv >= towerUpCost.EnableHallLevel;
	}

	public static Datatable.EquipTree PrevEquipTree (this Datatable.SummonData summonData, int rank)
	{
		return Datatable.Inst.GetEquipTree(summonData.ItemTreeID, rank - 1);
	}
		
	//! 몬스터의 Face 이미지를 가져온다
	public static string FaceImage(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		// Resolves monster to CharID, then CharID to the CharData face image. An unknown monster
		// leaves idChar at 0, which only finds an image if dtCharData has a key 0.
		int idMonster = stageEnemiesInfo.EnemyID;

		int idChar = 0;
		if (Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			idChar = Datatable.Inst.dtMonsterData[idMonster].CharID;
		}

		if (Datatable.Inst.dtCharData.ContainsKey(idChar))
		{
			return Datatable.Inst.dtCharData[idChar].FaceImage;
		}
		return string.Empty;
	}

	/// <summary>
	/// Same two-step lookup as FaceImage, returning the WorldBossImage column.
	/// </summary>
	public static string WorldBossImage(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		int idMonster = stageEnemiesInfo.EnemyID;

		int idChar = 0;
		if (Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			idChar = Datatable.Inst.dtMonsterData[idMonster].CharID;
		}

		if (Datatable.Inst.dtCharData.ContainsKey(idChar))
		{
			return Datatable.Inst.dtCharData[idChar].WorldBossImage;
		}
		return string.Empty;
	}

	//! monsterData Role 이 보스면 타입 리턴
	public static CHARACTER_TYPE CharType(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		// CharData is looked up as MONSTER type by EnemyID; its Role, not the stage type, decides
		// between BOSS and MONSTER.
		Datatable.CharData charData = Datatable.Inst.GetCharData(CHARACTER_TYPE.MONSTER,stageEnemiesInfo.EnemyID);

		if (charData == null)
		{
			return CHARACTER_TYPE.ENDINDEX;
		}
		else
		{
			return (charData.Role != (int)Datatable.CharRole.BOSS) ? CHARACTER_TYPE.MONSTER : CHARACTER_TYPE.BOSS;
		}
	}

	public static void LevelEvoRank(this Datatable.StageEnemiesInfo stageEnemiesInfo, out int level, out int evo, out int rank, out Datatable.EquipTree prevEquipTree)
	{
		// Every out parameter is zeroed first so that the early return for an unknown monster
		// still leaves them all assigned, as C# requires.
		level = evo = rank = 0;
		prevEquipTree = null;

		int idMonster = stageEnemiesInfo.EnemyID;
		if (!Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			return;
		}
		Datatable.MonsterData dataMonster = Datatable.Inst.dtMonsterData[idMonster];

		// Level, evo and rank come from the Adjust fields of the stage entry. The monster row only
		// supplies ItemTreeID for the rank - 1 equip tree.
		level = stageEnemiesInfo.AdjustLevel;
		evo = stageEnemiesInfo.AdjustEvo;
		rank = stageEnemiesInfo.AdjustRank;
		prevEquipTree = Datatable.Inst.GetEquipTree(dataMonster.ItemTreeID, rank - 1);
	}

	//! messageStage에서 설정한 level을 반환
	public static int Level(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		int idMonster = stageEnemiesInfo.EnemyID;

		// The monster row is checked only for existence; the level itself is the stage entry's
		// AdjustLevel.
		if (Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			//! 스테이지 리스트에 있는 level 에 대한 offset 이 있을때 level 시 예외처리
			//! 맨 처음 스테이지 몬스터시 1렙이 나와야할 방법이 없어서 넣음
			return stageEnemiesInfo.AdjustLevel;
		}
		return 0;
	}
	//! messageStage에서 설정한 rank를 반환
	public static int Rank(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		int idMonster = stageEnemiesInfo.EnemyID;

		if (Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			return stageEnemiesInfo.AdjustRank;
		}
		return 0;
	}

	//! 몬스터 이름을 반환한다
	public static string Name(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		int idMonster = stageEnemiesInfo.EnemyID;

		if (Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			return Datatable.Inst.dtMonsterData[idMonster].Name;
		}
		return string.Empty;
	}

	//! 몬스터의 스킬 레벨을 반환
	public static int SkillLv(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		int idMonster = stageEnemiesInfo.EnemyID;

		if (Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			// Skill level is SkillRankRate times rank, truncated and floored at 1. For example,
			// rate 0.5 gives (int)1.5 = 1 at rank 3, 2 at rank 5, and still 1 at rank 0.
			return Mathf.Max((int)(Datatable.Inst.dtMonsterData[idMonster].SkillRankRate * stageEnemiesInfo.Rank()), 1);
		}
		return 0;
	}

	public static int StatDataID(this Datatable.StageEnemiesInfo stageEnemiesInfo)
	{
		int idMonster = stageEnemiesInfo.EnemyID;

		if (Datatable.Inst.dtMonsterData.ContainsKey(idMonster))
		{
			return Datatable.Inst.dtMonsterData[idMonster].StatDataID;
		}
		return 0;
	}

	public static int MonsterStatBonusID(this Datatable.StageEnemiesInfo stageEnemiesInfo, int idSearch, int grade)
	{
		Datatable.MonsterData monsterData;
		// Packs three fields into decimal digits: idSearch * 100 + grade * 10 + boss flag. For
		// example, idSearch 7, grade 2 and a non-boss give 720. The digits stay separate only
		// while grade is 0 to 9.
		if (Datatable.Inst.dtMonsterData.TryGetValue(stageEnemiesInfo.EnemyID, out monsterData))
		{
			int isBoss = (stageEnemiesInfo.CharType() == CHARACTER_TYPE.BOSS) ? 1 : 0;
			return idSearch * 100 + grade * 10 + isBoss;
		}
		return 0;
	}

	public static bool IsValid(this Datatable.StageEnemiesInfo stageEnemiesInfo, int idRandomGroup)
	{
		// RandomGroup 0 marks an entry valid for every random group; any other value has to equal
		// the requested group.
		return stageEnemiesInfo.RandomGroup == 0 || stageEnemiesInfo.RandomGroup == idRandomGroup;
	}

	//! GNB 용으로 Datatable 에 있는 해당 ItemBase 데이터 꺼내오기
	public static CraftMaterialItemData[] GetCraftMaterialData (this Datatable.ItemBase _targetItem)
	{
		// Walks the material chain upward from the target item. Each step records how many of the
		// current item are needed, whether its sub-material suffices, the cumulative crafting
		// gold, and whether owned stock of the next material covers the need. The loop ends at an
		// item with no MaterialID or once owned stock covers the requirement.
		List<CraftMaterialItemData> _result = new List<CraftMaterialItemData>();

		int needMaterialCount = 0;
		// 소유하고 있는 재료의 갯수
		int _myMaterialCount = 0;
		int _need = 1;
		Datatable.ItemBase _parentItemBase = _targetItem;
		// Tracks the remaining stock of each sub-material across chain levels, so a sub-material
		// used at several levels is debited cumulatively rather than counted in full each time.
		Dictionary<int, int> _itemHaveCount = new Dictionary<int, int>();

		// An item that is not crafted from anything yields null, not an empty array.
		if (_parentItemBase.MaterialID.Equals(0))
		{
			return null;
		}

		while (!_parentItemBase.MaterialID.Equals(0) && _need > 0)
		{
			CraftMaterialItemData _materialItemData = new CraftMaterialItemData();
			if (_parentItemBase.MaterialSubID != 0 && _parentItemBase.MaterialSubNum > 0)
			{
				if (!_itemHaveCount.ContainsKey(_parentItemBase.MaterialSubID))
				{
					_itemHaveCount.Add(_parentItemBase.MaterialSubID, AccountDataStore.instance.GetItemCount(_parentItemBase.MaterialSubID));
				}

				// The sub-material needed at this level is item count times MaterialSubNum;
				// needing 3 items with MaterialSubNum 2 takes 6. Stock is reduced even below zero,
				// so later levels see the shortfall.
				int _contain = _need * _parentItemBase.MaterialSubNum;
				_materialItemData.IsEnableSubMaterial = (_itemHaveCount[_parentItemBase.MaterialSubID] >= _contain);
				_itemHaveCount[_parentItemBase.MaterialSubID] -= _contain;
			}
			else
			{
				_materialItemData.IsEnableSubMaterial = true;
			}

			_materialItemData.ItemID = _parentItemBase.ID;
			_materialItemData.ItemCount = _need;

			// The next level's requirement is this count times MaterialNum, minus owned stock of
			// that material. For example, 3 items times MaterialNum 4 is 12, and owning 5 leaves 7
			// to craft at the next level.
			_need = _materialItemData.ItemCount * _parentItemBase.MaterialNum;
			// CraftGold is cumulative: each entry holds the gold for its own level plus every
			// level recorded before it.
			needMaterialCount += _parentItemBase.GoldForCraft * _materialItemData.ItemCount;
			_materialItemData.CraftGold = needMaterialCount;

			// 자원을 소모하지 않고 만들 수 있는지 체크하는 곳..
			_myMaterialCount = AccountDataStore.instance.GetItemCount(_parentItemBase.MaterialID);
			_need -= _myMaterialCount;
			// IsEnable is true only when owned stock of the next material meets the requirement,
			// which also makes this the last entry.
			_materialItemData.IsEnable = !(_parentItemBase.MaterialID.Equals(0) || _need > 0);

			_result.Add(_materialItemData);
			// 상위 재료를 찾는 코드..
			_parentItemBase = Datatable.Inst.dtItemBase[_parentItemBase.MaterialID];
		}

		return _result.ToArray();
	}

#region Tooltip
	/// <summary>
	/// Chooses tooltip text by item type. Equipment lists its stats, elixirs and scrolls format the
	/// search buff named by Val0 at the level in Val1, and materials may add where they drop. Any
	/// other type uses the plain Tooltip column.
	/// </summary>
	public static string TooltipDesc(this Datatable.ItemBase itemBase)
	{
		switch ((ITEM_TYPE)itemBase.Type)
		{
		case ITEM_TYPE.EQUIPMENT:
			return StatDesc(itemBase);

		case ITEM_TYPE.ELIXIR:
		case ITEM_TYPE.SCROLL:
			// Returns null, not the plain tooltip, when Val0 names no search buff.
			if (!Datatable.Inst.dtSearchBuff.ContainsKey(itemBase.Val0))
			{
				return null;
			}
			return TooltipByLevel(Datatable.Inst.dtSearchBuff[itemBase.Val0], itemBase.Val1);

		case ITEM_TYPE.MATERIAL:
			return MaterialTooltipDesc(itemBase);
		}

		return itemBase.Tooltip;
	}

	static string MaterialTooltipDesc (this Datatable.ItemBase itemBase)
	{
		// Val0 is read as an EP_CATEGORY; only GATHER_HERB gets extra location text, and every
		// other category returns the plain tooltip.
		EP_CATEGORY category = (EP_CATEGORY)itemBase.Val0;

		switch (category)
		{
		case EP_CATEGORY.GATHER_HERB:
			{
				List<int> idSearchList;
				// Herbs with no search-ID list keep the plain tooltip.
				if (!Datatable.Inst.dtHerbGetSearchIDs.TryGetValue(itemBase.ID, out idSearchList))
				{
					return itemBase.Tooltip;
				}

				Dictionary<int, List<int>> difficultySearchID = new Dictionary<int, List<int>>();
				List<int> dungeonSearchID = new List<int>();

				// Splits the herb's search IDs into dungeon searches (DungeonID nonzero) and area
				// searches grouped by Difficulty. IDs missing from dtSearch_Area are dropped.
				for (int i = 0; i < idSearchList.Count; ++i)
				{
					int idSearch = idSearchList[i];
					Datatable.Search_Area searchArea;
					if (Datatable.Inst.dtSearch_Area.TryGetValue(idSearch, out searchArea))
					{
						// 던전
						if (searchArea.DungeonID != 0)
						{
							dungeonSearchID.Add(idSearch);
						}
						// 지역
						else
						{
							int difficulty = searchArea.Difficulty;
							if (!difficultySearchID.ContainsKey(difficulty))
							{
								difficultySearchID.Add(difficulty, new List<int>());
							}
							difficultySearchID[difficulty].Add(idSearch);
						}
					}
				}

				// Normal and Hard area lines come first, then dungeon floors. Each helper returns
				// an empty string when it has nothing, so missing groups add no line. Other
				// difficulties are collected but not shown.
				string headAreaNumbers = GetAreaDifficultyNumbers(StageDifficulty.Normal, difficultySearchID);
				string tailAreaNumbers = GetAreaDifficultyNumbers(StageDifficulty.Hard, difficultySearchID);
				string dungeonNumbers = GetDungeonFloorNumbers(dungeonSearchID);

				StringBuilder sb = Giant.Util.GetStringBuilder();
				// Output is the tooltip, a blank line, then up to three location lines, each
				// ending in a newline.
				sb.AppendLine(itemBase.Tooltip);
				sb.AppendLine();
				if (!string.IsNullOrEmpty(headAreaNumbers))
				{
					sb.AppendLine(headAreaNumbers);
				}
				if (!string.IsNullOrEmpty(tailAreaNumbers))
				{
					sb.AppendLine(tailAreaNumbers);
				}
				if (!string.IsNullOrEmpty(dungeonNumbers))
				{
					sb.AppendLine(dungeonNumbers);
				}
				return sb.ToString();
			}
		}

		return itemBase.Tooltip;
	}

	static string GetAreaDifficultyNumbers (StageDifficulty difficulty, Dictionary<int, List<int>> difficultySearchID)
	{
		StringBuilder sb = Giant.Util.GetStringBuilder();

		List<int> idSearchList;
		// Sorts the group's search IDs in place and joins their Area numbers with commas, e.g.
		// areas 2, 5 and 7 become "2, 5, 7".
		if (difficultySearchID.TryGetValue((int)difficulty, out idSearchList) && 0 < idSearchList.Count)
		{
			idSearchList.Sort();

			for (int i = 0; i < idSearchList.Count; ++i)
			{
				sb.AppendFormat(i == (idSearchList.Count - 1) ? "{0}" : "{0}, ",
					Datatable.Inst.dtSearch_Area[idSearchList[i]].Area);
			}
			string numberString = sb.ToString();
			// The builder is cleared and reused for the final line: the difficulty text of the
			// lowest search ID, followed by the COMMON_AREA template filled with the number list.
			sb.Remove(0, sb.Length);

			sb.AppendFormat("{0} {1}",
				Datatable.Inst.GetAreaDifficultyText(idSearchList[0]),
				Datatable.Inst.GetUIText(UITextEnum.COMMON_AREA, numberString));
			return sb.ToString();
		}

		return string.Empty;
	}

	static string GetDungeonFloorNumbers (List<int> dungeonSearchID)
	{
		StringBuilder sb = Giant.Util.GetStringBuilder();

		if (0 < dungeonSearchID.Count)
		{
			// Each dungeon search becomes a single floor or a begin-end range, depending on
			// whether GetDungeonStartAndEndFloor returns equal floors. For example, 3 and 3 give
			// the single-floor text, and 3 and 5 give the range text.
			dungeonSearchID.Sort();

			for (int i = 0; i < dungeonSearchID.Count; ++i)
			{
				int beginFloor, endFloor;
				Datatable.Inst.GetDungeonStartAndEndFloor(dungeonSearchID[i], out beginFloor, out endFloor);
				sb.AppendFormat(i == (dungeonSearchID.Count - 1) ? "{0}" : "{0}, ",
					(beginFloor == endFloor) ? 
					Datatable.Inst.GetUIText(UITextEnum.COMMON_DUNGEON_FLOOR_ONLY, beginFloor) :
					Datatable.Inst.GetUIText(UITextEnum.COMMON_DUNGEON_START_END_FLOOR, beginFloor, endFloor));
			}
			string numberString = sb.ToString();
			sb.Remove(0, sb.Length);

			// The final line is the dungeon title text followed by the comma-joined floor list.
			sb.AppendFormat("{0} {1}",
				Datatable.Inst.GetUIText(UITextEnum.COMMON_DUNGEON_TITLE),
				numberString);
			return sb.ToString();
		}

		return string.Empty;
	}

	/// <summary>
	/// Appends the six stat slots in order. Slot 0 passes false, so it adds no line break in front
	/// of its text. Later slots add a break only when they produce text.
	/// </summary>
	public static string StatDesc (this Datatable.ItemBase itemBase)
	{
		StringBuilder sb = Giant.Util.GetStringBuilder();

		SetStatDescString(itemBase.Stat_0_Type, itemBase.Stat_0_ID, itemBase.Stat_0_Val, ref sb, false);
		SetStatDescString(itemBase.Stat_1_Type, itemBase.Stat_1_ID, itemBase.Stat_1_Val, ref sb);
		SetStatDescString(itemBase.Stat_2_Type, itemBase.Stat_2_ID, itemBase.Stat_2_Val, ref sb);
		SetStatDescString(itemBase.Stat_3_Type, itemBase.Stat_3_ID, itemBase.Stat_3_Val, ref sb);
		SetStatDescString(itemBase.Stat_4_Type, itemBase.Stat_4_ID, itemBase.Stat_4_Val, ref sb);
		SetStatDescString(itemBase.Stat_5_Type, itemBase.Stat_5_ID, itemBase.Stat_5_Val, ref sb);

		return sb.ToString();
	}

	/// <summary>
	/// Clears the caller's list first so it can be reused, then adds one label per nonempty stat
	/// slot.
	/// </summary>
	public static void GetStatDescShowLabels (this Datatable.ItemBase itemBase, List<string> result)
	{
		result.Clear();

		SetStatDescString(itemBase.Stat_0_Type, itemBase.Stat_0_ID, itemBase.Stat_0_Val, result);
		SetStatDescString(itemBase.Stat_1_Type, itemBase.Stat_1_ID, itemBase.Stat_1_Val, result);
		SetStatDescString(itemBase.Stat_2_Type, itemBase.Stat_2_ID, itemBase.Stat_2_Val, result);
		SetStatDescString(itemBase.Stat_3_Type, itemBase.Stat_3_ID, itemBase.Stat_3_Val, result);
		SetStatDescString(itemBase.Stat_4_Type, itemBase.Stat_4_ID, itemBase.Stat_4_Val, result);
		SetStatDescString(itemBase.Stat_5_Type, itemBase.Stat_5_ID, itemBase.Stat_5_Val, result);
	}

	/// <summary>
	/// Same as GetStatDescShowLabels, over the four rank-up bonus slots of an equip tree row.
	/// </summary>
	public static void GetRankUpShowLabels (this Datatable.EquipTree equipTree, List<string> result)
	{
		result.Clear();

		SetStatDescString(equipTree.RankUpBonus0Type, equipTree.RankUpBonus0ID, equipTree.RankUpBonus0Val, result);
		SetStatDescString(equipTree.RankUpBonus1Type, equipTree.RankUpBonus1ID, equipTree.RankUpBonus1Val, result);
		SetStatDescString(equipTree.RankUpBonus2Type, equipTree.RankUpBonus2ID, equipTree.RankUpBonus2Val, result);
		SetStatDescString(equipTree.RankUpBonus3Type, equipTree.RankUpBonus3ID, equipTree.RankUpBonus3Val, result);
	}
#endregion

	public static bool GetIsUseCash (this Datatable.ItemBase itemBase)
	{
		// Any positive cash price marks the item as cash-priced. GetCostPlayerDataFieldType and
		// GetUseCostValue both use this test, so a cash price always wins over a gold price.
		return 0 < itemBase.PriceCash;
	}

	public static PlayerDataFieldType GetCostPlayerDataFieldType (this Datatable.ItemBase itemBase)
	{
		return (GetIsUseCash(itemBase)) ? PlayerDataFieldType.Cash : PlayerDataFieldType.Gold;
	}

	public static int GetUseCostValue (this Datatable.ItemBase itemBase)
	{
		return (GetIsUseCash(itemBase)) ? itemBase.PriceCash : itemBase.PriceGold;
	}

#region Datatable.ItemBase
	public static bool IsCoreItem (this Datatable.ItemBase itemBase)
	{
		// A core item needs both the CORE type and a positive Val1.
		return (itemBase.Type == (int)ITEM_TYPE.CORE && 0 < itemBase.Val1);
	}
#endregion

#region Datatable.CraftMix
	/// <summary>
	/// Each nonzero cost slot has to be covered for makeCount crafts; CostItemVal_0 3 with
	/// makeCount 4 needs at least 12 owned. Slots with ID 0 are skipped, and the first shortfall
	/// returns false.
	/// </summary>
	public static bool GetIsMakeEnable (this Datatable.CraftMix craftMix, int makeCount)
	{
		if (craftMix.CostItemID_0 != 0 && !GetIsEnableMaterial(craftMix.CostItemID_0, craftMix.CostItemVal_0 * makeCount)) return false;
		if (craftMix.CostItemID_1 != 0 && !GetIsEnableMaterial(craftMix.CostItemID_1, craftMix.CostItemVal_1 * makeCount)) return false;
		if (craftMix.CostItemID_2 != 0 && !GetIsEnableMaterial(craftMix.CostItemID_2, craftMix.CostItemVal_2 * makeCount)) return false;
		if (craftMix.CostItemID_3 != 0 && !GetIsEnableMaterial(craftMix.CostItemID_3, craftMix.CostItemVal_3 * makeCount)) return false;
		if (craftMix.CostItemID_4 != 0 && !GetIsEnableMaterial(craftMix.CostItemID_4, craftMix.CostItemVal_4 * makeCount)) return false;
		if (craftMix.CostItemID_5 != 0 && !GetIsEnableMaterial(craftMix.CostItemID_5, craftMix.CostItemVal_5 * makeCount)) return false;

		return true;
	}

	/// <summary>
	/// Maximum crafts is the minimum, over used slots, of owned count divided by per-craft cost
	/// with integer division. Owning 10 of a cost-3 item and 7 of a cost-2 item gives min(3, 3) =
	/// 3. With no used slot, maxCount stays int.MaxValue and 0 is returned.
	/// </summary>
	public static int GetMaxMakeCount (this Datatable.CraftMix craftMix)
	{
		int maxCount = int.MaxValue;

		if (craftMix.CostItemID_0 != 0) maxCount = System.Math.Min(maxCount, AccountDataStore.instance.GetItemCount(craftMix.CostItemID_0) / craftMix.CostItemVal_0);
		if (craftMix.CostItemID_1 != 0) maxCount = System.Math.Min(maxCount, AccountDataStore.instance.GetItemCount(craftMix.CostItemID_1) / craftMix.CostItemVal_1);
		if (craftMix.CostItemID_2 != 0) maxCount = System.Math.Min(maxCount, AccountDataStore.instance.GetItemCount(craftMix.CostItemID_2) / craftMix.CostItemVal_2);
		if (craftMix.CostItemID_3 != 0) maxCount = System.Math.Min(maxCount, AccountDataStore.instance.GetItemCount(craftMix.CostItemID_3) / craftMix.CostItemVal_3);
		if (craftMix.CostItemID_4 != 0) maxCount = System.Math.Min(maxCount, AccountDataStore.instance.GetItemCount(craftMix.CostItemID_4) / craftMix.CostItemVal_4);
		if (craftMix.CostItemID_5 != 0) maxCount = System.Math.Min(maxCount, AccountDataStore.instance.GetItemCount(craftMix.CostItemID_5) / craftMix.CostItemVal_5);

		return (maxCount == int.MaxValue) ? 0 : maxCount;
	}

	static bool GetIsEnableMaterial (int itemId, int materialCount)
	{
		// An item missing from the inventory counts as unavailable even when materialCount is 0.
		return (AccountDataStore.instance.items.ContainsKey(itemId) && (AccountDataStore.instance.items[itemId] >= materialCount)) ? true : false;
	}
#endregion

	/// <summary>
	/// The text comes from Datatable.GetStatString with a name-plus-cyan-value template. An empty
	/// result means the slot shows nothing, so neither the line break nor text is appended.
	/// </summary>
	static void SetStatDescString (int type, int id, int val, ref StringBuilder sb, bool addLineBreak = true)
	{
		string statString = Datatable.GetStatString((STAT_TYPE)type, id, (double)val, "{0} <color=cyan>+{1}</color>");
		if (string.IsNullOrEmpty(statString)) return;

		if (addLineBreak) sb.AppendLine();
		sb.Append(statString);
	}

	/// <summary>
	/// List form of the same formatting, adding only nonempty labels.
	/// </summary>
	static void SetStatDescString (int type, int id, int val, List<string> list)
	{
		string labelString = Datatable.GetStatString((STAT_TYPE)type, id, (double)val, "{0} <color=cyan>+{1}</color>");
		if (!string.IsNullOrEmpty(labelString)) list.Add(labelString);
	}

#region Datatable.ResearchSkill
	public static bool IsFitTarget (this Datatable.ResearchSkill researchSkill, int role, int group)
	{
		// The skill fits when either the role or the group is among its targets.
		return (TargetRoleList(researchSkill).IndexOf(role) >= 0 || TargetGroupList(researchSkill).IndexOf(group) >= 0);
	}

	public static List<int> TargetRoleList (this Datatable.ResearchSkill researchSkill)
	{
		return !Datatable.Inst.dtResearchSkillRoles.ContainsKey(researchSkill) ? null : Datatable.Inst.dtResearchSkillRoles[researchSkill];
	}

	public static List<int> TargetGroupList (this Datatable.ResearchSkill researchSkill)
	{
		return !Datatable.Inst.dtResearchSkillGroups.ContainsKey(researchSkill) ? null : Datatable.Inst.dtResearchSkillGroups[researchSkill];
	}

	public static string DescByLevel (this Datatable.ResearchSkill researchSkill, int level, bool isUnlock = false)
	{
		string statValueString = researchSkill.StatValueString(level, isUnlock);
		// The research Desc is a format template whose first placeholder receives the colored stat
		// value.
		return AL.Util.StringFormat(researchSkill.Desc, statValueString);
	}

	public static string StatValueString (this Datatable.ResearchSkill researchSkill, int level, bool isUnlock = false)
	{
		// Gem-display stats use the ResearchExtend_15 color and all others ResearchExtend;
		// isUnlock overrides both with Disable.
		ColorType colorType = (researchSkill.StatDisplay == (int)STAT_DISPLAY.GEM) ? ColorType.ResearchExtend_15 : ColorType.ResearchExtend;
		if (isUnlock) colorType = ColorType.Disable;

		// The shown value is StatAdd times level, e.g. StatAdd 1.5 at level 4 shows the display
		// form of 6.
		string statString = Datatable.GetDisplayString((STAT_DISPLAY)researchSkill.StatDisplay, researchSkill.StatAdd * level);

		// StatCal 1 or 2 puts a plus sign before the percentage; other StatCal values show it
		// unsigned.
		return AL.Util.StringFormat(
			(researchSkill.StatCal == 1 || researchSkill.StatCal == 2) ? "<color=#{0}>+{1}%</color>" : "<color=#{0}>{1}%</color>",
			GlobalDataStore.Inst.GetGameColorString(colorType),
			statString);
	}
#endregion

#region Datatable.ResearchCost
	public static BUFF_EVENT BuffEvent (this Datatable.ResearchCost researchCost, int idResearchGroup)
	{
		// Maps the research group to the buff event applied to its cost; unknown groups give NONE.
		switch ((RESEARCH_GROUP)idResearchGroup)
		{
		case RESEARCH_GROUP.ATTACK:
			return BUFF_EVENT.ATTACK_RESEARCH_COST;
		case RESEARCH_GROUP.DEFENSE:
			return BUFF_EVENT.DEFENSE_RESEARCH_COST;
		case RESEARCH_GROUP.SUPPORT:
			return BUFF_EVENT.SUPPORT_RESEARCH_COST;
		}

		return BUFF_EVENT.NONE;
	}

	public static int CostValue (this Datatable.ResearchCost researchCost, BUFF_EVENT buffEvent)
	{
		// Cost after AccountDataStore applies the buff for the given event.
		return AccountDataStore.instance.GetCostValueByBuff(researchCost.CostItemVal, buffEvent);
	}
#endregion

#region Datatable.GBResearchSkill
	public static bool IsFitTarget (this Datatable.GBResearchSkill researchSkill, int role)
	{
		// GBResearchSkill targets are matched by role only; there is no group check.
		return (TargetRoleList(researchSkill).IndexOf(role) >= 0);
	}

	public static List<int> TargetRoleList (this Datatable.GBResearchSkill researchSkill)
	{
		return !Datatable.Inst.dtGBResearchSkillRoles.ContainsKey(researchSkill) ? null : Datatable.Inst.dtGBResearchSkillRoles[researchSkill];
	}

	public static string DescByLevel (this Datatable.GBResearchSkill gbResearchSkill, int level, bool isUnlock = false)
	{
		string statValueString = gbResearchSkill.StatValueString(level, isUnlock);
		return AL.Util.StringFormat(gbResearchSkill.Desc, statValueString);
	}

	public static string StatValueString (this Datatable.GBResearchSkill gbResearchSkill, int level, bool isUnlock = false, bool useColor = true)
	{
		ColorType colorType = (gbResearchSkill.StatDisplay == (int)STAT_DISPLAY.GEM) ? ColorType.ResearchExtend_15 : ColorType.ResearchExtend;
		if (isUnlock) colorType = ColorType.Disable;

		string statString = Datatable.GetDisplayString((STAT_DISPLAY)gbResearchSkill.StatDisplay, gbResearchSkill.StatAdd * level);
		// With useColor false, the same plus-sign rule applies but no color tag is added, so
		// isUnlock has no effect on the output.
		if (useColor == false) return AL.Util.StringFormat((gbResearchSkill.StatCal == 1 || gbResearchSkill.StatCal == 2) ? "+{0}%" : "{0}%", statString);

		return AL.Util.StringFormat(
			(gbResearchSkill.StatCal == 1 || gbResearchSkill.StatCal == 2) ? "<color=#{0}>+{1}%</color>" : "<color=#{0}>{1}%</color>",
			GlobalDataStore.Inst.GetGameColorString(colorType),
			statString);
	}
#endregion

#region Datatable.WorldBossOption
	public static bool IsFitTarget (this Datatable.WorldBossOption worldBossOption, int role, int group)
	{
		// TargetMethod 0 accepts a role or a group match; any other value needs both. For example,
		// a listed role with an unlisted group gives true for 0 and false for 1.
		bool findRole = TargetRoleList(worldBossOption).IndexOf(role) >= 0;
		bool findGroup = TargetGroupList(worldBossOption).IndexOf(group) >= 0;

		return (worldBossOption.TargetMethod == 0) ? (findRole | findGroup) : (findRole & findGroup);
	}

	private static List<int> TargetRoleList (this Datatable.WorldBossOption worldBossOption)
	{
		return !Datatable.Inst.dtWorldBossOptionRoles.ContainsKey(worldBossOption) ? null : Datatable.Inst.dtWorldBossOptionRoles[worldBossOption];
	}

	private static List<int> TargetGroupList (this Datatable.WorldBossOption worldBossOption)
	{
		return !Datatable.Inst.dtWorldBossOptionGroups.ContainsKey(worldBossOption) ? null : Datatable.Inst.dtWorldBossOptionGroups[worldBossOption];
	}

	public static string DescByValue (this Datatable.WorldBossOption worldBossOption)
	{
		string statValueString = worldBossOption.StatValueString();
		return AL.Util.StringFormat(worldBossOption.Desc, statValueString);
	}

	public static string StatValueString (this Datatable.WorldBossOption worldBossOption)
	{
		// NumberColor 0 picks the good-option color and any other value the bad-option color. The
		// shown value is StatAdd, with no level scaling.
		ColorType colorType = (worldBossOption.NumberColor == 0) ? ColorType.WorldBossOptionGood : ColorType.WorldBossOptionBad;
		string statString = Datatable.GetDisplayString((STAT_DISPLAY)worldBossOption.StatDisplay, worldBossOption.StatAdd);

		return AL.Util.StringFormat(
			"<color=#{0}>{1}%</color>", 
			GlobalDataStore.Inst.GetGameColorString(colorType), 
			statString);
	}

	public static bool IsHeroBan (this Datatable.WorldBossOption worldBossOption, int role, int group)
	{
		// Only options with HeroBan set can ban. A ban matches on role or group and ignores
		// TargetMethod.
		if (worldBossOption.HeroBan == 0)
		{
			return false;
		}
		return (TargetRoleList(worldBossOption).IndexOf(role) >= 0 || TargetGroupList(worldBossOption).IndexOf(group) >= 0);
	}

	/// <summary>
	/// teamFormation 일때 영웅 밴으로 걸리는 것을 문자열로 반환.
	/// heroBan 이 아니거나 걸리지 않으면 빈 문자열 반환.
	/// </summary>
	public static string GetHeroBanText (this Datatable.WorldBossOption worldBossOption, int role, int group)
	{
		// The option's own Desc serves as the ban text.
		if (IsHeroBan(worldBossOption, role, group))
		{
			return worldBossOption.Desc;
		}
		return string.Empty;
	}

	/// <summary>
	/// 1. teamFormation 일때 영웅 밴으로 걸리는 것을 주요카테고리의 index 로 반환.
	/// 2. 밴으로 걸리지 않으면 -1 반환.
	/// </summary>
	public static int GetOptionIndexByHeroBan (this Datatable.WorldBoss worldBoss, int role, int group)
	{
		List<Datatable.WorldBossOption> optionList;
		// Scans the world boss's options in table order and returns the first that bans, so when
		// several options ban the same hero the earliest index wins.
		if (Datatable.Inst.dtWorldBossOptions.TryGetValue(worldBoss, out optionList))
		{
			for (int i = 0; i < optionList.Count; ++i)
			{
				if (optionList[i].IsHeroBan(role, group))
				{
					return i;
				}
			}
		}
		return -1;
	}

	public static bool IsHeroBan (this Datatable.WorldBoss worldBoss, GiantHeroData heroData)
	{
		// Overload that takes role and group from the hero data.
		return worldBoss.IsHeroBan(heroData.role, heroData.group);
	}

	public static bool IsHeroBan (this Datatable.WorldBoss worldBoss, int role, int group)
	{
		return worldBoss.GetOptionIndexByHeroBan(role, group) >= 0;
	}

	public static string GetHeroBanText (this Datatable.WorldBoss worldBoss, GiantHeroData heroData)
	{
		return worldBoss.GetHeroBanText(heroData.role, heroData.group);
	}

	public static string GetHeroBanText (this Datatable.WorldBoss worldBoss, int role, int group)
	{
		// Reads the option again by index to return its Desc; the index was just found in the same
		// list.
		int optionIndex = worldBoss.GetOptionIndexByHeroBan(role, group);
		if (optionIndex >= 0)
		{
			return Datatable.Inst.dtWorldBossOptions[worldBoss][optionIndex].Desc;
		}
		return string.Empty;
	}
#endregion

#region Datatable.Inscription
	public static int GetInscriptionMaterialCount (this Datatable.InscriptionData inscriptionData, int materialIndex, int targetLevel)
	{
		// Costs are laid out per material index (0 to 2) and target level (1 to 5) as
		// CostItemVal_{material}_{level-1}. For example, material 1 at target level 3 reads
		// CostItemVal_1_2. Any other index or level returns 0.
		switch (materialIndex)
		{
		case 0:
			switch (targetLevel)
			{
			case 1:	return inscriptionData.CostItemVal_0_0;
			case 2: return inscriptionData.CostItemVal_0_1;
			case 3: return inscriptionData.CostItemVal_0_2;
			case 4: return inscriptionData.CostItemVal_0_3;
			case 5: return inscriptionData.CostItemVal_0_4;
			}
			break;
		case 1:
			switch (targetLevel)
			{
			case 1: return inscriptionData.CostItemVal_1_0;
			case 2: return inscriptionData.CostItemVal_1_1;
			case 3: return inscriptionData.CostItemVal_1_2;
			case 4: return inscriptionData.CostItemVal_1_3;
			case 5: return inscriptionData.CostItemVal_1_4;
			}
			break;
		case 2:
			switch (targetLevel)
			{
			case 1: return inscriptionData.CostItemVal_2_0;
			case 2: return inscriptionData.CostItemVal_2_1;
			case 3: return inscriptionData.CostItemVal_2_2;
			case 4: return inscriptionData.CostItemVal_2_3;
			case 5: return inscriptionData.CostItemVal_2_4;
			}
			break;
		}

		return 0;
	}

	public static int GetInscriptionMaterialId (this Datatable.InscriptionData inscriptionData, int materialIndex)
	{
		// Material indices outside 0 to 2 return item ID 0.
		switch (materialIndex)
		{
		case 0: return inscriptionData.CostItemID_0;
		case 1: return inscriptionData.CostItemID_1;
		case 2: return inscriptionData.CostItemID_2;
		}

		return 0;
	}

	// 주요 능력 value 계산. (랭크 * StatVal) * (1 + 인챈트 % 계산값)
	public static float GetMainStatValue (this Datatable.InscriptionData inscriptionData, int level, int enchant)
	{
		// StatVal times (level + enchant times InscriptionEnchantPower). For example, StatVal 10,
		// level 3, enchant 2 and power 0.5 give 10 × 4 = 40.
		return inscriptionData.StatVal * (level + (enchant * Datatable.Inst.settingData.InscriptionEnchantPower));
	}

	// 보조능력 value 계산
	public static float GetSubStatValue (this Datatable.InscriptionData inscriptionData, float randomValue, int enchant)
	{
		// Integer division counts full enchant tiers. With InscriptionEnchantMaxPerLv 5 and
		// enchant 12 there are 2 tiers, giving randomValue × (1 + 1 ×
		// InscriptionEnchantBonusPower).
		int bonusPowerCount = enchant / Datatable.Inst.settingData.InscriptionEnchantMaxPerLv;

		return randomValue * (1 + ((bonusPowerCount - 1) * Datatable.Inst.settingData.InscriptionEnchantBonusPower));
	}

	// 주요 능력 장비 인벤토리 보여줄 때 사용. <color=#00ff8aff>(Green text)</color>
	public static string GetMainStatString (this Datatable.InscriptionData inscriptionData, int level, int enchant)
	{
		// Main-stat text is the inscription name on one line and the colored stat line below it.
		float value = GetMainStatValue(inscriptionData, level, enchant);

		return AL.Util.StringFormat(
			"{0}\n{1}",
			inscriptionData.Name, 
			Datatable.GetStatString((STAT_TYPE)inscriptionData.StatType, inscriptionData.StatID, value, "<color=#00ff8aff>{0}</color> +{1}"));
	}

	public static string GetSubStatString (this Datatable.InscriptionData inscriptionData, float randomValue, int enchant)
	{
		float value = GetSubStatValue(inscriptionData, randomValue, enchant);

		// The sub-stat line ends with its own newline so several can be joined directly.
		return Datatable.GetStatString((STAT_TYPE)inscriptionData.StatType, inscriptionData.StatID, value, "<color=#ffcc00ff>{0}</color> +{1}\n");
	}

	/// <summary>
	/// Uncolored form of GetMainStatString; enchant defaults to 0.
	/// </summary>
	public static string GetMainStatStringDisable (this Datatable.InscriptionData inscriptionData, int level, int enchant = 0)
	{
		float value = GetMainStatValue(inscriptionData, level, enchant);

		return AL.Util.StringFormat(
			"{0}\n{1}",
			inscriptionData.Name, 
			Datatable.GetStatString((STAT_TYPE)inscriptionData.StatType, inscriptionData.StatID, value, "{0} +{1}"));
	}

	public static string GetMainStatLevelUpIncreaseString (this Datatable.InscriptionData inscriptionData, int targetLevel, int enchant)
	{
		// The increase is the difference of absolute values between the target level and the level
		// below, and target level 1 compares against 0. For example, 30 to 40 shows +10, and a
		// stat going from -30 to -40 also shows +10.
		float prevMainStatValue = (targetLevel > 1) ? GetMainStatValue(inscriptionData, targetLevel - 1, enchant) : 0;
		double targetValue = GetMainStatValue(inscriptionData, targetLevel, enchant);
		double increase = System.Math.Abs(targetValue) - System.Math.Abs(prevMainStatValue);

		double value;
		// Only the text returned by GetStatValueString is shown; its out value is not used.
		return AL.Util.StringFormat(
			"{0}\n<color=#00ff8aff>(+{1})</color>",
			Datatable.GetStatString((STAT_TYPE)inscriptionData.StatType, inscriptionData.StatID, targetValue, "{0} +{1}"),
			Datatable.GetStatValueString((STAT_TYPE)inscriptionData.StatType, inscriptionData.StatID, false, increase, out value));
	}
#endregion

#region Datatable.BuffElement
	public static string DescText(this Datatable.BuffElement buffElement)
	{
		// A non-empty Desc overrides the generated text.
		if (!string.IsNullOrEmpty(buffElement.Desc))
		{
			return buffElement.Desc;
		}

		// TypeGroup picks the starting UITextEnum of its text block, and Value is the offset
		// inside it. For example, a CHILD_STAT buff with Value 4 reads CHILD_STAT_START + 4.
		// Unlisted types start from NONE.
		UITextEnum startDescUITextEnum = UITextEnum.NONE;
		switch ((BUFF_TYPE)buffElement.TypeGroup)
		{
			case BUFF_TYPE.ABNORMAL_STATE:		startDescUITextEnum = UITextEnum.ABNORMAL_STATE_START;		break;
			case BUFF_TYPE.PARENT_STAT:			startDescUITextEnum = UITextEnum.PARENT_STAT_START;			break;
			case BUFF_TYPE.CHILD_STAT:			startDescUITextEnum = UITextEnum.CHILD_STAT_START;			break;
			case BUFF_TYPE.INDEPENDENT_STAT:	startDescUITextEnum = UITextEnum.INDEPENDENT_STAT_START;	break;
			case BUFF_TYPE.ETC_STAT:			startDescUITextEnum = UITextEnum.ETC_STAT_START;			break;
		}

		return Datatable.Inst.GetUIText((UITextEnum)(startDescUITextEnum + buffElement.Value));
	}
#endregion

#region Datatable.SearchBuff
	public static string TooltipByLevel (this Datatable.SearchBuff searchBuff, int level)
	{
		// The tooltip template is filled with the display form of the stat value for that level.
		float statVal = searchBuff.StatValueByLevel(level);
		return AL.Util.StringFormat(searchBuff.Tooltip, Datatable.GetDisplayString((STAT_DISPLAY)searchBuff.StatDisplay, statVal));
	}

	static float StatValueByLevel (this Datatable.SearchBuff searchBuff, int level)
	{
		// Levels 1 to 3 map to StatVal_0 to StatVal_2; any other level gives 0.
		switch (level)
		{
		case 1:		return searchBuff.StatVal_0;
		case 2:		return searchBuff.StatVal_1;
		case 3:		return searchBuff.StatVal_2;
		}

		return 0.0f;
	}
#endregion

#region Datatable.Search_Area
	public static bool GetOneMoreCash (this Datatable.Search_Area searchArea, int epGrade, int moreBattleCount, out int costItemValue)
	{
		// Extra battles are priced only for counts from 0 to OneMoreLimit - 1; outside that range
		// the cost is 0 and false is returned.
		if (moreBattleCount < 0 || moreBattleCount >= Datatable.Inst.settingData.OneMoreLimit)
		{
			costItemValue = 0;
			return false;
		}

		// The cash column is moreBattleCount + epGrade - 1, so a higher epGrade starts further
		// along the price list. For example, epGrade 2 with count 1 reads OneMoreCash_2. Any index
		// outside 0 to 4, negatives included, uses OneMoreCash_5.
		switch (moreBattleCount + epGrade - 1)
		{
		case 0: costItemValue = searchArea.OneMoreCash_0; break;
		case 1: costItemValue = searchArea.OneMoreCash_1; break;
		case 2: costItemValue = searchArea.OneMoreCash_2; break;
		case 3: costItemValue = searchArea.OneMoreCash_3; break;
		case 4: costItemValue = searchArea.OneMoreCash_4; break;
		default: costItemValue = searchArea.OneMoreCash_5; break;
		}
		return true;
	}

	public static bool GetRetryCost (this Datatable.Search_Area searchArea, int moreBattleCount, out int costItemID, out int costItemValue)
	{
		// Retry cost has no upper limit: counts 0 and 1 have their own columns, and every count
		// from 2 up reuses slot 2.
		if (moreBattleCount < 0) 
		{
			costItemID = costItemValue = 0;
			return false; 
		}

		switch (moreBattleCount)
		{
		case 0: costItemID = searchArea.RetryCostItemID_0; costItemValue = searchArea.RetryCostItemVal_0; break;
		case 1: costItemID = searchArea.RetryCostItemID_1; costItemValue = searchArea.RetryCostItemVal_1; break;
		default: costItemID = searchArea.RetryCostItemID_2; costItemValue = searchArea.RetryCostItemVal_2; break;
		}
		return true;
	}
#endregion

	public static string GetName (this Datatable.Core core)
	{
		// The name comes from the hero, monster or giant table chosen by CharType, wrapped in the
		// CORE_NAME_FORMAT text. Other types or missing rows give an empty string.
		switch ((CHARACTER_TYPE)core.CharType)
		{
		case CHARACTER_TYPE.HERO: return GetHeroName(core.CharTypeID);
		case CHARACTER_TYPE.MONSTER: return GetMonsterName(core.CharTypeID);
		case CHARACTER_TYPE.GIANT: return GetGiantName(core.CharTypeID);
		}

		return string.Empty;
	}

	static string GetHeroName (int idHero)
	{
		if (!Datatable.Inst.dtHeroData.ContainsKey(idHero)) return string.Empty;
		return Datatable.Inst.GetUIText(UITextEnum.CORE_NAME_FORMAT, Datatable.Inst.dtHeroData[idHero].Name);
	}

	static string GetMonsterName (int idMonster)
	{
		if (!Datatable.Inst.dtMonsterData.ContainsKey(idMonster)) return string.Empty;
		return Datatable.Inst.GetUIText(UITextEnum.CORE_NAME_FORMAT, Datatable.Inst.dtMonsterData[idMonster].Name);
	}

	static string GetGiantName (int idGiant)
	{
		if (!Datatable.Inst.dtGiantData.ContainsKey(idGiant)) return string.Empty;
		return Datatable.Inst.GetUIText(UITextEnum.CORE_NAME_FORMAT, Datatable.Inst.dtGiantData[idGiant].Name);
	}

	public static string GetStatName (this Datatable.CoreStat coreStat)
	{
		return Datatable.GetStatNameString((STAT_TYPE)coreStat.StatType, coreStat.Stat);
	}

	public static string GetStatValueString (this Datatable.CoreStat coreStat, int rank, float enchant)
	{
		// The value comes from GetStatValue and is formatted by the shared stat formatter; the
		// adjusted out value is discarded.
		double value = coreStat.GetStatValue(rank, enchant);
		double adjustValue;
		return Datatable.GetStatValueString((STAT_TYPE)coreStat.StatType, coreStat.Stat, false, (double)value, out adjustValue);
	}

	public static double GetStatValue (this Datatable.CoreStat coreStat, int rank, float enchant)
	{
		// Rank becomes zero-based, so rank 1 adds neither RankVal nor the rank factor.
		rank -= 1;

		// (BeginVal + enchant × (StatLvVal + enchant × StatLvAddVal) + rank × RankVal) × (1 +
		// CoreStatFactorAsRank × rank). For example, BeginVal 10, StatLvVal 2, StatLvAddVal 0.1,
		// enchant 3, RankVal 5, rank 2 (now 1) and factor 0.1 give (10 + 6.9 + 5) × 1.1 = 24.09.
		return (coreStat.BeginVal + (enchant * (coreStat.StatLvVal + (enchant * coreStat.StatLvAddVal))) + (rank * coreStat.RankVal)) 
			* (1 + (Datatable.Inst.settingData.CoreStatFactorAsRank * rank));
	}

	public static bool IsEnableCoreStatByHero (this Datatable.CoreStat coreStat, int idHero)
	{
		int conditionRole = coreStat.ConditionRole;
		int conditionGroup = coreStat.ConditionGroup;

		// With no role and no group condition, the stat applies to every hero, even one without
		// CharData.
		if ((conditionRole == 0) && (conditionGroup == 0))
		{
			return true;
		}

		Datatable.CharData heroCharData = Datatable.Inst.GetCharData(CHARACTER_TYPE.HERO, idHero);
		if (heroCharData == null)
		{
			return false;
		}

		// Role and group are alternatives: matching either one enables the stat.
		if ((conditionRole != 0) && (conditionRole == heroCharData.Role))
		{
			return true;
		}

		if ((conditionGroup != 0) && (conditionGroup == heroCharData.Group))
		{
			return true;
		}

		return false;
	}

	public static bool IsEnableCoreStatByContent(this Datatable.CoreStat coreStat)
	{
		// ConditionContent 0 applies in every content; otherwise it has to equal the account's
		// current content type.
		if (coreStat.ConditionContent == 0)
		{
			return true;
		}

		return coreStat.ConditionContent == (int)AccountDataStore.instance.currentContentType;
	}

#region Datatable.SummonShop
	public static int GetGoodsLogCount (this Datatable.SummonShop summonShop)
	{
		// Sums the logged purchase counts of both goods IDs; a missing log adds 0.
		int sum = 0;

		if (AccountDataStore.instance.goodsLogs.ContainsKey(summonShop.GoodsId_0))
		{
			sum += AccountDataStore.instance.goodsLogs[summonShop.GoodsId_0].count;
		}

		if (AccountDataStore.instance.goodsLogs.ContainsKey(summonShop.GoodsId_1))
		{
			sum += AccountDataStore.instance.goodsLogs[summonShop.GoodsId_1].count;
		}

		return sum;
	}
#endregion

#region Datatable.Goods
	public static TimeLimitSaleType GetTimeLimitType(this Datatable.Goods goodsData)
	{
		// Goods without a SaleEndDate are never time-limited. Otherwise StartTime and EndTime,
		// checked by Datatable.IsVisibleByTime, decide between on sale and closed.
		if (string.IsNullOrEmpty(goodsData.SaleEndDate))
		{
			return TimeLimitSaleType.NoneTimeLimit;
		}

		long end = goodsData.EndTime;
		long start = goodsData.StartTime;
		return Datatable.IsVisibleByTime(start, end, true) ? TimeLimitSaleType.TimeLimitOnSale : TimeLimitSaleType.TimeLimitOnClose;
	}

	public static bool IsGoodsVisible (this Datatable.Goods goodsData)
	{
		// The checks run in order and any one of them hides the goods: hidden flag, closed sale,
		// sold out without KeepAfterMaxBuy, missing trigger purchase, then the extinction rules.
		if (goodsData.IsVisible == 0) return false;

		if (goodsData.GetTimeLimitType() == TimeLimitSaleType.TimeLimitOnClose) return false;
		if (goodsData.IsGoodsSoldOut() && !goodsData.IsGoodsKeepAfterMaxBuy()) return false;

		int triggerId = goodsData.TriggerID;
		// A positive TriggerID needs a purchase log for that trigger goods ID before this one
		// shows.
		if (0 < triggerId && !AccountDataStore.instance.goodsLogs.ContainsKey(triggerId)) return false;

		// Extinction goods disappear when their cycle ends. Daily goods hide in the NotDayOff
		// state. Goal goods hide when never bought or when the goal is complete.
		if (goodsData.IsExtinction == 1)
		{
			switch ((PURCHASE_TYPE)goodsData.Type)
			{
			case PURCHASE_TYPE.DAILY:
				if (Datatable.Inst.GetDailyGoodsCondition(goodsData.ID) == DailyGoodsState.NotDayOff) return false;
				break;
			case PURCHASE_TYPE.GOAL:
				if (AccountDataStore.instance.goodsLogs.ContainsKey(goodsData.ID))
				{
					if (Datatable.Inst.IsCompleteGoodsGoal(goodsData.ID))
						return false;
				}
				else
				{
					return false;
				}
				break;
			}
		}

		return true;
	}

	public static bool IsGoodsFitMainQuest (this Datatable.Goods goodsData)
	{
		int mainQuestId = goodsData.MainQuestID;
		// A MainQuestID of 0 or below means no quest requirement.
		return (mainQuestId <= 0 || AccountDataStore.instance.IsCompletedMainQuest(mainQuestId));
	}

	public static bool IsCoolTimeGoods (this Datatable.Goods goodsData)
	{
		// Daily, weekly and cooldown goods reset their buy count. IsGoodsSoldOut and
		// GetGoodsRemainBuyCount treat a log time at or before server time as reset.
		switch ((BUY_COUNT_INIT_TYPE)goodsData.BuyCountInitType)
		{
		case BUY_COUNT_INIT_TYPE.DAILY:
		case BUY_COUNT_INIT_TYPE.WEEKLY:
		case BUY_COUNT_INIT_TYPE.COOLTIME:
			return true;
		}
		return false;
	}

	public static bool IsGoodsSoldOut (this Datatable.Goods goodsData)
	{
		// Treasure purchase types are never sold out.
		switch ((PURCHASE_TYPE)goodsData.Type)
		{
		case PURCHASE_TYPE.CASH_TREASURE:
		case PURCHASE_TYPE.GOLD_TREASURE:
		case PURCHASE_TYPE.GEM_TREASURE:
		case PURCHASE_TYPE.EVENT_TREASURE:
			return false;
		}

		if (goodsData.IsCoolTimeGoods())
		{
			// Resetting goods count as sold out only while the log time is later than server time.
			// After that they are buyable again, even with a maxed count.
			if (0 < goodsData.MaxBuyCount 
				&& AccountDataStore.instance.goodsLogs.ContainsKey(goodsData.ID) 
				&& AccountDataStore.instance.goodsLogs[goodsData.ID].count >= goodsData.MaxBuyCount)
			{
				return (AccountDataStore.instance.goodsLogs[goodsData.ID].time > GiantHandler.Inst.serverTime);
			}
			return false;
		}

		// Other goods are sold out once the logged count reaches MaxBuyCount; a MaxBuyCount of 0
		// or below means unlimited.
		return (0 < goodsData.MaxBuyCount 
			&& AccountDataStore.instance.goodsLogs.ContainsKey(goodsData.ID) 
			&& !(AccountDataStore.instance.goodsLogs[goodsData.ID].count < goodsData.MaxBuyCount));
	}

	public static NotiType GetGoodsNoti (this Datatable.Goods goodsData)
	{
		// Some purchase types settle the notification before the general checks. Offerwall never
		// notifies and free treasure notifies while any boxes remain. Goal and daily goods notify
		// red when a reward is ready and otherwise fall through.
		switch ((PURCHASE_TYPE)goodsData.Type)
		{
		case PURCHASE_TYPE.OFFERWALL:
			return NotiType.None;
		case PURCHASE_TYPE.FREE_TREASURE:
			return (0 < AccountDataStore.instance.GetFreeTreasureBoxCount()) ? NotiType.Red : NotiType.None;
		case PURCHASE_TYPE.GOAL:
			if (AccountDataStore.instance.goodsLogs.ContainsKey(goodsData.ID) && Datatable.Inst.IsReadyToGetGoodsGoal(goodsData.ID))
				return NotiType.Red;
			break;
		case PURCHASE_TYPE.DAILY:
			if (Datatable.Inst.GetDailyGoodsCondition(goodsData.ID) == DailyGoodsState.AvailableReward && !Datatable.Inst.IsCompleteGoodsGoal(goodsData.ID))
				return NotiType.Red;
			break;
		}

		if (goodsData.IsVisible == 0) return NotiType.None;

		if (goodsData.IsGoodsSoldOut()) return NotiType.None;

		int triggerId = goodsData.TriggerID;
		if (0 < triggerId && !AccountDataStore.instance.goodsLogs.ContainsKey(triggerId)) return NotiType.None;

		// Goods tied to an in-app product (InappID found in dtInapp) never get a notification.
		if (Datatable.Inst.dtInapp.ContainsKey(goodsData.InappID)) return NotiType.None;

		// Free goods (cost 0 after buffs) whose main-quest requirement is met get Purple.
		// Otherwise Red appears when a ticket cost is positive and the player holds enough
		// tickets.
		if (0 == goodsData.CostValue() && goodsData.IsGoodsFitMainQuest()) return NotiType.Purple;

		if (0 < goodsData.CostTicketVal 
			&& AccountDataStore.instance.CheckEnoughCostType(goodsData.CostTicketID, goodsData.CostTicketVal, false))
		{
			return NotiType.Red;
		}

		return NotiType.None;
	}

	public static bool IsGoodsKeepAfterMaxBuy (this Datatable.Goods goodsData)
	{
		return (goodsData.KeepAfterMaxBuy == 1);
	}

	public static bool IsFirstBuyItem (this Datatable.Goods goodsData)
	{
		// First purchase means nothing has been taken off MaxBuyCount, which includes resetting
		// goods whose reset time has passed.
		return (goodsData.GetGoodsRemainBuyCount() == goodsData.MaxBuyCount);
	}

	public static int GetGoodsRemainBuyCount (this Datatable.Goods goodsData)
	{
		int id = goodsData.ID;
		// Remaining count is MaxBuyCount minus the logged count, and resetting goods with a log
		// time at or before server time report the full MaxBuyCount. For example, MaxBuyCount 5
		// with count 3 and a future time leaves 2.
		int remainCount = goodsData.MaxBuyCount;

		if (AccountDataStore.instance.goodsLogs.ContainsKey(id))
		{
			if (goodsData.IsCoolTimeGoods() && AccountDataStore.instance.goodsLogs[id].time <= GiantHandler.Inst.serverTime)
			{
				return goodsData.MaxBuyCount;
			}
			remainCount -= AccountDataStore.instance.goodsLogs[id].count;
		}

		return remainCount;
	}

	public static int CostValue (this Datatable.Goods goodsData)
	{
		// BuffEventID 0 means the listed price; otherwise the account applies that buff event to
		// it.
		return (goodsData.BuffEventID == 0) ? goodsData.CostItemVal : AccountDataStore.instance.GetCostValueByBuff(goodsData.CostItemVal, (BUFF_EVENT)goodsData.BuffEventID);
	}
#endregion

#region 액티브 스킬
	//! ActiveSkill.CsvData 에서 스킬 이름을 던져줍니다.
	//! 스팰일 경우 이름을 수정해서 던져줍니다.
	public static string SkillName (this Datatable.ActiveSkill activeSkill)
	{
		// Spells show their name wrapped in the HERO_SKILL_SPELL template.
		return (activeSkill.IsSpell == 0) ? activeSkill.Name : Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_SPELL, activeSkill.Name);
	}

	public static bool CheckFuncLevel (this Datatable.ActiveSkillFunction function, int skillLv)
	{
		// The function applies when skillLv lies between FuncMinLv and FuncMaxLv, both ends
		// inclusive.
		return (skillLv >= function.FuncMinLv && skillLv <= function.FuncMaxLv);
	}
#endregion

#region 성장의 상점 의존성
	public static int CostValue (this Datatable.PlantProduction production)
	{
		// Plant production and plant storage costs both use the BUILDING_COST buff.
		return AccountDataStore.instance.GetCostValueByBuff(production.CostItemVal, BUFF_EVENT.BUILDING_COST);
	}

	public static int CostValue (this Datatable.PlantStorage storage)
	{
		return AccountDataStore.instance.GetCostValueByBuff(storage.CostItemVal, BUFF_EVENT.BUILDING_COST);
	}
#endregion

#region 투기장
	public static string ConditionPointString (this Datatable.ArenaGrade arenaGrade)
	{
		// A zero condition gives an empty string, so no line is shown.
		return (arenaGrade.ConditionPoint == 0) ? string.Empty : Datatable.Inst.GetUIText(UITextEnum.COMMON_POINT_FORMAT, arenaGrade.ConditionPoint);
	}

	public static string ConditionRankingString (this Datatable.ArenaGrade arenaGrade)
	{
		return (arenaGrade.ConditionRanking == 0) ? string.Empty : Datatable.Inst.GetUIText(UITextEnum.COMMON_RANKING_FORMAT, arenaGrade.ConditionRanking);
	}
#endregion

	public static long GetGBSeasonBeginTimeStamp (this Datatable.GBSeason gbSeason)
	{
		// Season Start and End strings are turned into timestamps by Datatable.GetServerTimeStamp.
		return Datatable.GetServerTimeStamp(gbSeason.Start);
	}

	public static long GetGBSeasonEndTimeStamp (this Datatable.GBSeason gbSeason)
	{
		return Datatable.GetServerTimeStamp(gbSeason.End);
	}

	public static int GetCharIDByCostume (this Datatable.CostumeData costumeData)
	{
		// Default costumes use the hero's CharID, and other costumes read the character ID from
		// Val0 of their item row. A missing row returns 0.
		if (costumeData.IsDefault == 1)
		{
			if (Datatable.Inst.dtHeroData.ContainsKey(costumeData.HeroID))
			{
				return Datatable.Inst.dtHeroData[costumeData.HeroID].CharID;
			}
		}
		else
		{
			if (Datatable.Inst.dtItemBase.ContainsKey(costumeData.ItemID))
			{
				return Datatable.Inst.dtItemBase[costumeData.ItemID].Val0;
			}
		}

		return 0;
	}
}
