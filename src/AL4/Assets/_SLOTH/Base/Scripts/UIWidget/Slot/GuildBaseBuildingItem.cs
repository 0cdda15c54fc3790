/*
 * Shows one guild base building with its name, unlock level text and a lock overlay, and stops its
 * button while the building is locked. Lock state comes from Datatable.IsUnlockGuildBuilding. It
 * is evaluated in Start and again each time PlayerDataStore reports a GuildHallLv change through
 * UpdateData.
 */
using UnityEngine;

public class GuildBaseBuildingItem : MonoBehaviour, IPlayerDataField
{
    [SerializeField] private GUILD_BUILDING m_IdGuildBuilding;
    /// <summary>
    /// Optional; UpdateUI skips it when unassigned.
    /// </summary>
    [SerializeField] protected GameObject m_LockObject;
    [SerializeField] protected STText m_EnableLvText;
    [SerializeField] private STText m_BuildingNameText;
    [SerializeField] protected STButton m_Btn;

    private bool m_IsUnlock;

    public GUILD_BUILDING idGuildBuilding { get { return m_IdGuildBuilding; } }
    
    /// <summary>
    /// The button gate is attached only if the building is locked at start. After a later unlock it
    /// stays attached but passes, because UpdateUI refreshes m_IsUnlock.
    /// </summary>
    private void Start()
    {
        UpdateUI();
        if (!m_IsUnlock)
        {
            m_Btn.isCheckRunEnableFunc += OnCheckButtonRunEnable;
        }
        PlayerDataStore.RegisterCallback(PlayerDataFieldType.GuildHallLv, this);
    }

    void OnDestroy()
    {
        // Removing a handler that was never added leaves a C# event unchanged, so this is harmless
        // for buildings that started unlocked.
        m_Btn.isCheckRunEnableFunc -= OnCheckButtonRunEnable;
        PlayerDataStore.UnregisterCallback(PlayerDataFieldType.GuildHallLv, this);
    }

    /// <summary>
    /// A building id missing from dtGuildBuilding clears both texts instead of showing stale ones.
    /// </summary>
    private void SetText()
    {
        if (Datatable.Inst.dtGuildBuilding.ContainsKey((int)m_IdGuildBuilding))
        {
            if(m_EnableLvText != null)
            {
                m_EnableLvText.text = Datatable.Inst.GetUnlockGuildBuildingLevelString((int)m_IdGuildBuilding);
            }
            m_BuildingNameText.text = Datatable.Inst.dtGuildBuilding[(int)m_IdGuildBuilding].Name;
        }
        else
        {
            if (m_EnableLvText != null)
            {
                m_EnableLvText.text = string.Empty;
            }
            m_BuildingNameText.text = string.Empty;
        }
    }

    private void UpdateUI()
    {
        m_IsUnlock = Datatable.Inst.IsUnlockGuildBuilding((int)m_IdGuildBuilding);
        if (m_LockObject != null)
        {
            m_LockObject.SetActive(!m_IsUnlock);
        }

        SetText();
    }

    public virtual void UpdateData(PlayerDataFieldType type, string data)
    {
        UpdateUI();
    }

    /// <summary>
    /// An EnableHallLv of 999 or more lets the click through regardless of lock state. Otherwise a
    /// locked building shows the unlock-level message and blocks the click.
    /// </summary>
    private bool OnCheckButtonRunEnable()
    {
        if(Datatable.Inst.dtGuildBuilding[(int)m_IdGuildBuilding].EnableHallLv >= 999)
        {
            return true;
        }

        if (!m_IsUnlock)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUnlockGuildBuildingLevelTouchString((int)m_IdGuildBuilding));
        }
        return m_IsUnlock;
    }
}
