using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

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

		row.DexBase = float.Parse((string)table["DexBase"]);
		row.DexUp = float.Parse((string)table["DexUp"]);
		row.ID = Int32.Parse((string)table["ID"]);
		row.IntBase = float.Parse((string)table["IntBase"]);
		row.IntUp = float.Parse((string)table["IntUp"]);
		row.StrBase = float.Parse((string)table["StrBase"]);
		row.StrUp = float.Parse((string)table["StrUp"]);
		row.VitBase = float.Parse((string)table["VitBase"]);
		row.VitUp = float.Parse((string)table["VitUp"]);

        dtStatData[tableKey] = row;
    }
}
