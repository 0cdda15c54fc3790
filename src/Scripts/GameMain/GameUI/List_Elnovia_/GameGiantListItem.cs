/*
 * Shows one giant in a list entry by setting its face image and level text and hiding the cover,
 * and switches a grayscale group on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameGiantListItem : MonoBehaviour
{
    [SerializeField]
    private STRawImage m_FaceRawImage;

    [SerializeField]
    private GameObject m_CoverObject;

    [SerializeField]
    private STText m_TextLevel;

    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;


    public void SetData(int level, string faceImage)
    {
        // The face sprite is looked up by image name and filled from the top.
        Giant.Util.SetFaceSprite(m_FaceRawImage,
         AssetBundleManager.Inst.GetFaceSprite(faceImage),
     ImageFillOrigin.Top);
        m_TextLevel.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, level);
        m_CoverObject.SetActive(false);
    }

    public void SetGrayScale(bool value)
    {
        m_GrayScaleGroup.SetActive(value);

    }

}
