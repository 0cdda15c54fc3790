/*
 * Builds a scrolling list of heroes taken from the account's gather entries and from every NPC
 * slot with a nonzero idHero, and lets the player complete, instantly complete or cancel each one.
 * Showing the panel sets the NPC portrait and dialog, then Init rebuilds the list and checks the
 * empty and complete state. m_AllCompleteCheckTime is shared by MakeList, CheckAllComplete and the
 * WaitCheckAllComplete coroutine, which keeps rescheduling itself until some item is complete.
 * Every server request goes through GiantHandler, and its success callback either removes one item
 * or rebuilds the whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GatherInfoPanel : Panel
{
    private const int ID_GATHER_INFO_NPC = 901;

    [SerializeField]
    private GatherListItem m_GatherListItemPrefab = null;

    [SerializeField]
    private STScrollRect m_ScrollRect = null;

    [SerializeField]
    private GameObject m_EmptyMessageObject = null;

    [SerializeField]
    private ExtractItemInfoPopup m_ExtractItemInfoPopupPrefab = null;

    [SerializeField]
    private RewardResultListPopup m_RewardResultListPopupPrefab = null;

    [SerializeField]
    private NPCCharacterInfoLinker m_NPCCharacterInfo = null;
    
    [SerializeField]
    private STText m_NPCDialogText = null;

    [SerializeField]
    private STGrayScaleGroup m_AllButtonGrayScaleGroup = null; // 전부받기 버튼
    
    /// <summary>
    /// Shortest remaining time in milliseconds among the listed items. It is set to 0 once a
    /// complete item is found, and it sets the delay of the next completion re-check.
    /// </summary>
    private long m_AllCompleteCheckTime = 0; // 전부받기_비활성화_상태_체크_타임

    protected override void Show(params object[] values)
    {
        this.ShowPanel();
    }

    protected override void Hide(params object[] values)
    {
        this.HidePanel();
    }

    private void ShowPanel()
    {
        this.SetNPC();
        this.Init();
        this.CompleteShowAnimation();
    }

    private void HidePanel()
    {
        this.m_NPCCharacterInfo.Hide();
        
        this.CompleteHideAnimation();
    }

    private void Init()
    {
        this.MakeList();
        this.CheckEmptyMessage();
    }

    private void SetNPC()
    {
        this.m_NPCCharacterInfo.SetData(Datatable.Inst.dtNPCData[ID_GATHER_INFO_NPC]);
        this.m_NPCDialogText.text = Datatable.Inst.GetUIText(UITextEnum.GATHER_NPC_DIALOG);
    }

    private void MakeList()
    {
        // The list is cleared before it is refilled, so repeated shows do not duplicate items.
        this.m_ScrollRect.Clear();
        List<GiantHeroData> heroDataList = new List<GiantHeroData>();
        // The gather keys are used as hero ids.
        foreach (var heroData in AccountDataStore.instance.gather)
        {
            heroDataList.Add(AccountDataStore.instance.GetHeroData(heroData.Key));
        }
        foreach (var npcData in AccountDataStore.instance.npc)
        {
            foreach (var npcSlotData in npcData.Value.slot)
            {
                // A slot with idHero 0 is skipped, so only slots that hold a hero add a row.
                if (npcSlotData.Value.idHero != 0)
                {
                    heroDataList.Add(AccountDataStore.instance.GetHeroData(npcSlotData.Value.idHero));
                }
            }
        }
        // The sort sets the display order before any item is created.
        heroDataList.Sort(GiantHeroData.SortByAssign);
        int foucusIndex = -1;
        int contentIndex = 0;
        this.m_AllCompleteCheckTime = long.MaxValue;
        for (int i = 0; i < heroDataList.Count; ++i)
        {
            GiantHeroData giantHeroData = heroDataList[i];
            // contentIndex advances only when SetData returns true. For example, if the second
            // hero's SetData returns false, the third hero still gets index 1.
            if (this.m_ScrollRect.GetReuseItem(this.m_GatherListItemPrefab, this.InitGatherListItem).SetData(giantHeroData.idHero, contentIndex))
            {
                contentIndex++;
            }
            // Starting from long.MaxValue, this keeps the minimum. Remaining times of 5000 and
            // 2000 leave 2000.
            if (this.m_AllCompleteCheckTime > giantHeroData.remainGatherTime)
            {
                this.m_AllCompleteCheckTime = giantHeroData.remainGatherTime;
            }
        }
        if (foucusIndex == -1)
        {
            this.m_ScrollRect.ScrollToFirst();
        }
        else
        {
            this.m_ScrollRect.SetContentOffset(foucusIndex);
        }
    }

    private void CheckAllComplete()
    {
        // Any complete item turns the gray-scale group off, zeroes the check time and returns
        // without scheduling a wait. Otherwise the loop lowers the check time to the smallest
        // remainTime, with 0 treated as unset.
        for (int i = 0; i < this.m_ScrollRect.count; i++)
        {
            GatherListItem gatherListItem = this.m_ScrollRect[i] as GatherListItem;
            if (gatherListItem.isComplete)
            {
                this.m_AllButtonGrayScaleGroup.SetActive(false);
                this.m_AllCompleteCheckTime = 0;
                return;
            }

            if (this.m_AllCompleteCheckTime == 0 || this.m_AllCompleteCheckTime > gatherListItem.remainTime)
            {
                this.m_AllCompleteCheckTime = gatherListItem.remainTime;
            }
        }
        this.m_AllButtonGrayScaleGroup.SetActive(true);
        // Stopping the coroutine by name first keeps at most one pending re-check. A new wait is
        // started only for a positive time.
        this.StopCoroutine("WaitCheckAllComplete");
        if (this.m_AllCompleteCheckTime > 0)
        {
            this.StartCoroutine("WaitCheckAllComplete");
        }
    }

    private IEnumerator WaitCheckAllComplete()
    {
        STWaitForSecondsRealtime _waitForSecondsRealtime = new STWaitForSecondsRealtime();
        // Converts milliseconds to seconds, so 2000 becomes a 2 second wait. The check that runs
        // afterwards may schedule the next wait.
        yield return _waitForSecondsRealtime.SetWaitTime(this.m_AllCompleteCheckTime * 0.001f);
        this.CheckAllComplete();
    }

    private void CheckEmptyMessage()
    {
        bool isEmpty = this.m_ScrollRect.count <= 0;
        this.m_EmptyMessageObject.SetActive(isEmpty);
        this.m_AllButtonGrayScaleGroup.SetActive(isEmpty);

        // Runs after every list rebuild or removal, so the complete-all state follows the current
        // items.
        this.CheckAllComplete();
    }

    private void InitGatherListItem(GatherListItem item)
    {
        // Passed to GetReuseItem as its item initializer, so every row routes its buttons back to
        // this panel.
        item.clickCompleteButtonDelegate = this.OnClickCompleteButton;
        item.clickInstantlyCompleteButtonDelegate = this.OnClickInstantlyCompleteButton;
        item.clickCancelButtonDelegate = this.OnClickCancelButton;
        item.clickExtractInfoButtonDelegate = this.OnClickExtractInfoButton; 
    }

    private void RemoveItem(GatherListItem item)
    {
        this.m_ScrollRect.Remove(item);
        this.CheckEmptyMessage();
    }

    public void OnClickCompleteButton(int idHero, GatherListItem item)
    {
        // The batch completion call is reused with a one-element list.
        List<int> idHeroList = new List<int>() { idHero };
        GiantHandler.Inst.doCompleteAssign(idHeroList).SetSuccessAction(() =>
        {
            UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.GATHER_FINISH);
            ShowRewardPopup(item);
        });
    }

    public void OnClickInstantlyCompleteButton(int idHero, GatherListItem item)
    {
        // Stops here when the Cash balance does not cover the item's instant cost, so no
        // confirmation popup opens.
        if (!AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Cash, item.instantlyCost, true))
        {
            return;
        }
        
        // The confirmation popup shows the Cash cost, and the server request runs only after OK.
        SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.COMMON_COMPLETE_INSTANTLY_ALERT, PlayerDataFieldType.Cash, item.instantlyCost).SetClickOKButtonAction(() =>
        {
            GiantHandler.Inst.doInstantlyCompleteAssign(idHero).SetSuccessAction(() =>
            {
                UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.GATHER_FINISH);
                ShowRewardPopup(item);
            });
        });
    }

    public void OnClickCancelButton(int idHero, GatherListItem item)
    {
        // Cancelling needs confirmation. On success the row is removed and no reward popup is
        // shown.
        SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.COMMON_STOP_ALERT).SetClickOKButtonAction(() =>
        {
            GiantHandler.Inst.doCancelAssign(idHero).SetSuccessAction(() =>
            {
                RemoveItem(item);
            });
        });
    }

    public void OnClickExtractInfoButton(int idHero, GatherListItem item)
    {
        PanelManager.inst.ShowPopup(m_ExtractItemInfoPopupPrefab, item.idAssign);
    }

    public void OnClickCompleteAllButton()
    {
        List<int> idHeroList = new List<int>();
        for (int i = 0; i < this.m_ScrollRect.count; i++)
        {
            GatherListItem gatherListItem = this.m_ScrollRect[i] as GatherListItem;
            if (gatherListItem.isComplete)
            {
                idHeroList.Add(gatherListItem.idHero);
            }
        }

        // With no complete items, a message is shown and no server request is made.
        if (idHeroList.Count <= 0)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.GATHER_NO_HAVE_COMPLETE_MSG);
            return;
        }

        GiantHandler.Inst.doCompleteAssign(idHeroList).SetSuccessAction(() =>
        {
            UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.GATHER_FINISH);
            GlobalPopupManager.Inst.ShowPopup<RewardResultListPopup>(m_RewardResultListPopupPrefab, RewardResultPopupType.Gather);
            // Rebuilds the whole list instead of removing the completed rows one by one.
            this.Init();
        });
    }

    /// <summary>
    /// Shared by normal and instant completion: shows the reward result popup, then removes the row
    /// and rechecks the panel state.
    /// </summary>
    private void ShowRewardPopup(GatherListItem item)
    {
        GlobalPopupManager.Inst.ShowPopup<RewardResultListPopup>(m_RewardResultListPopupPrefab, RewardResultPopupType.Gather);
        RemoveItem(item);
    }
}
