/*
 * Drives one production or storage slot of a plant building. The caller sets the BasePanel handler
 * and slot id, then calls SetData, SetEmptyData or SetLockData. Each of these sets the empty, add
 * and lock flags and calls UpdateControls, which clears all visuals and shows exactly one of the
 * add, lock, empty or active states. While an upgrade runs, a TimeTextLinker counts down, and its
 * end event (subscribed only while enabled) switches the slot to COMPLETE. Touches go back to the
 * handler according to the lock, empty and upgrade state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// NONE is only the starting value. ResetControls sets NORMAL on every refresh, and UpdateControls
/// or the timer's end event moves it to UPGRADING or COMPLETE.
/// </summary>
public enum UpgradeStatus { NONE, NORMAL, UPGRADING, COMPLETE }

public class PlantSlotItem : MonoBehaviour
{
    [SerializeField] private GameObject m_Obj_Empty = null;
    [SerializeField] private GameObject m_Obj_Add = null;
    [SerializeField] private GameObject m_Obj_Lock = null;
    [SerializeField] private GameObject m_Obj_Active = null;
    [SerializeField] private Image m_Img_AddIcon = null;
    [SerializeField] private Image m_Img_Icon = null;
    [SerializeField] private Text m_Text_Level = null;
    [SerializeField] private Text m_Text_Complete = null;
    [SerializeField] private Text m_Text_LockLevel = null;

    [SerializeField] private STButton m_Btn_Touch = null;
    [SerializeField] private GameObject m_Obj_Arrow = null;

    [SerializeField] private GameObject m_Obj_Upgrade = null;
    [SerializeField] private STGauge m_UpgradeGaugeMask = null;
    [SerializeField] private TimeTextLinker m_UpgradeTimeText = null;
    [SerializeField] private GameObject m_ProgressAnimator = null;
    [SerializeField] private GameObject m_CompleteAnimator = null;

    /// <summary>
    /// Must be set through SetHandler before the add or active states are shown, because
    /// UpdateControls calls its GetSprite. It must also be set before a touch.
    /// </summary>
    private BasePanel m_BasePanelHandler = null;
    private int m_idSlot;
    private int m_LockLevel;
    /// <summary>
    /// Written only by SetEmptyData and read only by the last-slot check in OnClickBtn_Touch.
    /// </summary>
    private int m_SlotIndex;
    private PlantSlotType m_SlotType;
    private bool m_isEmpty;
    private bool m_isEnableAdd;
    private bool m_isLock;
    private BasePlantItem m_PlantItem = null;
    private UpgradeStatus m_UpgradeStatus = UpgradeStatus.NONE;

    // Start is called before the first frame update
    private void Start()
    {
        m_Img_AddIcon.SetGrayScale(true);
    }

    #region UNITY_LIFE_CYCLE
    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps exactly one handler across
        // repeated enable cycles, so a disabled slot never reacts to the timer.
        m_UpgradeTimeText.timeEndAction += OnUpgradeCompleteAction;
    }

    private void OnDisable()
    {
        m_UpgradeTimeText.timeEndAction -= OnUpgradeCompleteAction;
    }
    #endregion
    /////////////////////////////////////////// Set Get   ///////////////////////////////////////////
    #region Set Get
    public void SetHandler(BasePanel handler)
    {
        m_BasePanelHandler = handler;
    }

    public void SetSlot(int idSlot, PlantSlotType slotType)
    {
        m_idSlot = idSlot;
        m_SlotType = slotType;

        switch(m_SlotType)
        {
            // The marker id is offset by the slot id: Production slot 2 gets 61103 and Storage
            // slot 2 gets 61203. Other slot types get no marker.
            case PlantSlotType.Production:  m_Btn_Touch.SetMarker(61101 + idSlot); break;
            case PlantSlotType.Storage:     m_Btn_Touch.SetMarker(61201 + idSlot); break;
            default: break;
        }
    }

    public void SetData(BasePlantItem item, GiantPlantProductionData data)
    {
        m_PlantItem = item;

        m_isEmpty = false;
        m_isEnableAdd = false;
        m_isLock = false;

        // upgradeTime is passed as the upgrade start time. A value above zero makes UpdateControls
        // treat the slot as upgrading or complete.
        UpdateControls(data.level, data.upgradeTime, data.upgradeEndTime);
    }

    public void SetData(BasePlantItem item, GiantPlantStorageData data)
    {
        m_PlantItem = item;

        m_isEmpty = false;
        m_isEnableAdd = false;
        m_isLock = false;

        UpdateControls(data.level, data.upgradeTime, data.upgradeEndTime);
    }

    public void SetEmptyData(bool isEnableAdd, int slotIndex, BasePlantItem item)
    {
        // The item is kept so that UpdateControls can pick the add icon from its building and the
        // touch check can read its plant id.
        m_PlantItem = item;
        m_isEmpty = true;
        m_isLock = false;
        m_isEnableAdd = isEnableAdd;
        m_SlotIndex = slotIndex;

        UpdateControls(0, 0, 0);
    }

    /// <summary>
    /// The item argument is not stored. The lock display needs only the hall level.
    /// </summary>
    public void SetLockData(BasePlantItem item, int lockLevel)
    {
        m_isEmpty = false;
        m_isEnableAdd = false;
        m_isLock = true;
        m_LockLevel = lockLevel;

        // Zero times keep the upgrade branch from running. The lock branch returns before it is
        // reached anyway.
        UpdateControls(0, 0, 0);
    }

    public void OnClickBtn_Touch()
    {
        // A lock is checked first, so a locked slot always shows the hall-level message, whatever
        // its other flags.
        if(m_isLock)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_HALL_LEVEL_LACK);
            return;
        }

        // An empty slot that cannot be added to ignores the touch. Only empty slots that allow
        // adding go on to the last-slot rule.
        if (m_isEmpty && !m_isEnableAdd)
            return;

        // PP_REMOVE_RULE_01 // 식물 슬롯 제거 룰 - 마지막 슬롯만 제거가 가능해야 함
        if (m_isEmpty && !AccountDataStore.instance.CheckPlantLastSlot(m_PlantItem.GetPlantData().idPlant, m_SlotType, m_SlotIndex))
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BASE_PLANT_SLOT_NOT_LAST_SLOT_MESSAGE);
            return;
        }

        // UPGRADING and the default case both open the slot. Only COMPLETE goes to the completion
        // handler. Empty, locked and idle slots are NORMAL after ResetControls.
        switch(m_UpgradeStatus)
        {
            case UpgradeStatus.UPGRADING:
                m_BasePanelHandler.OnSelectSlot(m_SlotType, m_idSlot);
                break;
            case UpgradeStatus.COMPLETE:
                m_BasePanelHandler.OnClickSlotComplete(m_SlotType, m_idSlot);
                break;
            default:
                m_BasePanelHandler.OnSelectSlot(m_SlotType, m_idSlot);
                break;
        }
    }
    #endregion
    /////////////////////////////////////////// Helper ///////////////////////////////////////////
    #region Helper
    private bool IsEnableUpgrade(int nextLevel)
    {
        // A global switch in the account base data turns off every upgrade arrow.
        if (!AccountDataStore.instance.baseData.isEnablePlantUp)
            return false;

        switch(m_SlotType)
        {
            case PlantSlotType.Production:
                Datatable.PlantProduction data = m_PlantItem.GetDtPlantProduction(nextLevel);
                // If the table has no row for nextLevel, no upgrade is offered.
                if (data == null)
                    return false;
                // An upgrade needs both the hall level from the next level's row and enough of
                // that row's cost item.
                return PlayerDataStore.PlayerData.HallLv >= data.EnableHallLevel && AccountDataStore.instance.CheckEnoughCostType(data.CostItemID, data.CostValue());

            case PlantSlotType.Storage:
                Datatable.PlantStorage data2 = m_PlantItem.GetDtPlantStorage(nextLevel);
                if (data2 == null)
                    return false;
                return PlayerDataStore.PlayerData.HallLv >= data2.EnableHallLevel && AccountDataStore.instance.CheckEnoughCostType(data2.CostItemID, data2.CostValue());
        }

        // Slot types other than Production and Storage never offer an upgrade.
        return false;
    }

    /// <summary>
    /// 슬롯 표시 업데이트
    /// </summary>
    private void UpdateControls(int level, long upgradeStartTime, long upgradeEndTime)
    {
        // Resetting first keeps visuals from a previous state from lingering when the slot is
        // refreshed with different data.
        ResetControls();

        // The add flag is set only together with the empty flag, so this branch has to come before
        // the empty check or the add button would never show.
        if (m_isEnableAdd)
        {
            m_Img_AddIcon.sprite = m_BasePanelHandler.GetSprite((m_SlotType == PlantSlotType.Production) ? PlantSpriteType.PRODUCTION : PlantSpriteType.STORAGE, m_PlantItem.idBuilding);
            m_Obj_Add.SetActive(true);
            return;
        }

        if (m_isLock)
        {
            Giant.Util.SetCommonLevel(m_Text_LockLevel, m_LockLevel);
            m_Obj_Lock.SetActive(true);
            return; 
        }

        if (m_isEmpty)
        {
            m_Obj_Empty.SetActive(true);
            return;
        }

        m_Img_Icon.sprite = m_BasePanelHandler.GetSprite((m_SlotType == PlantSlotType.Production) ? PlantSpriteType.PRODUCTION : PlantSpriteType.STORAGE, m_PlantItem.idBuilding);
        m_Obj_Active.SetActive(true);

        // A nonzero start time means an upgrade was begun. Both markers are added so the slot and
        // its plant item can be found while upgrading.
        if (upgradeStartTime > 0)
        {
            m_Btn_Touch.AddMarker(61301);
            m_PlantItem.AddMarker(61300);
            m_Obj_Upgrade.SetActive(true);

            // If the server time is already past the end time, the slot shows as complete at once
            // and no countdown starts.
            if (GiantHandler.Inst.serverTime >= upgradeEndTime)
            {
                m_CompleteAnimator.SetActive(true);
                m_Text_Complete.gameObject.SetActive(true);
                m_UpgradeStatus = UpgradeStatus.COMPLETE;
                return;
            }

            // The countdown starts only while time remains. When it ends, the linker fires
            // OnUpgradeCompleteAction.
            m_UpgradeTimeText.SetServerEndTime(upgradeStartTime, upgradeEndTime);
            m_ProgressAnimator.SetActive(true);
            m_UpgradeTimeText.gameObject.SetActive(true);
            m_UpgradeGaugeMask.gameObject.SetActive(true);
            m_UpgradeStatus = UpgradeStatus.UPGRADING;
        }
        else
        {
            // With no upgrade, the upgrade markers are removed in case an earlier refresh added
            // them.
            m_Btn_Touch.RemoveMarker(61301);
            m_PlantItem.RemoveMarker(61300);

            Giant.Util.SetCommonLevel(m_Text_Level, level);
            // The arrow tests the next level. For example, a level 3 slot checks the row for level
            // 4.
            m_Obj_Arrow.SetActive(IsEnableUpgrade(level + 1));
        }
    }

    /// <summary>
    /// 기존 정보 리셋
    /// </summary>
    private void ResetControls()
    {
        m_Obj_Empty.SetActive(false);
        m_Obj_Add.SetActive(false);
        m_Obj_Lock.SetActive(false);
        m_Obj_Active.SetActive(false);
        m_Obj_Arrow.SetActive(false);
        m_Obj_Upgrade.SetActive(false);
        m_Text_Level.text = string.Empty;

        m_ProgressAnimator.gameObject.SetActive(false);
        m_CompleteAnimator.gameObject.SetActive(false);
        m_Text_Complete.gameObject.SetActive(false);
        m_UpgradeTimeText.gameObject.SetActive(false);
        m_UpgradeGaugeMask.gameObject.SetActive(false);
        // NORMAL is the baseline for every refresh. UpdateControls raises it only when an upgrade
        // start time is present.
        m_UpgradeStatus = UpgradeStatus.NORMAL;
    }

    /// <summary>
    /// Mirrors the complete branch of UpdateControls, and also hides the progress animator, time
    /// text and gauge that the running countdown had shown.
    /// </summary>
    private void OnUpgradeCompleteAction()
    {
        m_UpgradeStatus = UpgradeStatus.COMPLETE;
        m_CompleteAnimator.SetActive(true);
        m_Text_Complete.gameObject.SetActive(true);
        m_ProgressAnimator.SetActive(false);
        m_UpgradeTimeText.gameObject.SetActive(false);
        m_UpgradeGaugeMask.gameObject.SetActive(false);
    }
    #endregion
}
