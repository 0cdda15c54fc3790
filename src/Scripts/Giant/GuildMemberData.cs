/*
 * Member data for a guild: the member's uid, authority, points and level, several reset and action
 * timestamps, and a shop list keyed by int. GuildReqUser is one join request, with its message and
 * requester level.
 */
using UnityEngine;
using Giant;

public class _GuildMemberData : GiantNameElement {
	public long uidUser;
	public int authority;
	public long joinDate;
	public int point;
	public int totalPoint;
	public int level;
	public long exileDate;
	public int shopSeason;
	public long shopReset;
	public long donateReset;
	public long lastActionTime;
	public GiantDictionary<int,int> shopList = new GiantDictionary<int, int>();
}
public class GuildMemberData : _GuildMemberData
{
}
public class GuildReqUser : GiantNameElement
{
	public string _id;
	public long uidUser;
	public string gid;
	public long actionTime;
	public string msg;
	public int level;
}
