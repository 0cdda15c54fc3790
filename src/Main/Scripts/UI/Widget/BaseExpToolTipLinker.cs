/*
 * Shows the current and remaining base experience, or hides itself when none remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseExpToolTipLinker : MonoBehaviour
{
	[SerializeField]
	STText m_CurrentExpText;

	[SerializeField]
	STText m_RemainExpText;

	/// <summary>
	/// 기본 초기화합니다.
	/// <returns>false: 최대 레벨 도달</returns>
	/// </summary>
	public bool Init()
	{
		// On 0 the tooltip is hidden and the texts are left unchanged.
		if (Datatable.Inst.baseLevelRemainExp == 0)
		{
			gameObject.SetActive(false);

			return false;
		}

		m_CurrentExpText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_CURRENT_EXP, Datatable.Inst.baseLevelExpCurrent);
		m_RemainExpText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_REMAIN_EXP, Datatable.Inst.baseLevelRemainExp);

		gameObject.SetActive(true);

		return true;
	}
}
