/*
 * Holds a guild's guild-battle state and answers queries over its giantSlot map. It finds a user's
 * slot, counts giants and statuses, and checks for empty towers and broken giants. LoadGiantList
 * snapshots each slot's owner into saveGiantSlotDic. GetEpData fills one reused GiantEPData
 * object. ClearData empties the four received collections but leaves scalar fields and
 * saveGiantSlotDic as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using Giant;

public class _GuildBattleData : GiantNetElement {
	public string gid;
	public int coin;
	public long seasonDate;
	public int placement;
	public long placementDate;
	public int brokenState;
	public long brokenDate;
	public int attack;
	public int defense;
	public int retry;
	public int succBrokenGuild;
	public string name;
	public int level;
	public GiantDictionary<int, GiantSlot> giantSlot = new GiantDictionary<int, GiantSlot>();
	public GiantDictionary<int, int> guildResearchSkill = new GiantDictionary<int, int>();
	public GiantDictionary<long, int> attackMember = new GiantDictionary<long, int>();
	/// <summary>
	/// Keyed by user uid, then by giant id; IsBrokenGiant tests only for the presence of both keys.
	/// </summary>
	public Dictionary<long, Dictionary<int, long>> brokenGiant = new Dictionary<long, Dictionary<int, long>>();
}
public class GuildBattleData : _GuildBattleData
{
	public GiantEPData epData;
	
	public GiantSlot GetGiantSlotByUidUser( long uidUser )
	{
		foreach( var slot in giantSlot )
		{
			if( slot.Value.uidUser == uidUser )
				return slot.Value;
		}
		
		// When no slot matches, a new slot with idGiant and uidUser set to 0 is returned instead
		// of null.
		var slotNull = new GiantSlot();
		slotNull.idGiant = 0;
		slotNull.uidUser = 0;
		
		return slotNull;
	}
	
	public bool HasEmptyTowerSlot()
	{
		foreach( var slot in giantSlot )
		{
			if( slot.Value.HasEmptyTower() )
				return true;
		}
		
		return false;
	}
	
	public int GetGiantCount()
	{
		int count = 0;
		foreach( var slot in giantSlot )
		{
			if( slot.Value.idGiant != 0 )
				count++;
		}
		
		return count;
	}
	
	public int GetSlotStatusCount( GiantSlotStatus status )
	{
		int count = 0;
		foreach( var slot in giantSlot )
		{
			if( slot.Value.GetSlotStatus() == status )
				count++;
		}
		
		return count;
	}
	
	public GiantDictionary<int, long> saveGiantSlotDic = new GiantDictionary<int, long>();
	
	public void ClearData()
	{
		if( giantSlot != null )
			giantSlot.Clear();
		if( guildResearchSkill != null )
			guildResearchSkill.Clear();
		if( attackMember != null )
			attackMember.Clear();
		if( brokenGiant != null )
			brokenGiant.Clear();
	}
	
	public bool IsBrokenGiant( long uidUser, int idGiant )
	{
		if( !brokenGiant.ContainsKey( uidUser ) )
			return false;
		if( !brokenGiant[uidUser].ContainsKey( idGiant ) )
			return false;
		
		return true;
	}
	
	public void LoadGiantList()
	{
		// The clear runs first so the snapshot holds only the current slot keys and no stale
		// entries.
		saveGiantSlotDic.Clear();
		foreach( var slot in giantSlot )
		{
			saveGiantSlotDic.Add( slot.Key, slot.Value.uidUser );
		}   
	}
	
	public bool CheckRegisterMySelf()
	{
		int count = 0;
		foreach( var slot in giantSlot )
		{
			if( slot.Value.IsMySlot() )
				count++;
		}
		return count > 0;
	}
	
	public GiantEPData GetEpData( int idSlot )
	{
		// A single instance is created once and then overwritten on each call. A previously
		// returned object therefore reflects the latest idSlot.
		if( epData == null )
			epData = new GiantEPData();
		epData.category = 22;
		epData.gid = gid;
		epData.value = idSlot;
		
		return epData;
	}
}
