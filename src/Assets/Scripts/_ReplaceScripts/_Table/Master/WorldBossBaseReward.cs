/*
 * Loads world-boss base reward records into dtWorldBossBaseReward, parsing each of the five
 * columns to an int.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadWorldBossBaseRewards(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        // A record that fails to parse throws out of this loop, so entries already visited stay
        // stored and later ones are never loaded.
        while (iter.MoveNext())
            LoadWorldBossBaseReward(iter.Key, iter.Value);
    }

    public void LoadWorldBossBaseReward(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.WorldBossBaseReward row = new Datatable.WorldBossBaseReward();		

		row.Count = Int32.Parse((string)table["Count"]);
		row.FakeKey = Int32.Parse((string)table["FakeKey"]);
		row.Grade = Int32.Parse((string)table["Grade"]);
        row.RewardBundleID = Int32.Parse((string)table["RewardBundleID"]);
		row.TreasureChestID = Int32.Parse((string)table["TreasureChestID"]);

        dtWorldBossBaseReward[tableKey] = row;
    }
}
