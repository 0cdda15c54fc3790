/*
 * Shows one equipment slot of a hero: it looks up the slot's item in the item table, loads its
 * icon, and picks frame and background sprites by the item's tier. When the item is not equipped,
 * it shows a state overlay and turns on grayscale. SetData stores the hero, slot and ownership
 * flag and redraws. The long-press handlers open and close the tooltip for the stored item id.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipItemLinker : MonoBehaviour
{
    [SerializeField]
    private STImage m_ItemBackgroundImage;
    [SerializeField]
    private STRawImage m_ItemIconImage;
    [SerializeField]
    private STImage m_ItemFrameImage;
    [SerializeField]
    private GameObject m_ItemStateParentObj;

    [SerializeField]
    private GameObject[] m_ItemStateObjs;

    [SerializeField]
    private SpriteSet m_IconFrameSpriteSet;

    [SerializeField]
    private STText m_UnlockLevelText;

    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;

    [SerializeField]
    private GameObject m_SelectObj;

    private GiantHeroData m_HeroData;
    private int m_SlotIndex;
    private bool m_IsMyItem;
    
    private int m_IdItem;

    private RectTransform m_RectTransform;
    /// <summary>
    /// Center of the rect in its own local space; this needs Awake to have cached the RectTransform
    /// first.
    /// </summary>
    public Vector2 effectPos { get { return m_RectTransform.rect.center; } }

    private void Awake()
    {
        m_RectTransform = transform as RectTransform;
    }    

    public void SetData(GiantHeroData heroData, int slotIndex, bool isMyItem = false)
    {
        m_HeroData = heroData;
        m_SlotIndex = slotIndex;
        m_IsMyItem = isMyItem;

        UpdateControls();
    }

    public void SetSelect(bool isSelect)
    {
        if (m_SelectObj != null)
            m_SelectObj.SetActive(isSelect);
    }

    private void UpdateControls()
    {        
        m_IdItem = m_HeroData.GetEquipTreeItem(m_SlotIndex);

        // An id missing from the table returns early, so every visual from the previous SetData
        // stays as it was.
        if (Datatable.Inst.dtItemBase.ContainsKey(m_IdItem) == false)
            return;
        
        var itemBase = Datatable.Inst.dtItemBase[m_IdItem];
        // For items that are not the player's own, only Equipped or UnEquipped can occur, chosen
        // by whether the slot's item value is positive.
        var itemSlotState = m_IsMyItem ? m_HeroData.GetItemSlotState(m_SlotIndex) : (m_HeroData.item[m_SlotIndex] > 0 ? ItemSlotState.Equipped : ItemSlotState.UnEquipped);

        m_ItemIconImage.AsyncLoadTexture(itemBase.Icon, null);
                                
        // State values 0 to 2 select one overlay object by index; any higher state leaves idx at
        // -1, so every overlay is hidden.
        int idx = -1;
        if ((int)itemSlotState < 3)
            idx = (int)itemSlotState;

        if (itemSlotState != ItemSlotState.Equipped)
        {
            m_ItemStateParentObj.SetActive(true);
            for (int i = 0; i < m_ItemStateObjs.Length; i++)
            {
                m_ItemStateObjs[i].SetActive(i == idx);
            }
            m_GrayScaleGroup.SetActive(true);
        }
        else
        {
            m_ItemStateParentObj.SetActive(false);
            m_GrayScaleGroup.SetActive(false);
        }
       
        // The frame offset equals the tier, so tier 2 picks CommonFrameRateNormal + 2; the
        // background uses tier - 1, so tier 1 maps to InventoryIconBackNormalGreen itself.
        m_ItemFrameImage.sprite = m_IconFrameSpriteSet.GetSprite((SpriteType)((int)SpriteType.CommonFrameRateNormal + itemBase.Tier));

        if (m_ItemBackgroundImage != null)        
            m_ItemBackgroundImage.sprite = m_IconFrameSpriteSet.GetSprite((SpriteType)((int)SpriteType.InventoryIconBackNormalGreen + itemBase.Tier - 1));

        // Only a locked slot writes the unlock level text.
        if (itemSlotState == ItemSlotState.Locked)
            Giant.Util.SetCommonLevel(m_UnlockLevelText, itemBase.Level);
    }

    // 아이템 툴팁 추가
    public void OnLongDownItem()
    {
        // Own items use the Item tooltip and others the GiftItem one; OnLongUpItem always hides
        // TooltipType.Item.
        TooltipManager.Inst.ShowTooltip(m_IsMyItem ? TooltipType.Item : TooltipType.GiftItem, m_ItemFrameImage.rectTransform, m_IdItem);
    }

    public void OnLongUpItem()
    {
        TooltipManager.Inst.HideTooltip(TooltipType.Item);
    }
}
