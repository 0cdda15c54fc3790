/*
 * Fills dtWorldBossRage. Each entry's string key becomes the int table key, and its Key,
 * Multiplier and Second columns are parsed into a WorldBossRage row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadWorldBossRages(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadWorldBossRage(iter.Key, iter.Value);
    }

    public void LoadWorldBossRage(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.WorldBossRage row = new Datatable.WorldBossRage();		

		// The row's own Key column is parsed separately and is not checked against the outer
		// tableKey the row is stored under.
		row.Key = Int32.Parse((string)table["Key"]);
        row.Multiplier = float.Parse((string)table["Multiplier"], System.Globalization.CultureInfo.InvariantCulture);
        row.Second = Int32.Parse((string)table["Second"]);

        dtWorldBossRage[tableKey] = row;
    }
}
