/*
 * Loads UI text records into dtUIText, storing only each record's ID, parsed to an int.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadUITexts(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadUIText(iter.Key, iter.Value);
    }

    public void LoadUIText(object key, object value)
    {
		// The slot key and the ID column are parsed separately and may differ.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.UIText row = new Datatable.UIText();		

		row.ID = Int32.Parse((string)table["ID"]);

        dtUIText[tableKey] = row;
    }
}
