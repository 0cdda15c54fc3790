/*
 * Holds one hero's received state and derives from it everything the game asks about that hero.
 * This includes names and art, equipment slot states, and whether rank-up, level-up, skill-up,
 * evolution or summon is possible. It also covers the broken cooldown and several sort orders.
 * Each derived property reads the Datatable singleton and AccountDataStore again on every access,
 * so nothing is cached between calls. isLocked changes most results: locked heroes fail almost
 * every availability check, keep nextEvo at evo and sort after unlocked heroes.
 * _GiantHeroAssignData lists the fields of an assignment record.
 */
using System;
using UnityEngine;
using Giant;


public class _GiantHeroData : GiantNetElement {
	public int idHero;
	public int exp;
	public int rank;
	public int level;
	public int evo;
	public int index;
    public long brokenTime;
    public int idCostume;
    public GiantHeroAssignData assign = new GiantHeroAssignData();
	public GiantDictionary<int,int> item = new GiantDictionary<int, int>();
	public GiantDictionary<int,int> skill = new GiantDictionary<int, int>();
	public GiantDictionary<int,GiantHeroInscriptionData> inscription = new GiantDictionary<int, GiantHeroInscriptionData>();
	public GiantDictionary<int, int> core = new GiantDictionary<int, int>();
}
public class GiantHeroData : _GiantHeroData
{
	/// <summary>
	/// This flag is only read in this class. When it is true, slot state becomes NoHero and the
	/// equip, level, skill and evolution flags return false. Summon becomes the only availability
	/// check that can pass.
	/// </summary>
	public bool isLocked = false;
    /// <summary>
    /// Returns 0 when GetCharData yields null, so callers get a number even for an unknown hero id.
    /// </summary>
    public int idCharData
    {
        get
        {
            if (charData == null)
                return 0;
            else
                return charData.ID;
        }
    }
    public int idCostumeCharData
    {
        get
        {
            if (charData == null)
                return 0;
            else
            {
                // A costume overrides the character id only when idCostume is positive and present
                // in dtCostumeData. Otherwise the hero's own char id is used.
                if (idCostume > 0 && Datatable.Inst.dtCostumeData.ContainsKey(idCostume))
                    return Datatable.Inst.dtCostumeData[idCostume].GetCharIDByCostume();
                else
                    return charData.ID;
            }
        }
    }

    /// <summary>
    /// An idCostume of 0 means no costume is stored, so the default costume for idHero comes from
    /// the table.
    /// </summary>
    public int GetEquipCostumeID()
    {
        if (idCostume == 0)
            return Datatable.Inst.GetDefaultCostumeID(idHero);
        else
            return idCostume;
    }

    public bool IsEquipedCore( int idCore )
    {
        // This compares the dictionary's values, not its keys, so a core id counts as equipped in
        // any slot.
        using( var e = core.GetEnumerator() )
        {
            while( e.MoveNext() )
            {
                if( e.Current.Value.Equals( idCore ) )
                    return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Reads the equip tree for the current rank. Slots 1–5 pick Item_1..Item_5. Slot 0, and any
    /// other number such as 7, falls through to Item_0.
    /// </summary>
    public int GetEquipTreeItem( int slot )
    {
        var data = Datatable.Inst.dtHeroData[idHero];
        var tree = Datatable.Inst.GetEquipTree( data.ItemTreeID, rank );

        // 장착 슬롯에 따라 treeSlot을 설정
        int treeSlot = tree.Item_0;
        switch (slot)
        {
            case 1:
                treeSlot = tree.Item_1;
                break;
            case 2:
                treeSlot = tree.Item_2;
                break;
            case 3:
                treeSlot = tree.Item_3;
                break;
            case 4:
                treeSlot = tree.Item_4;
                break;
            case 5:
                treeSlot = tree.Item_5;
                break;
        }

        return treeSlot;
    }

    public ItemSlotState GetItemSlotState(int slot)
    {
        return GetItemSlotState(slot, GetEquipTreeItem(slot));
    }

    /// <summary>
    /// The checks run in a fixed priority, and the first match wins. For example, an empty slot
    /// whose item needs level 20, on a level-10 hero, reports LowLevel even when the item is in the
    /// inventory.
    /// </summary>
    public ItemSlotState GetItemSlotState(int slotIndex, int idItemBase)
    {
        ItemSlotState state = ItemSlotState.NoItem;

        var itemBase = Datatable.Inst.dtItemBase[idItemBase];
        if (isLocked)
        {
            state = ItemSlotState.NoHero;
        }
        else if (item[slotIndex] >0)
        {
            state = ItemSlotState.Equipped;
        }
        else if (level < itemBase.Level)
        {
            state = ItemSlotState.LowLevel;
        }
        else if (AccountDataStore.instance.GetItemCount(idItemBase) > 0)
        {
            state = ItemSlotState.CanEquip;
        }
        else
        {
            // The fill count is discarded; only the craftability result decides between CanProduce
            // and NoItem.
            if (AccountDataStore.instance.IsPossibleCraftItem(itemBase, true, out var fillCountItem))
                state = ItemSlotState.CanProduce;
            else
                state = ItemSlotState.NoItem;
        }
        return state;
    }
    /// <summary>
    /// A fresh lookup runs on every access. faceImage, prefabName, role and group dereference the
    /// result directly, while idCharData and idCostumeCharData turn null into 0.
    /// </summary>
    public Datatable.CharData charData
	{
		get
		{
			return Datatable.Inst.GetCharData( CHARACTER_TYPE.HERO, idHero );
		}
	}
	
	public Datatable.HeroEvoUp heroEvoUp
	{
		get
		{
			// When no row exists for nextEvo, TryGetValue leaves hero at its default, so that
			// default is returned. For a locked hero this reads the row for the current evo.
			Datatable.Inst.dtHeroEvoUp.TryGetValue( nextEvo, out var hero );
			return hero;
		}
	}
	
	public string name
	{
		get
		{
			if( Datatable.Inst.dtHeroData.ContainsKey(idHero) == true )
				return Datatable.Inst.dtHeroData[idHero].Name;
			
			return string.Empty;
		}
	}
	
	public string desc
	{
		get
		{
			if( Datatable.Inst.dtHeroData.ContainsKey( idHero ) == true )
				return Datatable.Inst.dtHeroData[idHero].Desc;
			
			return "";
		}
	}
	
	public string faceImage
	{
		get
		{
			return charData.FaceImage;
		}
	}
	
	public string prefabName
	{
		get
		{
			return charData.PrefabName;
		}
	}
	
	public int role
	{
		get
		{
			return charData.Role;
		}
	}
	
	public int group
	{
		get
		{
			return charData.Group;
		}
	}
	
	public int initEvoGrade
	{
		get
		{
			return Datatable.Inst.GetHeroInitEvoGrade( idHero );
		}
	}
	
	public int idHeroPiece
	{
		get
		{
			if( Datatable.Inst.dtHeroData.ContainsKey( idHero ) == true )
				return Datatable.Inst.dtHeroData[idHero].HeroPieceItemID;
			
			return 0;
		}
	}
	
	/// <summary>
	/// A locked hero never counts as max evo. A hero missing from dtHeroData counts as max, which
	/// stops evolution checks for it.
	/// </summary>
	public bool isMaxEvo
	{
		get
		{
			if( isLocked == true )
				return false;

			if( Datatable.Inst.dtHeroData.ContainsKey( idHero ) == false )
				return true;

			return evo >= Datatable.Inst.dtHeroData[idHero].MaxEvoGrade;
		}
	}
	
	/// <summary>
	/// A locked hero points at its current grade, so the summon checks read the evo row the hero
	/// would be summoned at.
	/// </summary>
	public int nextEvo
	{
		get
		{
			if( isLocked == true )
				return evo;
			else
				return evo +1;
		}
	}
    
    /// <summary>
    /// This loads all three auto-saved formations from device storage on every call, then scans
    /// their hero ids.
    /// </summary>
    public bool isIncludeGameFormation
    {
        get
        {
            GameFormType[] gameFormTypes = { GameFormType.Deck5, GameFormType.Deck10, GameFormType.Pvp };
            foreach( var type in gameFormTypes )
            {
                GameFormData gForm = DeviceSaveManager.Inst.LoadGameFormAutoData( type );
                if( gForm != null )
                {
                    int[] ids = gForm.idHeroes;
                    for( int i = 0; i < ids.Length; i++ )
                        if( idHero == ids[i] )
                            return true;
                }
            }

            return false;
        }
    }
	
	public bool IsEquipItem( int slot )
	{
		return GetEquipItemID( slot ) != 0;
	}
	
	/// <summary>
	/// A missing slot key reads as 0, so IsEquipItem is false both for absent and for zero entries.
	/// </summary>
	public int GetEquipItemID( int slot )
	{
		return item.ContainsKey( slot ) ? item[slot] : 0;
	}

	public int combatPoint
	{
		get
		{
			return (int)Util.GetMyHeroCombatPoint( this );
		}
	}

	/// <summary>
	/// Every entry in item for keys 0 to Count-1 must be positive. The next rank must also be
	/// within HeroMaxRank and have its own equip tree. Example: rank 3 with all slots filled needs
	/// rank 4 ≤ max and a tree row for rank 4.
	/// </summary>
	public bool isPossibleRankUp
	{
		get
		{
			for( int slot = 0; slot < item.Count; slot++ )
			{
				if( item[slot] <= 0 )
					return false;
			}
			int nextRank = rank +1;
			return nextRank <= Datatable.Inst.settingData.HeroMaxRank && Datatable.Inst.GetEquipTree( Datatable.Inst.dtHeroData[idHero].ItemTreeID,  nextRank ) != null;
		}
	}

	public Datatable.EquipTree curEquipTree
	{
		get
		{
			return Datatable.Inst.GetEquipTree( Datatable.Inst.dtHeroData[idHero].ItemTreeID, rank );
		}
	}

	/// <summary>
	/// Rank 1 or lower has no previous tree, so null is returned without a lookup.
	/// </summary>
	public Datatable.EquipTree prevEquipTree
	{
		get
		{
			if( rank <= 1 )
				return null;

			return Datatable.Inst.GetEquipTree( Datatable.Inst.dtHeroData[idHero].ItemTreeID, rank -1 );
		}
	}

	/// <summary>
	/// The level cap depends only on evo grade.
	/// </summary>
	public int maxLevel
	{
		get
		{
			return Datatable.Inst.GetHeroMaxLevel( evo );
		}
	}
	
	public bool isRankUpNotification
	{
		get
		{
			return isPossibleRankUp;
		}
	}
	
	/// <summary>
	/// This is true when at least one empty slot of the current tree is level-eligible and its item
	/// is either owned or craftable. Slots that are already filled, or too high in level, are
	/// skipped rather than failing the check.
	/// </summary>
	public bool isEquipNotification
	{
		get
		{
			if( isLocked == true )
				return false;
			
			Datatable.EquipTree equipTree = curEquipTree;
			if( equipTree == null )
				return false;

			Datatable.ItemBase[] itemBases = new Datatable.ItemBase[]
			{
				Datatable.Inst.dtItemBase[equipTree.Item_0],
				Datatable.Inst.dtItemBase[equipTree.Item_1],
				Datatable.Inst.dtItemBase[equipTree.Item_2],
				Datatable.Inst.dtItemBase[equipTree.Item_3],
				Datatable.Inst.dtItemBase[equipTree.Item_4],
				Datatable.Inst.dtItemBase[equipTree.Item_5]
			};

			for( int slot = 0; slot < itemBases.Length; slot++ )
			{
				if( item[slot] > 0 )
					continue;

				if( level < itemBases[slot].Level )
					continue;

				if( AccountDataStore.instance.GetItemCount( itemBases[slot].ID ) > 0 || AccountDataStore.instance.IsPossibleCraftItem( itemBases[slot], true, out int fillCountItem ) )
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Only the single next level is checked. It must exist under the evo cap and be allowed by the
	/// table, and its ether cost must be covered by the user's ether.
	/// </summary>
	public bool isLevelUpNotification
	{
		get
		{
			if( isLocked == true || Datatable.Inst.IsUnlockContents( UNLOCK_CONTENTS.LV_UP_BY_ETHER ) == false )
				return false;
			
			int nextLv = level +1;
			if( nextLv > maxLevel )
				return false;

			if( Datatable.Inst.IsPossibleLevelUp( CHARACTER_TYPE.HERO, nextLv ) == false )
				return false;
			
			return levelUpCost <= AccountDataStore.instance.user.ether;
		}
	}
	
	/// <summary>
	/// Example: if the next level requires 500 and exp is 120, the base cost is 380.
	/// GetCostValueByBuff may then change it under the hero level-cost buff.
	/// </summary>
	public int levelUpCost
	{
		get
		{
			// 한 번에 1렙만 상승하기 때문에 다음 레벨에 필요한 경험치량 - 현재 경험치가 필요 에테르가된다
			int nextLvExp = Datatable.Inst.GetRequireExp( CHARACTER_TYPE.HERO, level +1 ) - exp;
			
			return AccountDataStore.instance.GetCostValueByBuff( nextLvExp, BUFF_EVENT.HERO_LEVEL_COST );
		}
	}
	
	/// <summary>
	/// The entry at index 0 and null entries are skipped. The first remaining skill that
	/// IsEnableSkillUp accepts makes this true.
	/// </summary>
	public bool isSkillNotification
	{
		get
		{
			if( isLocked == true )
				return false;

			if( !Datatable.Inst.IsUnlockContents( UNLOCK_CONTENTS.SKILL_UP ) )
				return false;
			
			if( Datatable.Inst.dtCharSkillSets.ContainsKey( idCharData ) == false )
				return false;
			
			Datatable.SkillSet[] skillSets = Datatable.Inst.dtCharSkillSets[idCharData];
			int basicSkillIndex = 0;
			
			for( int i = 0; i < skillSets.Length; i++ )
			{
				if( i == basicSkillIndex )
					continue;

				if( skillSets[i] == null )
					continue;
				
				if( IsEnableSkillUp( skillSets[i] ) == true )
					return true;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// The next level is the stored level plus one, or 1 for a skill with no entry. A non-positive
	/// required evo grade from the cost table makes the skill count as not upgradable. After that,
	/// evo, rank and every cost pair (x as cost type, y as amount) must pass.
	/// </summary>
	public bool IsEnableSkillUp( Datatable.SkillSet skillSet )
	{
		if( isLocked == true || Datatable.Inst.IsUnlockContents( UNLOCK_CONTENTS.SKILL_UP ) == false )
			return false;

		if( Datatable.Inst.dtCharSkillSets.ContainsKey( idCharData ) == false )
			return false;
		
		int skillID = skillSet.SkillID;
		int nextSkillLv = skill.ContainsKey( skillID ) ? skill[skillID] +1 : 1;

		Datatable.Inst.GetSkillLevelUpCost( skillSet.CharSkillIndex, nextSkillLv, out var requireHeroEvo, out var requireHeroRank, out var costList );
		if( requireHeroEvo <= 0 )
			return false;
		
		if( evo < requireHeroEvo || rank < requireHeroRank )
			return false;
		
		for( int i = 0; i < costList.Count; i++ )
			if( AccountDataStore.instance.CheckEnoughCostType( costList[i].x, costList[i].y, false ) == false )
				return false;
		
		return true;
	}
	
	public bool isEvolutionNotification
	{
		get
		{
			return IsEnableEvoHero( false );
		}
	}
	
	public bool isSummonNotification
	{
		get
		{
			return IsEnableEvoHero( true );
		}
	}
	
	/// <summary>
	/// The isCheckLock argument selects the path. True accepts only locked heroes and checks the
	/// summon piece cost. False accepts only unlocked heroes and checks the evolution piece cost.
	/// Both paths also require the EvoCostItemID amount.
	/// </summary>
	private bool IsEnableEvoHero( bool isCheckLock )
	{
		if( isLocked != isCheckLock || isMaxEvo == true )
			return false;
		
		if( Datatable.Inst.dtHeroEvoUp.TryGetValue( nextEvo, out var heroEvoData ) == false )
			return false;
		
		if( AccountDataStore.instance.CheckEnoughCostType( idHeroPiece, isLocked == true ? heroEvoData.SummonCostHeroPiece : heroEvoData.EvoCostHeroPiece, false ) == false )
			return false;
		
		if( AccountDataStore.instance.CheckEnoughCostType( heroEvoData.EvoCostItemID, heroEvoData.EvoCostItemVal, false ) == false )
			return false;
		
		return true;
	}
	
	public bool isGatherDispatch
	{
		get
		{
			return assign.isDispatch;
		}
	}
	
	public bool isGatherComplete
	{
		get
		{
			return assign.isComplete;
		}
	}
	
	/// <summary>
	/// A hero can fight only when it is unlocked and its assignment is not dispatched.
	/// </summary>
	public bool isEnableBattle
	{
		get
		{
			return !isLocked && !isGatherDispatch;
		}
	}
	
	public long remainGatherTime
	{
		get
		{
			return assign.remainTime;
		}
	}
	
	/// <summary>
	/// A brokenTime of 0 means never broken. Otherwise the hero stays broken until serverTime
	/// reaches brokenEndTime.
	/// </summary>
	public bool isBroken
	{
		get
		{
			if( brokenTime == 0 )
				return false;
			else
				return !isBrokenEnd;
		}
	}
	
	public bool isBrokenEnd
    {
        get
        {
            if (brokenTime == 0)
                return false;

            return GiantHandler.Inst.serverTime >= brokenEndTime;
        }
	}
	
	public long brokenEndTime
	{
		get
		{
			if( brokenTime == 0 )
				return 0;
			
			// The table cool time is multiplied by 60 × 1000. Example: a cool time of 30 adds
			// 1,800,000 to brokenTime, and the sum is compared with serverTime.
			return brokenTime + (Datatable.Inst.settingData.GBHeroCoolTime * 60 * 1000);
		}
	}

	/// <summary>
	/// The slot count comes from the evo row for the current grade. It is 0 for locked heroes or
	/// when the row is missing.
	/// </summary>
	public int heroCoreSlot
	{
		get
		{
			if( isLocked == false && Datatable.Inst.dtHeroEvoUp.TryGetValue( evo, out var heroEvoData ) )
				return heroEvoData.HeroCoreSlot;

			return 0;
		}
	}
	
	/// <summary>
	/// Only inscriptions with level above 0 are counted; entries stored at level 0 are ignored.
	/// </summary>
	public int inscriptionCount
	{
		get
		{
			int count = 0;
			using( var e = inscription.Values.GetEnumerator() )
			{
				while( e.MoveNext() )
				{
					if( e.Current.level > 0 )
						count++;
				}
			}
			
			return count;
		}
	}

	/// <summary>
	/// These wrappers match the Comparison&lt;GiantHeroData&gt; shape, so they can be passed
	/// straight to a list sort.
	/// </summary>
	public static int SortCombatPointDescending( GiantHeroData data1, GiantHeroData data2 )
	{
		return Sort( HeroSortType.CombatPoint, true, data1, data2 );
	}

	public static int SortCombatPointAscending( GiantHeroData data1, GiantHeroData data2 )
	{
		return Sort( HeroSortType.CombatPoint, false, data1, data2 );
	}

	public static int SortLevelDescending( GiantHeroData data1, GiantHeroData data2 )
	{
		return Sort( HeroSortType.Level, true, data1, data2 );
	}

	public static int SortLevelAscending( GiantHeroData data1, GiantHeroData data2 )
	{
		return Sort( HeroSortType.Level, false, data1, data2 );
	}

	public static int SortEvoDescending( GiantHeroData data1, GiantHeroData data2 )
	{
		return Sort( HeroSortType.Evo, true, data1, data2 );
	}

	public static int SortEvoAscending( GiantHeroData data1, GiantHeroData data2 )
	{
		return Sort( HeroSortType.Evo, false, data1, data2 );
	}

	public static int Sort( HeroSortType type, bool isDescending, GiantHeroData data1, GiantHeroData data2 )
	{
		return data1.CompareTo( type, isDescending, data2 );
	}

	public int CompareTo( HeroSortType type, bool isDescending, GiantHeroData data )
	{
		// false sorts before true, so unlocked heroes always come first, whatever the sort type or
		// direction.
		if( isLocked != data.isLocked )
			return isLocked.CompareTo( data.isLocked );

		if( isLocked == false )
		{
			switch( type )
			{
				case HeroSortType.CombatPoint:
					int myPoint = combatPoint;
					int otherPoint = data.combatPoint;
					if( myPoint != otherPoint )
						return isDescending ? otherPoint.CompareTo( myPoint ) : myPoint.CompareTo( otherPoint );
					break;
				case HeroSortType.Level:
					if( level != data.level )
						return isDescending ? data.level.CompareTo( level ) : level.CompareTo( data.level );
					break;
				case HeroSortType.Evo:
					if( evo != data.evo )
						return isDescending ? data.evo.CompareTo( evo ) : evo.CompareTo( data.evo );
					break;
			}

			// The tie-breakers ignore isDescending and always put higher level, then higher evo,
			// first. The final fallback is ascending idHero.
			if( type != HeroSortType.Level && level != data.level )
				return data.level.CompareTo( level );

			if( type != HeroSortType.Evo && evo != data.evo )
				return data.evo.CompareTo( evo );
		}
		else
		{
			// Among locked heroes, those that can be summoned come first. Example: mine true and
			// other false gives false.CompareTo(true) = -1.
			bool mySummon = isSummonNotification;
			bool otherSummon = data.isSummonNotification;
			if( mySummon != otherSummon )
				return otherSummon.CompareTo( mySummon );
		}

		return idHero.CompareTo( data.idHero );
	}

	public static int Sort( GiantHeroData data1, GiantHeroData data2 )
	{
		return data1.CompareTo( data2 );
	}

	/// <summary>
	/// This is the default order for unlocked heroes: level, rank and evo descending, then role
	/// ascending. Locked heroes fall back to idHero only.
	/// </summary>
	public int CompareTo( GiantHeroData data )
	{
		if( isLocked != data.isLocked )
			return isLocked.CompareTo( data.isLocked );

		if( isLocked == false )
		{
			if( level != data.level )
				return data.level.CompareTo( level );
			if( rank != data.rank )
				return data.rank.CompareTo( rank );
			if( evo != data.evo )
				return data.evo.CompareTo( evo );
			if( role != data.role )
				return role.CompareTo( data.role );
		}

		return idHero.CompareTo( data.idHero );
	}

	public static int SortByProtect( GiantHeroData data1, GiantHeroData data2 )
	{
		return data1.CompareToByProtect( data2 );
	}

	/// <summary>
	/// Assignments are ordered by ascending assign.time; no other field breaks ties.
	/// </summary>
	public static int SortByAssign( GiantHeroData data1, GiantHeroData data2 )
	{
		return data1.assign.time.CompareTo( data2.assign.time );
	}

	public static int SortByIndex( GiantHeroData data1, GiantHeroData data2 )
	{
		return data1.index.CompareTo( data2.index );
	}

	/// <summary>
	/// The same char data reference, including both null, orders by idHero descending. When both
	/// are present, higher Protect comes first, then idHero descending. A hero with char data sorts
	/// before one without.
	/// </summary>
	public int CompareToByProtect( GiantHeroData data )
	{
		Datatable.CharData myChar = charData;
		Datatable.CharData otherChar = data.charData;
		if( ReferenceEquals( myChar, otherChar ) )
			return data.idHero.CompareTo( idHero );

		if( myChar != null && otherChar != null )
		{
			if( myChar.Protect != otherChar.Protect )
				return otherChar.Protect.CompareTo( myChar.Protect );

			return data.idHero.CompareTo( idHero );
		}

		if( myChar != null )
			return -1;

		return 1;
	}

	public GiantHeroInscriptionData GetInscriptionData( int slotIndex )
	{
		if( inscription.ContainsKey( slotIndex ) == false )
			return null;

		return inscription[slotIndex];
	}
}
public class _GiantHeroAssignData : GiantNetElement {
	public int category;
	public int idAssign;
	public int epType;
	public long time;
	public int idNPC;
	public int level;
	public int slotNum;
	/// <summary>
	/// The count starts at 1 rather than 0 when a record is created.
	/// </summary>
	public int count = 1;
}
