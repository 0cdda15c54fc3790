/*
 * Fills dtStageData from the stage table. Each outer entry becomes a StageData row under its
 * parsed key, with FatalGaugeRate read as a float and every other column read as an integer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadStageDatas(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadStageData(iter.Key, iter.Value);
    }

    public void LoadStageData(object key, object value)
    {
		// The outer key must be integer text: "10101" becomes 10101, and anything else throws
		// before the row is built.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.StageData row = new Datatable.StageData();		

		row.FatalGaugeRate 	= float.Parse((string)table["FatalGaugeRate"], System.Globalization.CultureInfo.InvariantCulture);
		row.Grade 			= Int32.Parse((string)table["Grade"]);
		row.Scene 			= Int32.Parse((string)table["Scene"]);
        row.StageHelperIndex = Int32.Parse((string)table["StageHelperIndex"]);
		row.StageID 		= Int32.Parse((string)table["StageID"]);
		row.SupportHero 	= Int32.Parse((string)table["SupportHero"]);
		row.Type			= Int32.Parse((string)table["Type"]);
		row.ValidArea 		= Int32.Parse((string)table["ValidArea"]);

        dtStageData[tableKey] = row;
    }
}
