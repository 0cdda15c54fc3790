using System;
using System.Collections.Generic;

// 게임 데이터에서 자주 찾는 것들
public static class GameExtends
{
	// 승리 목소리가 있는 첫 영웅의 캐릭터 데이터
	public static Datatable.CharData GetCharData_Exist_VoiceWin(GiantHeroData[] heroDatas)
	{
		return GetCharData_Exist_Voice(heroDatas, charData => charData.Voice_Win);
	}

	// 패배 목소리가 있는 첫 영웅의 캐릭터 데이터
	public static Datatable.CharData GetCharData_Exist_VoiceLose(GiantHeroData[] heroDatas)
	{
		return GetCharData_Exist_Voice(heroDatas, charData => charData.Voice_Lose);
	}

	static Datatable.CharData GetCharData_Exist_Voice(GiantHeroData[] heroDatas, Func<Datatable.CharData, string> getVoice)
	{
		for (int i = 0; i < heroDatas.Length; i++)
		{
			var charData = heroDatas[i] == null ? null : heroDatas[i].charData;
			if (charData != null && !string.IsNullOrEmpty(getVoice(charData)))
			{
				return charData;
			}
		}
		return null;
	}

	// 지역의 첫 탐색 구역
	public static int GetFirst_SearchArea(Datatable.Search_Region regionData)
	{
		List<int> areaList = new List<int>();
		Datatable.Inst.GetIDAreaListWithIDSearchRegion(regionData.ID, ref areaList);
		return areaList.Count > 0 ? areaList[0] : 0;
	}

	// 키의 값에 더한다 (없으면 새로 둔다)
	public static void AddValue(this Dictionary<int, int> dic, int key, int value)
	{
		dic[key] = dic.TryGetValue(key, out int current) ? current + value : value;
	}
}
