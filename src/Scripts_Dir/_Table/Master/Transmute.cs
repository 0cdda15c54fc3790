/*
 * Loads transmute recipes into dtTransmute. The two icon columns stay strings, while the target,
 * tier, time and the three CostItemID and CostItemVal columns are parsed to ints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadTransmutes(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadTransmute(iter.Key, iter.Value);
    }

    public void LoadTransmute(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.Transmute row = new Datatable.Transmute();		

		row.ChoiceCostIcon = (string)table["ChoiceCostIcon"];
		// Each CostItemID_n and CostItemVal_n column is parsed on its own. One bad cell, say
		// CostItemVal_2 holding "x", throws, and the recipe is not stored.
		row.ChoiceCostItemGroupID = Int32.Parse((string)table["ChoiceCostItemGroupID"]);
		row.CostItemID_0 = Int32.Parse((string)table["CostItemID_0"]);
		row.CostItemID_1 = Int32.Parse((string)table["CostItemID_1"]);
		row.CostItemID_2 = Int32.Parse((string)table["CostItemID_2"]);
		row.CostItemVal_0 = Int32.Parse((string)table["CostItemVal_0"]);
		row.CostItemVal_1 = Int32.Parse((string)table["CostItemVal_1"]);
		row.CostItemVal_2 = Int32.Parse((string)table["CostItemVal_2"]);
		row.Icon = (string)table["Icon"];
		row.ID = Int32.Parse((string)table["ID"]);
		row.TargetItemID = Int32.Parse((string)table["TargetItemID"]);
		row.TargetItemVal = Int32.Parse((string)table["TargetItemVal"]);
		row.Tier = Int32.Parse((string)table["Tier"]);
		row.Time = Int32.Parse((string)table["Time"]);

        // Assigning through the indexer replaces any recipe already at this slot.
        dtTransmute[tableKey] = row;
    }
}
