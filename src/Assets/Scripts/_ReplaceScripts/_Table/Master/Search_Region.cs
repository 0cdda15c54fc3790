/*
 * Loads search-region records into dtSearch_Region, one typed row per entry, parsing every column
 * to an int except Search_Area, which stays a string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSearch_Regions(IDictionary dic)
    {
        // Entries are stored in the order the enumerator gives them. If two keys such as "7" and
        // "07" parse to the same int, the one visited last wins.
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSearch_Region(iter.Key, iter.Value);
    }

    public void LoadSearch_Region(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.Search_Region row = new Datatable.Search_Region();		

		row.Difficulty 	= Int32.Parse((string)table["Difficulty"]);
		row.DungeonID 	= Int32.Parse((string)table["DungeonID"]);
		row.ID 			= Int32.Parse((string)table["ID"]);
		row.Region 		= Int32.Parse((string)table["Region"]);
		row.Search_Area = (string)table["Search_Area"];
		row.StartFloor 	= Int32.Parse((string)table["StartFloor"]);

        dtSearch_Region[tableKey] = row;
    }
}
