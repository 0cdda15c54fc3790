/*
 * Fills dtStatData. LoadStatDatas walks the outer dictionary, and LoadStatData parses one entry
 * into a StatData row stored under the entry key. The row holds an integer ID plus Base and Up
 * float pairs for Dex, Int, Str and Vit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

public partial class Datatable
{
    public void LoadStatDatas(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadStatData(iter.Key, iter.Value);
    }

    public void LoadStatData(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.StatData row = new Datatable.StatData();		

		// The System.Globalization import lets these calls name CultureInfo directly. Invariant
		// parsing means "2.5" reads as 2.5 even where the locale uses a comma.
		row.DexBase = float.Parse((string)table["DexBase"], CultureInfo.InvariantCulture);
		row.DexUp = float.Parse((string)table["DexUp"], CultureInfo.InvariantCulture);
		row.ID = Int32.Parse((string)table["ID"]);
		row.IntBase = float.Parse((string)table["IntBase"], CultureInfo.InvariantCulture);
		row.IntUp = float.Parse((string)table["IntUp"], CultureInfo.InvariantCulture);
		row.StrBase = float.Parse((string)table["StrBase"], CultureInfo.InvariantCulture);
		row.StrUp = float.Parse((string)table["StrUp"], CultureInfo.InvariantCulture);
		row.VitBase = float.Parse((string)table["VitBase"], CultureInfo.InvariantCulture);
		row.VitUp = float.Parse((string)table["VitUp"], CultureInfo.InvariantCulture);

        dtStatData[tableKey] = row;
    }
}
