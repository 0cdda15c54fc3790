using UnityEngine;
using Giant;
using Giant.Manager;
using Giant.Util;
using Giant.Mgr;

using Giant.Tool;
public class GuildInfoData : GiantNetElement {
	public string _id;
	public string name;
	public int level;
	public int maxHeadCount;
	public int joinMethod;
	public string language;
	public int memberCount;
}
