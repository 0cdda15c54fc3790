/*
 * Holds the base scene's background image and exposes the most recently awakened instance
 * statically, so other handlers can change its sprite by type.
 */
using UnityEngine;

public class BaseWorldMapHandler : MonoBehaviour
{
    public static BaseWorldMapHandler inst => m_Inst;

    [SerializeField] private SpriteSet m_BaseBGSpriteSet = null;
    [SerializeField] private STImage m_BaseBGImage = null;

    private static BaseWorldMapHandler m_Inst = null;

    private void Awake()
    {
        m_Inst = this;
    }

    public void SetBG(SpriteType type)
    {
        m_BaseBGImage.sprite = m_BaseBGSpriteSet.GetSprite(type);
    }
}
