/*
 * Fills dtServerErrorText with one row per record, keyed by the record's key string exactly as
 * given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Datatable
{
    public void LoadServerErrorTexts(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadServerErrorText(iter.Key, iter.Value);
    }

    public void LoadServerErrorText(object key, object value)
    {
		// The key and the ID both stay strings, so unlike the integer tables no record here can
		// fail with a FormatException.
		string tableKey = (string)key;
		IDictionary table = (IDictionary)value;
		Datatable.ServerErrorText row = new Datatable.ServerErrorText();		

		row.ID = (string)table["ID"];

        dtServerErrorText[tableKey] = row;
    }
}
