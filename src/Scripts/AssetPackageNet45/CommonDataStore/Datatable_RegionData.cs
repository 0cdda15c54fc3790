/*
 * Builds lookup indexes from the search region table and answers region and area queries from
 * them. ParsingReverseSearchRegion must run before the lookup methods, which read only the indexes
 * it fills.
 */
using System;
using System.Collections.Generic;
using STExtensions;

public partial class Datatable
{
	//- Search Region
	private void ParsingReverseSearchRegion()
	{
		ClearDictValue(dtReverseSearchRegionAreaList);
		ClearDictValue(dtReverseSearchRegion);

		foreach (var item in dtSearch_Region)
		{
			Search_Region data		= item.Value;

			int key_Region			= data.Region;
			int key_difficulty		= data.Difficulty;

			if(dtReverseSearchRegion.ContainsKey(key_Region) == false)
				dtReverseSearchRegion[key_Region]	= new Dictionary<int, Search_Region>();

			// A later row with the same region and difficulty replaces the earlier one here, while
			// the per-difficulty area list below keeps the first.
			dtReverseSearchRegion[key_Region][key_difficulty]	= data;

			if (dtReverseSearchRegionAreaList.ContainsKey(key_Region) == false)
				dtReverseSearchRegionAreaList[key_Region] = new Dictionary<int, List<int>>();

			if (dtRegionSerchAreaList.ContainsKey(key_Region) == false)
				dtRegionSerchAreaList[key_Region] = new List<int>();

			List<int> tempSearch_area = new List<int>();
			// Search_Area is a comma-separated list of ids, and whitespace is stripped before
			// parsing.
			data.Search_Area.RemoveWhiteSpace().GetInts(',', ref tempSearch_area);

			dtSearchRegionSearchAreaList[data.ID] = tempSearch_area;
			// The same list object is stored per search region and per difficulty, while the
			// region list receives a copy of its ids.
			dtRegionSerchAreaList[key_Region].AddRange(tempSearch_area);

			if (dtReverseSearchRegionAreaList[key_Region].ContainsKey(key_difficulty) == false)
				dtReverseSearchRegionAreaList[key_Region].Add(key_difficulty, tempSearch_area);
		}
	}

	public int GetIDRegionBySearchArea(int idSearch_Area)
	{
		foreach (var item in dtRegionSerchAreaList)
		{
			if (item.Value.Contains(idSearch_Area) == true) return item.Key;
		}

		return ErrorObject(0, "GetIDRegionBySearchArea", idSearch_Area);
	}

	/// <summary>
	/// Returns the search region row id, not the region. It returns 0 without an error log when
	/// nothing matches.
	/// </summary>
	public int Find_IDSearch_Region_With_IDSearch_Area(int idSearch_Area)
	{
		foreach (var item in dtSearchRegionSearchAreaList)
		{
			if (item.Value.Contains(idSearch_Area) == true) return item.Key;
		}

		return 0;
	}

	public string GetRegionName(int idSearch)
	{
		if (dtSearch_Region.ContainsKey(idSearch) == false) return ErrorObject(string.Empty, "GetRegionName", idSearch);

		return dtSearch_Region[idSearch].Name;
	}

	public void GetIDAreaListWithIDSearchRegion(int idSearchRegion, ref List<int> areaList)
	{
		// Indexes the table directly, so an unknown id throws KeyNotFoundException.
		dtSearch_Region[idSearchRegion].Search_Area.RemoveWhiteSpace().GetInts(',', ref areaList);
	}
}
