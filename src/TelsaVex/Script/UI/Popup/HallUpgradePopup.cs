/*
 * Shows the hall's next-level unlocks, upgrade costs and timer, and drives the upgrade through
 * three button states. UpdateUI rebuilds everything from the account store. At the last level it
 * shows only the max-level visuals. Otherwise it lists the unlocks, sets the level labels, and
 * either starts the CheckTimeLeft countdown while an upgrade runs or shows the costs with the
 * upgrade button. SetStatus chooses which of the upgrade, instant-complete and complete buttons is
 * visible, and each successful server call for these actions ends by refreshing the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HallUpgradePopup : PopupUI
{
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private HallSlotItem m_HallSlotPrefab;

    [SerializeField] private STText m_TextCurrentLv;
    [SerializeField] private STText m_TextNextLv;
    [SerializeField] private STText m_TextUpgradeCaution;

    [SerializeField] private TimeTextLinker m_TimeText;
    [SerializeField] private GameObject m_TimeLeftObject;

    [SerializeField] private UICostButtonLinker[] m_UpgradeCosts;

    [SerializeField] private STGrayScaleGroup m_UpgradeBtnGrayScaleGroup;

    [SerializeField] private GameObject m_ArrowMark;

    [SerializeField] private GameObject m_UpgradeBtnObj;
    [SerializeField] private GameObject m_CompleteBtn;
    [SerializeField] private UICostButtonLinker m_InstantlyCompleteBtn;

    [SerializeField] private GameObject m_MaxLevelSlot;
    [SerializeField] private GameObject m_MaxLevelBtn;

    [SerializeField] private STEffectGenerator m_CompleteEffect;

    /// <summary>
    /// Holds the cash price of instant completion. CheckTimeLeft refreshes it each second while an
    /// upgrade runs, and the click handler checks it.
    /// </summary>
    private int m_InstantlyCompleteCost = 0;
    /// <summary>
    /// Set from the next level's IsFreeComplete column. When true, the instant button shows a free
    /// label and the confirmation prompt is skipped.
    /// </summary>
    private bool m_IsFreeInstantlyComplete = false;
    
    public override void Show(params object[] values)
    {
        base.Show(values);
        // Subscribed here and removed in Hide so reopening the popup does not stack handlers. When
        // the timer reaches zero, the buttons switch to the complete state.
        m_TimeText.timeEndAction += OnCompleteAction;

        UpdateUI();

        // The completion effect starts hidden; only OnCompleteUpgrade turns it on.
        m_CompleteEffect.gameObject.SetActive(false);

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
		base.Hide(values);
        m_TimeText.timeEndAction -= OnCompleteAction;

        CompleteHideAnimation();
    }

    public void OnClickBtnClose()
    {
        Hide();
    }

    /// <summary>
    /// Routes one shared button to whichever action button is active, checking upgrade first, then
    /// instant complete, then complete.
    /// </summary>
    public void OnClickBtnNormal()
    {
        if (m_UpgradeBtnObj.activeInHierarchy)
        {
            OnClickBtnUpgrade();
        }
        else if (m_InstantlyCompleteBtn.gameObject.activeInHierarchy)
        {
            OnClickBtnInstantlyComplete();
        }
        else if (m_CompleteBtn.activeInHierarchy)
        {
            OnClickBtnComplete();
        }
    }

    public void OnClickBtnUpgrade()
    {
        // Reads the row for the next level. At the last level, UpdateUI hides the upgrade button
        // that leads here.
        Datatable.Hall nextLv = Datatable.Inst.dtHall[AccountDataStore.instance.hall.level + 1];

        if (AccountDataStore.instance.baseData.isEnablePlantUp)
        {
            if (nextLv.EnableMasterLevel <= AccountDataStore.instance.user.level)
            {
                // Checks all three costs without the shortage popup, so the purchase prompt below
                // can appear in its place.
                if (CheckEnoughCost(false))
                {
                    // With enough resources, the upgrade is sent with argument 0; the prompt path
                    // below sends 1.
                    GiantHandler.Inst.doUpgradeHall(0).SetSuccessAction(() =>
                    {
                        UpdateUI();
                    });
                }
                else
                {
                    // Lists all three costs, including zero-valued ones, for the purchase prompt.
                    // The upgrade request is sent only if the player presses OK.
                    var costAry = new List<System.Collections.Generic.KeyValuePair<PlayerDataFieldType, int>>();
                    costAry.Add(new System.Collections.Generic.KeyValuePair<PlayerDataFieldType, int>(SpecialItemID.CovertToDataFieldType(nextLv.CostItemID_0), nextLv.CostItemVal_0));
                    costAry.Add(new System.Collections.Generic.KeyValuePair<PlayerDataFieldType, int>(SpecialItemID.CovertToDataFieldType(nextLv.CostItemID_1), nextLv.CostItemVal_1));
                    costAry.Add(new System.Collections.Generic.KeyValuePair<PlayerDataFieldType, int>(SpecialItemID.CovertToDataFieldType(nextLv.CostItemID_2), nextLv.CostItemVal_2));

                    SystemPopupManager.Inst.ShowTwobuttonCostRewardPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_NEEDED_RESOURCE), costAry).SetClickOKButtonAction(() =>
                    {
                        GiantHandler.Inst.doUpgradeHall(1).SetSuccessAction(() =>
                        {
                            UpdateUI();
                        });
                    });
                }
            }
            else
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_MASTER_LEVEL_LACK));
            }
        }
        else
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_SLOT_UPGRADE_MAX));
        }
    }

    public void OnClickBtnComplete()
    {
        GiantHandler.Inst.doCompleteUpgradeHall().SetSuccessAction(() =>
        {
            OnCompleteUpgrade();
        });
    }

    public void OnClickBtnInstantlyComplete()
    {
        // The cash check uses the last price computed by CheckTimeLeft.
        if (AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Cash, m_InstantlyCompleteCost, true) == false)
        {
            return;
        }

        System.Action completeAction = () =>
        {
            GiantHandler.Inst.doInstantlyCompleteUpgradeHall().SetSuccessAction(() =>
            {
                OnCompleteUpgrade();
            });
        };

        // A paid completion asks for confirmation and shows the cash price; a free completion runs
        // at once.
        if(m_IsFreeInstantlyComplete == false)
        {
            SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.COMMON_COMPLETE_INSTANTLY_ALERT, PlayerDataFieldType.Cash, m_InstantlyCompleteCost).SetClickOKButtonAction(completeAction);
        }
        else
        {
            completeAction();
        }
    }

    public void OnClickBtnMaxLevel()
    {
        GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_LEVELUP_MAXLEVEL);
    }

    public void UpdateUI()
    {
        // Clearing the list and stopping the countdown first lets UpdateUI run repeatedly, such as
        // after each server response, without duplicating slots or coroutines.
        m_ScrollRect.Clear();
        StopCoroutine("CheckTimeLeft");

        // Any level other than the table's last level still has a next row to display.
        if (Datatable.Inst.GetLastHallLevel() != AccountDataStore.instance.hall.level)
        {
            m_MaxLevelBtn.SetActive(false);
            m_MaxLevelSlot.SetActive(false);
        
            // Adds one reused slot for each item unlocked at the next level.
            foreach (var item in AccountDataStore.instance.GetBaseUnlockList(AccountDataStore.instance.hall.level + 1))
            {
                HallSlotItem slotItem = m_ScrollRect.GetReuseItem<HallSlotItem>(m_HallSlotPrefab);
                slotItem.SetData(item);
            }

            Giant.Util.SetCommonLevel(m_TextCurrentLv, AccountDataStore.instance.hall.level);
            Datatable.Hall nextLv = Datatable.Inst.dtHall[AccountDataStore.instance.hall.level + 1];
            Giant.Util.SetCommonLevel(m_TextNextLv, nextLv.Level);

            m_IsFreeInstantlyComplete = nextLv.IsFreeComplete == 1;

            m_TextUpgradeCaution.text = string.Empty;
            // A positive upgrade end time means an upgrade is running. The countdown then controls
            // the buttons, so the cost setup below is skipped.
            if (AccountDataStore.instance.hall.upgradeTime > 0)
            {
                StartCoroutine("CheckTimeLeft");
                return;
            }
            else
            {
                SetStatus(UpgradeStatus.NORMAL);
            }

            // Set when the upgrade cannot start now. It disables the cost buttons and drives the
            // gray-scale group on the upgrade button.
            bool isNoCostLevel = false;
            if (AccountDataStore.instance.baseData.isEnablePlantUp)
            {
                // Plant upgrades are allowed, but the user level is below the next level's
                // requirement, so the required level is shown.
                if (nextLv.EnableMasterLevel > AccountDataStore.instance.user.level)
                {
                    m_TextUpgradeCaution.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_NEXT_ENABLE_MASTER_LEVEL_TEXT, nextLv.EnableMasterLevel);
                    isNoCostLevel = true;
                }
            }
            else
            {
                m_TextUpgradeCaution.text = Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_SLOT_UPGRADE_MAX);
                isNoCostLevel = true;
            }

            // Fills the cost buttons from slot 0 and skips zero costs. For example, with values 0,
            // 200 and 5, slot 0 shows the second cost, slot 1 shows the third, and the rest are
            // hidden below.
            int costID = 0;
            if(nextLv.CostItemVal_0 > 0)
            {
                SetUpgradeCost(costID++, nextLv.CostItemID_0, nextLv.CostItemVal_0, !isNoCostLevel);
            }

            if (nextLv.CostItemVal_1 > 0)
            {
                SetUpgradeCost(costID++, nextLv.CostItemID_1, nextLv.CostItemVal_1, !isNoCostLevel);
            }

            if (nextLv.CostItemVal_2 > 0)
            {
                SetUpgradeCost(costID++, nextLv.CostItemID_2, nextLv.CostItemVal_2, !isNoCostLevel);
            }

            for(int i = costID; i < m_UpgradeCosts.Length; ++i)
            {
                m_UpgradeCosts[i].gameObject.SetActive(false);
            }

            m_UpgradeBtnGrayScaleGroup.SetActive(isNoCostLevel);
        }
        else
        {
            // At max level, the current level goes into the next-level label and the current label
            // is emptied. With the arrow hidden, only one level shows.
            Giant.Util.SetCommonLevel(m_TextNextLv, AccountDataStore.instance.hall.level);
            m_TextCurrentLv.text = string.Empty;

            m_ArrowMark.SetActive(false);

            for (int i = 0; i < m_UpgradeCosts.Length; ++i)
            {
                m_UpgradeCosts[i].gameObject.SetActive(false);
            }
            // Shows a full gauge, hides the time row and turns off every action button, leaving
            // only the max-level button to respond.
            m_TimeText.SetGaugeFillAmount(1);
            m_TimeLeftObject.SetActive(false);

            m_UpgradeBtnObj.gameObject.SetActive(false);
            m_CompleteBtn.SetActive(false);
            m_InstantlyCompleteBtn.gameObject.SetActive(false);

            m_MaxLevelBtn.SetActive(true);
            m_MaxLevelSlot.SetActive(true);
        }
    }

    private void SetUpgradeCost(int index, int idItem, int itemValue, bool isMaxLevel)
    {
        m_UpgradeCosts[index].gameObject.SetActive(true);
        // The flag passed as isMaxLevel is !isNoCostLevel from UpdateUI, so it is true when the
        // upgrade can proceed.
        m_UpgradeCosts[index].SetEnableAndEnoughCostType(idItem, isMaxLevel, itemValue, BUFF_EVENT.NONE);
	}

    private void OnCompleteAction()
    {
        SetStatus(UpgradeStatus.COMPLETE);
    }

    private IEnumerator CheckTimeLeft()
    {
        // Falls back to NORMAL when no upgrade end time is stored.
        if (AccountDataStore.instance.hall.upgradeTime > 0)
        {
            SetStatus(UpgradeStatus.UPGRADING);

            STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();

            if (m_IsFreeInstantlyComplete)
            {
                // Free completion sets a zero cash cost once; the label is replaced with the free
                // text on each tick below.
                m_InstantlyCompleteBtn.SetEnableAndEnoughCostType(PlayerDataFieldType.Cash, true, 0, BUFF_EVENT.NONE);
            }

            // Ticks once per real-time second until the server time reaches the stored end time.
            while (GiantHandler.Inst.serverTime < AccountDataStore.instance.hall.upgradeTime)
            {
                // Scales the remaining time by 0.001 and truncates it, so 90500 becomes 90.
                int time = (int)(AccountDataStore.instance.hall.GetUpgradeTimeLeft() * 0.001f);
                m_TimeText.SetTime(time, AccountDataStore.instance.hall.GetUpgradeTime());

                if (m_IsFreeInstantlyComplete)
                {
                    m_InstantlyCompleteBtn.SetText(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE));
                }
                else
                {
                    // The price depends on the current server time, the end time and the build
                    // setting from the table, so it is recomputed on every tick.
                    m_InstantlyCompleteCost = Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, AccountDataStore.instance.hall.upgradeTime, Datatable.Inst.settingData.InstantCompleteCostOnBuild);
                    m_InstantlyCompleteBtn.SetEnableAndEnoughCostType(PlayerDataFieldType.Cash, true, m_InstantlyCompleteCost, BUFF_EVENT.NONE);
                }

                yield return waitTime.SetWaitTime(1);
            }

            // Reaching the end time here shows COMPLETE, the same state the timer's end event
            // sets.
            SetStatus(UpgradeStatus.COMPLETE);
        }
        else
        {
            SetStatus(UpgradeStatus.NORMAL);
        }
    }

    private void SetStatus(UpgradeStatus status)
    {
        // The time row is shown for every status; only the max-level branch of UpdateUI hides it.
        m_TimeLeftObject.SetActive(true);
        switch (status)
        {
            // NORMAL shows the upgrade button with a full gauge and the full upgrade duration.
            case UpgradeStatus.NORMAL:
                m_UpgradeBtnObj.gameObject.SetActive(true);
                m_CompleteBtn.SetActive(false);
                m_InstantlyCompleteBtn.gameObject.SetActive(false);

                m_TimeText.SetGaugeFillAmount(1);
                m_TimeText.SetTime(AccountDataStore.instance.hall.GetUpgradeTime());
                break;
            // UPGRADING leaves the gauge and time to the countdown loop.
            case UpgradeStatus.UPGRADING:
                m_UpgradeBtnObj.gameObject.SetActive(false);
                m_CompleteBtn.SetActive(false);
                m_InstantlyCompleteBtn.gameObject.SetActive(true);
                break;
            // COMPLETE shows the complete button with a full gauge at zero time.
            case UpgradeStatus.COMPLETE:
                m_UpgradeBtnObj.gameObject.SetActive(false);
                m_CompleteBtn.SetActive(true);
                m_InstantlyCompleteBtn.gameObject.SetActive(false);

                m_TimeText.SetGaugeFillAmount(1);
                m_TimeText.SetTime(0);
                break;
        }
    }

    private bool CheckEnoughCost(bool enoughPopup)
    {
        Datatable.Hall nextLv = Datatable.Inst.dtHall[AccountDataStore.instance.hall.level + 1];
        // The && chain stops at the first cost that falls short, so later costs are not checked.
        bool isEnough = AccountDataStore.instance.CheckEnoughCostType(nextLv.CostItemID_0, nextLv.CostItemVal_0, enoughPopup) &&
                        AccountDataStore.instance.CheckEnoughCostType(nextLv.CostItemID_1, nextLv.CostItemVal_1, enoughPopup) &&
                        AccountDataStore.instance.CheckEnoughCostType(nextLv.CostItemID_2, nextLv.CostItemVal_2, enoughPopup);

        return isEnough;
    }

    private void OnCompleteUpgrade()
    {
        // Notifies the tutorial system that a hall upgrade finished.
        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.UPGRADE_HALL);
        // Turning the effect off before turning it on restarts it even if it is still playing. The
        // completion action hides it again when it ends.
        m_CompleteEffect.gameObject.SetActive(false);
        m_CompleteEffect.SetOnCompleteAction(() =>
        {
            m_CompleteEffect.gameObject.SetActive(false);
        });
        m_CompleteEffect.gameObject.SetActive(true);

        // The refresh shows the new level and the next level's costs.
        UpdateUI();
    }
}
