/*
 * Collects the data of one arena skill use: who cast it, the stats checked, and the split results.
 * Hit results go under hit index and then key, and buff results under buff uid and then buff
 * element id. Each of these ends in a list. Clear resets every field so an instance can be reused
 * for the next skill.
 */
using System.Collections.Generic;

// 아레나 스킬 보내기: 타격 순서 -> 함수 키 -> 결과, 버프 uid -> 버프 요소 -> 결과
public class GiantArenaBattleSkillReq
{
	public int charIndex;
	public int objective;
	public int skillIndex;
	public int skillAniIndex;
	public GiantCheckStat myStat;
	public Dictionary<int, GiantCheckStat> damageStats;
	public Dictionary<int, GiantCheckStat> healStats;
	public Dictionary<int, Dictionary<int, List<GiantSkillSplit>>> results = new Dictionary<int, Dictionary<int, List<GiantSkillSplit>>>();
	public Dictionary<int, Dictionary<int, List<GiantSkillSplit>>> buffResults;

	public void Clear()
	{
		charIndex = 0;
		objective = 0;
		skillIndex = 0;
		skillAniIndex = 0;
		myStat = null;
		damageStats = null;
		healStats = null;
		results = new Dictionary<int, Dictionary<int, List<GiantSkillSplit>>>();
		buffResults = null;
	}

	public void AddSkillSplit(int hitIndex, int key, GiantSkillSplit skillSplit)
	{
		Add(results, hitIndex, key, skillSplit);
	}

	public void AddBuffSkillSplit(int uid, int idBuffElement, GiantSkillSplit skillSplit)
	{
		// buffResults stays null until the first buff split, while results is always a dictionary,
		// even after Clear.
		if (buffResults == null)
		{
			buffResults = new Dictionary<int, Dictionary<int, List<GiantSkillSplit>>>();
		}
		Add(buffResults, uid, idBuffElement, skillSplit);
	}

	private static void Add(Dictionary<int, Dictionary<int, List<GiantSkillSplit>>> dict, int key1, int key2, GiantSkillSplit skillSplit)
	{
		if (!dict.ContainsKey(key1))
		{
			dict.Add(key1, new Dictionary<int, List<GiantSkillSplit>>());
		}
		if (!dict[key1].ContainsKey(key2))
		{
			dict[key1].Add(key2, new List<GiantSkillSplit>());
		}
		// Repeated keys append, e.g. two splits for hit 0 and key 3 leave a list of two at
		// results[0][3].
		dict[key1][key2].Add(skillSplit);
	}
}
