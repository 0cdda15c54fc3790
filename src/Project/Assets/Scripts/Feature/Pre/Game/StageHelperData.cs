/*
 * Serializable per-stage layout: spawn positions for characters, enemies, towers and both sides'
 * summons, plus the camera's field of view, position, rotation and zoom limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 전투 무대의 자리와 카메라 (무대 프리팹에 저장된 값)
[Serializable]
public class StageHelperData
{
	public List<Vector3> charsPos = new List<Vector3>();
	public List<Vector3> enemiesPos = new List<Vector3>();
	public List<Vector3> towersPos = new List<Vector3>();
	public List<Vector3> mySummonsPos = new List<Vector3>();
	public List<Vector3> enemySummonsPos = new List<Vector3>();
	public float cameraFOV;
	public Vector3 cameraPos;
	public Vector3 cameraRot;
	public float cameraZoomLimit;
}
