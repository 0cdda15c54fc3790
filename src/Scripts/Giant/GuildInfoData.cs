/*
 * A short guild summary record: identity, level, capacity, join method, language and member count.
 */
using UnityEngine;
using Giant;

public class GuildInfoData : GiantNetElement {
	public string _id;
	public string name;
	public int level;
	public int maxHeadCount;
	public int joinMethod;
	public string language;
	public int memberCount;
}
