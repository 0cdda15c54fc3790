/*
 * Plays one visual effect from Initialize until its duration passes or StopEffect is called, then
 * deactivates its GameObject. Update advances elapsed time scaled by the speed, fires a reserved
 * skill invocation once, and ends a non-looping effect; LateUpdate copies position and rotation
 * from the given transforms and then aims at the connect target. Ending by time runs the callback
 * and notifies the owner, while StopEffect drops the callback and skips the owner. SetInvokeInfo
 * adds a reference on the attacker, and exactly one matching DecRef comes from Update or
 * ReleaseInvoke.
 */
using System;
using UnityEngine;

// 스킬/버프 이펙트: 재생 시간이 지나면 콜백을 부르고 꺼진다(풀로 돌아간다). 반복 이펙트는 StopEffect 까지.
// 대상 뼈대를 따라가고, 연결 대상을 향하며, 정해진 시간에 스킬 펑션을 실행할 수 있다.
public class SkillEffect : MonoBehaviour
{
	public BoneType posBoneType;
	public BoneType rotBoneType;
	public bool isConnectingTarget;

	[SerializeField]
	private float m_Duration = 0f;
	[SerializeField]
	private bool m_IsLoop = false;
	[SerializeField]
	private float m_InvokeTime = 0f;
	[SerializeField]
	private Renderer m_SymbolRenderer = null;

	private Transform m_TransformRef;
	/// <summary>
	/// Collected with inactive children included, so SetLayer also reaches renderers that are
	/// hidden at Awake.
	/// </summary>
	private Renderer[] m_Renderers;
	/// <summary>
	/// The layer at Awake, which ResetLayer restores.
	/// </summary>
	private int m_DefaultLayer;

	private CharacterBase m_Owner;
	private Transform m_PosTrans;
	private Transform m_RotTrans;
	private Transform m_ConnectTrans;
	/// <summary>
	/// Multiplies deltaTime; at 0.5 an invoke time of 1 fires after 2 real seconds.
	/// </summary>
	private float m_Speed = 1f;
	private float m_ElapsedTime;
	private bool m_IsPlaying;
	private Action<SkillEffect> m_Callback;

	private AggroActionData m_InvokeAggroActionData = new AggroActionData();
	private CharacterBase m_InvokeTarget;
	private bool m_IsInvokeReserved;

	private void Awake()
	{
		m_TransformRef = transform;
		m_Renderers = GetComponentsInChildren<Renderer>(true);
		m_DefaultLayer = gameObject.layer;
	}

	/// <summary>
	/// Call before each reuse, because it resets the elapsed time, the connect target, the callback
	/// and the pending-invoke flag.
	/// </summary>
	public void Initialize(CharacterBase owner, CharacterBase target, float speed, float scale, Transform posTrans, Transform rotTrans)
	{
		m_Owner = owner;
		m_PosTrans = posTrans;
		m_RotTrans = rotTrans;
		m_ConnectTrans = null;
		m_Callback = null;
		m_IsInvokeReserved = false;
		m_ElapsedTime = 0f;
		m_IsPlaying = true;
		m_TransformRef.localScale = Vector3.one * scale;
		SetSpeed(speed);
	}

	public void SetSpeed(float speed)
	{
		m_Speed = speed;
	}

	public void SetCallback(Action<SkillEffect> callback)
	{
		m_Callback = callback;
	}

	public void SetConnectToPos(Transform connectTrans)
	{
		m_ConnectTrans = connectTrans;
		// Aims right away instead of waiting for the next LateUpdate.
		UpdateConnect();
	}

	// 이펙트가 맞는 시간에 공격자의 스킬 펑션을 실행한다
	public void SetInvokeInfo(AggroActionData aggroActionData, CharacterBase target)
	{
		// Copied into this object's own instance, so the caller's data can change afterwards.
		m_InvokeAggroActionData.CopyFrom(aggroActionData);
		m_InvokeTarget = target;
		m_IsInvokeReserved = true;
		// Balanced by one DecRef, either when the invoke fires or when it is released.
		m_InvokeAggroActionData.character.IncRef();
	}

	public void ChangeSymbolMaterial(Material material)
	{
		if (m_SymbolRenderer != null)
		{
			m_SymbolRenderer.materials = new Material[] { material };
		}
	}

	public void SetLayer(int layer)
	{
		gameObject.layer = layer;
		for (int i = 0; i < m_Renderers.Length; ++i)
		{
			m_Renderers[i].gameObject.layer = layer;
		}
	}

	public void ResetLayer()
	{
		SetLayer(m_DefaultLayer);
	}

	public void StopEffect()
	{
		m_IsPlaying = false;
		m_Callback = null;
		ReleaseInvoke();
		ResetLayer();
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}

		m_ElapsedTime += Time.deltaTime * m_Speed;

		if (m_IsInvokeReserved && m_ElapsedTime >= m_InvokeTime)
		{
			// Cleared before the call, so a disable during it cannot make ReleaseInvoke run a
			// second DecRef.
			m_IsInvokeReserved = false;
			CharacterBase from = m_InvokeAggroActionData.character;
			from.OnCheckSkillEventFunctions(m_InvokeTarget, m_InvokeAggroActionData);
			from.DecRef();
		}

		// A pending invoke delays the end. With duration 1 and invoke time 1.5, the effect ends at
		// 1.5.
		if (!m_IsLoop && m_ElapsedTime >= m_Duration && !m_IsInvokeReserved)
		{
			EndEffect();
		}
	}

	private void LateUpdate()
	{
		if (!m_IsPlaying)
		{
			return;
		}

		if (m_PosTrans != null)
		{
			m_TransformRef.position = m_PosTrans.position;
		}
		if (m_RotTrans != null)
		{
			m_TransformRef.rotation = m_RotTrans.rotation;
		}
		// Runs after the rotation copy, so a connect target overrides the rotation taken from
		// m_RotTrans.
		UpdateConnect();
	}

	private void OnDisable()
	{
		// Covers deactivation from outside, so a pending reference is still released.
		m_IsPlaying = false;
		ReleaseInvoke();
	}

	private void UpdateConnect()
	{
		if (m_ConnectTrans == null)
		{
			return;
		}

		Vector3 direction = m_ConnectTrans.position - m_TransformRef.position;
		// Skipped when the target sits exactly on the effect, to avoid a zero look direction.
		if (direction != Vector3.zero)
		{
			m_TransformRef.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}

	// 재생이 끝남: 콜백 -> 소유자에게 알림 -> 풀로
	private void EndEffect()
	{
		m_IsPlaying = false;

		// Cleared before the call, so the callback runs at most once.
		Action<SkillEffect> callback = m_Callback;
		m_Callback = null;
		if (callback != null)
		{
			callback(this);
		}

		if (m_Owner != null)
		{
			m_Owner.NotifySkillEffectEnd(this);
			// Cleared so the owner is notified only once per Initialize.
			m_Owner = null;
		}

		gameObject.SetActive(false);
	}

	private void ReleaseInvoke()
	{
		// Guard that keeps the DecRef matched to the single IncRef.
		if (!m_IsInvokeReserved)
		{
			return;
		}

		m_IsInvokeReserved = false;
		m_InvokeAggroActionData.character.DecRef();
	}
}
