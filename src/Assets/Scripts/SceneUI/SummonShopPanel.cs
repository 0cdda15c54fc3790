/*
 * Lists the visible summon shop entries, keeps one entry selected, and offers up to two purchase
 * buttons for it. A list item click drives the selection: buttons, highlight and page handler. A
 * cost button click either buys at once or opens a detail popup, which calls back into the same
 * purchase path. A successful purchase rebuilds the list and tries to keep the current selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SummonShopPanel : Panel
{
    [SerializeField] private SummonShopPageHandler m_Handler;
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private SummonShopListItem m_ItemPrefab;
    [SerializeField] private SummonShopSummonButtonItem[] m_SummonButtonItems;
    [SerializeField] private SummonShopDetailPopup m_DetailPopupPrefab;
    [SerializeField] private SummonShopSummonListPopup m_SummonListPopupPrefab;

    /// <summary>
    /// Selected table row. It is null before the first selection and after the list comes up empty.
    /// </summary>
    private Datatable.SummonShop m_SelectData;

    protected override void Show(params object[] values)
    {
        ShowPanel();
        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.IS_SUMMONSHOP);
    }

    protected override void Hide(params object[] values)
    {
        HidePanel();
    }

    private void ShowPanel()
    {
        InitList(false);
        CompleteShowAnimation();
    }

    private void HidePanel()
    {
        m_Handler.Close();
        CompleteHideAnimation();
    }

    /// <summary>
    /// When isUpdate is true, the previous selection is restored by matching the same row object.
    /// Otherwise, or when nothing matches, selectIndex stays -1 and Mathf.Max turns it into 0, so
    /// the first item is selected.
    /// </summary>
    private void InitList(bool isUpdate)
    {
        m_ScrollRect.Clear();
        var list = Datatable.Inst.GetVisibleSummonShopList();
        int index = 0;
        int selectIndex = -1;
        foreach ( var data in list)
        {
            var item = m_ScrollRect.GetReuseItem(m_ItemPrefab);
            item.SetData(data, OnClickItemAction, OnClickSummonListButton);

            // The object casts force a reference comparison, so only the exact row instance that
            // was already selected counts as a match.
            if (isUpdate && (object)m_SelectData == (object)data)
            {
                selectIndex = index;
            }
            
            index++;
        }
        
        if(m_ScrollRect.count > 0)
            OnClickItemAction(m_ScrollRect.GetItemByIndex(Mathf.Max(0, selectIndex)) as SummonShopListItem);
        else
        {
            // With no visible entries there is nothing to select, so the selection is cleared and
            // every cost button is hidden.
            m_SelectData = null;
            for (int i = 0; i < m_SummonButtonItems.Length; i++)
            {
                m_SummonButtonItems[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Button 0 follows GoodsId_0 and button 1 follows GoodsId_1, and an id of 0 hides its button.
    /// The page handler always receives the first goods id.
    /// </summary>
    private void OnClickItemAction(SummonShopListItem item)
    {
        m_SelectData = item.GetData();

        if (m_SelectData.GoodsId_0 != 0)
        {
            m_SummonButtonItems[0].gameObject.SetActive(true);
            m_SummonButtonItems[0].SetData(m_SelectData.GoodsLabel_0, m_SelectData.GoodsId_0, OnClickCostButtonAction);
        }
        else
        {
            m_SummonButtonItems[0].gameObject.SetActive(false);
        }
        
        if (m_SelectData.GoodsId_1 != 0)
        {
            m_SummonButtonItems[1].gameObject.SetActive(true);
            m_SummonButtonItems[1].SetData(m_SelectData.GoodsLabel_1, m_SelectData.GoodsId_1, OnClickCostButtonAction);
        }
        else
        {
            m_SummonButtonItems[1].gameObject.SetActive(false);
        }

        int index = m_ScrollRect.GetItemIndex(item);
        // Every item's highlight is recomputed on each click, so only the clicked item stays
        // marked.
        for (int i = 0; i < m_ScrollRect.count; i++)
        {
            (m_ScrollRect[i] as SummonShopListItem).SetSelect(i == index);
        }
        
        m_Handler.SetData(m_SelectData.GoodsId_0);
    }

    private void OnClickSummonListButton(SummonShopListItem item)
    {
        var data = item.GetData();
        
        GlobalPopupManager.Inst.ShowPopup<SummonShopSummonListPopup>(m_SummonListPopupPrefab, data.DescText, data.GoodsId_0);
    }

    /// <summary>
    /// Goods with a cost item value of 0 are bought without confirmation. Other goods open the
    /// detail popup, whose selection callback reuses OnPurchaseAction.
    /// </summary>
    private void OnClickCostButtonAction(int idGoods)
    {
        var goodsData = Datatable.Inst.dtGoods[idGoods];
        if (goodsData.CostItemVal == 0)
        {
            OnPurchaseAction(idGoods);
            return;
        }
        
        System.Action<int> onSelectItem = id => OnPurchaseAction(id);
        GlobalPopupManager.Inst.ShowPopup<SummonShopDetailPopup>(m_DetailPopupPrefab, idGoods, onSelectItem);
    }

    private void OnPurchaseAction(int idGoods)
    {
        GameManager.Inst.Purchase(idGoods, false, -1, (success) =>
        {
            // The detail popup is closed before success is checked, so it also closes after a
            // failed purchase.
            GlobalPopupManager.Inst.HidePopup<SummonShopDetailPopup>(m_DetailPopupPrefab);
            if (success == false)
                return;

            var goodsData = Datatable.Inst.dtGoods[idGoods];
            // For goods with ByMail 0, the handler stops and a reward popup opens; the list is
            // rebuilt when that popup hides. Other goods show the postbox message and rebuild the
            // list at once.
            if (goodsData.ByMail == 0)
            {
                m_Handler.Stop();
                GlobalPopupManager.Inst.ShowRewardResultPopup(RewardResultPopupType.SummonShop, idGoods)
                    .SetHidePopupAction( () => InitList(true));
            }
            else
            {
                SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SEND_POSTBOX, goodsData.Name));

                InitList(true);
            }
        });
    }
}
