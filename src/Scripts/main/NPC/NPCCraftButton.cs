/*
 * A craft-type button. SetData shows only the icon for craftType and hides the whole button when
 * craftType is 0. OnClick reports the stored index to the callback given to SetOnClick.
 */
using System;
using UnityEngine;

// NPC 의 제작 종류 버튼 (NPC 마다 두 개, 제작 종류가 없으면 숨긴다)
public class NPCCraftButton : MonoBehaviour
{
	// CRAFT_TYPE 순서 (INSCRIPTION 부터)
	[SerializeField]
	private GameObject[] m_CraftTypeObjects = null;
	[SerializeField]
	private STGrayScaleGroup m_GrayScaleGroup = null;

	private int m_Index = 0;
	private Action<int> m_OnClick = null;

	public NPCCraftButton SetData(int craftType, int index)
	{
		m_Index = index;
		gameObject.SetActive(craftType != 0);

		for (int i = 0; i < m_CraftTypeObjects.Length; ++i)
		{
			// The offset maps INSCRIPTION to element 0, so INSCRIPTION+2 lights element 2. A type
			// outside the array lights none.
			m_CraftTypeObjects[i].SetActive(i == craftType - (int)CRAFT_TYPE.INSCRIPTION);
		}

		return this;
	}

	public NPCCraftButton SetOnClick(Action<int> onClick)
	{
		m_OnClick = onClick;
		return this;
	}

	public NPCCraftButton SetGrayScaleGroup(bool isGrayScale)
	{
		m_GrayScaleGroup.SetActive(isGrayScale);
		return this;
	}

	public void OnClick()
	{
		if (m_OnClick != null)
		{
			m_OnClick(m_Index);
		}
	}
}
