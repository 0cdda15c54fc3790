using UnityEngine;

// 보상 아이템이 날아가 닿는 자리 (재화 표시 등) : 닿으면 이펙트
public class RewardItemPivotLinker : MonoBehaviour
{
	[SerializeField]
	private STEffectItem m_EffectItem = null;

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public void OnEffect()
	{
		m_EffectItem.Play();
	}
}
