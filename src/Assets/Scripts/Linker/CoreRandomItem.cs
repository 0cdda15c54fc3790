using UnityEngine;

// 랜덤 진화 : 어떤 코어가 될지 모르는 진화 단계만 보여 주는 코어 아이템
public class CoreRandomItem : MonoBehaviour
{
	[SerializeField]
	private EvoStarItem m_EvoStarItem = null;
	[SerializeField]
	private GameObject m_MaterialObj = null;
	[SerializeField]
	private GameObject m_ResultObj = null;

	// isMaterial : 재료 자리이면 true, 결과 자리이면 false
	public void SetData(int evo, bool isMaterial)
	{
		m_EvoStarItem.SetEvo(evo);
		m_MaterialObj.SetActive(isMaterial);
		m_ResultObj.SetActive(!isMaterial);
	}
}
