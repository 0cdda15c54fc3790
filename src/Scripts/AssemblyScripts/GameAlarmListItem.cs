/*
 * Scroll list row that shows a push message title and toggles that message's alert flag in the
 * device settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameAlarmListItem : STScrollRectItem
{
    [SerializeField]
    private Text m_TextName;
    [SerializeField]
    private UICheckBox m_CheckBox;

    private int m_IDPush;

    #region Function
    public void SetData(int idPush)
    {
        // Unknown push IDs leave the row and its stored ID unchanged.
        if (!Datatable.Inst.dtPushMsg.ContainsKey(idPush))
            return;

        m_IDPush = idPush;
        m_TextName.text = Datatable.Inst.dtPushMsg[idPush].Title;
        
        UpdateUI();
    }

    #endregion

    #region UI Event

    public void OnClickCheckBox()
    {
        // Only IDs already present in the settings map can be toggled; missing ones are ignored.
        if (DeviceSaveManager.Inst.gameSettingData.gameAlerts.ContainsKey(m_IDPush))
        {
            DeviceSaveManager.Inst.gameSettingData.gameAlerts[m_IDPush] = !DeviceSaveManager.Inst.gameSettingData.gameAlerts[m_IDPush];

            UpdateUI();
        }
    }

    #endregion
    

    #region UI

    public void UpdateUI()
    {
        // Indexes the map directly, so the row's ID must already exist in gameAlerts.
        m_CheckBox.SetCheckBoxOn(DeviceSaveManager.Inst.gameSettingData.gameAlerts[m_IDPush]);
    }
    
    #endregion
}
