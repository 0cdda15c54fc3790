/*
 * Shows one merchant offer in a scroll list, with its name, reward icon, count, price button and
 * sold-out stamp. SetItem fills the row from the merchant data and the item table, and SetOnClick
 * stores the purchase callback. A tap reaches the callback only when the price button is enabled
 * and affordable; otherwise the linker's default not-enough action runs. CompletedSales plays a
 * stamp animation the first time the offer sells out and only redraws after that. The
 * INeedCheckItem check reports the item and count while the offer is unsold.
 */
using DG.Tweening;
using STDOTweenExtensions;
using STExtensions;
using UnityEngine;
using AL;

public class MerchantSlotItem : STScrollRectItem, INeedCheckItem
{
    [SerializeField] private STImage m_Img_Completed = default;
    [SerializeField] private STText m_Txt_ItemName = default;
    [SerializeField] private STText m_Txt_Count = default;
    [SerializeField] private RewardItemSlotItem m_RewardItemSlotItem = default;
    [SerializeField] private UICostButtonLinker m_CostLinker = default;
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroup = default;
    
    [HideInInspector] public GiantMerchantItemData merchantItemData;

    private Color m_Col_FontColor = Color.white;
    /// <summary>
    /// Grey used for the names of sold items: 154 / 255 ≈ 0.60 on each channel.
    /// </summary>
    private Color m_Col_SalesFontColor = new Color(154 / 255f, 154 / 255f, 154 / 255f);
    private bool m_IsSoldOut = false;

    private System.Action<MerchantSlotItem> m_OnClickCB;
    private CoreListItem m_CoreListItem;

    /// <summary>
    /// A row hidden and shown again after selling out is redrawn through CompletedSales, which
    /// takes its redraw-only path because m_IsSoldOut is already true.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        if (m_IsSoldOut)
        {
            CompletedSales();
        }
    }

    public bool IsSoldOut()
    {
        return m_IsSoldOut;
    }

    public MerchantSlotItem SetItem(int _idArea, int _epNum, GiantMerchantItemData _item)
    {
        merchantItemData = _item;
        m_IsSoldOut = _item.soldout;

        Datatable.ItemBase item = Datatable.Inst.dtItemBase[merchantItemData.idItem];

        m_Txt_ItemName.text = item.Name;
        m_RewardItemSlotItem.SetItem(item.ID, 0);

        m_CostLinker.SetEnableAndEnoughCostType(
            item.GetCostPlayerDataFieldType(),
            true,
            item.GetUseCostValue(),
            BUFF_EVENT.NONE
        );

        UpdateUI();

        return this;
    }

    public MerchantSlotItem SetOnClick(System.Action<MerchantSlotItem> onClickCB)
    {
        m_OnClickCB = onClickCB;
        return this;
    }

    public void OnClickBtn_Touch()
    {
        if (!m_CostLinker.IsEnable)
            return;
        
        if (m_CostLinker.IsEnoughCost)
        {
            m_OnClickCB?.Invoke(this);
        }
        else
        {
            m_CostLinker.DefaultNotEnoughAction();
        }
    }

    public void UpdateUI()
    {
        m_Txt_ItemName.color = m_IsSoldOut ? m_Col_SalesFontColor : m_Col_FontColor;
        // Count label is blank for num 0 or less; num 3 shows "x 3".
        m_Txt_Count.text = merchantItemData.num > 0 ? AL.Util.StringFormat("x {0}", new object[] { merchantItemData.num }) : "";
        
        m_RewardItemSlotItem.SetGrayScale(merchantItemData.soldout);
        m_Img_Completed.gameObject.SetActive(m_IsSoldOut);
        m_GrayScaleGroup.SetActive(m_IsSoldOut);
    }

    /// <summary>
    /// The first call marks the offer sold and animates the stamp; later calls only refresh the
    /// sold-out look.
    /// </summary>
    public void CompletedSales()
    {
        if (m_IsSoldOut)
        {
            UpdateUI();
            return;
        }

        m_IsSoldOut = true;
        ShowCompleteAnimation();
    }

    private void ShowCompleteAnimation()
    {
        m_Img_Completed.gameObject.SetActive(true);
        m_Img_Completed.SetAlpha(0);

        Transform scalable = m_Img_Completed.transform;
        scalable.localScale = Vector3.one * 1.5f;

        // Over 0.4 seconds the stamp shrinks from 1.5 to 1.0 while fading in; at value 0.5 its
        // scale is 1.25 and its alpha 0.5. UpdateUI then applies the final sold-out look.
        DOVirtual.Float(0, 1, 0.4f, (float value) =>
        {
            scalable.localScale = new Vector3(1.5f - (value * 0.5f), 1.5f - (value * 0.5f), 0);
            m_Img_Completed.SetAlpha(value);
        }).OnCompleteAppend(() =>
        {
            UpdateUI();
        });
    }

    /// <summary>
    /// Returns true, with the item id and count, only while the merchant data does not mark the
    /// offer sold out.
    /// </summary>
    public bool OnNeedCheckItem(out int idItem, out int count)
    {
        idItem = merchantItemData.idItem;
        count = merchantItemData.num;

        return !merchantItemData.soldout;
    }
}
