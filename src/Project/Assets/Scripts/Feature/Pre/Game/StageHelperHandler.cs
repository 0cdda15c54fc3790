/*
 * Keeps the serialized stage layouts and returns one by index.
 */
using System.Collections.Generic;
using UnityEngine;

// 전투 무대에 저장된 자리와 카메라 정보들 (StageData.StageHelperIndex 로 고른다)
public class StageHelperHandler : MonoBehaviour
{
	[SerializeField]
	private List<StageHelperData> m_StageHelperDatas = new List<StageHelperData>();

	public StageHelperData GetData(int index)
	{
		// An out-of-range index returns a fresh empty layout, with empty lists and zero camera
		// values, instead of throwing.
		if (index < 0 || index >= m_StageHelperDatas.Count)
		{
			return new StageHelperData();
		}
		return m_StageHelperDatas[index];
	}

	public StageHelperData GetFirstData()
	{
		// This throws when the list is empty, unlike GetData.
		return m_StageHelperDatas[0];
	}
}
