/*
 * Shows one buff icon at the given sibling position with its stack count, and hides it.
 */
using UnityEngine;

// 정예 슬롯의 버프/디버프 아이콘 하나 (스택 수)
public class BuffIconItem : MonoBehaviour
{
	[SerializeField]
	private STImage m_IconImage = null;
	[SerializeField]
	private STText m_NumberText = null;

	public void Show(Sprite icon, int number, int index)
	{
		gameObject.SetActive(true);
		transform.SetSiblingIndex(index);
		m_IconImage.sprite = icon;
		SetNumber(number);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetNumber(int number)
	{
		// A stack of 3 shows "3"; a stack of 1 or less shows nothing.
		m_NumberText.text = number > 1 ? number.ToString() : string.Empty;
	}
}
