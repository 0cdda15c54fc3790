/*
 * Loads treasure chest records into dtTreasureChest, parsing the Grade and ID columns to ints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadTreasureChests(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadTreasureChest(iter.Key, iter.Value);
    }

    public void LoadTreasureChest(object key, object value)
    {
		// Int32.Parse accepts surrounding whitespace and a leading sign, so key " 4" stores at
		// slot 4 and key "-1" at slot -1.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.TreasureChest row = new Datatable.TreasureChest();		

		row.Grade = Int32.Parse((string)table["Grade"]);
		row.ID = Int32.Parse((string)table["ID"]);

        dtTreasureChest[tableKey] = row;
    }
}
