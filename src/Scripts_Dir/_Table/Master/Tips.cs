/*
 * Loads tip records into dtTip, keeping Image as a string and parsing Key, LvMin and LvMax to
 * ints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadTips(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadTip(iter.Key, iter.Value);
    }

    public void LoadTip(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.Tip row = new Datatable.Tip();		

		row.Image = (string)table["Image"];
		row.Key = Int32.Parse((string)table["Key"]);
		// Nothing ties LvMin to LvMax, so a record with LvMin "10" and LvMax "5" is stored as
		// given.
		row.LvMax = Int32.Parse((string)table["LvMax"]);
		row.LvMin = Int32.Parse((string)table["LvMin"]);

        dtTip[tableKey] = row;
    }
}
