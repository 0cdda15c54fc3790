/*
 * Fills dtTowerUpCost. Each outer entry is parsed into a TowerUpCost row of integer columns,
 * including three numbered cost ID and value slots, and stored under the entry key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadTowerUpCosts(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadTowerUpCost(iter.Key, iter.Value);
    }

    public void LoadTowerUpCost(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.TowerUpCost row = new Datatable.TowerUpCost();		

		row.BattleEvo = Int32.Parse((string)table["BattleEvo"]);
		row.BattleLevel = Int32.Parse((string)table["BattleLevel"]);
		row.BattleRank = Int32.Parse((string)table["BattleRank"]);
		// All six cost columns must be present as integer text. A row needing fewer costs must
		// still fill the other slots with numbers such as "0", or Int32.Parse throws.
		row.CostItemID_0 = Int32.Parse((string)table["CostItemID_0"]);
		row.CostItemID_1 = Int32.Parse((string)table["CostItemID_1"]);
		row.CostItemID_2 = Int32.Parse((string)table["CostItemID_2"]);
		row.CostItemVal_0 = Int32.Parse((string)table["CostItemVal_0"]);
		row.CostItemVal_1 = Int32.Parse((string)table["CostItemVal_1"]);
		row.CostItemVal_2 = Int32.Parse((string)table["CostItemVal_2"]);
        row.EnableHallLevel = Int32.Parse((string)table["EnableHallLevel"]);
		row.Level = Int32.Parse((string)table["Level"]);

        dtTowerUpCost[tableKey] = row;
    }
}
