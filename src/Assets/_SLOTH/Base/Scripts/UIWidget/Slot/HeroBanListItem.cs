/*
 * One slot in a hero ban list: id 0 shows the empty object, and any other id shows the hero's
 * face. A click opens the HeroBan tooltip for the stored id, including 0.
 */
using UnityEngine;

public class HeroBanListItem : MonoBehaviour
{
    [SerializeField] private GameObject m_EmptyObject;
    [SerializeField] private GameObject m_FillObject;
    [SerializeField] private STRawImage m_FaceImage;

    private int m_idHero = 0;

    public void SetData(int idHero)
    {
        m_idHero = idHero;

        bool isEmpty = idHero == 0;

        m_EmptyObject.SetActive(isEmpty);
        m_FillObject.SetActive(!isEmpty);

        if (!isEmpty)
        {
            AssetBundleManager.Inst.ChangeFaceTexture(Datatable.Inst.GetHeroFaceImage(idHero), m_FaceImage);
        }
    }

    public void OnClickItem()
    {
        TooltipManager.Inst.ShowTooltip(TooltipType.HeroBan, GetComponent<RectTransform>(), m_idHero);
    }   
}
