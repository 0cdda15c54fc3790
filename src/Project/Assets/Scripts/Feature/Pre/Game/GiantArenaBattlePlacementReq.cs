/*
 * Request body for one arena placement: a character index, a UI slot index, and position and
 * direction stored as three-float x, y, z arrays.
 */
using UnityEngine;

// 아레나 배치 보내기
public class GiantArenaBattlePlacementReq
{
	public int charIndex;
	public int uiSlotIndex;
	public float[] pos = new float[3];
	public float[] dir = new float[3];

	public void SetPos(Vector3 value)
	{
		pos[0] = value.x;
		pos[1] = value.y;
		pos[2] = value.z;
	}

	public void SetDir(Vector3 value)
	{
		dir[0] = value.x;
		dir[1] = value.y;
		dir[2] = value.z;
	}
}
