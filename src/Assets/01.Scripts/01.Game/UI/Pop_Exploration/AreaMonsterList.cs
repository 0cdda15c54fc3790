/*
 * Fills an exploration area's scroll list with one card per stage in that area's stage group,
 * bosses first and then grade from high to low, and scrolls back to the top.
 */
using UnityEngine;
using System.Collections.Generic;
using STExtensions;

public class AreaMonsterList : MonoBehaviour
{
	[SerializeField] private AreaMonsterCardItem m_AreaMonsterCardPrefab = null;
	[SerializeField] private STScrollRect m_SrollRect = null;

	private List<Datatable.StageData> m_StageList = new List<Datatable.StageData>();
	private RectTransform m_RectTransformRef;
	public bool isAnimation => m_RectTransformRef.IsDOAnimation();

	private void Awake()
	{
		m_RectTransformRef = transform as RectTransform;
	}

	public void SetData(int idSearch)
	{
		m_SrollRect.Clear();
		MakeData(idSearch);

		for (int i = 0; i < m_StageList.Count; ++i)
		{
			var scrollItem = m_SrollRect.GetReuseItem<AreaMonsterCardItem>(m_AreaMonsterCardPrefab);
			scrollItem.SetData(idSearch, m_StageList[i]);
		}

		m_SrollRect.ScrollToFirst();
	}

	private void MakeData(int idSearch)
	{
		m_StageList.Clear();

		// An area id with no stage group leaves the list empty, so SetData shows no cards.
		if(!Datatable.Inst.dtStageDataGroups.ContainsKey(idSearch))
		{
			return;
		}

		m_StageList.AddRange(Datatable.Inst.dtStageDataGroups[idSearch]);
		m_StageList.Sort(SortStageData);
	}

	/// <summary>
	/// Example: a boss of grade 1 comes before a non-boss of grade 3, and non-boss grades 3 and 2
	/// come as 3 then 2; List.Sort is not stable, so equal grades may swap.
	/// </summary>
	private int SortStageData(Datatable.StageData data1, Datatable.StageData data2)
	{
		var grade1 = data1.CharType();
		var grade2 = data2.CharType();

		if(grade1 == grade2)
		{
			return data2.Grade.CompareTo(data1.Grade);
		}

		if(grade1 == CHARACTER_TYPE.BOSS)
		{
			return -1;
		}

		if(grade2 == CHARACTER_TYPE.BOSS)
		{
			return 1;
		}

		return data2.Grade.CompareTo(data1.Grade);
	}
}
