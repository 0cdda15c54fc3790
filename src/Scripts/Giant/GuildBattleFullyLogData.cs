using UnityEngine;
using Giant;
using Giant.Manager;
using Giant.Util;
using Giant.Mgr;

using Giant.Tool;
public class GuildBattleFullyLogData : GiantNetElement {
	public int level;
	public string name;
	public GiantList<GiantSlot> giant;
	public long actionTime;
}
