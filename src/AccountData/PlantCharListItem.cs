/*
 * Adds a used-plant marker and a notification object to the character list row. SetUsedPlant
 * stores the flag that IsUsed returns, toggles the marker and, when the character is used, shows
 * that plant's icon.
 */
using UnityEngine;
using UnityEngine.UI;

// 캐릭터 리스트용 아이템
public class PlantCharListItem : CharListItem
{
    [SerializeField] protected GameObject m_UsedObj;
    [SerializeField] protected Image m_UsedPlantImage;
    [SerializeField] protected GameObject m_NotiObj;
    [SerializeField] protected SpriteSet m_IconBaseSpriteSet = null;

    private bool m_isUsed;

    public bool IsUsed()
    {
        return m_isUsed;
    }

    public void SetUsedPlant(bool isUsed, int idPlant)
    {
        m_isUsed = isUsed;
        m_UsedObj.SetActive(isUsed);

        if (isUsed)
        {
            // Plant ids count from 1, so idPlant 1 selects SpriteType.PLANT_1 and idPlant 3
            // selects the entry two after it.
            m_UsedPlantImage.sprite = m_IconBaseSpriteSet.GetSprite(SpriteType.PLANT_1 + idPlant - 1);
        }
    }

    public void ResetNotification()
    {
        m_NotiObj.SetActive(false);
    }

    protected override void ResetControl()
    {
        m_UsedObj.SetActive(false);
    }
}
