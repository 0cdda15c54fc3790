/*
 * Loads slot records into dtTransSlot; each row holds three int columns parsed from strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadTransSlots(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadTransSlot(iter.Key, iter.Value);
    }

    public void LoadTransSlot(object key, object value)
    {
		// The slot is the parsed key, not ID. A key outside the int range, such as "3000000000",
		// throws OverflowException before any column is read.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.TransSlot row = new Datatable.TransSlot();		

		row.EnableCash = Int32.Parse((string)table["EnableCash"]);
		row.EnableHallLevel = Int32.Parse((string)table["EnableHallLevel"]);
		row.ID = Int32.Parse((string)table["ID"]);

        dtTransSlot[tableKey] = row;
    }
}
