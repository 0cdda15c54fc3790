/*
 * Shows the web event icon only when at least one active web event exists besides the main one,
 * and opens WebEventPopup on click.
 */
using UnityEngine;

public class WebEventIconItem : MonoBehaviour
{
    [SerializeField]
    private WebEventPopup m_WebEventPopup = null;

    void OnEnable()
    {
        int webEventCount = Datatable.Inst.GetActiveWebEventCount();

        //메인이벤트 이벤트 아이콘에 나타나지 않도록
        if (Datatable.Inst.GetMainWebEvent() != null)
        {
            webEventCount--;
        }

        // For example, two active events plus a main event gives a count of 1, so the icon stays
        // visible.
        gameObject.SetActive(webEventCount > 0);
    }

    public void OnClickBtnIcon()
    {
        GlobalPopupManager.Inst.ShowPopup<WebEventPopup>(m_WebEventPopup);        
    }
}
