/*
 * A purchase category tab showing its title, an icon loaded asynchronously and a notification
 * badge whose color comes from the category's noti state; UpdateNoti can be called again at any
 * time to refresh the badge.
 */
using DatatableKey;
using UnityEngine;

public class PurchaseTabItem : TabItem
{
    [SerializeField] private STRawImage m_IconRawImage = null;
    [SerializeField] private GameObject m_NotiObject = null;
    [SerializeField] private STImage m_ImageNoti = null;
    [SerializeField] private SpriteSet m_IconNotiSpriteSet = null;

    private int idPurchaseCategory = 0;

    public int IdPurchaseCategory { get { return idPurchaseCategory; } }

    public void SetDataEx(int idPurchaseCat, string icon, string title)
    {
        idPurchaseCategory = idPurchaseCat;
        m_TitleText.text = title;
        m_IconRawImage.AsyncLoadTexture(icon);

        UpdateNoti();
    }

    public void UpdateNoti()
    {
        // Red and Purple each show the badge with their own sprite; any other state hides it.
        switch (Datatable.Inst.GetPurchaseCategoryNoti(idPurchaseCategory))
        {
            case NotiType.Red:
                m_NotiObject.SetActive(true);
                m_ImageNoti.sprite = m_IconNotiSpriteSet.GetSprite(SpriteType.IconNoti_Red);
                break;
            case NotiType.Purple:
                m_NotiObject.SetActive(true);
                m_ImageNoti.sprite = m_IconNotiSpriteSet.GetSprite(SpriteType.IconNoti_Purple);
                break;
            default:
                m_NotiObject.SetActive(false);
                break;
        }
    }
}
