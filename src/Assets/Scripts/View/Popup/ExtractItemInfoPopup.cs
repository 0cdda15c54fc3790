/*
 * Shows one extraction entry by its id. It sets the source item's name, tier color and slot, plus
 * a scrolling list of every item in the entry's three product groups. Show needs an int id in
 * values[0]. An unknown extract id or source item returns early, without calling
 * CompleteShowAnimation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExtractItemInfoPopup : PopupUI
{
    [SerializeField] private STScrollRect m_ScrollView = null;
    [SerializeField] private STText m_NameText = null;
    [SerializeField] private STText m_DescText = null;
    [SerializeField] private RewardItemSlotItem m_TargetItem = null;
    [SerializeField] private NPCCraftExtractInfoPopupListItem m_NPCCraftExtractItemListItemPrefab = null;

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (null != values && values.Length >= 1)
        {
            ShowPopup((int)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        
        HidePopup();
    }

    public void OnClickHide()
    {
        Hide();
    }
    
    private void ShowPopup(int idExtract)
    {
        if (false == Datatable.Inst.dtCraftExtract.ContainsKey(idExtract))
        {
            return;
        }

        Datatable.CraftExtract extractData = Datatable.Inst.dtCraftExtract[idExtract];

        if (false == Datatable.Inst.dtItemBase.ContainsKey(extractData.SourceItemID))
        {
            return;
        }

        Datatable.ItemBase sourceItemData = Datatable.Inst.dtItemBase[extractData.SourceItemID];

        // The color is offset from NormalItemName by tier minus one, so tier 1 uses NormalItemName
        // itself and tier 3 the value two after it.
        m_NameText.color = GlobalDataStore.Inst.GetGameColor(ColorType.NormalItemName + sourceItemData.Tier - 1);
        m_NameText.text = sourceItemData.Name;

        m_TargetItem.SetItem(sourceItemData.ID, 0);

        // Old rows are cleared before refilling. Product group ids missing from the table are
        // skipped, and items that appear in several groups are listed each time.
        m_ScrollView.Clear();

        List<int> productGroupItemList = new List<int>();
        
        if (Datatable.Inst.dtCraftItemGroupByGroupID.ContainsKey(extractData.Product_0_GroupID))
        {
            productGroupItemList.AddRange(Datatable.Inst.dtCraftItemGroupByGroupID[extractData.Product_0_GroupID]);
        }

        if (Datatable.Inst.dtCraftItemGroupByGroupID.ContainsKey(extractData.Product_1_GroupID))
        {
            productGroupItemList.AddRange(Datatable.Inst.dtCraftItemGroupByGroupID[extractData.Product_1_GroupID]);
        }

        if (Datatable.Inst.dtCraftItemGroupByGroupID.ContainsKey(extractData.Product_2_GroupID))
        {
            productGroupItemList.AddRange(Datatable.Inst.dtCraftItemGroupByGroupID[extractData.Product_2_GroupID]);
        }

        for (int i = 0; i < productGroupItemList.Count; ++i)
        {
            m_ScrollView.GetReuseItem<NPCCraftExtractInfoPopupListItem>(m_NPCCraftExtractItemListItemPrefab).SetData(productGroupItemList[i]);
        }
        
        // Scrolls to the start only when at least one row was added.
        if (productGroupItemList.Count > 0)
        {
            m_ScrollView.ScrollToFirst();
        }

        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }
}
