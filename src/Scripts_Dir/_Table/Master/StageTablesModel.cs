/*
 * Fills dtStageEnemiesInfo. LoadStageEnemiesInfos feeds each entry to LoadStageEnemiesInfo, which
 * parses the entry's columns into a StageEnemiesInfo row and stores it under the entry key.
 * Damage, Def and MaxHP are parsed as floats and the rest as integers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadStageEnemiesInfos(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadStageEnemiesInfo(iter.Key, iter.Value);
    }

    public void LoadStageEnemiesInfo(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.StageEnemiesInfo row = new Datatable.StageEnemiesInfo();		

		row.AdjustEvo 		= Int32.Parse((string)table["AdjustEvo"]);
		row.AdjustLevel 	= Int32.Parse((string)table["AdjustLevel"]);
		row.AdjustRank 		= Int32.Parse((string)table["AdjustRank"]);
		row.Damage 			= float.Parse((string)table["Damage"], System.Globalization.CultureInfo.InvariantCulture);
		row.Def 			= float.Parse((string)table["Def"], System.Globalization.CultureInfo.InvariantCulture);
		row.EnemyID 		= Int32.Parse((string)table["EnemyID"]);
		row.FakeKey 		= Int32.Parse((string)table["FakeKey"]);
        row.Leader = Int32.Parse((string)table["Leader"]);
		row.MaxHP 			= float.Parse((string)table["MaxHP"], System.Globalization.CultureInfo.InvariantCulture);
        row.RandomGroup = Int32.Parse((string)table["RandomGroup"]);
		// StageID is kept on each row, while the row itself is stored by the outer key. Nothing
		// here stops several rows from carrying the same StageID.
		row.StageID 		= Int32.Parse((string)table["StageID"]);

        dtStageEnemiesInfo[tableKey] = row;
    }
}
