/*
 * Drives one summon button for a goods entry. SetData stores the click callback and label, keeps
 * the goods ID only if dtGoods contains it, and calls UpdateData. UpdateData then either draws the
 * price through UpdateUI or blanks the button through ResetUI. It is public so the price can be
 * redrawn later from the stored ID, and OnClickItem hands that same ID to the callback.
 */
using UnityEngine;
using System;

public class SummonShopSummonButtonItem : MonoBehaviour
{
    [SerializeField]
    private STText m_LabelText = null;

    [SerializeField]
    private UICostButtonLinker m_CostButton = null;

    [SerializeField]
    private STText m_CostText = null;

    [SerializeField]
    private STImage m_NotiImage = null;

    [SerializeField]
    private SpriteSet m_IconNotiSpriteSet = null;

    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup = null;

    private Action<int>                m_OnClickAction = null;

    private int                        m_IdGoods       = 0;

    public void SetData(string label, int idGoods, Action<int> onClickAction)
    {
        m_OnClickAction = onClickAction;

        if(m_LabelText != null)
        {
            m_LabelText.text = label;
        }

        // An unknown ID is stored as 0, which UpdateData and OnClickItem both treat as "no goods".
        if (Datatable.Inst.dtGoods.ContainsKey(idGoods))
        {
            m_IdGoods = idGoods;
        }
        else
        {
            m_IdGoods = 0;
        }

        UpdateData();
    }

    public void UpdateData()
    {
        if (m_IdGoods > 0)
        {
            UpdateUI(Datatable.Inst.dtGoods[m_IdGoods]);
        }
        else
        {
            ResetUI();
        }
    }

    public void OnClickItem()
    {
        // The cost check only applies while the cost button is shown, which happens only for goods
        // paid with an item, so in-app and free goods skip it. When the player lacks the cost, the
        // button's default not-enough handling runs and the callback is not called.
        if(m_CostButton.gameObject.activeSelf && !m_CostButton.IsEnoughCost)
        {
            m_CostButton.DefaultNotEnoughAction();
            return;
        }

        if(m_OnClickAction != null && m_IdGoods > 0)
        {
            m_OnClickAction.Invoke(m_IdGoods);
        }
    }

    private void UpdateUI(Datatable.Goods data)
    {
        bool isInvalidInfo = false;
        // The three price cases are checked in order. An in-app ID comes first and shows the store
        // price, or an invalid-info text that also turns on the gray scale. A zero item cost shows
        // the free text, and anything else shows the cost button.
        if (data.InappID > 0)
        {
            m_CostButton.gameObject.SetActive(false);

            if(Datatable.Inst.IsInvalidGoodsInfo(data.ID))
            {
                m_CostText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_INVALID_MARKET_INFO);
                isInvalidInfo = true;
            }
            else
            {
                m_CostText.text = PlatformManager.Inst.GetInappDisplayPrice(data.ID);
            }
        }
        else if (data.CostItemVal == 0)
        {
            m_CostButton.gameObject.SetActive(false);
            m_CostText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE);
        }
        else
        {
            m_CostButton.gameObject.SetActive(true);
            m_CostText.text = string.Empty;

            // The ticket cost is used only when it is above 0 and the player already holds enough
            // tickets. Otherwise the button shows the item cost.
            if (data.CostTicketVal > 0 && AccountDataStore.instance.CheckEnoughCostType(data.CostTicketID, data.CostTicketVal, false))
            {
                m_CostButton.SetEnoughCostType(data.CostTicketID, data.CostTicketVal);
            }
            else
            {
                m_CostButton.SetEnoughCostType(data.CostItemID, data.CostItemVal);
            }
        }

        if(m_NotiImage != null)
        {
            Giant.Util.SetNotiImage(data.GetGoodsNoti(), m_NotiImage, m_IconNotiSpriteSet);
        }

        m_GrayScaleGroup.SetActive(isInvalidInfo);
    }

    private void ResetUI()
    {
        m_CostButton.gameObject.SetActive(false);
        m_CostText.text = string.Empty;

        m_GrayScaleGroup.SetActive(true); // 비활성 보여져야 되는 정보가 있어 ResetUI에 속해있지만 false가 아닌 true로
    }
}
