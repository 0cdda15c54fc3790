/*
 * Fills dtSearchBuff. LoadSearchBuffs walks the outer dictionary, and LoadSearchBuff parses one
 * entry's columns into a SearchBuff row stored under the entry's integer key. A non-numeric cell
 * or a non-string value throws and ends the walk, with earlier rows already stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSearchBuffs(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSearchBuff(iter.Key, iter.Value);
    }

    public void LoadSearchBuff(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.SearchBuff row = new Datatable.SearchBuff();		

		row.ID 			= Int32.Parse((string)table["ID"]);
		row.StatDisplay = Int32.Parse((string)table["StatDisplay"]);
		row.StatID 		= Int32.Parse((string)table["StatID"]);
		row.StatIDType 	= Int32.Parse((string)table["StatIDType"]);
		row.StatOperator= Int32.Parse((string)table["StatOperator"]);
		row.StatType 	= Int32.Parse((string)table["StatType"]);
		// The three StatVal columns are floats read with the invariant culture, so "0.05" gives
		// 0.05 regardless of locale.
		row.StatVal_0 	= float.Parse((string)table["StatVal_0"], System.Globalization.CultureInfo.InvariantCulture);
		row.StatVal_1 	= float.Parse((string)table["StatVal_1"], System.Globalization.CultureInfo.InvariantCulture);
		row.StatVal_2 	= float.Parse((string)table["StatVal_2"], System.Globalization.CultureInfo.InvariantCulture);
		row.Type 		= Int32.Parse((string)table["Type"]);

        dtSearchBuff[tableKey] = row;
    }
}
