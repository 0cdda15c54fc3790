/*
 * Fills dtSkillSet from a dictionary of records, converting every column, IsDanger included, to an
 * int in a Datatable.SkillSet row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSkillSets(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSkillSet(iter.Key, iter.Value);
    }

    public void LoadSkillSet(object key, object value)
    {
		// The slot is parsed from key and has nothing to do with FakeKey, which is just another
		// stored column. Keys "05" and "5" both land in slot 5.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.SkillSet row = new Datatable.SkillSet();		

        row.CharID          = Int32.Parse(((string)table["CharID"]));
        row.CharSkillIndex  = Int32.Parse(((string)table["CharSkillIndex"]));
        row.FakeKey         = Int32.Parse(((string)table["FakeKey"]));
        row.IsDanger        = Int32.Parse(((string)table["IsDanger"]));
        row.SkillID         = Int32.Parse(((string)table["SkillID"]));
        row.Type            = Int32.Parse(((string)table["Type"]));

        dtSkillSet[tableKey] = row;
    }
}
