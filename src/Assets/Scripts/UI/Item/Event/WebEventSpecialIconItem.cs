/*
 * Each time the object is enabled, it shows the main web event's name and icon, or hides itself
 * when there is no main event; a click opens the event's web address.
 */
using UnityEngine;

public class WebEventSpecialIconItem : MonoBehaviour
{
    [SerializeField]
    private STRawImage m_IconImage = null;
    [SerializeField]
    private STText m_TextName = null;

    private Datatable.WebEvent m_WebEvent = null;

    void OnEnable()
    {
        m_WebEvent = Datatable.Inst.GetMainWebEvent();

        if(m_WebEvent != null)
        {
            m_TextName.text = m_WebEvent.IconName;
            m_IconImage.AsyncLoadTexture(m_WebEvent.MainIconLink);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClickBtnIcon()
    {
        // Covers the case where OnEnable found no main event.
        if (m_WebEvent != null)
        {
            Application.OpenURL(m_WebEvent.WebAddress);
        }
    }    
}
