/*
 * Fills dtSkillInitLevel with rows of three int columns, AcquireEvo, RefRank and SkillIndex,
 * parsed from string records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSkillInitLevels(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        // Each entry is handed to LoadSkillInitLevel, which can also be called alone to add or
        // replace a single row.
        while (iter.MoveNext())
            LoadSkillInitLevel(iter.Key, iter.Value);
    }

    public void LoadSkillInitLevel(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.SkillInitLevel row = new Datatable.SkillInitLevel();		

		row.AcquireEvo		= Int32.Parse((string)table["AcquireEvo"]);
		row.RefRank			= Int32.Parse((string)table["RefRank"]);
		row.SkillIndex		= Int32.Parse((string)table["SkillIndex"]);

        dtSkillInitLevel[tableKey] = row;
    }
}
