/*
 * Fills dtSummonShop. Each outer entry becomes a SummonShop row stored under its integer key: the
 * integer columns are parsed, and ImageRes, SaleStartDate and SaleEndDate are copied as raw text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSummonShops(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSummonShop(iter.Key, iter.Value);
    }

    public void LoadSummonShop(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.SummonShop row = new Datatable.SummonShop();		

		row.Category = Int32.Parse((string)table["Category"]);
		row.GoodsId_0 = Int32.Parse((string)table["GoodsId_0"]);
		row.GoodsId_1 = Int32.Parse((string)table["GoodsId_1"]);
		row.ID = Int32.Parse((string)table["ID"]);
		row.ImageRes = (string)table["ImageRes"];
		row.MainQuestID = Int32.Parse((string)table["MainQuestID"]);
		row.MaxSummonCount = Int32.Parse((string)table["MaxSummonCount"]);
		// The sale dates stay strings. No date parsing happens at load, so a malformed date does
		// not stop the table from loading.
		row.SaleEndDate = (string)table["SaleEndDate"];
		row.SaleStartDate = (string)table["SaleStartDate"];
		row.SortOrder = Int32.Parse((string)table["SortOrder"]);
		row.TagType = Int32.Parse((string)table["TagType"]);
		row.TriggerSummonShopID = Int32.Parse((string)table["TriggerSummonShopID"]);

        dtSummonShop[tableKey] = row;
    }
}
