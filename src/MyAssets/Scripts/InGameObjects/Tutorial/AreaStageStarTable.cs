/*
 * Fills a parent transform with pooled star rows, one per stage grade whose maximum star count is
 * positive. SetData returns the existing rows to the pool, reads current and maximum stars for the
 * given id, then adds rows from Easy to Mythology in that order. Disabling the component also
 * returns the rows to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaStageStarTable : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_ItemParent = null;
	[SerializeField]
	private GameObject m_AreaStageStarTableItemPrefab = null;

	/// <summary>
	/// Holds the rows taken from the pool, so ReleaseItem can push each one back.
	/// </summary>
	private List<AreaStageStarTableItem> m_AreaStageStarTableItemList = new List<AreaStageStarTableItem>();

	private void OnDisable()
	{
		ReleaseItem();
	}

	public void SetData(int idSearch)
	{
		ReleaseItem();

		var maxStageStars = AccountDataStore.instance.GetMaxStageStarByGrade(idSearch);
		var stageStars = AccountDataStore.instance.GetStageStarByGrade(idSearch);

		AddItem((int)StageGrade.Easy, stageStars, maxStageStars);
		AddItem((int)StageGrade.Normal, stageStars, maxStageStars);
		AddItem((int)StageGrade.Hard, stageStars, maxStageStars);
		AddItem((int)StageGrade.Hell, stageStars, maxStageStars);
		AddItem((int)StageGrade.Mythology, stageStars, maxStageStars);
	}

	private void ReleaseItem()
	{
		for (int i = 0; i < m_AreaStageStarTableItemList.Count; ++i)
		{
			GameObjectPool.Push(m_AreaStageStarTableItemList[i].gameObject);
		}
		// Clearing after pushing keeps a later release from pushing the same objects twice.
		m_AreaStageStarTableItemList.Clear();
	}

	private void AddItem(int grade, Dictionary<int, int> stageStars, Dictionary<int, int> maxStars)
	{
		// A grade missing from either dictionary counts as zero stars.
		int curStar = stageStars.ContainsKey(grade) ? stageStars[grade] : 0;
		int maxStar = maxStars.ContainsKey(grade) ? maxStars[grade] : 0;

		// Hides grades with no stars to earn; for example, max 0 with current 0 adds no row.
		if (maxStar <= 0)
			return;

		GameObject obj = GameObjectPool.Pop(m_AreaStageStarTableItemPrefab, false, m_ItemParent, false);
		AreaStageStarTableItem item = obj.GetComponent<AreaStageStarTableItem>();
		item.SetData(grade, curStar, maxStar);
		m_AreaStageStarTableItemList.Add(item);
	}
}
