/*
 * GetPos reads pos as x, y, z, so the array needs at least three values.
 */
using UnityEngine;

// 움직임
public class GiantArenaBattleMoveAns : GiantArenaBattleInfo
{
	public int skillIndex;
	public int objective;
	public int moveType;
	public float[] pos = new float[3];

	public Vector3 GetPos()
	{
		return new Vector3(pos[0], pos[1], pos[2]);
	}
}
