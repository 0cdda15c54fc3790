/*
 * A full guild-battle log entry holding a guild's giant slots.
 */
using UnityEngine;
using Giant;

public class GuildBattleFullyLogData : GiantNetElement {
	public int level;
	public string name;
	public GiantList<GiantSlot> giant;
	public long actionTime;
}
