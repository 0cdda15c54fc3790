/*
 * Shows the guild battle defense formation: a scroll list of giant slots, a status line, and the
 * edit and submit buttons, all driven by the shared guildBattleData. OnEnable fetches guild data
 * and only then builds the list through InitUI. InitUI reloads the giant list, recreates one list
 * item per slot and calls UpdateUI. UpdateUI picks the status text and which buttons show from the
 * member's authority, the season, the placement flag, brokenState and retry, then redraws every
 * item. In modify mode, slot taps swap or clear entries in saveGiantSlotDic locally, and the whole
 * map is sent to the server when modify mode is ended.
 */
using Giant;
using System;
using System.Collections.Generic;
using UnityEngine;
using AL;

public class GuildBattleSubPageFormation : MonoBehaviour
{
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private GuildBattleGiantSlotListItem m_GuildBattleGinatListItemPrefab;

    [SerializeField] private GameObject m_ModifyBtnObj;
    [SerializeField] private GameObject m_ModifyBtnEnableMarkObj;
    [SerializeField] private GameObject m_ModifyModeObj;
    [SerializeField] private STText m_ModifyText;

    [SerializeField] private GameObject m_FreeSubmitButton;
    [SerializeField] private UICostButtonLinker m_SubmitCostLinkerBtn;

    [SerializeField] private GameObject m_CancelSummitButtonObj;

    [SerializeField] private STText m_StatusMessageText;
    [SerializeField] private STText m_ReOrganizeText;
    [SerializeField] private GameObject m_EmptyObject;
    [SerializeField] private GameObject m_ActiveObject;
    /// <summary>
    /// Slot items keyed by slot number, 1 to maxSlotCount. The same numbers are used as keys into
    /// saveGiantSlotDic.
    /// </summary>
    private Dictionary<int, GuildBattleGiantSlotListItem> m_GiantSlotDic = new Dictionary<int, GuildBattleGiantSlotListItem>();

    /// <summary>
    /// -1 means no slot is picked. Otherwise it holds the first slot of a pending swap in modify
    /// mode.
    /// </summary>
    private int m_SelectedSlotIndex;
    /// <summary>
    /// While true, slot taps rearrange or clear the local slot map instead of opening the setting
    /// panel. InitUI and successful organize requests reset it to false.
    /// </summary>
    private bool m_IsModifyMode;

    private void OnEnable()
    {
        // The placeholder stays visible until the guild data request succeeds. If the request
        // fails, the list is never built.
        m_EmptyObject.SetActive(true);
        m_ActiveObject.SetActive(false);

        GiantHandler.Inst.doGetGuildData().SetSuccessAction(() =>
        {
            m_EmptyObject.SetActive(false);
            m_ActiveObject.SetActive(true);

            InitUI();

        });
       
    }

    private void InitUI()
    {
        // Reload first so that the slot map and counts read by UpdateUI reflect current data.
        AccountDataStore.instance.guildBattleData.LoadGiantList();

        // Both collections must be cleared because Dictionary.Add throws on a duplicate key, and
        // InitUI runs again after a remove or refresh succeeds.
        m_GiantSlotDic.Clear();
        m_ScrollRect.Clear();

        // A rebuild always starts with no selection and outside modify mode.
        m_SelectedSlotIndex = -1;
        m_IsModifyMode = false;
        
        // The slot count comes from the upgrade row at the maximum upgrade level of building entry
        // 7, so every possible slot is listed. For example, a value of 5 creates items 1 to 5.
        int maxSlotCount =
        Datatable.Inst.dtGuildUpgrade[Datatable.Inst.dtGuildBuilding[7]
            .MaxUpgradeLevel].BattleTowerSlot;

        for (int i = 1; i <= maxSlotCount; i++)
        {
            GuildBattleGiantSlotListItem item = m_ScrollRect.GetReuseItem<GuildBattleGiantSlotListItem>(m_GuildBattleGinatListItemPrefab);
            // Items start unselected and receive this page's select and remove handlers.
            item.SetData(i, false, OnSelectSlot, OnRemoveSlot);
            m_GiantSlotDic.Add(i, item);
        }

        UpdateUI();
    }

    /// <summary>
    /// Chooses exactly one status line. Each branch either returns right after writing the text or
    /// writes it last, so no text is overwritten.
    /// </summary>
    private void UpdateStatusMessage()
    {
        GuildBattleData guildBattleData = AccountDataStore.instance.guildBattleData;
        int giantCount = AccountDataStore.instance.guildBattleData.GetGiantCount();
        GuildMemberData myMemData = AccountDataStore.instance.guildData.GetGuildMyMemberData();
        int placementMinCount = Datatable.Inst.settingData.GBGiantNumMin;

        // Members whose authority value is at or below Admin get manager messages based on giant
        // count. Everyone else gets messages about their own registration.
        if(myMemData.authority <= (int)GuildAuthority.Admin)
        {
            if (Datatable.Inst.GetCurrentGBSeason() <= 0)
            {
                //WARN 16.05.18 : 기간외, 배치 전

                if (giantCount < placementMinCount)
                {
                    // For example, with GBGiantNumMin 3 and two giants, the text asks for more
                    // giants and is filled with the minimum, 3.
                    m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_REGISTER_MORE_GIANT, placementMinCount);
                    return;
                }
                m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_CAN_ORGANIZE_AFTER_SEASON_START, placementMinCount);
            }
            else
            {
                // A placement of 0 keeps the formation open. Any other value uses the brokenState
                // check below.
                if (guildBattleData.placement == 0)
                {
                    //WARN 16.05.18 : 배치 중

                    if (giantCount < placementMinCount)
                    {
                        m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_REGISTER_MORE_GIANT, placementMinCount);
                        return;
                    }
                    m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_COMPLETE_REGISTER_1);
                }
                else
                {
                    //WARN 16.05.18 : 배치 완료 후
                    if (guildBattleData.brokenState > 0)
                    {
                        // A positive brokenState takes priority over the defense message and asks
                        // for reorganization.
                        m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_NEED_TO_REORGANIZE);
                        return;
                    }
                    m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_GIANT_ON_DEFENSE);
                }

            }
        }
        else
        {

            if (Datatable.Inst.GetCurrentGBSeason() <= 0)
            {
                //WARN 16.05.18 : 기간외, 배치 전
                if (AccountDataStore.instance.guildBattleData.CheckRegisterMySelf() == false)
                {
                    // Not yet registered: the wording depends on whether any Empty slot is left to
                    // register into.
                    if (guildBattleData.GetSlotStatusCount(GiantSlotStatus.Empty) > 0)
                    {
                        m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_AVAILABLE_REGISTER_GIANT);
                        return;
                    }
                    m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_NOT_AVAILABLE_REGISTER_GIANT);
                    return;
                }

                // Already registered outside a season: the member may still edit their slot.
                m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_AVAILABLE_EDIT_SLOT);
            }
            else
            {
                if (guildBattleData.placement == 0)
                {
                    //WARN 16.05.18 : 배치 중

                    if (AccountDataStore.instance.guildBattleData.CheckRegisterMySelf() == false)
                    {
                        if (guildBattleData.GetSlotStatusCount(GiantSlotStatus.Empty) > 0)
                        {
                            // A retry above zero switches to the re-register wording.
                            if (guildBattleData.retry > 0)
                            {
                                m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_AVAILABLE_RE_REGISTER);
                                return;
                            }

                            m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_AVAILABLE_REGISTER_GIANT);
                            return;
                        }
                        m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_NOT_AVAILABLE_REGISTER_GIANT);
                        return;
                    }

                    // A registered member with retry left sees the edit-before-reorganize text.
                    if (guildBattleData.retry > 0)
                    {
                        m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_AVAILABLE_EDIT_BEFORE_REORGANIZE);
                        return;
                    }

                    m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_AVAILABLE_EDIT_SLOT);
                }
                else
                {
                    //WARN 16.05.18 : 배치 완료 후
                    if (guildBattleData.brokenState > 0)
                    {
                        // A broken state tells non-managers that the guild master must reorganize.
                        m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_GIANT_MASTER_NEED_TO_REGOGANIZE);
                        return;
                    }
                    m_StatusMessageText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_GIANT_DEFENSE);
                }
            }
        }
    }

    /// <summary>
    /// Call this after any change to modify mode or slot data. It refreshes the status text, the
    /// button set and every slot item.
    /// </summary>
    private void UpdateUI()
    {
        UpdateStatusMessage();

        GuildMemberData myMemData = AccountDataStore.instance.guildData.GetGuildMyMemberData();

        GuildBattleData guildBattleData = AccountDataStore.instance.guildBattleData;
        // Counts Alive slots. This count gates both the edit button and the submit buttons below.
        int registeredGCount = guildBattleData.GetSlotStatusCount(GiantSlotStatus.Alive);
        int placementMinCount = Datatable.Inst.settingData.GBGiantNumMin;

        if (myMemData.authority <= (int)GuildAuthority.Admin)
        {
            // Editing the order is offered only while placement is 0 and at least one slot is
            // Alive. The button label flips between edit and end-edit with m_IsModifyMode.
            if (guildBattleData.placement == 0 && registeredGCount > 0)
            {
                m_ModifyBtnEnableMarkObj.SetActive(m_IsModifyMode);
                m_ModifyModeObj.SetActive(m_IsModifyMode);
                m_ModifyBtnObj.SetActive(true);
                m_ModifyText.text = Datatable.Inst.GetUIText(m_IsModifyMode ? UITextEnum.RECENT_CHARGE_EVENT_INSTRUCTION_EDIT_END : UITextEnum.COMMON_EDIT);
            }
            else
            {
                m_ModifyBtnEnableMarkObj.SetActive(false);
                m_ModifyModeObj.SetActive(false);
                m_ModifyBtnObj.SetActive(false);
            }

            // A positive brokenState shows only the cancel/reorganize button, whatever the season.
            if (guildBattleData.brokenState > 0)
            {
                //WARN : 파괴 상태 시작
                m_SubmitCostLinkerBtn.gameObject.SetActive(false);
                m_FreeSubmitButton.SetActive(false);
                m_CancelSummitButtonObj.SetActive(true);
                m_ReOrganizeText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_REORGANIZE_START);
            }
            else
            {
                //WARN : 파괴 상태 아님
                if (Datatable.Inst.GetCurrentGBSeason() > 0)
                {
                    //WARN : 기간 내
                    if (AccountDataStore.instance.guildBattleData.placement == 1)
                    {
                        // With placement 1 during a season, no submit button is shown.
                        m_SubmitCostLinkerBtn.gameObject.SetActive(false);
                        m_FreeSubmitButton.SetActive(false);
                        m_CancelSummitButtonObj.SetActive(false);
                    }
                    else
                    {
                        m_CancelSummitButtonObj.SetActive(false);
                        // With retry left, submitting costs GBGiantSettingCost guild coins.
                        // Without retry, the free button shows instead. Either button appears only
                        // when Alive slots reach GBGiantNumMin; for example, 4 alive with a
                        // minimum of 5 hides both.
                        if (guildBattleData.retry > 0 /*--> 재배치 횟수가 남아있음*/)
                        {
                            m_FreeSubmitButton.SetActive(false);
                            if (registeredGCount >= placementMinCount)
                            {
                                m_SubmitCostLinkerBtn.SetEnoughCostType(PlayerDataFieldType.GuildCoin, Datatable.Inst.settingData.GBGiantSettingCost);

                                m_SubmitCostLinkerBtn.gameObject.SetActive((registeredGCount >= placementMinCount));
                            }
                            else
                            {
                                m_SubmitCostLinkerBtn.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_SubmitCostLinkerBtn.gameObject.SetActive(false);
                            m_FreeSubmitButton.SetActive((registeredGCount >= placementMinCount));
                        }
                    }
                }
                else
                {
                    // Outside a season, no submit button is shown.
                    m_SubmitCostLinkerBtn.gameObject.SetActive(false);
                    m_CancelSummitButtonObj.SetActive(false);
                    m_FreeSubmitButton.SetActive(false);
                }
            }
        }
        else
        {
            // Members above Admin authority see no edit or submit controls at all.
            m_ModifyBtnEnableMarkObj.SetActive(false);
            m_ModifyModeObj.SetActive(false);
            m_ModifyBtnObj.SetActive(false);
            m_SubmitCostLinkerBtn.gameObject.SetActive(false);
            m_FreeSubmitButton.SetActive(false);
            m_CancelSummitButtonObj.SetActive(false);
        }

        foreach (KeyValuePair<int, GuildBattleGiantSlotListItem> pair in m_GiantSlotDic)
        {
            // Items redraw to match the current mode.
            pair.Value.UpdateUI(m_IsModifyMode);
        }
    }

    /// <summary>
    /// In modify mode, removal only zeroes the local entry, which is sent with the rest of the map
    /// when modify mode ends. Otherwise it asks for confirmation and removes the giant on the
    /// server.
    /// </summary>
    private void OnRemoveSlot(int index)
    {
        if (m_IsModifyMode)
        {
            // index must be a key of saveGiantSlotDic, as the dictionary indexers here require.
            AccountDataStore.instance.guildBattleData.saveGiantSlotDic[index] = 0;
            m_GiantSlotDic[index].SetSelect(false);
            // Clears any pending swap selection before redrawing.
            m_SelectedSlotIndex = -1;
            UpdateUI();
            return;
        }

        //----------------------------POPUPS----------------------------
        SystemPopupManager.Inst.ShowTwoButtonPopup(Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_REMOVE_GIANT_NO_SLOT))
            .SetClickOKButtonAction(() =>
            {
                GiantHandler.Inst.doRemoveGiantInSlotSkill(index)
                .SetSuccessAction(() =>
                {
                    // On success, InitUI rebuilds the whole list and leaves modify mode.
                    InitUI();
                })
                .SetFailureAction(OnRequestFailure);
            });
    }

    private void OnSelectSlot(int index)
    {
        // The slot is found through the user uid stored for this index. A stored 0 is what a
        // cleared slot holds.
        GiantSlot giantSlot = AccountDataStore.instance.guildBattleData.GetGiantSlotByUidUser(AccountDataStore.instance.guildBattleData.saveGiantSlotDic[index]);

        if (m_IsModifyMode == false)
        {
            // Outside modify mode, taps act only while placement is 0. Otherwise nothing happens.
            if (AccountDataStore.instance.guildBattleData.placement == 0)
            {
                if (giantSlot.idGiant == 0)
                {
                    //비어있음
                    if (AccountDataStore.instance.guildBattleData.CheckRegisterMySelf() == true)
                    {
                        // A member who has already registered cannot take a second empty slot.
                        GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_TOWER_CAN_NOT_REGISTER_MORE);
                        return;
                    }
                    // Opens the setting panel for this slot index.
                    PanelManager.inst.PushPanel(PanelType.GuildBattleDefenseSetting, false, index);
                    return;
                }
                //슬롯에 기간테 있음
                if (giantSlot.IsMySlot() == true)
                {
                    //내 슬롯임
                    PanelManager.inst.PushPanel(PanelType.GuildBattleDefenseSetting, false, index);
                    return;
                }
                // An occupied slot owned by someone else only shows a message.
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_TOWER_CAN_EDIT_ONLY_MY_SLOT);
                return;
            }
        }
        else
        {
            // First tap in modify mode: an Empty slot cannot start a swap.
            if (m_SelectedSlotIndex == -1)
            {
                GiantSlotStatus giantStatus = giantSlot.GetSlotStatus();
                if (giantStatus == GiantSlotStatus.Empty)
                {
                    m_SelectedSlotIndex = -1;
                    return;
                }

                // Marks this slot as the first half of a swap.
                m_GiantSlotDic[index].SetSelect(true, true);
                m_SelectedSlotIndex = index;
                return;
            }
            else
            {
                // Second tap: the first selection is cleared either way. Tapping the same slot
                // again just cancels.
                m_GiantSlotDic[m_SelectedSlotIndex].SetSelect(false);
                if (m_SelectedSlotIndex == index)
                {
                    m_SelectedSlotIndex = -1;
                    return;
                }

                // Swaps the two stored uids. For example, slot 2 holding A and slot 4 holding B
                // end as 2=B and 4=A. Only local data changes until OnClickBtnModify sends it.
                long idkGiantTmp = AccountDataStore.instance.guildBattleData.saveGiantSlotDic[m_SelectedSlotIndex];

                AccountDataStore.instance.guildBattleData.saveGiantSlotDic[m_SelectedSlotIndex] = AccountDataStore.instance.guildBattleData.saveGiantSlotDic[index];
                AccountDataStore.instance.guildBattleData.saveGiantSlotDic[index] = idkGiantTmp;

                m_GiantSlotDic[index].SetSelect(false);
                // Only the second tapped slot plays the change animation.
                m_GiantSlotDic[index].ShowChangeAnimation();
                m_SelectedSlotIndex = -1;
                UpdateUI();
            }

        }

    }

    /// <summary>
    /// Entering modify mode is local. Leaving it first sends the edited slot map and toggles the
    /// mode only on success, so a failed request keeps modify mode and the local edits.
    /// </summary>
    public void OnClickBtnModify()
    {
        if (m_IsModifyMode == true)
        {
            // The request receives a copy of the local slot map, entry by entry.
            Dictionary<int, long> nSlotDataDic = new Dictionary<int, long>();
            foreach (KeyValuePair<int, long> entry in AccountDataStore.instance.guildBattleData.saveGiantSlotDic)
            {
                nSlotDataDic.Add(entry.Key, entry.Value);
            }

            GiantHandler.Inst.doModifyGiantOrderInSlot(nSlotDataDic)
                .SetSuccessAction(() =>
                {
                    // Reload after the server accepts the order, so that the counts match the
                    // saved state.
                    AccountDataStore.instance.guildBattleData.LoadGiantList();
                    if (m_SelectedSlotIndex != -1)
                    {
                        m_GiantSlotDic[m_SelectedSlotIndex].SetSelect(false);
                        m_SelectedSlotIndex = -1;
                    }
                    m_IsModifyMode = !m_IsModifyMode;
                    UpdateUI();
                })
                .SetFailureAction(OnRequestFailure);
        }
        else
        {
            m_IsModifyMode = !m_IsModifyMode;
            UpdateUI();
        }
    }

    public void OnClickBtnReOrganizeComplete()
    {
        // Bound to the cancel button shown when brokenState is positive. On success it leaves
        // modify mode and reloads.
        GiantHandler.Inst.doReOrganizeGuildBattle()
     .SetSuccessAction(() =>
     {
         m_IsModifyMode = false;
         AccountDataStore.instance.guildBattleData.LoadGiantList();
         UpdateUI();
     }).SetFailureAction(OnRequestFailure);
    }

    public void OnClickBtnOrganizeComplete()
    {
        // With fewer than GBGiantNumMin giants, the click does nothing.
        int placementMinCount = Datatable.Inst.settingData.GBGiantNumMin;
        int registeredGCount = AccountDataStore.instance.guildBattleData.GetGiantCount();
        if (registeredGCount >= placementMinCount)
        {
            // CheckEmptySlot may ask for confirmation before the request is sent.
            CheckEmptySlot(() =>
            {
                GiantHandler.Inst.doCompleteOrganizeGuildBattle().SetSuccessAction(() =>
                {
                    m_IsModifyMode = false;
                    AccountDataStore.instance.guildBattleData.LoadGiantList();
                    UpdateUI();
                })
                    .SetFailureAction(OnRequestFailure);
            });
        }
    }

    /// <summary>
    /// Runs action directly when nothing is empty. Otherwise it shows one confirmation popup and
    /// runs action only on OK; Empty giant slots are checked before empty tower slots.
    /// </summary>
    private void CheckEmptySlot(System.Action action)
    {
        if (AccountDataStore.instance.guildBattleData.GetSlotStatusCount(GiantSlotStatus.Empty) > 0)
        {
            SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.BATTLE_TOWER_HAVE_GIANT_SLOT_THAT_IS_NOT_REGISTER)
                .SetClickOKButtonAction(() => action.Invoke());
            return;
        }

        if (AccountDataStore.instance.guildBattleData.HasEmptyTowerSlot())
        {
            SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.BATTLE_TOWER_HAVE_TOWER_SLOT_THAT_IS_NOT_REGISTER)
                .SetClickOKButtonAction(() => action.Invoke());
            return;
        }
        action.Invoke();
    }

    private void OnRequestFailure(object error)
    {
        // Applies the default failure handling. On a guild refresh error it also refetches guild
        // data and rebuilds the list.
        GiantHandler.DefaultRequestFailure(error
                    , () =>
                    {
                        if (Giant.Util.IsGuildRefreshError(error) == true)
                        {
                            GiantHandler.Inst.doGetGuildData().SetSuccessAction(() =>
                            {
                                InitUI();
                            });
                        }
                    });
    }
}
