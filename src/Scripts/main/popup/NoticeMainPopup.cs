/*
 * Shows the platform's notices for the device language in a reusable scroll list and opens a
 * single notice in its own popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoticeMainPopup : PopupUI
{
    [SerializeField]
	private Popup_Notice m_NoticePoupPrefab;
    [SerializeField]
    private NoticeListItem m_ItemNoticePrefab;
    [SerializeField]
    private STScrollRect m_ScrollRect;

    private List<NoticeListItem> m_NoticeList = new List<NoticeListItem>();

    public override void Show(params object[] values)
    {
        base.Show(values);

        UpdateUI();

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    public void ShowNotice(SingPlatformHandler.NoticeData data)
    {
        // Opens the notice popup only when the global popup manager exists; otherwise the call
        // does nothing.
        if (GlobalPopupManager.Inst != null)
        {
            GlobalPopupManager.Inst.ShowPopup<Popup_Notice>(m_NoticePoupPrefab, data);       
        }
    }

    void UpdateUI()
    {
        m_ScrollRect.Clear();

        string language = DeviceSaveManager.Inst.GetLanguage();

        // Falls back to the "default" list when the device language has none; with neither key
        // present, the list stays empty after the Clear above.
        if (!SingPlatformHandler.Inst.NoticeList.ContainsKey(language))
        {
            language = "default";
        }

        if (!SingPlatformHandler.Inst.NoticeList.ContainsKey(language))
        {
            return;
        }

         List<SingPlatformHandler.NoticeData> list = SingPlatformHandler.Inst.NoticeList[language];

        for (int i = 0; i < list.Count; i++)
        {
            NoticeListItem noticeListItem = m_ScrollRect.GetReuseItem<NoticeListItem>(m_ItemNoticePrefab);
            // Each item receives this popup along with its notice data.
            noticeListItem.SetData(this, list[i]);
        }
    }
}
