/*
 * Fills one row of the summon shop list from a Datatable.SummonShop record and reports clicks back
 * to the owning list through two callbacks. SetData must run first: it stores the record and both
 * callbacks, then loads the icon, name, sale-end text and tag. GetData, OnClickItem and
 * OnClickSummonListButton all read what SetData stored, while SetSelect only toggles the highlight
 * object.
 */
using UnityEngine;

public class SummonShopListItem : STScrollRectItem
{
    [SerializeField]
    private STRawImage m_IconRawImage          = null;

    [SerializeField]
    private GameObject m_SelectObject          = null;

    [SerializeField]
    private STText m_NameText                  = null;

    [SerializeField]
    private STText m_SaleEndDateText           = null;

    [SerializeField]
    private STImage m_TagImage                 = null;

    [SerializeField]
    private STText m_TagText                   = null;

    private Datatable.SummonShop m_Data        = null;

    private System.Action<SummonShopListItem> m_OnClickAction                    = null;

    private System.Action<SummonShopListItem> m_OnClickSummonListAction          = null;

    /// <summary>
    /// Returns this so the caller can chain the call when it creates the row. Passing null for
    /// either callback makes the matching click handler do nothing.
    /// </summary>
    public SummonShopListItem SetData(Datatable.SummonShop data,
                                      System.Action<SummonShopListItem> onClickAction,
                                      System.Action<SummonShopListItem> onClickSummonListAction)
    {
        m_Data = data;
        m_OnClickAction = onClickAction;
        m_OnClickSummonListAction = onClickSummonListAction;
        m_IconRawImage.AsyncLoadTexture(data.ImageRes);
        m_NameText.text = data.Name;

        // A null or empty SaleEndDate clears the label. Otherwise the last three characters are
        // cut off before the value is put into the localized sale-end text.
        if (string.IsNullOrEmpty(data.SaleEndDate))
        {
            m_SaleEndDateText.text = string.Empty;
        }
        else
        {
            m_SaleEndDateText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_UNTIL_SALE_END, data.SaleEndDate.Substring(0, data.SaleEndDate.Length - 3));
        }

        // TagType is cast to PURCHASE_TAG. EVENT, HOT and NEW each show the tag with its own color
        // and text, and any other value hides the tag image and clears its text.
        switch ((PURCHASE_TAG)data.TagType)
        {
            case PURCHASE_TAG.EVENT:
                m_TagImage.gameObject.SetActive(true);
                m_TagImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Rate);
                m_TagText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_TAG_EVENT);
                break;
            case PURCHASE_TAG.HOT:
                m_TagImage.gameObject.SetActive(true);
                m_TagImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.BaseExp);
                m_TagText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_TAG_HOT);
                break;
            case PURCHASE_TAG.NEW:
                m_TagImage.gameObject.SetActive(true);
                m_TagImage.color       = GlobalDataStore.Inst.GetGameColor(ColorType.Base);
                m_TagText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_TAG_NEW);
                break;
            default:
                m_TagImage.gameObject.SetActive(false);
                m_TagText.text = string.Empty;
                break;
        }

        return this;
    }

    public Datatable.SummonShop GetData()
    {
        return m_Data;
    }

    public void SetSelect(bool isSelect)
    {
        m_SelectObject.SetActive(isSelect);
    }

    /// <summary>
    /// Passes this row so the listener can call GetData on it.
    /// </summary>
    public void OnClickItem()
    {
        if(m_OnClickAction != null)
        {
            m_OnClickAction.Invoke(this);
        }
    }

    public void OnClickSummonListButton()
    {
        if(m_OnClickSummonListAction != null)
        {
            m_OnClickSummonListAction.Invoke(this);
        }
    }
}
