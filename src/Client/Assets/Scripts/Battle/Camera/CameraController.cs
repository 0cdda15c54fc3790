/*
 * Moves a battle camera so every fighter and projectile stays in frame, and hides map props that
 * block the lower part of the view. SetCamera must come before Initialize, which puts the camera
 * at the stage pose and finds the ground point it frames around. PlayGame then starts one
 * repeating coroutine that pans and zooms (normal battles) or only zooms (boss battles) in steps
 * of cameraTicTime, and each step waits for SetEnableControl(true). StartSkill runs a close-up
 * coroutine or a fatal-skill coroutine, and the repeating loops stand aside through isSkillProcess
 * and isFatalSkillProcess. All motion is added to the transform in increments, with the vertical
 * yOffset taken off before each measurement and put back after each move.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Framing for one battle type. Half of viewportStartY trims each vertical edge of the fitting
	/// area, and viewportStartY also sets how far the camera is lowered through yOffset.
	/// extraFactorX and extraFactorY are world-space padding added beyond the outermost point along
	/// the camera's right or up axis.
	/// </summary>
	[Serializable]
	public struct ViewSetting
	{
		public float viewportStartY;
		public float extraFactorX;
		public float extraFactorY;
	}
	/// <summary>
	/// Tuning for a normal skill close-up. closeUpRate is the fraction of the way the frame center
	/// moves toward the caster. The duration is picked between durationMin and durationMax by the
	/// caster's distance from screen center and split evenly between approach and return. stayTime
	/// is a pause in real seconds, and zoomFactor scales only a forward (positive) zoom.
	/// </summary>
	[Serializable]
	public struct SkillSetting
	{
		public float closeUpRate;
		public float durationMin;
		public float durationMax;
		public float stayTime;
		public float zoomFactor;
	}
	/// <summary>
	/// One fatal-skill shot, chosen at random. The camera starts zoomInDistance from the caster,
	/// aimed at characterHeightRate of its capsule height, and eases back to its earlier pose over
	/// duration divided by battle speed. (x, y) is the knee of the timing curve, and stayTime is a
	/// real-time pause afterwards.
	/// </summary>
	[Serializable]
	public struct FatalSkillSetting
	{
		public float duration;
		public float zoomInDistance;
		public float characterHeightRate;
		public float x;
		public float y;
		public float stayTime;
	}
	[SerializeField]
	private ViewSetting bossViewSetting;
	[SerializeField]
	private ViewSetting normalViewSetting;
	[SerializeField]
	private ViewSetting skillViewSetting;
	[SerializeField]
	private SkillSetting skillSetting;
	[SerializeField]
	private FatalSkillSetting[] fatalSkillSettings;
	[SerializeField]
	private Camera uiCamera;
	/// <summary>
	/// Length in seconds of each automatic pan or zoom step.
	/// </summary>
	[SerializeField]
	private float cameraTicTime;
	/// <summary>
	/// Framing read by the auto processes; in world-boss battles it is a zeroed setting, so there
	/// is no trim, padding or yOffset.
	/// </summary>
	private ViewSetting curViewSetting;
	private bool isEnableControl = false;
	private bool isPlayingGame = false;
	private Vector3 cameraPos;
	private Vector3 cameraRot;
	/// <summary>
	/// Closest the auto zoom lets the camera come to curRotateCenter.
	/// </summary>
	private float cameraZoomLimit;
	private List<Projectile> projectileObjs = new List<Projectile>();
	/// <summary>
	/// Map objects whose renderers are now disabled; GetGroundPosition looks through these.
	/// nextMapObjects is scratch space for a single check.
	/// </summary>
	private List<GameObject> prevMapObjects = new List<GameObject>();
	private List<GameObject> nextMapObjects = new List<GameObject>();
	/// <summary>
	/// Point the camera is framed around; the auto and skill processes move it, and ResetCameraData
	/// sets it back to rotateCenter, the ground point found by Initialize.
	/// </summary>
	private Vector3 curRotateCenter;
	/// <summary>
	/// Frame center to return to when a skill close-up ends.
	/// </summary>
	private Vector3 backupRotateCenter;
	public Vector3 rotateCenter { get; private set; }
	/// <summary>
	/// Squared half diagonal of the screen in pixels, the divisor that maps a caster's screen
	/// position to a skill duration.
	/// </summary>
	private float screenPosBasis;
	private float tanVFov;
	private float tanHFov;
	private bool isIgnoreSkillProcess = false;
	private bool isSkillProcess = false;
	private bool isSkillCloseUp = false;
	private bool isFatalSkillProcess = false;
	private CharacterBase skillCharacter;
	private CharacterBase skillObjective;
	private Vector3 skillCenter;
	/// <summary>
	/// How far the camera sits below its framed pose along its up axis.
	/// </summary>
	private float yOffset;
	/// <summary>
	/// Only own characters whose characterIndexSelf is below this count trigger skill camera work.
	/// </summary>
	private int myEliteCount;
	private List<CharacterBase> myCharacterObjs;
	private List<CharacterBase> enemyCharacterObjs;
	private Camera mainCamera;
	private Transform mainCameraTransform;
	private int mapObjectLayer;
	/// <summary>
	/// Camera position at the last map-object check; if the camera has not moved, the raycasts are
	/// skipped.
	/// </summary>
	private Vector3 savedCameraPos;
	private Func<float> onGetBattleSpeedFunc;
	/// <summary>
	/// Set while fatal-skill rendering is active, together with the fatalBackup values, so
	/// RestoreFatalSkillFocus can undo it if FatalSkillProcess is stopped early.
	/// </summary>
	private bool isFatalSkillFocus = false;
	private CameraClearFlags fatalBackupClearFlags;
	private Color fatalBackupBackgroundColor;
	private CharacterBase fatalSkillCharacter;

	private void Start()
	{
		SetEnableControl(false);
		// GetMask returns a bit mask, which is the form the RaycastAll calls in CheckMapObjects
		// take.
		mapObjectLayer = LayerMask.GetMask("MapObject");
	}
	private void Update()
	{
		CheckMapObjects();
	}
	/// <summary>
	/// Casts three rays along the bottom of the view and hides every MapObject-layer prop they
	/// touch. It shows props again once no ray touches them, so only changes between checks toggle
	/// renderers.
	/// </summary>
	private void CheckMapObjects()
	{
		if (mainCamera == null)
		{
			return;
		}
		if (savedCameraPos.Equals(mainCameraTransform.position))
		{
			return;
		}
		// Each ray's origin is pulled 100 units back along the ray, so props at or behind the near
		// plane are hit as well.
		float distance = -100f;
		// Viewport (0,0) is the bottom-left corner; the next rays use the bottom-right corner and
		// a point near bottom center.
		Ray ray = mainCamera.ViewportPointToRay(new Vector3(0f, 0f, 0f));
		ray.origin = ray.GetPoint(distance);
		RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue, mapObjectLayer);
		for (int i = 0; i < hits.Length; ++i)
		{
			nextMapObjects.Add(hits[i].collider.gameObject);
		}
		ray = mainCamera.ViewportPointToRay(new Vector3(1f, 0f, 0f));
		ray.origin = ray.GetPoint(distance);
		hits = Physics.RaycastAll(ray, float.MaxValue, mapObjectLayer);
		for (int i = 0; i < hits.Length; ++i)
		{
			// The same prop can be hit by more than one ray, so it is added only once.
			if (!nextMapObjects.Contains(hits[i].collider.gameObject))
			{
				nextMapObjects.Add(hits[i].collider.gameObject);
			}
		}
		ray = mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.1f, 0f));
		ray.origin = ray.GetPoint(distance);
		hits = Physics.RaycastAll(ray, float.MaxValue, mapObjectLayer);
		for (int i = 0; i < hits.Length; ++i)
		{
			if (!nextMapObjects.Contains(hits[i].collider.gameObject))
			{
				nextMapObjects.Add(hits[i].collider.gameObject);
			}
		}
		// Props that no ray touches now are shown again; props that are hit now but were not
		// hidden before are hidden. Props in both lists keep their hidden state untouched.
		for (int i = 0; i < prevMapObjects.Count; ++i)
		{
			if (!nextMapObjects.Contains(prevMapObjects[i]))
			{
				Renderer[] renderers = prevMapObjects[i].GetComponentsInChildren<Renderer>();
				foreach(var renderer in renderers)
				{
					renderer.enabled = true;
				}
			}
		}
		for (int i = 0; i < nextMapObjects.Count; ++i)
		{
			if (!prevMapObjects.Contains(nextMapObjects[i]))
			{
				Renderer[] renderers = nextMapObjects[i].GetComponentsInChildren<Renderer>();
				foreach (var renderer in renderers)
				{
					renderer.enabled = false;
				}
			}
		}
		// The new hit set becomes the hidden set for the next check and for GetGroundPosition.
		prevMapObjects.Clear();
		prevMapObjects.AddRange(nextMapObjects);
		nextMapObjects.Clear();
		savedCameraPos = mainCameraTransform.position;
	}
	/// <summary>
	/// Must be called before Initialize, since ResetCameraData and Initialize use
	/// mainCameraTransform without a null check.
	/// </summary>
	public void SetCamera(Camera camera)
	{
		mainCamera = camera;
		mainCameraTransform = camera.transform;
	}
	public void SetEnableControl(bool value)
	{
		isEnableControl = value;
	}
	public void Initialize(bool isBossBattle, bool isWorldBossBattle, StageHelperData data, Func<float> getBattleSpeedFunc)
	{
		this.cameraPos = data.cameraPos;
		this.cameraRot = data.cameraRot;
		this.cameraZoomLimit = data.cameraZoomLimit;

		yOffset = 0f;
		// The pose is reset first because the ground ray below is cast from the stage camera pose.
		// If no Ground collider is hit, rotateCenter becomes the zero vector.
		ResetCameraData();
		onGetBattleSpeedFunc = getBattleSpeedFunc;
		Vector3 resultPos;
		GetGroundPosition(new Vector3(0.5f, 0.5f, 0f), false, true, out resultPos);
		rotateCenter = resultPos;

		// For 1920x1080 the basis is 960²+540² = 1213200.
		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;
		screenPosBasis = halfWidth * halfWidth + halfHeight * halfHeight;
		tanVFov = Mathf.Tan(mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		// This works out to tanVFov times the aspect ratio; a 60° field of view at 16:9 gives
		// 0.577 and 1.026.
		tanHFov = Screen.width / (Screen.height / tanVFov);
		curRotateCenter = rotateCenter;

		if (isWorldBossBattle)
		{
			curViewSetting = new ViewSetting();
		}
		else if (isBossBattle)
		{
			curViewSetting = bossViewSetting;
		}
		else
		{
			curViewSetting = normalViewSetting;
		}

		isPlayingGame = false;
	}
	/// <summary>
	/// Finds the ground point under a screen or viewport position. With isCheckOnly it casts one
	/// ray against the Ground layer only. Otherwise it walks all hits nearest first: the first
	/// Ground hit wins, props hidden by CheckMapObjects are looked through, and the first other
	/// object drops a second ray straight down to Ground. It returns false with the zero vector
	/// when nothing is found.
	/// </summary>
	public bool GetGroundPosition(Vector3 pos, bool isScreenPos, bool isCheckOnly, out Vector3 resultPos)
	{
		Ray ray = (isScreenPos ? mainCamera.ScreenPointToRay(pos) : mainCamera.ViewportPointToRay(pos));
		RaycastHit hitInfo;
		if (isCheckOnly)
		{
			if (Physics.Raycast(ray, out hitInfo, float.MaxValue, LayerMask.GetMask("Ground")))
			{
				resultPos = hitInfo.point;
				return true;
			}
		}
		else
		{
			RaycastHit[] hits = Physics.RaycastAll(ray);
			// RaycastAll gives no order, so hits are sorted by distance, nearest first.
			Array.Sort(hits, SortRaycastHit);
			for (int i = 0; i < hits.Length; ++i)
			{
				int hitLayer = hits[i].collider.gameObject.layer;
				if (hitLayer == LayerMask.NameToLayer("Ground"))
				{
					resultPos = hits[i].point;
					return true;
				}
				else if (hitLayer != LayerMask.NameToLayer("MapObject") || prevMapObjects.IndexOf(hits[i].collider.gameObject) < 0)
				{
					if (Physics.Raycast(hits[i].point, Vector3.down, out hitInfo, float.MaxValue, LayerMask.GetMask("Ground")))
					{
						resultPos = hitInfo.point;
						return true;
					}
					else
					{
						break;
					}
				}
			}
		}
		resultPos = Vector3.zero;
		return false;
	}
	private int SortRaycastHit(RaycastHit lhs, RaycastHit rhs)
	{
		return lhs.distance.CompareTo(rhs.distance);
	}
	/// <summary>
	/// Puts the camera back at the stage pose and clears the frame-center drift and the vertical
	/// offset; it does not stop running coroutines.
	/// </summary>
	public void ResetCameraData()
	{
		mainCameraTransform.position = cameraPos;
		mainCameraTransform.eulerAngles = cameraRot;
		curRotateCenter = rotateCenter;
		yOffset = 0f;
	}
	public void AddProjectile(Projectile projectile)
	{
		projectileObjs.Add(projectile);
	}
	public void RemoveProjectile(Projectile projectile)
	{
		projectileObjs.Remove(projectile);
	}
	/// <summary>
	/// Starts the automatic camera for a battle. World-boss battles get no auto loop. Boss battles
	/// only zoom, and in both cases normal skill close-ups are ignored.
	/// </summary>
	public void PlayGame(bool isBossBattle, bool isWorldBossBattle, int myEliteCount, List<CharacterBase> myCharacterObjs, List<CharacterBase> enemyCharacterObjs)
	{
		isPlayingGame = true;
		isSkillProcess = false;
		isFatalSkillProcess = false;
		// Control stays off, so the first auto step runs and then waits until
		// SetEnableControl(true).
		SetEnableControl(false);
		this.myEliteCount = myEliteCount;
		this.myCharacterObjs = myCharacterObjs;
		this.enemyCharacterObjs = enemyCharacterObjs;
		projectileObjs.Clear();
		// Ends any earlier loop or skill coroutine. The flags were cleared above so that the new
		// loop does not wait on a coroutine that no longer runs.
		StopAllCoroutines();
		if (isWorldBossBattle)
		{
			isIgnoreSkillProcess = true;
		}
		else if (isBossBattle)
		{
			isIgnoreSkillProcess = true;
			StartCoroutine("AutoZoomProcess");
		}
		else
		{
			isIgnoreSkillProcess = false;
			StartCoroutine("AutoMoveProcess");
		}
	}
	public void StopGame()
	{
		isPlayingGame = false;
	}
	public void StartSkill(CharacterBase skillCharacter, CharacterBase skillObjective, bool isFatalSkill)
	{
		// Characters indexed at or above myEliteCount get no camera work.
		if (mainCamera == null || skillCharacter.characterIndexSelf >= myEliteCount)
		{
			return;
		}

		if (isFatalSkill)
		{
			SetSkillInfo(skillCharacter, skillObjective);
			StopCoroutine("FatalSkillProcess");
			// If an earlier fatal shot was stopped mid-focus, its rendering state is restored
			// first; otherwise the new run would save the black focus setup as the state to
			// restore.
			RestoreFatalSkillFocus();
			StartCoroutine("FatalSkillProcess");
		}
		else
		{
			// A new close-up is refused only while the current one is approaching or holding.
			// During the return phase isSkillCloseUp is false, so a new skill restarts
			// SkillProcess; since isSkillProcess is still true, backupRotateCenter keeps the
			// original center.
			if (isIgnoreSkillProcess || (isSkillProcess && isSkillCloseUp))
			{
				return;
			}
			SetSkillInfo(skillCharacter, skillObjective);
			StopCoroutine("SkillProcess");
			StartCoroutine("SkillProcess");
		}
	}
	/// <summary>
	/// Clears the close-up only for the character now being shown. SkillProcess then stops
	/// approaching, still holds for stayTime, and returns; it also lets StartSkill interrupt.
	/// </summary>
	public void CancelSkill(CharacterBase skillCharacter)
	{
		if (this.skillCharacter != skillCharacter || !isSkillCloseUp)
		{
			return;
		}
		isSkillCloseUp = false;
	}
	private void SetSkillInfo(CharacterBase skillCharacter, CharacterBase skillObjective)
	{
		this.skillCharacter = skillCharacter;
		this.skillObjective = skillObjective;
	}
	private const float Epsilon = 0.0001f;

	/// <summary>
	/// Returns how far the camera can move along its forward axis, positive toward the scene and
	/// negative away, so the tightest extreme point lands on the frame edge. The axis whose margin,
	/// divided by the viewport size, is smaller decides the result. The chosen point is pushed
	/// outward by the extra factor and projected onto the camera's axes, and the result is capped
	/// by cameraZoomLimit.
	/// </summary>
	private float GetAutoZoomLength(float viewportWidth, float viewportHeight, 
		float deltaMinX, float deltaMaxX, float deltaMinY, float deltaMaxY,
		ref Vector3 minXWorld, ref Vector3 maxXWorld, ref Vector3 minYWorld, ref Vector3 maxYWorld)
	{
		if (mainCamera == null)
		{
			return 0f;
		}

		Vector3 camPos = mainCameraTransform.position;
		Vector3 camRight = mainCameraTransform.right;
		Vector3 camUp = mainCameraTransform.up;

		float resultLength;
		float deltaMinMaxX = Mathf.Min(deltaMinX, deltaMaxX) / viewportWidth;
		float deltaMinMaxY = Mathf.Min(deltaMinY, deltaMaxY) / viewportHeight;
		Vector3 projectionCenter;
		Vector3 projectionLineStart;
		Vector3 intersectionPoint;
		float halfLength, totalLength, finalLength;
		if (deltaMinMaxX < deltaMinMaxY)
		{
			Vector3 delta = camRight * curViewSetting.extraFactorX;
			projectionCenter = deltaMinX < deltaMaxX ? minXWorld - delta : maxXWorld + delta;
			// Slides the point along camRight until it lines up with the camera sideways.
			projectionLineStart = projectionCenter + Vector3.Dot(camRight, camPos - projectionCenter) * camRight;
			// Then it slides along camUp as well, which puts it on the camera's view axis.
			intersectionPoint = projectionLineStart + Vector3.Dot(camUp, camPos - projectionLineStart) * camUp;
			projectionCenter = projectionLineStart + camRight * ((projectionCenter - projectionLineStart).magnitude / viewportWidth);
		}
		else
		{
			Vector3 delta = camUp * curViewSetting.extraFactorY;
			projectionCenter = deltaMinY < deltaMaxY ? minYWorld - delta : maxYWorld + delta;
			projectionLineStart = projectionCenter + Vector3.Dot(camUp, camPos - projectionCenter) * camUp;
			intersectionPoint = projectionLineStart + Vector3.Dot(camRight, camPos - projectionLineStart) * camRight;
			projectionCenter = projectionLineStart + camUp * ((projectionCenter - projectionLineStart).magnitude / viewportHeight);
		}
		// FOV에 영향 안 받는 거리
		halfLength = (projectionCenter - projectionLineStart).magnitude;
		totalLength = (camPos - projectionLineStart).magnitude;
		// FOV가 직교(orthogonal)하는데 영향을 받는 거리
		float fovLength = halfLength / (deltaMinMaxX < deltaMinMaxY ? tanHFov : tanVFov);
		// The slack along the offset line is scaled by the ratio of forward distance to full
		// distance, turning it into a move along forward. For example, with halfLength 3 and
		// tanHFov 1 the fovLength is 3; with totalLength 10 and forward distance 8 the result is 7
		// × 0.8 = 5.6.
		finalLength = (totalLength - fovLength) * (intersectionPoint - camPos).magnitude / (projectionLineStart - camPos).magnitude;

		// For example, a camera 12 units from the center with limit 8 would end 6.4 away, so the
		// move is cut to 4.
		float cameraToCenter = (camPos - curRotateCenter).magnitude;
		if (cameraToCenter - finalLength < cameraZoomLimit)
		{
			finalLength = cameraToCenter - cameraZoomLimit;
		}
		resultLength = finalLength;
		return resultLength;
	}
	/// <summary>
	/// Zoom to fit every active enemy, own character and projectile.
	/// </summary>
	private float GetAutoZoomLength(bool isCheckSpine, float viewportHeight)
	{
		float maxVPX, minVPX, maxVPY, minVPY;
		Vector3 camVPXMaxPointWorld, camVPXMinPointWorld, camVPYMaxPointWorld, camVPYMinPointWorld;
		// For viewportStartY 0.2, the vertical fitting range runs from 0.1 to 0.9 in viewport
		// units.
		float topEdgeViewport = curViewSetting.viewportStartY * 0.5f;
		float bottomEdgeViewport = 1f - topEdgeViewport;

		minVPX = minVPY = float.MaxValue;
		maxVPX = maxVPY = float.MinValue;
		camVPXMaxPointWorld = camVPXMinPointWorld = camVPYMaxPointWorld = camVPYMinPointWorld = Vector3.zero;
		for (int i = 0; i < enemyCharacterObjs.Count; ++i)
		{
			CheckCharacterVP(isCheckSpine, enemyCharacterObjs[i], ref minVPX, ref maxVPX, ref minVPY, ref maxVPY, ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
		}
		for (int i = 0; i < myCharacterObjs.Count; ++i)
		{
			CheckCharacterVP(isCheckSpine, myCharacterObjs[i], ref minVPX, ref maxVPX, ref minVPY, ref maxVPY, ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
		}
		for (int i = 0; i < projectileObjs.Count; ++i)
		{
			CheckProjectileVP(projectileObjs[i], ref minVPX, ref maxVPX, ref minVPY, ref maxVPY, ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
		}

		// The margins passed are the gaps between the extremes and each edge of the fitting area;
		// a negative gap means a point lies outside it.
		float zoomTarget = GetAutoZoomLength(1f, viewportHeight, minVPX, 1f - maxVPX, 
			minVPY - topEdgeViewport, bottomEdgeViewport - maxVPY,
			ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
		return zoomTarget;
	}
	/// <summary>
	/// Zoom to fit only the caster and its target; the skill view padding is in effect just for
	/// this call.
	/// </summary>
	private float GetAutoFocusZoomLength(bool isCheckSpine, float viewportHeight)
	{
		float maxVPX, minVPX, maxVPY, minVPY;
		Vector3 camVPXMaxPointWorld, camVPXMinPointWorld, camVPYMaxPointWorld, camVPYMinPointWorld;
		float topEdgeViewport = curViewSetting.viewportStartY * 0.5f;
		float bottomEdgeViewport = 1f - topEdgeViewport;

		minVPX = minVPY = float.MaxValue;
		maxVPX = maxVPY = float.MinValue;
		camVPXMaxPointWorld = camVPXMinPointWorld = camVPYMaxPointWorld = camVPYMinPointWorld = Vector3.zero;

		CheckCharacterVP(isCheckSpine, skillCharacter, ref minVPX, ref maxVPX, ref minVPY, ref maxVPY, 
			ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
		if (skillCharacter != skillObjective)
		{
			CheckCharacterVP(isCheckSpine, skillObjective, ref minVPX, ref maxVPX, ref minVPY, ref maxVPY, 
				ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
		}

		curViewSetting = skillViewSetting;
		float zoomTarget = GetAutoZoomLength(1f, viewportHeight, minVPX, 1f - maxVPX, 
			minVPY - topEdgeViewport, bottomEdgeViewport - maxVPY, 
			ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
		// Afterwards it sets normalViewSetting rather than the value in use before the call.
		curViewSetting = normalViewSetting;

		return zoomTarget;
	}
	/// <summary>
	/// Adds a character's feet, the top of its capsule and, if asked, its spine bone to the running
	/// viewport extremes. Null or inactive characters add nothing.
	/// </summary>
	private void CheckCharacterVP(bool isCheckSpine, CharacterBase character, ref float minX, ref float maxX, ref float minY, ref float maxY,
		ref Vector3 minXWorld, ref Vector3 maxXWorld, ref Vector3 minYWorld, ref Vector3 maxYWorld)
	{
		if (character == null || !character.gameObject.activeSelf)
		{
			return;
		}

		Vector3 point = character.transformRef.position;
		Vector3 vp = mainCamera.WorldToViewportPoint(point);
		CheckMinMax(vp.x, point, ref minX, ref maxX, ref minXWorld, ref maxXWorld);
		CheckMinMax(vp.y, point, ref minY, ref maxY, ref minYWorld, ref maxYWorld);

		point.y += character.capsuleHeight;
		vp = mainCamera.WorldToViewportPoint(point);
		CheckMinMax(vp.x, point, ref minX, ref maxX, ref minXWorld, ref maxXWorld);
		CheckMinMax(vp.y, point, ref minY, ref maxY, ref minYWorld, ref maxYWorld);

		if (!isCheckSpine)
		{
			return;
		}
		Transform t = character.GetBoneTransform(BoneType.Spine);
		if (t == null)
		{
			return;
		}
		// The spine counts only when it is more than one unit from the capsule's mid-height point.
		Vector3 spineLocalPos = t.position - character.transformRef.position;
		spineLocalPos.y -= character.capsuleHeight * 0.5f;
		if (spineLocalPos.sqrMagnitude > 1f)
		{
			point = t.position;
			vp = mainCamera.WorldToViewportPoint(point);
			CheckMinMax(vp.x, point, ref minX, ref maxX, ref minXWorld, ref maxXWorld);
			CheckMinMax(vp.y, point, ref minY, ref maxY, ref minYWorld, ref maxYWorld);
		}
	}
	private void CheckProjectileVP(Projectile projectile, ref float minX, ref float maxX, ref float minY, ref float maxY,
		ref Vector3 minXWorld, ref Vector3 maxXWorld, ref Vector3 minYWorld, ref Vector3 maxYWorld)
	{
		Vector3 point = projectile.transform.position;
		Vector3 vp = mainCamera.WorldToViewportPoint(point);
		CheckMinMax(vp.x, point, ref minX, ref maxX, ref minXWorld, ref maxXWorld);
		CheckMinMax(vp.y, point, ref minY, ref maxY, ref minYWorld, ref maxYWorld);
	}
	/// <summary>
	/// Normal-battle loop. Each step measures the scene with yOffset removed, then computes a
	/// sideways pan that centers the horizontal extremes. It adds a shift of the frame center
	/// toward the middle of the vertical extremes and a forward zoom, and plays all of it linearly
	/// over cameraTicTime.
	/// </summary>
	private IEnumerator AutoMoveProcess()
	{
		if (mainCamera == null)
		{
			yield break;
		}

		// The axes are read once, so the loop relies on the camera's rotation staying as it is;
		// FatalSkillProcess ends back at the rotation it started from.
		Vector3 right = mainCameraTransform.right;
		Vector3 up = mainCameraTransform.up;
		Vector3 forward = mainCameraTransform.forward;
		float viewportHeight = 1f - curViewSetting.viewportStartY;
		// This equals tanVFov × viewportStartY; for 0.2 and tan 0.577, a camera 20 units from the
		// center sits 2.31 units low.
		float yOffsetMultiplier = tanVFov * (1f - viewportHeight);
		float duration = cameraTicTime;
		float elapsedTime = 0f;
		Vector3 oldDelta1, oldDelta2;
		oldDelta1 = oldDelta2 = Vector3.zero;
		while (isPlayingGame)
		{
			Vector3 startPos = mainCameraTransform.position;
			if (Mathf.Abs(yOffset) > Epsilon)
			{
				mainCameraTransform.Translate(up * yOffset, Space.World);
			}

			float minX, maxX, minY, maxY;
			Vector3 camVPXMaxPointWorld, camVPXMinPointWorld, camVPYMaxPointWorld, camVPYMinPointWorld;
			minX = minY = float.MaxValue;
			maxX = maxY = float.MinValue;
			camVPXMaxPointWorld = camVPXMinPointWorld = camVPYMaxPointWorld = camVPYMinPointWorld = Vector3.zero;
			for (int i = 0; i < enemyCharacterObjs.Count; ++i)
			{
				CheckCharacterVP(true, enemyCharacterObjs[i], ref minX, ref maxX, ref minY, ref maxY, ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
			}
			for (int i = 0; i < myCharacterObjs.Count; ++i)
			{
				CheckCharacterVP(true, myCharacterObjs[i], ref minX, ref maxX, ref minY, ref maxY, ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
			}
			for (int i = 0; i < projectileObjs.Count; ++i)
			{
				CheckProjectileVP(projectileObjs[i], ref minX, ref maxX, ref minY, ref maxY, ref camVPXMinPointWorld, ref camVPXMaxPointWorld, ref camVPYMinPointWorld, ref camVPYMaxPointWorld);
			}

			Vector3 camVPXCenter = (camVPXMinPointWorld + camVPXMaxPointWorld) * 0.5f;
			Vector3 camVPYCenter = (camVPYMinPointWorld + camVPYMaxPointWorld) * 0.5f;
			// The horizontal center is moved onto the camera's sideways position; the difference
			// is the pan needed to center it.
			Vector3 expectedCenterPoint = camVPXCenter + Vector3.Dot(right, mainCameraTransform.position - camVPXCenter) * right;
			Vector3 deltaPos = camVPXCenter - expectedCenterPoint;
			// The part of the offset from the frame center to the vertical middle that does not
			// lie along camRight moves the center up or back in depth.
			Vector3 expectedOriginPoint = camVPYCenter + Vector3.Dot(right, curRotateCenter - camVPYCenter) * right;
			deltaPos += expectedOriginPoint - curRotateCenter;

			// The pan is tried temporarily so the zoom is measured from where the camera will be;
			// then the pose is restored.
			mainCameraTransform.position += deltaPos;
			float length = GetAutoZoomLength(false, viewportHeight);
			mainCameraTransform.position = startPos;

			elapsedTime = 0f;
			oldDelta2 = oldDelta1 = Vector3.zero;
			while (elapsedTime < duration)
			{
				// A skill takes over at once; the loop then waits below until that skill finishes.
				if (isSkillProcess || isFatalSkillProcess)
				{
					break;
				}

				elapsedTime += Time.deltaTime;
				if (elapsedTime > duration)
				{
					elapsedTime = duration;
				}
				float factor = elapsedTime / duration;

				if (Mathf.Abs(yOffset) > Epsilon)
				{
					mainCameraTransform.Translate(up * yOffset, Space.World);
				}

				// Only the change since the last frame is added, so the move stacks with the
				// yOffset shifts around it.
				Vector3 delta = (deltaPos + forward * length) * factor;
				mainCameraTransform.position += delta - oldDelta1;
				oldDelta1 = delta;

				delta = deltaPos * factor;
				curRotateCenter += delta - oldDelta2;
				oldDelta2 = delta;

				yOffset = (curRotateCenter - mainCameraTransform.position).magnitude * yOffsetMultiplier;

				if (Mathf.Abs(yOffset) > Epsilon)
				{
					mainCameraTransform.Translate(up * -yOffset, Space.World);
				}
				yield return null;
			}
			// At least one frame passes between steps; the loop then waits while control is off or
			// a skill is running.
			do
			{
				yield return null;
			}
			while (!isEnableControl || isSkillProcess || isFatalSkillProcess);
		}
	}
	/// <summary>
	/// Boss-battle loop: the same stepping as AutoMoveProcess but with no pan, so only the forward
	/// distance changes. Only a fatal skill interrupts it.
	/// </summary>
	private IEnumerator AutoZoomProcess()
	{
		if (mainCamera == null)
		{
			yield break;
		}

		Vector3 up = mainCameraTransform.up;
		Vector3 forward = mainCameraTransform.forward;
		float viewportHeight = 1f - curViewSetting.viewportStartY;
		float yOffsetMultiplier = tanVFov * (1f - viewportHeight);
		while (isPlayingGame)
		{
			Vector3 startPos = mainCameraTransform.position;
			if (Mathf.Abs(yOffset) > Epsilon)
			{
				mainCameraTransform.Translate(up * yOffset, Space.World);
			}
			float length = GetAutoZoomLength(true, viewportHeight);
			mainCameraTransform.position = startPos;

			float duration = cameraTicTime;
			float elapsedTime = 0f;
			Vector3 oldDelta = Vector3.zero;
			while (elapsedTime < duration)
			{
				if (isFatalSkillProcess)
				{
					break;
				}

				elapsedTime += Time.deltaTime;
				if (elapsedTime > duration)
				{
					elapsedTime = duration;
				}
				float factor = elapsedTime / duration;

				if (Mathf.Abs(yOffset) > Epsilon)
				{
					mainCameraTransform.Translate(up * yOffset, Space.World);
				}

				Vector3 delta = forward * length * factor;
				mainCameraTransform.position += delta - oldDelta;
				oldDelta = delta;

				yOffset = (curRotateCenter - mainCameraTransform.position).magnitude * yOffsetMultiplier;

				if (Mathf.Abs(yOffset) > Epsilon)
				{
					mainCameraTransform.Translate(up * -yOffset, Space.World);
				}
				yield return null;
			}
			do
			{
				yield return null;
			}
			while (!isEnableControl || isFatalSkillProcess);
		}
	}
	private IEnumerator SkillProcess()
	{
		if (mainCamera == null)
		{
			yield break;
		}

		// A restart during the return phase keeps the first saved center, so the camera still goes
		// back to where it was before any close-up.
		if (!isSkillProcess)
		{
			backupRotateCenter = curRotateCenter;
		}
		isSkillProcess = true;
		isSkillCloseUp = true;
		skillCenter = skillCharacter.transformRef.position;
		skillCenter.y += skillCharacter.capsuleHeight * 0.5f;

		Vector3 startPos = mainCameraTransform.position;

		Vector3 up = mainCameraTransform.up;
		Vector3 forward = mainCameraTransform.forward;

		// For example, with closeUpRate 0.5 the frame center moves halfway toward the caster's
		// mid-height point.
		Vector3 deltaPos = (skillCenter - curRotateCenter) * skillSetting.closeUpRate;

		if (Mathf.Abs(yOffset) > Epsilon)
		{
			mainCameraTransform.Translate(up * yOffset, Space.World);
		}

		// The screen position is read with yOffset removed, matching the framed pose.
		Vector3 SkillCenterSP = mainCamera.WorldToScreenPoint(skillCenter);

		float viewportHeight = 1f - curViewSetting.viewportStartY;
		float yOffsetMultiplier = tanVFov * (1f - viewportHeight);
		float length = 0f;
		{
			mainCameraTransform.position += deltaPos;
			length = GetAutoFocusZoomLength(false, viewportHeight);
			// Only a forward zoom is scaled; a backward move is applied as measured.
			if (length > 0f)
			{
				length *= skillSetting.zoomFactor;
			}
		}
		mainCameraTransform.position = startPos;

		float halfScreenWidth = Screen.width * 0.5f;
		float halfScreenHeight = Screen.height * 0.5f;
		float deltaX = SkillCenterSP.x - halfScreenWidth;
		float deltaY = SkillCenterSP.y - halfScreenHeight;
		float posBasis = deltaX * deltaX + deltaY * deltaY;
		// Lerp clamps the ratio to 0..1. At 1920x1080, a caster at (1440, 540) gives 480² /
		// 1213200 ≈ 0.19 of the way from durationMin to durationMax.
		float targetDuration = Mathf.Lerp(skillSetting.durationMin, skillSetting.durationMax, posBasis / screenPosBasis);
		float duration = targetDuration * 0.5f;

		float elapsedTime = 0f;
		Vector3 oldDelta1, oldDelta2;
		oldDelta1 = oldDelta2 = Vector3.zero;
		while (elapsedTime < duration)
		{
			// A fatal skill ends the close-up at once; the frame center is left wherever it got
			// to.
			if (isFatalSkillProcess)
			{
				isSkillProcess = false;
				yield break;
			}
			if (!isSkillCloseUp)
			{
				break;
			}
			elapsedTime += Time.deltaTime;
			if (elapsedTime > duration)
			{
				elapsedTime = duration;
			}
			float factor = elapsedTime / duration;
			// The easing 2f − f² starts fast and slows down; at f = 0.5 it gives 0.75.
			factor = factor + factor - factor * factor;

			if (Mathf.Abs(yOffset) > Epsilon)
			{
				mainCameraTransform.Translate(up * yOffset, Space.World);
			}

			Vector3 delta = (deltaPos + forward * length) * factor;
			mainCameraTransform.position += delta - oldDelta1;
			oldDelta1 = delta;

			delta = deltaPos * factor;
			curRotateCenter += delta - oldDelta2;
			oldDelta2 = delta;

			yOffset = (curRotateCenter - mainCameraTransform.position).magnitude * yOffsetMultiplier;

			if (Mathf.Abs(yOffset) > Epsilon)
			{
				mainCameraTransform.Translate(up * -yOffset, Space.World);
			}

			yield return null;
		}

		// Real time, so the hold does not depend on the time scale.
		yield return new WaitForSecondsRealtime(skillSetting.stayTime);

		isSkillCloseUp = false;

		elapsedTime = 0f;

		startPos = mainCameraTransform.position;

		deltaPos = backupRotateCenter - curRotateCenter;

		oldDelta2 = oldDelta1 = Vector3.zero;

		if (Mathf.Abs(yOffset) > Epsilon)
		{
			mainCameraTransform.Translate(up * yOffset, Space.World);
		}

		mainCameraTransform.position += deltaPos;
		// The return zoom is measured for the whole scene from the restored center, not for the
		// caster.
		length = GetAutoZoomLength(true, viewportHeight);
		mainCameraTransform.position = startPos;

		while (elapsedTime < duration)
		{
			if (isFatalSkillProcess)
			{
				isSkillProcess = false;
				yield break;
			}
			elapsedTime += Time.deltaTime;
			if (elapsedTime > duration)
			{
				elapsedTime = duration;
			}
			float factor = elapsedTime / duration;
			factor = factor + factor - factor * factor;

			if (Mathf.Abs(yOffset) > Epsilon)
			{
				mainCameraTransform.Translate(up * yOffset, Space.World);
			}

			Vector3 delta = (deltaPos + forward * length) * factor;
			mainCameraTransform.position += delta - oldDelta1;
			oldDelta1 = delta;

			delta = deltaPos * factor;
			curRotateCenter += delta - oldDelta2;
			oldDelta2 = delta;

			yOffset = (curRotateCenter - mainCameraTransform.position).magnitude * yOffsetMultiplier;

			if (Mathf.Abs(yOffset) > Epsilon)
			{
				mainCameraTransform.Translate(up * -yOffset, Space.World);
			}

			yield return null;
		}

		// The center is snapped to the backup to clear any drift left by the stepwise adds; the
		// camera position is not snapped.
		curRotateCenter = backupRotateCenter;

		isSkillProcess = false;
	}
	/// <summary>
	/// Shows the caster alone on black while the camera swings from in front of it back to its
	/// earlier pose. Rendering and input are restored before the real-time stay, and
	/// isFatalSkillProcess is cleared only after the stay, which is what resumes the auto loops.
	/// </summary>
	private IEnumerator FatalSkillProcess()
	{
		if (mainCamera == null)
		{
			yield break;
		}

		CameraClearFlags backupCC = mainCamera.clearFlags;
		Color backupCBC = mainCamera.backgroundColor;
		fatalBackupClearFlags = backupCC;
		fatalBackupBackgroundColor = backupCBC;
		fatalSkillCharacter = skillCharacter;
		isFatalSkillFocus = true;
		// The main camera draws only the FocusCharacter layer and the UI camera draws nothing, so
		// the caster is the only thing shown.
		mainCamera.clearFlags = CameraClearFlags.SolidColor;
		mainCamera.backgroundColor = Color.black;
		mainCamera.cullingMask = LayerMask.GetMask("FocusCharacter");
		uiCamera.cullingMask = 0;
		skillCharacter.SetLayer(LayerMask.NameToLayer("FocusCharacter"));
		InputBlocker.inst.SetBlock(gameObject);

		// Range with integers excludes the upper bound, so every index is valid for a non-empty
		// array.
		int randIndex = UnityEngine.Random.Range(0, fatalSkillSettings.Length);
		var setting = fatalSkillSettings[randIndex];

		isFatalSkillProcess = true;
		var charTransform = skillCharacter.transformRef;

		skillCenter = charTransform.position;
		skillCenter.y += skillCharacter.capsuleHeight * setting.characterHeightRate;

		if (Mathf.Abs(yOffset) > Epsilon)
		{
			mainCameraTransform.Translate(mainCameraTransform.up * yOffset, Space.World);
		}

		// The starting rotation and frame distance are saved; the swing ends back at them.
		Vector3 eulerAngles = mainCameraTransform.eulerAngles;
		float length = (curRotateCenter - mainCameraTransform.position).magnitude;

		// The vertical part of the camera's forward minus the caster's forward: the camera sits in
		// front of the caster, facing it.
		Vector3 dir = (Vector3.Project(mainCameraTransform.forward, Vector3.up) - charTransform.forward).normalized;
		mainCameraTransform.forward = dir;
		mainCameraTransform.position = charTransform.position - dir * setting.zoomInDistance;

		float viewportHeight = 1f - curViewSetting.viewportStartY;
		float yOffsetMultiplier = tanVFov * (1f - viewportHeight);
		// Battle speed shortens the shot, and unscaled time drives it; duration 2 at speed 2 takes
		// 1 real second.
		float duration = setting.duration / onGetBattleSpeedFunc();
		float elapsedTime = 0f;
		// The curve runs from (0,0) to (x,y) and then to (1,1) and is squared afterwards. With x =
		// 0.5 and y = 0.2, time 0.25 maps to 0.01 and time 0.75 maps to 0.36.
		float slope1 = setting.y / setting.x;
		float slope2 = (1f - setting.y) / (1f - setting.x);
		// DeltaAngle keeps each axis on the short way round, so the swing never spins the long
		// way.
		Vector3 deltaEuler = GetDeltaEulerAngles(eulerAngles, mainCameraTransform.eulerAngles);
		while (elapsedTime < duration)
		{
			elapsedTime += Time.unscaledDeltaTime;
			if (elapsedTime > duration)
			{
				elapsedTime = duration;
			}
			float t = elapsedTime / duration;
			if (t < setting.x)
			{
				t *= slope1;
			}
			else
			{
				t = (t - 1f) * slope2 + 1f;
			}
			t *= t;
			// At t = 0 this is the close-up rotation, and at t = 1 it is the saved starting
			// rotation.
			mainCameraTransform.rotation = Quaternion.Euler(eulerAngles + deltaEuler * (1f - t));
			float zoomInDelta = Mathf.Lerp(setting.zoomInDistance, length, t);
			// Both the aim point and the distance move from the caster shot back to the frame
			// center, so at t = 1 the camera is back on its framed pose.
			mainCameraTransform.position = Vector3.Lerp(skillCenter, curRotateCenter, t) - mainCameraTransform.forward * zoomInDelta;
			
			// The lowered offset fades in with t and reaches its full value at the end.
			yOffset = zoomInDelta * yOffsetMultiplier * t;
			if (Mathf.Abs(yOffset) > Epsilon)
			{
				mainCameraTransform.Translate(mainCameraTransform.up * -yOffset, Space.World);
			}

			yield return null;
		}

		mainCamera.clearFlags = backupCC;
		mainCamera.backgroundColor = backupCBC;
		// Culling masks are set to everything rather than restored to saved values.
		mainCamera.cullingMask = -1;
		uiCamera.cullingMask = -1;
		skillCharacter.ResetLayer();
		InputBlocker.inst.ResetBlock(gameObject);
		isFatalSkillFocus = false;

		yield return new WaitForSecondsRealtime(setting.stayTime);
		isFatalSkillProcess = false;
	}
	/// <summary>
	/// Undoes fatal-skill rendering and the input block when FatalSkillProcess is stopped before
	/// its own restore runs; it does nothing when no focus is active.
	/// </summary>
	private void RestoreFatalSkillFocus()
	{
		if (!isFatalSkillFocus)
		{
			return;
		}
		mainCamera.clearFlags = fatalBackupClearFlags;
		mainCamera.backgroundColor = fatalBackupBackgroundColor;
		mainCamera.cullingMask = -1;
		uiCamera.cullingMask = -1;
		fatalSkillCharacter.ResetLayer();
		InputBlocker.inst.ResetBlock(gameObject);
		isFatalSkillFocus = false;
	}
	/// <summary>
	/// The two checks are independent, so the first value seen sets both min and max together with
	/// their world points.
	/// </summary>
	private void CheckMinMax(float value, Vector3 world, ref float min, ref float max, ref Vector3 minWorld, ref Vector3 maxWorld)
	{
		if (value < min)
		{
			min = value;
			minWorld = world;
		}
		if (value > max)
		{
			max = value;
			maxWorld = world;
		}
	}
	/// <summary>
	/// Shortest signed difference per axis, in −180..180; going from 350 to 10 gives 20, not −340.
	/// </summary>
	private Vector3 GetDeltaEulerAngles(Vector3 eulerAngle1, Vector3 eulerAngle2)
	{
		float diffX = Mathf.DeltaAngle(eulerAngle1.x, eulerAngle2.x);
		float diffY = Mathf.DeltaAngle(eulerAngle1.y, eulerAngle2.y);
		float diffZ = Mathf.DeltaAngle(eulerAngle1.z, eulerAngle2.z);
		return new Vector3(diffX, diffY, diffZ);
	}
}
