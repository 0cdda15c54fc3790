/*
 * Fills dtStageReward. Each outer entry's columns are parsed into a StageReward row and stored
 * under the entry's integer key, with Rate as the only float column.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadStageRewards(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadStageReward(iter.Key, iter.Value);
    }

    public void LoadStageReward(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.StageReward row = new Datatable.StageReward();		

		row.DisplayOnCard 	= Int32.Parse((string)table["DisplayOnCard"]);
		row.ItemID 			= Int32.Parse((string)table["ItemID"]);
		// Each column is looked up by name, so the order of these assignments does not matter.
		// ItemValMax and ItemValMin are stored as read, with no check between them.
		row.ItemValMax 		= Int32.Parse((string)table["ItemValMax"]);
		row.ItemValMin 		= Int32.Parse((string)table["ItemValMin"]);
		row.Key 			= Int32.Parse((string)table["Key"]);
		row.Rate 			= float.Parse((string)table["Rate"], System.Globalization.CultureInfo.InvariantCulture);
		row.StageID 		= Int32.Parse((string)table["StageID"]);

        dtStageReward[tableKey] = row;
    }
}
