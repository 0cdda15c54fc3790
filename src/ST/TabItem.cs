using UnityEngine;

/// <summary>
/// 탭 버튼 하나 : 누르면 속한 TabButtonGroup 에 알린다
/// </summary>
public class TabItem : MonoBehaviour
{
	[SerializeField]
	protected STText m_TitleText = null;
	[SerializeField]
	protected STButton m_Button = null;
	[SerializeField]
	protected GameObject m_SelectObject = null;
	[SerializeField]
	protected GameObject m_UnselectObject = null;

	public STButton button { get { return m_Button; } }

	public void SetSelect(bool isSelect)
	{
		m_SelectObject.SetActive(isSelect);
		m_UnselectObject.SetActive(!isSelect);
	}
}
