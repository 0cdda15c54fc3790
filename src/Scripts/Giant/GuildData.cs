/*
 * Holds a guild record and its building, member, join-request and research collections. Buildings
 * are looked up by a GUILD_BUILDING value cast to long, and members by user uid. OnUpdate forwards
 * every update to AccountDataStore.UpdateGuildData. ClearData resets all fields before calling it,
 * so the store sees the emptied state. GuildBuilding adds a formatted point string and the upgrade
 * table row for its level.
 */
using UnityEngine;
using Giant;

public class _GuildData : GiantNetElement {
	public string _id;
	public string name;
	public int level;
	public int exp;
	public int maxHeadCount;
	public string introduction;
	public string rule;
	public int joinLevel;
	public long createDate;
	public int joinMethod;
	public string language;
	public int coin;
	public long actionTime;
	public GiantDictionary<long, GuildBuilding> building = new GiantDictionary<long, GuildBuilding>();
	public GiantDictionary<long, GuildMemberData> member = new GiantDictionary<long, GuildMemberData>();
	public GiantDictionary<long, GuildReqUser> reqUser = new GiantDictionary<long, GuildReqUser>();
	public GiantDictionary<int, int> guildResearchSkill = new GiantDictionary<int, int>();
	/// <summary>
	/// This is computed from the member map, so it always matches the members actually held.
	/// </summary>
	public int memberCount{ get { return member.Count; } }
}
public class GuildData : _GuildData
{
	public override void OnUpdate()
	{
		AccountDataStore.instance.UpdateGuildData();
	}
	
	public int GetGuildBuildingLevel( GUILD_BUILDING guildBuilding )
	{
		// A building with no entry reports level, point and capacity as 0.
		if( building.TryGetValue( (long)guildBuilding, out var guildBuildingData ) )
			return guildBuildingData.level;
		
		return 0;
	}
	
	public int GetGuildBuildingPoint( GUILD_BUILDING guildBuilding )
	{
		if( building.TryGetValue( (long)guildBuilding, out var guildBuildingData ) )
			return guildBuildingData.point;

		return 0;
	}

	public int GetStorageCapacity( GUILD_BUILDING guildBuilding )
	{
		if( building.TryGetValue( (long)guildBuilding, out var guildBuildingData ) )
			return guildBuildingData.guildUpgrade.StorageCapacity;

		return 0;
	}
	
	public GuildMemberData GetGuildMemberData( long idMember )
	{
		if( member.ContainsKey( idMember ) )
			return member[idMember];

		return null;
	}

	public GuildMemberData GetGuildMyMemberData()
	{
		// The current user's uid comes from GiantHandler; null is returned when that user is not
		// in member.
		if (member.ContainsKey(GiantHandler.Inst.GetUidUser()))
			return member[GiantHandler.Inst.GetUidUser()];

		return null;
	}
	
	public void ClearData()
	{
		_id = "";
		name = "";
		level = 0;
		exp = 0;
		maxHeadCount = 0;
		introduction = "";
		rule = "";
		joinLevel = 0;
		createDate = 0;
		joinMethod = 0;
		language = "";
		coin = 0;
		actionTime = 0;
		building.Clear();
		member.Clear();
		reqUser.Clear();
		guildResearchSkill.Clear();

		// This is called last, so the store updates after every field has been reset.
		OnUpdate();
	}
}
public class _GuildBuilding : GiantNetElement {
	public int level;
	public int point;
}

public class GuildBuilding : _GuildBuilding
{
	public string guildPointUnit
	{
		get
		{
			return Giant.Util.GetGuildResourceUnit( point );
		}
	}
	
	public Datatable.GuildUpgrade guildUpgrade
	{
		get
		{
			// The upgrade table is indexed directly by the building's level.
			return Datatable.Inst.dtGuildUpgrade[level];
		}
	}
}
