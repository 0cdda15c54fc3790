/*
 * Shows a notification mark on the world map button whenever the data table reports an unlockable
 * search area. It rechecks when areas are added or area clear flags change, and a click pushes the
 * LobbyMain panel.
 */
using UnityEngine;

public class WorldMapButtonItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_NotiObject;

    void Start()
    {
        // Handlers added here are removed in OnDestroy, so the account store holds no reference to
        // a destroyed button.
        AccountDataStore.instance.areas.newDelegate += OnNewArea;
        AccountDataStore.instance.clientData.areaClearFlags.updateDelegate += OnNewClientDataAreaClearFlag;

        CheckNoti();
    }

    void OnDestroy()
    {
        AccountDataStore.instance.areas.newDelegate -= OnNewArea;
        AccountDataStore.instance.clientData.areaClearFlags.updateDelegate -= OnNewClientDataAreaClearFlag;
    }

    public void OnClickWorldMapButton()
    {
        PanelManager.inst.PushPanel(PanelType.LobbyMain);
    }

    private void OnNewArea(int key, GiantAreaData data)
    {
        CheckNoti();
    }

    private void OnNewClientDataAreaClearFlag(int key, GiantNetElement data)
    {
        CheckNoti();
    }

    private void CheckNoti()
    {
        m_NotiObject.SetActive( Datatable.Inst.IsExistPossibleUnlockSearchArea());
    }
}
