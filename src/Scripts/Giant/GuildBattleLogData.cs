/*
 * One guild battle log record: the attacker, both guilds, the target giant and slot, HP values and
 * the coin and damage results.
 */
using UnityEngine;
using Giant;

public class GuildBattleLogData : GiantNameElement {
	public string _id;
	public long uidUser;
	public int level;
	public string gid;
	public string guildName;
	public int guildLevel;
	public string enemyGuildName;
	public int enemyGuildLevel;
	public int idGiant;
	public int giantLevel;
	public int idSlot;
	public long maxHp;
	public long nowHp;
	public int broken;
	public int coin;
	public int damage;
	public long actionTime;
}
