/*
 * Moves a skill projectile toward the target's mid-body at a fixed speed each frame. On arrival it
 * reports the hit to the attacker, then either retargets for a chain or deactivates itself. The
 * attacker's reference count and the camera controller's projectile registration are taken in
 * Initialize and released in OnDisable.
 */
using UnityEngine;

// 원거리 스킬 투사체: 대상의 몸통까지 날아가 맞으면 공격자의 스킬 결과를 실행한다.
// 체인 스킬이면 다음 대상(aggroActionData.targets 의 마지막)으로 이어 날아간다.
public class Projectile : MonoBehaviour
{
	[SerializeField]
	private float m_Speed = 20f;

	private Transform m_TransformRef;
	private AggroActionData m_AggroActionData = new AggroActionData();
	private CharacterBase m_From;
	private CharacterBase m_Target;

	private void Awake()
	{
		m_TransformRef = transform;
	}

	public void Initialize(AggroActionData aggroActionData, CharacterBase objective, int projectileType)
	{
		m_AggroActionData.CopyFrom(aggroActionData);
		m_From = aggroActionData.character;
		// Paired with DecRef in OnDisable, which runs when the projectile deactivates.
		m_From.IncRef();
		m_Target = objective;
		PreGameHandler.Inst.cameraController.AddProjectile(this);
	}

	private void Update()
	{
		// Null until Initialize runs and again after OnDisable, so an idle projectile does
		// nothing.
		if (m_From == null)
		{
			return;
		}

		// Aims at half the target's capsule height, not at its feet.
		Vector3 targetPos = m_Target.transformRef.position + new Vector3(0f, m_Target.capsuleHeight * 0.5f, 0f);
		Vector3 direction = targetPos - m_TransformRef.position;
		float moveDistance = m_Speed * Time.deltaTime;
		// Snaps to the target once it is within one frame's step; at speed 20 and 0.05 s that step
		// is 1 unit.
		if (direction.magnitude > moveDistance)
		{
			m_TransformRef.rotation = Quaternion.LookRotation(direction, Vector3.up);
			m_TransformRef.position += direction.normalized * moveDistance;
			return;
		}

		m_TransformRef.position = targetPos;
		m_From.OnCheckProjectileHit(m_Target, m_AggroActionData);
		if (m_AggroActionData.isChain)
		{
			// A chain retargets to the last entry of the targets list and stays active for the
			// next frame.
			m_Target = m_AggroActionData.targets[m_AggroActionData.targets.Count - 1];
			return;
		}

		// Deactivating triggers OnDisable, which releases the attacker reference and unregisters
		// the projectile.
		gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		if (m_From == null)
		{
			return;
		}

		m_From.DecRef();
		m_From = null;
		m_Target = null;
		PreGameHandler.Inst.cameraController.RemoveProjectile(this);
	}
}
