/*
 * Shows one group battle chest slot by its slot ID and drives its start, instant-complete and open
 * actions through server requests. SetData stores the slot and a parent callback, then calls
 * UpdateUI, which reads the chest from the account store and switches between empty, not started,
 * counting down and complete views. While the chest counts down, the timer's per-update hook
 * recomputes the instant-complete cost, and the timer's end hook redraws the slot. After each
 * successful server action the slot redraws and then calls the parent callback.
 */
using UnityEngine;

public class PurchaseRaceBoxItem : STScrollRectItem, INeedCheckItem
{
    [SerializeField] private GameObject m_EmptyObject = null;
    [SerializeField] private GameObject m_NotEmptyObject = null;
    [SerializeField] private GameObject m_InstantlyCompleteObject = null;
    [SerializeField] private GameObject m_BoxOpenObject = null;
    [SerializeField] private GameObject m_NotStartObject = null;
    [SerializeField] private GameObject m_GaugeObject = null;
    [SerializeField] private STButton m_StartButton = null;
    [SerializeField] private STImage m_BoxImage = null;
    [SerializeField] private STImage m_GroupImage = null;
    [SerializeField] private TimeTextLinker m_RemainTimeText = null;
    [SerializeField] private STText m_CompleteText = null;
    [SerializeField] private STText m_OpenTotalTimeText = null;
    [SerializeField] private SpriteSet m_BoxSpriteSet = null;
    [SerializeField] private SpriteSet m_GroupIconSpriteSet = null;
    [SerializeField] private UICostButtonLinker m_InstantlyCompleteCostLinker = null;
    [SerializeField] private RewardResultPopup m_RewardResultPopupPrefab = null;

    private int m_IDSlot = 0;
    private int m_Grade = 0;
    /// <summary>
    /// Last computed cash cost to finish the chest at once; the instant-complete click reads it.
    /// </summary>
    private int m_InstantlyCompleteCost = 0;
    private GiantGroupBattleChestData m_GroupBattleChest = null;

    private System.Action m_UpdateCB;

    protected override void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the same timer never calls a destroyed
        // item.
        m_RemainTimeText.timeEndAction += this.UpdateUI;
    }

    protected override void OnDestroy()
    {
        m_RemainTimeText.timeEndAction -= this.UpdateUI;
    }

    public PurchaseRaceBoxItem SetData(int idSlot, System.Action updateCB)
    {
        m_IDSlot = idSlot;
        m_UpdateCB = updateCB;
        UpdateUI();
        return this;
    }

    private void UpdateUI()
    {
        // If the slot has no chest, nothing is changed and the previous display stays.
        if (!AccountDataStore.instance.groupBattleChest.ContainsKey(m_IDSlot))
            return;

        m_GroupBattleChest = AccountDataStore.instance.groupBattleChest[m_IDSlot];
        m_Grade            = m_GroupBattleChest.grade;

        bool isEmpty = m_Grade <= (int)BOXGRADE.NONE;
        m_EmptyObject.SetActive(isEmpty);
        m_NotEmptyObject.SetActive(!isEmpty);
        m_InstantlyCompleteObject.SetActive(false);
        // Cleared on each redraw so the cost hook only runs for a chest that is started and not
        // complete, where it is set again below.
        m_RemainTimeText.onUpdateAction = null;

        if (!isEmpty)
        {
            bool isComplete = m_GroupBattleChest.isComplete;

            // Grades map onto consecutive sprites from Race_Box_1: grade 1 gives Race_Box_1, grade
            // 3 gives Race_Box_3.
            m_BoxImage.sprite = m_BoxSpriteSet.GetSprite(SpriteType.Race_Box_1 + m_Grade - 1);

            // 그룹 박스
            if (m_GroupBattleChest.group != (int)GiantGroup.NONE)
            {
                m_GroupImage.gameObject.SetActive(true);
                m_GroupImage.sprite = m_GroupIconSpriteSet.GetSprite(SpriteType.Race_Group_1 + m_GroupBattleChest.group - 1);
            }
            else
            {
                m_GroupImage.gameObject.SetActive(false);
            }

            m_BoxOpenObject.SetActive(isComplete);
            m_CompleteText .gameObject.SetActive(isComplete);
            m_RemainTimeText.gameObject.SetActive(!isComplete);

            m_OpenTotalTimeText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_HH, m_GroupBattleChest.openTotalHour, m_OpenTotalTimeText.fontSize);

            if (!isComplete)
            {
                // The timer runs from the chest's start to its end time; a complete chest just
                // shows a full gauge instead.
                m_RemainTimeText.SetServerEndTime(m_GroupBattleChest.startTime, m_GroupBattleChest.endTime);
            }
            else
            {
                m_RemainTimeText.SetGaugeFillAmount(1, true);
            }

            // A start time of 0 marks a chest that has not been started.
            bool isStart = m_GroupBattleChest.startTime != 0;

            m_NotStartObject.SetActive(!isStart);
            m_GaugeObject   .SetActive(isStart);
            m_InstantlyCompleteObject.SetActive(!isComplete && isStart);

            if (!isComplete && isStart)
            {
                UpdateInstantlyCompleteCost();
                m_RemainTimeText.onUpdateAction = UpdateInstantlyCompleteCost;
            }

            m_StartButton.gameObject.SetActive(AccountDataStore.instance.IsEnableStartGroupBattleChest());
        }
    }

    private void UpdateInstantlyCompleteCost()
    {
        // The cost is derived from the time left between server time and end time, using the group
        // battle setting, so it changes as the countdown advances.
        m_InstantlyCompleteCost = Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, m_GroupBattleChest.endTime, Datatable.Inst.settingData.InstantCompleteCostOnGroupBattle);
        m_InstantlyCompleteCostLinker.SetEnoughCostType(PlayerDataFieldType.Cash, m_InstantlyCompleteCost);
    }

    public void OnClickBtn_Start()
    {
        GiantHandler.Inst.doStartGroupBattleChest(m_IDSlot)
            .SetSuccessAction(() =>
            {
                UpdateUI();

                if (m_UpdateCB != null)
                    m_UpdateCB();
            });
    }

    public void OnClickBtn_InstantlyComplete()
    {
        // Without enough cash the click does nothing, and no confirmation popup is shown.
        if (!AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Cash, m_InstantlyCompleteCost))
            return;

        SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.COMMON_COMPLETE_INSTANTLY_ALERT, PlayerDataFieldType.Cash, m_InstantlyCompleteCost)
            .SetClickOKButtonAction(() =>
            {
                // The grade is read before the request is sent and passed to the reward popup.
                int grade = AccountDataStore.instance.groupBattleChest[m_IDSlot].grade;

                GiantHandler.Inst.doInstantlyGroupBattleChest(m_IDSlot)
                    .SetSuccessAction(() =>
                    {
                        GlobalPopupManager.Inst.ShowPopup(m_RewardResultPopupPrefab, RewardResultPopupType.GroupBox, grade)
                            .SetShowPopupAction(() =>
                            {
                                UpdateUI();

                                if (m_UpdateCB != null)
                                    m_UpdateCB();
                            });
                    });
            });
    }

    public void OnClickBtn_Open()
    {
        int grade = AccountDataStore.instance.groupBattleChest[m_IDSlot].grade;

        GiantHandler.Inst.doTakeGroupBattleChest(m_IDSlot)
            .SetSuccessAction(() =>
            {
                GlobalPopupManager.Inst.ShowPopup(m_RewardResultPopupPrefab, RewardResultPopupType.GroupBox, grade)
                    .SetShowPopupAction(() =>
                    {
                        UpdateUI();

                        if (m_UpdateCB != null)
                            m_UpdateCB();
                    });
            });
    }

    /// <summary>
    /// Always reports the urgent relic box item with a count of 0 and returns true.
    /// </summary>
    public bool OnNeedCheckItem(out int idItem, out int count)
    {
        idItem = (int)DatatableKey.ItemBaseKey.URGENT_RELIC_BOX;
        count = 0;
        return true;
    }
}
