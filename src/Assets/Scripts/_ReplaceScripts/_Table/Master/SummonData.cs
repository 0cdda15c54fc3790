/*
 * Fills dtSummonData from a nested dictionary. LoadSummonDatas hands each entry to LoadSummonData,
 * which turns the entry's column texts into a SummonData row and stores it under the entry key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSummonDatas(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSummonData(iter.Key, iter.Value);
    }

    public void LoadSummonData(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.SummonData row = new Datatable.SummonData();		

		row.BirthEffect = (string)table["BirthEffect"];
		row.BonusStatGroupID = Int32.Parse((string)table["BonusStatGroupID"]);
		row.CharID = Int32.Parse((string)table["CharID"]);
		row.ItemTreeID = Int32.Parse((string)table["ItemTreeID"]);
		row.MaxNum = Int32.Parse((string)table["MaxNum"]);
		row.StatDataID = Int32.Parse((string)table["StatDataID"]);
		row.SummonID = Int32.Parse((string)table["SummonID"]);

        // The row is stored only after every column has parsed. A bad value throws before this
        // line and leaves no partial row for this key, but rows from earlier entries stay stored.
        dtSummonData[tableKey] = row;
    }
}
