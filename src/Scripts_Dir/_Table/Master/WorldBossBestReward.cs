/*
 * Fills dtWorldBossBestReward. LoadWorldBossBestRewards hands each entry to
 * LoadWorldBossBestReward, which parses the ranking and reward columns into a WorldBossBestReward
 * row stored under the entry key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadWorldBossBestRewards(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadWorldBossBestReward(iter.Key, iter.Value);
    }

    public void LoadWorldBossBestReward(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.WorldBossBestReward row = new Datatable.WorldBossBestReward();		

		row.ID = Int32.Parse((string)table["ID"]);
		row.RankingNum = Int32.Parse((string)table["RankingNum"]);
		// RankingRate is the only float column and is read with the invariant culture, so "0.1"
		// gives 0.1 on any locale. Both numbered RewardItem ID and value pairs must still hold
		// integer text, or the parse throws.
		row.RankingRate = float.Parse((string)table["RankingRate"], System.Globalization.CultureInfo.InvariantCulture);
        row.RewardBundleID = Int32.Parse((string)table["RewardBundleID"]);
		row.RewardGroup = Int32.Parse((string)table["RewardGroup"]);
		row.RewardItemID_0 = Int32.Parse((string)table["RewardItemID_0"]);
		row.RewardItemID_1 = Int32.Parse((string)table["RewardItemID_1"]);
		row.RewardItemVal_0 = Int32.Parse((string)table["RewardItemVal_0"]);
		row.RewardItemVal_1 = Int32.Parse((string)table["RewardItemVal_1"]);

        dtWorldBossBestReward[tableKey] = row;
    }
}
