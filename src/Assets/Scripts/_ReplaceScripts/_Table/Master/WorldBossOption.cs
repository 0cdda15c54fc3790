/*
 * Fills dtWorldBossOption. LoadWorldBossOptions passes each entry's key and column map to
 * LoadWorldBossOption, which parses the integer and float columns, copies the three text columns
 * as they are, and stores the row under the entry key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadWorldBossOptions(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadWorldBossOption(iter.Key, iter.Value);
    }

    public void LoadWorldBossOption(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.WorldBossOption row = new Datatable.WorldBossOption();		

		row.HeroBan = Int32.Parse((string)table["HeroBan"]);
		row.Icon = (string)table["Icon"];
		row.ID = Int32.Parse((string)table["ID"]);
		row.NumberColor = Int32.Parse((string)table["NumberColor"]);
		row.Stat1 = Int32.Parse((string)table["Stat1"]);
        row.Stat2 = Int32.Parse((string)table["Stat2"]);
        // StatAdd is the only float column here. Parsing it with the invariant culture makes "1.5"
        // read as 1.5 whatever decimal separator the device locale uses.
        row.StatAdd = float.Parse((string)table["StatAdd"], System.Globalization.CultureInfo.InvariantCulture);
        row.StatCal = Int32.Parse((string)table["StatCal"]);
        row.StatDisplay = Int32.Parse((string)table["StatDisplay"]);
        row.StatType = Int32.Parse((string)table["StatType"]);
        row.TargetGroup = (string)table["TargetGroup"];
        row.TargetMethod = Int32.Parse((string)table["TargetMethod"]);
        row.TargetRole = (string)table["TargetRole"];

        dtWorldBossOption[tableKey] = row;
    }
}
