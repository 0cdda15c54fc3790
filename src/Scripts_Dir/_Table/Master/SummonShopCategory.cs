/*
 * Fills dtSummonShopCategory. Each outer entry's five integer columns, including IsVisible and
 * LootBoxNotice, which are stored as int rather than bool, are parsed into a SummonShopCategory
 * row under the entry key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class Datatable
{
    public void LoadSummonShopCategorys(IDictionary dic)
    {
        IDictionaryEnumerator iter = dic.GetEnumerator();
        while (iter.MoveNext())
            LoadSummonShopCategory(iter.Key, iter.Value);
    }

    public void LoadSummonShopCategory(object key, object value)
    {
		int tableKey = Int32.Parse((string)key);
		IDictionary table = (IDictionary)value;
		Datatable.SummonShopCategory row = new Datatable.SummonShopCategory();		

		row.ID = Int32.Parse((string)table["ID"]);
		// IsVisible is parsed as an integer, so the cell must hold digits such as "1"; text like
		// "true" throws.
		row.IsVisible = Int32.Parse((string)table["IsVisible"]);
		row.LootBoxNotice = Int32.Parse((string)table["LootBoxNotice"]);
		row.Order = Int32.Parse((string)table["Order"]);
		row.Width = Int32.Parse((string)table["Width"]);

        dtSummonShopCategory[tableKey] = row;
    }
}
