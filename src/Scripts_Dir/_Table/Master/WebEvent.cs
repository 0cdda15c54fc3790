/*
 * Loads web event records into dtWebEvent. Only ID and MainIcon are parsed to ints; the other
 * columns stay strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadWebEvents(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadWebEvent(iter.Key, iter.Value);
    }

    public void LoadWebEvent(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.WebEvent row = new Datatable.WebEvent();		

		// BeginDate and EndDate are kept as raw strings, so a malformed date is not caught while
		// loading.
		row.BeginDate = (string)table["BeginDate"];
		row.EndDate = (string)table["EndDate"];
		row.IconLink = (string)table["IconLink"];
		row.ID = Int32.Parse((string)table["ID"]);
		row.MainIcon = Int32.Parse((string)table["MainIcon"]);
		row.MainIconLink = (string)table["MainIconLink"];
		row.WebAddress = (string)table["WebAddress"];

        dtWebEvent[tableKey] = row;
    }
}
