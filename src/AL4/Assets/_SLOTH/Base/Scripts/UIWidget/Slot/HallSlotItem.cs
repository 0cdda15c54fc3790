/*
 * Draws one hall unlock entry, choosing which of three icons to show and which sprites to use from
 * the unlock row's type. It also sets a state badge: the unlock sprite for OPEN and the add sprite
 * for every other type.
 */
using UnityEngine;

public class HallSlotItem : STScrollRectItem
{
    [SerializeField] private STImage m_ImageIcon;
    [SerializeField] private STImage m_TowerIcon;
    [SerializeField] private STImage m_BuildingIcon;
    [SerializeField] private STImage m_ImageStateIcon;
    [SerializeField] private SpriteSet m_HallSlotSpriteSet;
    [SerializeField] private SpriteSet m_IconStateSpriteSet;

    /// <summary>
    /// All three icons are hidden first, so each case shows exactly one. An unknown type leaves all
    /// three hidden and the state badge unchanged.
    /// </summary>
    public void SetData(Datatable.BaseUnlock unlockData)
    {
        m_TowerIcon.gameObject.SetActive(false);
        m_ImageIcon.gameObject.SetActive(false);
        m_BuildingIcon.gameObject.SetActive(false);

        switch ((BASE_UNLOCK)unlockData.Type)
        {
            case BASE_UNLOCK.OPEN:
                {
                    m_BuildingIcon.gameObject.SetActive(true);
                    // Sprites are offset from the workshop building id, so a BuildingID equal to
                    // BUILDING.WORKSHOP maps to Base_Hall_Building_1 and the next id to the next
                    // sprite. The two cases below use the same offset.
                    m_BuildingIcon.sprite = m_HallSlotSpriteSet.GetSprite((SpriteType)((int)SpriteType.Base_Hall_Building_1 + unlockData.BuildingID - (int)BUILDING.WORKSHOP));
                    m_ImageStateIcon.sprite = m_IconStateSpriteSet.GetSprite(SpriteType.IconState_UnLock_Hall);
                }
                break;

            case BASE_UNLOCK.ADD_PRODUCTION:
                {
                    m_ImageIcon.gameObject.SetActive(true);
                    m_ImageIcon.sprite = m_HallSlotSpriteSet.GetSprite((SpriteType)((int)SpriteType.Base_Hall_Production_1 + unlockData.BuildingID - (int)BUILDING.WORKSHOP));
                    m_ImageStateIcon.sprite = m_IconStateSpriteSet.GetSprite(SpriteType.IconState_Add_Hall);
                }
                break;

            case BASE_UNLOCK.ADD_STORAGE:
                {
                    m_ImageIcon.gameObject.SetActive(true);
                    m_ImageIcon.sprite = m_HallSlotSpriteSet.GetSprite((SpriteType)((int)SpriteType.Base_Hall_Storage_1 + unlockData.BuildingID - (int)BUILDING.WORKSHOP));
                    m_ImageStateIcon.sprite = m_IconStateSpriteSet.GetSprite(SpriteType.IconState_Add_Hall);
                }
                break;

            case BASE_UNLOCK.ADD_SLOT:
                {
                    m_BuildingIcon.gameObject.SetActive(true);
                    m_BuildingIcon.sprite = m_HallSlotSpriteSet.GetSprite(SpriteType.Base_Hall_WorkShop_Slot);
                    m_ImageStateIcon.sprite = m_IconStateSpriteSet.GetSprite(SpriteType.IconState_Add_Hall);
                }
                break;

            case BASE_UNLOCK.ADD_TOWER:
                {
                    m_TowerIcon.gameObject.SetActive(true);
                    m_ImageStateIcon.sprite = m_IconStateSpriteSet.GetSprite(SpriteType.IconState_Add_Hall);

                    // For tower unlocks, Val is the tower id, and the icon is the face of that
                    // tower's character.
                    Datatable.TowerData towerData = Datatable.Inst.dtTowerData[unlockData.Val];
                    if (towerData != null)
                    {
                        m_TowerIcon.sprite = AssetBundleManager.Inst.GetFaceSprite(Datatable.Inst.GetCharFaceImage(towerData.CharID));
                    }
                }
                break;
        }
    }
}
