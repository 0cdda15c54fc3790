/*
 * Header for a hero swap panel: the title names the role through an offset from
 * ROLE_TENDENCY_ATTACK, and the close button calls the stored callback if one is set.
 */
using UnityEngine;

public class EquipSwapHeroObject : MonoBehaviour
{
	[SerializeField]
	private STText m_TitleText;

	private System.Action m_OnClickHide;
	public void SetTitle(ROLE role)
	{
		m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_SELECTION, Datatable.Inst.GetUIText((UITextEnum.ROLE_TENDENCY_ATTACK + (int)role)));
	}

	public void SetOnClickClose(System.Action onClickHide)
	{
		m_OnClickHide = onClickHide;
	}

	public void OnClickCloseButton()
	{
		if (m_OnClickHide != null)
			m_OnClickHide();
	}
}
