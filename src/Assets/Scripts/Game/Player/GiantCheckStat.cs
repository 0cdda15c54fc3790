/*
 * Holds two sparse stat maps keyed by stat index. They are filled one stat at a time through the
 * Add methods, or all at once from a StatCalculator.
 */
using System.Collections.Generic;

// 서버 검증용 능력치: 스탯 번호 -> 값
public class GiantCheckStat
{
	public Dictionary<int, double> child;
	public Dictionary<int, double> independent;

	public void AddChild(int stat, double value)
	{
		if (child == null)
		{
			child = new Dictionary<int, double>();
		}
		child[stat] = value;
	}

	public void AddIndependent(int stat, double value)
	{
		if (independent == null)
		{
			independent = new Dictionary<int, double>();
		}
		independent[stat] = value;
	}

	public void Fill(StatCalculator statCalculator)
	{
		// Fill replaces both maps, discarding anything added earlier through AddChild or
		// AddIndependent.
		child = ToDictionary(statCalculator.childStats);
		independent = ToDictionary(statCalculator.independentStats);
	}

	private static Dictionary<int, double> ToDictionary(double[] stats)
	{
		var dic = new Dictionary<int, double>();
		for (int i = 0; i < stats.Length; i++)
		{
			// Zero stats are left out, so the array {0, 5, 0} becomes {1: 5}.
			if (stats[i] != 0d)
			{
				dic.Add(i, stats[i]);
			}
		}
		return dic;
	}
}
