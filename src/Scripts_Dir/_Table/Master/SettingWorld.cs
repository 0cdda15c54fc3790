/*
 * Fills dtSettingWorld with key, type and value rows, keeping every field as the raw string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSettingWorlds(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSettingWorld(iter.Key, iter.Value);
    }

    public void LoadSettingWorld(object key, object value)
    {
		string tableKey = (string)key;
		IDictionary table = (IDictionary)value;
		Datatable.SettingWorld row = new Datatable.SettingWorld();		

		// Nothing here checks Value against Type. The Key column is stored separately from the
		// dictionary key that picks the slot.
		row.Key 	= (string)table["Key"];
		row.Type 	= (string)table["Type"];
		row.Value 	= (string)table["Value"];

        dtSettingWorld[tableKey] = row;
    }
}
