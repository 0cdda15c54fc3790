/*
 * Fills one scroll list row from the web event with the given id, and opens that event's web
 * address when the row is clicked.
 */
using UnityEngine;

public class WebEventSlotItem : STScrollRectItem
{
    [SerializeField]
    private STRawImage m_IconImage = null;
    [SerializeField]
    private STText m_TextTitle = null;

    private int m_IdItem = 0;

    public void SetData(int idItem)
    {
        m_IdItem = idItem;

        Datatable.WebEvent webEvent = Datatable.Inst.dtWebEvent[m_IdItem];
        m_IconImage.AsyncLoadTexture(webEvent.IconLink);
        m_TextTitle.text = webEvent.Name;
    }    

    public void OnClickItem()
    {
        // Looks the event up again by the stored id instead of keeping a reference to it.
        Application.OpenURL(Datatable.Inst.dtWebEvent[m_IdItem].WebAddress);
    }
}
