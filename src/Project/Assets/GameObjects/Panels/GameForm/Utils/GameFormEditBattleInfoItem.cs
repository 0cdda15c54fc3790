/*
 * Fills a scroll list with one character's notable active skills and shows that character's
 * abnormal-status immunity text, with an optional world boss options block above the skills.
 * SetData runs SetSkillData, which takes skill rows from the pool, adds them to the scroll content
 * and sets the content height to the sum of their heights. SetWorldBossOption then adds its
 * block's height on top of that, so it has to follow SetData; otherwise SetSkillData overwrites
 * the height. SetSkillData only appends to m_SkillItems, so Release must return all pooled rows
 * before the list is filled again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFormEditBattleInfoItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_GameFormEditSkillItemPrefab;

	[SerializeField]
	private GameObject m_WorldBossOptionsItemPrefab;

	[SerializeField]
	private ScrollRect m_SkillScrollRect;

	[SerializeField]
	private STText m_ImmuneAbnormalText;

	private List<GameFormEditSkillItem> m_SkillItems = new List<GameFormEditSkillItem>();

	private WorldBossOptionsItem m_WorldBossOptionsItem;

	public void SetData(int idCharData, int skillLv)
	{
		SetSkillData(idCharData, skillLv);
		SetImmuneAbnormal(idCharData);
	}

	public void SetWorldBossOption(List<Datatable.WorldBossOption> options)
	{
		if (!(m_WorldBossOptionsItemPrefab == null))
		{
			RectTransform content = m_SkillScrollRect.content;
			m_WorldBossOptionsItem = GameObjectPool.Pop(m_WorldBossOptionsItemPrefab, false, content, false).GetComponent<WorldBossOptionsItem>();
			m_WorldBossOptionsItem.SetData(options);
			// Moving the block to the first sibling slot places it above the skill rows in the
			// content layout.
			m_WorldBossOptionsItem.transform.SetAsFirstSibling();
			Vector2 sizeDelta = content.sizeDelta;
			sizeDelta.y += (m_WorldBossOptionsItem.transform as RectTransform).sizeDelta.y;
			content.sizeDelta = sizeDelta;
			// Resets the scroll so the list opens at its top.
			content.anchoredPosition = Vector2.zero;
		}
	}

	public void Release()
	{
		for (int i = 0; i < m_SkillItems.Count; i++)
		{
			GameObjectPool.Push(m_SkillItems[i].gameObject);
		}
		m_SkillItems.Clear();
		if (!(m_WorldBossOptionsItem == null))
		{
			GameObjectPool.Push(m_WorldBossOptionsItem.gameObject);
			m_WorldBossOptionsItem = null;
		}
	}

	private void SetSkillData(int idCharData, int skillLv)
	{
		// An unknown character id returns early and leaves the content height unchanged.
		if (!Datatable.Inst.dtCharSkillSets.ContainsKey(idCharData))
		{
			return;
		}
		RectTransform content = m_SkillScrollRect.content;
		float num = 0f;
		Datatable.SkillSet[] array = Datatable.Inst.dtCharSkillSets[idCharData];
		// Always reads seven slots, so the skill set array needs at least seven entries; a null
		// slot is skipped.
		for (int i = 0; i < 7; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			Datatable.ActiveSkill activeSkill = Datatable.Inst.dtActiveSkill[array[i].SkillID];
			// Only skills whose IsNoticed is nonzero get a row and add to the height.
			if (activeSkill.IsNoticed != 0)
			{
				GameFormEditSkillItem component = GameObjectPool.Pop(m_GameFormEditSkillItemPrefab, false, content, false).GetComponent<GameFormEditSkillItem>();
				if (i == 1)
				{
					// Slot 1 scales the level by FatalRankRate, truncates it and keeps it at least
					// 1; for example level 5 at rate 0.5 gives 2, and level 1 gives 0, raised to
					// 1.
					component.SetData(activeSkill, Mathf.Max((int)((float)skillLv * Datatable.Inst.settingData.FatalRankRate), 1));
				}
				else
				{
					component.SetData(activeSkill, skillLv);
				}
				m_SkillItems.Add(component);
				num += component.rectTransformRef.sizeDelta.y;
			}
		}
		Vector2 sizeDelta = content.sizeDelta;
		sizeDelta.y = num;
		content.sizeDelta = sizeDelta;
		content.anchoredPosition = Vector2.zero;
	}

	private void SetImmuneAbnormal(int idCharData)
	{
		m_ImmuneAbnormalText.text = Datatable.Inst.dtCharData[idCharData].GetImmuneAbnormalString();
	}
}
