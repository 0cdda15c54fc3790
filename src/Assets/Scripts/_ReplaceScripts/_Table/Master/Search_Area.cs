/*
 * Turns one search-area record, whose columns all arrive as strings, into a typed
 * Datatable.Search_Area row and stores it in dtSearch_Area under the record's key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSearch_Area(object key, object value)
    {
		// The slot is parsed from key, not from the ID column, and nothing checks that they agree:
		// key "12" with ID "15" stores a row whose ID is 15 at slot 12. A key that is not a string
		// fails the cast.
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.Search_Area row = new Datatable.Search_Area();		

		// Each column goes through Int32.Parse, so a null entry, text such as "3.5", or a value
		// beyond the int range throws and abandons the whole row.
		row.Area 						= Int32.Parse((string)table["Area"]);
		row.AutoExplorationMainQuest 	= Int32.Parse((string)table["AutoExplorationMainQuest"]);
		row.AutoExplorationSearchCount 	= Int32.Parse((string)table["AutoExplorationSearchCount"]);
		row.BossStage 					= Int32.Parse((string)table["BossStage"]);
		row.Difficulty 					= Int32.Parse((string)table["Difficulty"]);
		row.DungeonID 					= Int32.Parse((string)table["DungeonID"]);
		row.ID 							= Int32.Parse((string)table["ID"]);
		row.MaxBossPoint_0 				= Int32.Parse((string)table["MaxBossPoint_0"]);
		row.MaxBossPoint_1 				= Int32.Parse((string)table["MaxBossPoint_1"]);
		row.MaxDungeonEP				= Int32.Parse((string)table["MaxDungeonEP"]);
		row.MaxFeverStar 				= Int32.Parse((string)table["MaxFeverStar"]);
		row.NumEP 						= Int32.Parse((string)table["NumEP"]);
		row.NumFloor 					= Int32.Parse((string)table["NumFloor"]);
		row.OneMoreCash_0 				= Int32.Parse((string)table["OneMoreCash_0"]);
		row.OneMoreCash_1 				= Int32.Parse((string)table["OneMoreCash_1"]);
		row.OneMoreCash_2 				= Int32.Parse((string)table["OneMoreCash_2"]);
		row.OneMoreCash_3 				= Int32.Parse((string)table["OneMoreCash_3"]);
		row.OneMoreCash_4 				= Int32.Parse((string)table["OneMoreCash_4"]);
		row.OneMoreCash_5 				= Int32.Parse((string)table["OneMoreCash_5"]);
		row.Region 						= Int32.Parse((string)table["Region"]);
		row.RetryCostItemID_0 			= Int32.Parse((string)table["RetryCostItemID_0"]);
		row.RetryCostItemID_1 			= Int32.Parse((string)table["RetryCostItemID_1"]);
		row.RetryCostItemID_2 			= Int32.Parse((string)table["RetryCostItemID_2"]);
		row.RetryCostItemVal_0 			= Int32.Parse((string)table["RetryCostItemVal_0"]);
		row.RetryCostItemVal_1 			= Int32.Parse((string)table["RetryCostItemVal_1"]);
		row.RetryCostItemVal_2 			= Int32.Parse((string)table["RetryCostItemVal_2"]);
		row.SearchCostItemID 			= Int32.Parse((string)table["SearchCostItemID"]);
		row.SearchCostItemVal 			= Int32.Parse((string)table["SearchCostItemVal"]);
		row.SearchIDForUnlock 			= Int32.Parse((string)table["SearchIDForUnlock"]);
		row.StartFloor 					= Int32.Parse((string)table["StartFloor"]);

        // The row is stored only after every parse succeeds, so a bad record leaves dtSearch_Area
        // untouched. A row already at the same slot is replaced.
        dtSearch_Area[tableKey] = row;
    }
}
