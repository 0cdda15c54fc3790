/*
 * A ranking row whose rankingColor turns its rank into a game color.
 */
using UnityEngine;

// 순위표의 한 줄
public class GiantRankingData : GiantNameElement
{
	public long uidUser;
	public int ranking;
	public int level;
	public int point;

	public Color rankingColor
	{
		get { return GlobalDataStore.Inst.GetGameColor(Giant.Util.GetRankColor(ranking)); }
	}
}
