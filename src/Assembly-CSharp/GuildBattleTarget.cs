using System.Collections.Generic;
using System.Linq;

// 길드전 공격 대상 길드 (AccountDataStore.guildBattleTargetDic: gid -> 대상)
public class GuildBattleTarget : GiantGuildBattleData
{
	public int totalSlotCount;
	public int liveSlotCount;

	// 남은 석상이 있는 길드 먼저, 그 안에서 레벨 높은 순
	public static List<KeyValuePair<string, GuildBattleTarget>> GetTargetGuildListOrderBy()
	{
		return AccountDataStore.instance.guildBattleTargetDic
			.OrderByDescending(item => item.Value.liveSlotCount > 0)
			.ThenByDescending(item => item.Value.level)
			.ToList();
	}
}
