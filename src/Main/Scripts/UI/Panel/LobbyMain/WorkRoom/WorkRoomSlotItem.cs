/*
 * Draws one work room slot as empty, locked, or holding a transmute that is waiting, making or
 * complete. SetData binds the slot's table row and callbacks. InitUI, also reached through
 * UpdateUI, reads the slot's account record to pick the state and the matching UI group. While
 * making, a named coroutine updates the remaining time and the instant completion cost each tick.
 * Once the slot reports complete, it asks the server for a fresh slot list. Cancelling refunds
 * part of the cost after a popup and a capacity check, and the owner's refresh callback runs after
 * each server reply.
 */
using System;
using System.Collections;
using AL;
using UnityEngine;
using UnityEngine.UI;

public class WorkRoomSlotItem : MonoBehaviour
{
    #region params

    [SerializeField]
    GameObject m_EmptyObject;

    [SerializeField]
    GameObject m_MakeObject;

    [SerializeField]
    GameObject m_LockObject;

    [SerializeField]
    GameObject m_ClearObject;

    [SerializeField]
    STText m_IndexText;

    [SerializeField]
    GameObject m_CompleteObject;

    [SerializeField]
    GameObject m_ProgressObject;

    [SerializeField]
    STRawImage m_MakeIconRawImage;

    [SerializeField]
    STImage m_FrameImage;
    
    [SerializeField]
    TimeTextLinker m_RemainTimeTextLinker;

    [SerializeField]
    STGauge m_Gauge;

    [SerializeField]
    SpriteSet m_FrameSpriteSet;

    [SerializeField]
    private STButton m_CancelButton;

    [SerializeField]
    private STText m_CountText;

    [SerializeField]
    private STText m_UnlockLevelText;

    [SerializeField]
    STText m_GetCountText;

    [SerializeField]
    STAnimationItem m_GetCountAnimation;

    /// <summary>
    /// Derived in InitUI from the account's slot status; Lock when the account has no entry for
    /// this slot.
    /// </summary>
    [NonSerialized]
    public WorkRoomSlotState state;

    /// <summary>
    /// Static table row for this slot, set by SetData; its ID keys the account's workRoom map.
    /// </summary>
    [NonSerialized]
    public Datatable.TransSlot workRoomSlotDTData;


    /// <summary>
    /// Null when the slot has no account entry or its idTransmute is 0; the Waiting, Making and
    /// Complete paths dereference it, so it must be set for those states.
    /// </summary>
    [NonSerialized]
    public Datatable.Transmute transmuteData;

    [NonSerialized]
    public GiantWorkRoomSlot workRoomSlotData;

    /// <summary>
    /// Last cost computed by the countdown, recalculated on every tick.
    /// </summary>
    private int m_InstantlyCompleteCost;

    private Action<WorkRoomSlotItem> m_OnClickSlot;
    private Action m_OnUpdatePanelData;

    private Action<int> m_OnUpdateInstantlyCost;
    #endregion

    #region public methods
    /// <summary>
    /// The id must exist in dtTransSlot; the UI is built at once through InitUI.
    /// </summary>
    public WorkRoomSlotItem SetData(int idSlot, Action onUpdatePanelData, Action<WorkRoomSlotItem> onClickSlot)
    {
        workRoomSlotDTData = Datatable.Inst.dtTransSlot[idSlot];
        m_OnClickSlot = onClickSlot;
        m_OnUpdatePanelData = onUpdatePanelData;

        InitUI();

        return this;
    }

    /// <summary>
    /// StartCoroutine runs a coroutine's first pass immediately, so when SetData has already
    /// started the countdown, a callback attached here misses only that first cost report.
    /// </summary>
    public WorkRoomSlotItem SetOnUpdateInstantlyCost(Action<int> onUpdateInstantlyCost)
    {
        m_OnUpdateInstantlyCost = onUpdateInstantlyCost;

        return this;
    }

    /// <summary>
    /// Re-reads the account data and rebuilds the slot, restarting or stopping the countdown to
    /// match the new state.
    /// </summary>
    public WorkRoomSlotItem UpdateUI()
    {
        InitUI();

        return this;
    }
    #endregion

    #region Callback Methods

    /// <summary>
    /// Only Making or Waiting slots can be cancelled, and only after the player confirms the popup.
    /// </summary>
    public void OnClickCancelButton()
    {
        if (state == WorkRoomSlotState.Making ||
            state == WorkRoomSlotState.Waiting)
        {

            SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.WORK_ROOM_CANCEL_POPUP_MSG)
                .SetClickOKButtonAction(() =>
                {
                    var isCancelEnable = true;
                    // Each nonzero cost item refunds its cost times the return rate, truncated,
                    // e.g. 15 at 0.5 gives 7; the choice item returns 1. Every refund must pass
                    // IsEnableReceiveItemMaxValue, and the && chain skips further checks after the
                    // first failure.
                    var returnRate = Datatable.Inst.settingData.TransmuteCancelReturnRate;

                    if (transmuteData.CostItemID_0 != 0)
                    {
                        isCancelEnable = isCancelEnable && AccountDataStore.instance.IsEnableReceiveItemMaxValue(transmuteData.CostItemID_0, 0, (int)( transmuteData.CostItemVal_0 * returnRate));
                    }
                    if (transmuteData.CostItemID_1 != 0)
                    {
                        isCancelEnable = isCancelEnable && AccountDataStore.instance.IsEnableReceiveItemMaxValue(transmuteData.CostItemID_1, 0, (int)(transmuteData.CostItemVal_1 * returnRate));
                    }
                    if (transmuteData.CostItemID_2 != 0)
                    {
                        isCancelEnable = isCancelEnable && AccountDataStore.instance.IsEnableReceiveItemMaxValue(transmuteData.CostItemID_2, 0, (int)(transmuteData.CostItemVal_2 * returnRate));
                    }
                    if (workRoomSlotData.choiceIdItem != 0)
                    {
                        isCancelEnable = isCancelEnable && AccountDataStore.instance.IsEnableReceiveItemMaxValue(workRoomSlotData.choiceIdItem, 0, 1, false, false);
                    }

                    // When any refund fails the check, no cancel request is sent.
                    if (isCancelEnable)
                    {
                        GiantHandler.Inst.doCancelWorkRoomSlotItem(workRoomSlotDTData.ID).SetSuccessAction(
                                () =>
                                {
                                    OnUpdatePanelUI();
                                });

                    }

                });

        }
    }

    public void OnClickThisItem()
    {
        if (m_OnClickSlot != null)
        {
            m_OnClickSlot.Invoke(this);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Runs on every SetData and UpdateUI: it hides the clear effect, shows exactly one of the
    /// empty, making or lock groups, and fills that group.
    /// </summary>
    public void InitUI()
    {
        workRoomSlotData = AccountDataStore.instance.baseData.workRoom.ContainsKey(workRoomSlotDTData.ID) ?
                                AccountDataStore.instance.baseData.workRoom[workRoomSlotDTData.ID] : null;

        transmuteData = workRoomSlotData != null && workRoomSlotData.idTransmute != 0 ?
                        Datatable.Inst.dtTransmute[workRoomSlotData.idTransmute] : null;

        state = workRoomSlotData != null ? (WorkRoomSlotState)workRoomSlotData.status : WorkRoomSlotState.Lock;

        m_EmptyObject.SetActive(state == WorkRoomSlotState.Empty);
        // Waiting, Making and Complete share the making group; InitMakingUI toggles the cancel
        // button, complete marker and progress area inside it.
        m_MakeObject.SetActive(state == WorkRoomSlotState.Waiting || state == WorkRoomSlotState.Making || state == WorkRoomSlotState.Complete);
        m_LockObject.SetActive(state == WorkRoomSlotState.Lock);
        m_ClearObject.gameObject.SetActive(false);

        switch (state)
        {
            case WorkRoomSlotState.Empty:
                {
                    InitEmptyUI();
                }
                break;

            case WorkRoomSlotState.Waiting:
            case WorkRoomSlotState.Making:
            case WorkRoomSlotState.Complete:
                {
                    InitMakingUI();
                }
                break;

            case WorkRoomSlotState.Lock:
                {
                    InitLockUI();
                }
                break;
        }

    }

    /// <summary>
    /// Needs transmuteData set; it shows the gain, e.g. "+ 3", and activates the clear object, and
    /// when m_GetCountAnimation reports completion, endCB runs first and the clear object is hidden
    /// after it.
    /// </summary>
    public void ShowClearAnimation(Action endCB)
    {
        m_GetCountText.text = Util.StringFormat("+ {0}", transmuteData.TargetItemVal);
        m_GetCountAnimation.SetOnCompleteAction((item) =>
        {
            if (endCB != null)
            {
                endCB.Invoke();
            }

            m_ClearObject.gameObject.SetActive(false);
        });

        m_ClearObject.gameObject.SetActive(true);
    }

    private void OnUpdatePanelUI()
    {
        if(m_OnUpdatePanelData != null)
        {
            m_OnUpdatePanelData.Invoke();
        }
    }

    private void InitEmptyUI()
    {
        m_IndexText.text = workRoomSlotDTData.ID.ToString();
    }

    private void InitMakingUI()
    {
        m_MakeIconRawImage.AsyncLoadTexture(transmuteData.Icon);
        // Frame sprite offset by tier: tier 1 uses LobbyMain_Tier1Icon, tier 2 the next entry.
        m_FrameImage.sprite = m_FrameSpriteSet.GetSprite(SpriteType.LobbyMain_Tier1Icon + (transmuteData.Tier - 1));
        m_CountText.text = transmuteData.TargetItemVal.ToString();
        m_CancelButton.gameObject.SetActive(state != WorkRoomSlotState.Complete);
        m_CompleteObject.SetActive(state == WorkRoomSlotState.Complete);
        m_ProgressObject.SetActive(state == WorkRoomSlotState.Making);

        // The countdown is started by name, and Unity's StopCoroutine(string) stops only
        // coroutines started that way, so an earlier countdown ends before a new one can begin.
        StopCoroutine("CheckRemainTime");

        if (state == WorkRoomSlotState.Making)
        {
            StartCoroutine("CheckRemainTime");
        }
    }

    /// <summary>
    /// Loops while the slot is Making and not complete; a later InitUI that changes state ends the
    /// loop on its next check.
    /// </summary>
    private IEnumerator CheckRemainTime()
    {
        var waitTime = new STWaitForSecondsRealtime();

        while (state == WorkRoomSlotState.Making && workRoomSlotData.isComplete == false)
        {
            // Time left is endTime minus serverTime, scaled by 0.001 and truncated, e.g. 12345
            // becomes 12; it goes to the text linker together with transmuteData.Time.
            var remainTimeMiliSeconds = (int)((workRoomSlotData.endTime - GiantHandler.Inst.serverTime) * 0.001f);

            m_RemainTimeTextLinker.SetTime(remainTimeMiliSeconds, transmuteData.Time);

            m_InstantlyCompleteCost = Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, workRoomSlotData.endTime, Datatable.Inst.settingData.InstantCompleteCostOnWorkroom);

            if (m_OnUpdateInstantlyCost != null)
            {
                m_OnUpdateInstantlyCost.Invoke(m_InstantlyCompleteCost);
            }

            yield return waitTime.SetWaitTime(1f);
        }

        // If the state is still Making, the loop ended because isComplete became true, so the slot
        // list is requested again and the panel refreshes on success.
        if (state == WorkRoomSlotState.Making)
        {
            GiantHandler.Inst.doUpdateWorkRoomSlotList().SetSuccessAction(
                () =>
                {
                    OnUpdatePanelUI();
                });
        }

    }

    private void InitLockUI()
    {
        // Fills the lock text with the slot's EnableHallLevel from the table.
        m_UnlockLevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, workRoomSlotDTData.EnableHallLevel);
    }
    #endregion
}
