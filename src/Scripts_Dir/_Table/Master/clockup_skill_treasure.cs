/*
 * Fills dtSkillHeroCost with cost rows: four CostItemID and four CostItemVal columns plus Key,
 * Level and SkillIndex, all parsed to ints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSkillHeroCosts(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSkillHeroCost(iter.Key, iter.Value);
    }

    public void LoadSkillHeroCost(object key, object value)
    {
		// The row's Key column is separate from the slot. Key "3" with a Key column of "8" stores
		// a row reporting Key 8 at slot 3.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.SkillHeroCost row = new Datatable.SkillHeroCost();		

		// Columns are read in order and the row is stored only at the end, so a bad CostItemVal_3
		// discards the costs already parsed as well.
		row.CostItemID_0		= Int32.Parse((string)table["CostItemID_0"]);
		row.CostItemID_1		= Int32.Parse((string)table["CostItemID_1"]);
		row.CostItemID_2		= Int32.Parse((string)table["CostItemID_2"]);
		row.CostItemID_3		= Int32.Parse((string)table["CostItemID_3"]);
		row.CostItemVal_0		= Int32.Parse((string)table["CostItemVal_0"]);
		row.CostItemVal_1		= Int32.Parse((string)table["CostItemVal_1"]);
		row.CostItemVal_2		= Int32.Parse((string)table["CostItemVal_2"]);
		row.CostItemVal_3		= Int32.Parse((string)table["CostItemVal_3"]);
		row.Key					= Int32.Parse((string)table["Key"]);
		row.Level				= Int32.Parse((string)table["Level"]);
		row.SkillIndex			= Int32.Parse((string)table["SkillIndex"]);

        dtSkillHeroCost[tableKey] = row;
    }
}
