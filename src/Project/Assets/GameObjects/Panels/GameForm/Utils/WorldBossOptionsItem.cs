/*
 * Fills fixed slots with one icon and one description per world boss option. Slots past the number
 * of options are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

// 월드 보스 옵션들 : 옵션마다 버프 아이콘과 설명 한 줄
public class WorldBossOptionsItem : MonoBehaviour
{
	[SerializeField]
	private STImage[] m_OptionIcons = null;
	[SerializeField]
	private STText[] m_OptionTexts = null;

	public void SetData(List<Datatable.WorldBossOption> options)
	{
		// Only slots that have both an icon and a text are used. With 3 icons, 4 texts and 5
		// options, three options show.
		int count = Mathf.Min(m_OptionIcons.Length, m_OptionTexts.Length);
		for (int i = 0; i < count; ++i)
		{
			bool isActive = i < options.Count;
			m_OptionIcons[i].gameObject.SetActive(isActive);
			m_OptionTexts[i].gameObject.SetActive(isActive);
			if (isActive)
			{
				m_OptionIcons[i].sprite = AssetBundleManager.Inst.GetBuffIcon(options[i].Icon);
				m_OptionTexts[i].text = options[i].DescByValue();
			}
		}
	}
}
