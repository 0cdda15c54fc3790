/*
 * Loads world boss records into dtWorldBoss; each row holds five int columns, including the stage
 * ID and two option IDs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadWorldBosss(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadWorldBoss(iter.Key, iter.Value);
    }

    public void LoadWorldBoss(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.WorldBoss row = new Datatable.WorldBoss();		

		row.ID = Int32.Parse((string)table["ID"]);
		// MinDamage is parsed like the other columns, so a value past 2147483647 throws
		// OverflowException instead of being clipped to the int range.
		row.MinDamage = Int32.Parse((string)table["MinDamage"]);
		row.WorldBossOption_ID1 = Int32.Parse((string)table["WorldBossOption_ID1"]);
		row.WorldBossOption_ID2 = Int32.Parse((string)table["WorldBossOption_ID2"]);
		row.WorldBossStageID = Int32.Parse((string)table["WorldBossStageID"]);

        dtWorldBoss[tableKey] = row;
    }
}
