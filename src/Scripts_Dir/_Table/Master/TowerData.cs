/*
 * Fills dtTowerData. LoadTowerDatas passes each entry to LoadTowerData, which parses eight integer
 * columns into a TowerData row and stores it under the entry's integer key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadTowerDatas(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadTowerData(iter.Key, iter.Value);
    }

    public void LoadTowerData(object key, object value)
    {
		// The dictionary key must be a string. An int key fails this cast with an
		// InvalidCastException before any column is read.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.TowerData row = new Datatable.TowerData();		

		row.CharID = Int32.Parse((string)table["CharID"]);
		row.CostItemID = Int32.Parse((string)table["CostItemID"]);
		row.CostItemVal = Int32.Parse((string)table["CostItemVal"]);
		row.EnableHallLevel = Int32.Parse((string)table["EnableHallLevel"]);
		row.Grade = Int32.Parse((string)table["Grade"]);
		row.ItemTreeID = Int32.Parse((string)table["ItemTreeID"]);
		row.StatDataID = Int32.Parse((string)table["StatDataID"]);
		row.TowerID = Int32.Parse((string)table["TowerID"]);

        dtTowerData[tableKey] = row;
    }
}
