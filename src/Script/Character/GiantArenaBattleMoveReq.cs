/*
 * A request that carries a character, skill, move type and 3D position.
 */
using UnityEngine;

// 아레나 이동 보내기
public class GiantArenaBattleMoveReq
{
	public int charIndex;
	public int skillIndex;
	public int objective;
	public int moveType;
	public float[] pos = new float[3];

	public void SetPos(Vector3 value)
	{
		// The array holds x, y and z in that order.
		pos[0] = value.x;
		pos[1] = value.y;
		pos[2] = value.z;
	}
}
