using UnityEngine;

// 전투 속도 버튼: 지금 속도 (BattleSpeed 테이블의 순서 + 1 이 키)
public class BattleSpeedButtonItem : MonoBehaviour
{
	[SerializeField]
	private STText m_SpeedText = null;

	public void SetData(int battleSpeedIndex)
	{
		m_SpeedText.text = AL.Util.StringFormat("x{0}", Datatable.Inst.dtBattleSpeed[battleSpeedIndex + 1].Speed);
	}
}
