/*
 * Holds inspector references to an atlas, an icon and a text, with no logic of its own.
 */
using UnityEngine;

public class SNSConnectItem : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.U2D.SpriteAtlas m_AtlasUICommon;

    [SerializeField]
    private STImage m_SNSIcon;

    [SerializeField]
    private STText m_TextLinkage;
}
