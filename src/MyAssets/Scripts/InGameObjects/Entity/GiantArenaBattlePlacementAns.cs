/*
 * GetPos and GetDir read the first three values of pos and dir as x, y, z, so each array needs at
 * least three values.
 */
using UnityEngine;

// 배치
public class GiantArenaBattlePlacementAns : GiantArenaBattleInfo
{
	public int uiSlotIndex;
	public float[] pos = new float[3];
	public float[] dir = new float[3];

	public Vector3 GetPos()
	{
		return new Vector3(pos[0], pos[1], pos[2]);
	}

	public Vector3 GetDir()
	{
		return new Vector3(dir[0], dir[1], dir[2]);
	}
}
