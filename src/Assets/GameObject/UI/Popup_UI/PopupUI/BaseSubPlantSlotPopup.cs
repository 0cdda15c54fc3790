/*
 * Drives the popup for upgrading, or first building, one production or storage slot of a base
 * plant. Show stores the owning panel, the plant item, the slot type and the slot index, then
 * UpdateUI reads the slot's level and upgrade timing and the matching datatable rows to fill
 * gauges, texts and buttons. OnClickBtn_Ok picks one of several paths from that cached state:
 * confirm a finished upgrade, complete a running one instantly, start an upgrade, offer to buy
 * missing resources, or show why the upgrade is blocked. Server success callbacks refresh the
 * panel and redraw through OnUpgraded. While an upgrade runs, a coroutine keeps the
 * instant-complete cost current and swaps in the confirm button when the end time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 기지 구조물 강화 팝업
/// </summary>
public class BaseSubPlantSlotPopup : PopupUI
{
    #region SerializeField

    [SerializeField]
    private Text m_Text_Title;                  // 강화 Header

    [SerializeField]
    private Text m_Text_SlotName;               // 슬롯명
    [SerializeField]
    private Image m_Img_SlotIcon;               // 슬롯 아이콘

    /// <summary>
    /// Hidden for a new slot and at max level; shown only for an ordinary upgrade, where the
    /// next-level text is also filled.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_After;             // UI 간격 조절을 위한 Obj
    [SerializeField]
    private Text m_Text_Lv;                     // 현재 레벨
    [SerializeField]
    private Text m_Text_NextLv;                 // 다음 레벨

    [SerializeField]
    private STButton m_UpgradeButton;
    [SerializeField]
    private STButton m_MaxLevelButton;

    [SerializeField]
    private Image m_Img_Icon01;                 // 게이지 아이콘 01
    [SerializeField]
    private STGauge m_Gauge01_Cur;              // 현재 게이지 01
    [SerializeField]
    private STGauge m_Gauge01_Next;             // 다음 게이지 01
    [SerializeField]
    private Text m_Text_Gauge01;                // 게이지 문구 01

    [SerializeField]
    private Image m_Img_Icon02;                 // 게이지 아이콘 02
    /// <summary>
    /// Active only for production slots; storage slots use a single gauge, so UpdateUI hides this
    /// group.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_02;                // 게이지 아이콘 02 UI 비활성화를 위한 Obj
    [SerializeField]
    private STGauge m_Gauge02_Cur;              // 현재 게이지 02
    [SerializeField]
    private STGauge m_Gauge02_Next;             // 다음 게이지 02
    [SerializeField]
    private Text m_Text_Gauge02;                // 게이지 문구 02

    [SerializeField]
    private UICostButtonLinker m_Cost;          // 비용 버튼
    [SerializeField]
    private Text m_Text_UpgradeBtn;             // 강화 버튼 텍스트
    /// <summary>
    /// UpdateUI shows the cost button and hides this one; only CompleteUpgradeUI reverses that.
    /// OnClickBtn_Ok reads this object's activeSelf to decide whether a click confirms a finished
    /// upgrade.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_ConfirmBtn;        // 확인 버튼
    [SerializeField]
    private GameObject m_Obj_CostBtn;           // 돈 버튼
    /// <summary>
    /// Shown while an upgrade is processing; otherwise shown unless the slot is at max level.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_Upgrade;           // 강화 버튼 UI 비활성화를 위한 Obj

    [SerializeField]
    private TimeTextLinker m_UpgradeTimeText;   // 강화 시간 텍스트
    [SerializeField]
    private Text m_Text_NextLevel;              //다음 단계 화면 조건 문구
    [SerializeField]
    private LayoutGroup m_LevelTextLayoutGroup;

    [SerializeField]
    private STEffectGenerator m_CompleteEffect; // 변신 완료됐을 때 효과

    /// <summary>
    /// Lowest fill for a "next" gauge, so that a small stat still gives a visible bar. When a next
    /// fill is raised to this value, the current fill is scaled by the same factor to keep their
    /// ratio.
    /// </summary>
    [SerializeField]
    private float m_MinGaugeValue = 0.15f;

    /// <summary>
    /// Its sprite switches between the instant-complete and the upgrade sprite, depending on
    /// whether the slot is processing.
    /// </summary>
    [SerializeField]
    private STImage m_CostButtonImage;
    [SerializeField]
    private SpriteSet m_ButtonSpriteSet;
    #endregion SerializeField

    #region Field

    // 부모 캐싱
    private BasePanel m_BasePanelHandler = null;

    /// <summary>
    /// 선택된 Item
    /// </summary>
    private BasePlantItem m_SelectedItem = null;

    /// <summary>
    /// 선택된 슬롯 타입
    /// </summary>
    private PlantSlotType m_SlotType;

    /// <summary>
    /// 선택된 슬롯 인덱스
    /// </summary>
    private int m_SlotIndex = 0;

    /// <summary>
    /// 누른 버튼의 강화 단계가 강화중인지
    /// </summary>
    private bool m_isProcessing = false;

    /// <summary>
    /// 강화 종료 시간
    /// </summary>
    private long m_UpgradeEndTime = 0L;

    /// <summary>
    /// 강화 최대 레벨
    /// </summary>
    private bool m_IsMaxLevel = false;

    /// <summary>
    /// 건축 즉시 완료 여부
    /// </summary>
    private bool m_IsFreeInstantlyComplete = false;

    /// <summary>
    /// 강화 필요 홀 레벨
    /// </summary>
    private int m_EnableHallLevel;

    /// <summary>
    /// 강화 즉시 완료 비용
    /// </summary>
    private int m_InstantlyCompleteCost = 0;

    /// <summary>
    /// 강화 비용 아이템 ID
    /// </summary>
    private int m_BuildCostItemID = 0;


    #endregion Field

    #region PopupUI Override Method

    /// <summary>
    /// Popup 활성화 시 불리는 함수
    /// </summary>
    protected override void OnEnable()
    {
        // 강화 즉시 완료 비용이 변경됐을 때를 위한 Delegate 추가
        AccountDataStore.instance.updateBuffEventDelegate += UpdateUI;
    }

    /// <summary>
    /// Popup 비활성화 시 불리는 함수
    /// </summary>
    protected override void OnDisable()
    {
        // Removes the handler added in OnEnable. Without this, each re-enable would add another
        // copy of UpdateUI to the multicast delegate.
        AccountDataStore.instance.updateBuffEventDelegate -= UpdateUI;
    }

    /// <summary>
    /// PopupUI를 보여줄 때 사용합니다.
    /// </summary>
    /// <param name="values"></param>
    public override void Show(params object[] values)
    {
        // The values must come in this order: panel, plant item, slot type, slot index. A wrong
        // type throws InvalidCastException, and fewer than four values throw
        // IndexOutOfRangeException.
        base.Show(values);

        m_BasePanelHandler = (BasePanel)values[0];

        m_SelectedItem = (BasePlantItem)values[1];
        m_SlotType = (PlantSlotType)values[2];
        m_SlotIndex = (int)values[3];

        // Must run after the four fields above are set, because UpdateUI reads the panel, the
        // item, the slot type and the index.
        UpdateUI();
        // Hidden on every open so that a completion effect from an earlier upgrade does not stay
        // visible.
        m_CompleteEffect.gameObject.SetActive(false);

        CompleteShowAnimation();
    }

    /// <summary>
    /// PopupUI를 숨길 때 사용합니다.
    /// </summary>
    /// <param name="values"></param>
    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    #endregion PopupUI Override Method

    #region Button CallBack

    /// <summary>
    /// 닫기 버튼 클릭
    /// </summary>
    public void OnClickBtn_Close()
    {
        Hide();
    }

    /// <summary>
    /// 강화하기 버튼 클릭
    /// </summary>
    public void OnClickBtn_Ok()
    {
        // 강화 완료가 필요하면
        if (m_Obj_ConfirmBtn.activeSelf)
        {
            // The confirm button is shown only after the upgrade timer has run out, so this click
            // asks the server to finalize the upgrade instead of starting a new one.
            OnClickConfirmButton();

            return;
        }

        // 버프 이벤트 적용 검사
        if (!m_Cost.IsCheckBuffEvent)
        {
            // Returns without any message when the cost linker reports that the buff-event check
            // failed.
            return;
        }

        // 강화 가능 상태일 때
        if (m_Cost.IsEnable)
        {
            // 강화에 필요한 비용을 가진 상태일 때
            if (m_Cost.IsEnoughCost)
            {
                // The building enum is cast to the int id the server calls expect. In the direct
                // upgrade requests below, the third argument is 0; in the purchase-resources path
                // further down, it is 1.
                int idPlant = (int)m_SelectedItem.idBuilding;

                // 강화 중이라면 
                if (m_isProcessing)
                {
                    // Compares the current server time with the end time cached by UpdateUI. If
                    // time remains, the click completes the upgrade instantly. If none remains but
                    // the confirm button is not shown yet, the popup just closes.
                    if (GiantHandler.Inst.serverTime < m_UpgradeEndTime)
                    {
                        // The completion request is built once, so it can either run directly or
                        // be handed to the confirmation popup as its OK action.
                        Action buildCompleteAction = delegate ()
                        {
                            GiantHandler.Inst.doInstantlyCompleteUpgrade(idPlant, m_SlotIndex, m_SlotType)
                                .SetSuccessAction(OnCompleteUpgradeResult);
                        };

                        if (!m_IsFreeInstantlyComplete)
                        {
                            // The cost shown is the last value written to m_InstantlyCompleteCost
                            // by CheckInstantlyCompleteUpgrade. The extra argument 12 is passed
                            // through as is.
                            SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.COMMON_COMPLETE_INSTANTLY_ALERT, 12, m_InstantlyCompleteCost)
                                .SetClickOKButtonAction(buildCompleteAction);
                        }
                        else
                        {
                            // A free completion skips the confirmation popup and sends the request
                            // at once.
                            buildCompleteAction.Invoke();
                        }
                    }
                    else
                    {
                        Hide();
                    }

                    // Returning here keeps a slot that is already processing from also sending a
                    // new upgrade request.
                    return;
                }

                // 해당 강화 슬롯 강화
                switch (m_SlotType)
                {
                    // 생산
                    case PlantSlotType.Production:
                        // 서버로부터 종료 시간 받아옴
                        GiantHandler.Inst.doUpgradeProduction(idPlant, m_SlotIndex, 0)
                            .SetSuccessAction(DoUpgradeResult);
                        break;

                    // 저장
                    case PlantSlotType.Storage:
                        // 서버로부터 종료 시간 받아옴
                        GiantHandler.Inst.doUpgradeStorage(idPlant, m_SlotIndex, 0)
                            .SetSuccessAction(DoUpgradeResult);
                        break;
                }
            }
            else
            {
                // Not enough cost. With Cash, the linker's default handling runs. For any other
                // cost type, the player is offered the missing resource, and on OK the upgrade is
                // sent with the third argument set to 1.
                if (m_Cost.GetCostType == PlayerDataFieldType.Cash)
                {
                    m_Cost.DefaultNotEnoughAction();
                }
                else
                {
                    // A single-entry list: the cost item id is converted to its data field type
                    // and paired with the cost value the linker currently holds.
                    List<KeyValuePair<PlayerDataFieldType, int>> rewards =
                        new List<KeyValuePair<PlayerDataFieldType, int>>();
                    rewards.Add(new KeyValuePair<PlayerDataFieldType, int>(SpecialItemID.CovertToDataFieldType(m_BuildCostItemID), m_Cost.GetCostValue));

                    SystemPopupManager.Inst.ShowTwobuttonCostRewardPopup(
                        Datatable.Inst.GetUIText(UITextEnum.PURCHASE_NEEDED_RESOURCE), rewards)
                        .SetClickOKButtonAction(
                            delegate ()
                            {
                                // The id is read again inside the delegate, so it comes from
                                // m_SelectedItem at the moment OK is pressed.
                                int idPlant = (int)m_SelectedItem.idBuilding;

                                // 해당 강화 슬롯 강화
                                switch (m_SlotType)
                                {
                                    // 생산
                                    case PlantSlotType.Production:
                                        GiantHandler.Inst.doUpgradeProduction(idPlant, m_SlotIndex, 1)
                                            .SetSuccessAction(DoUpgradeResult);
                                        break;

                                    // 저장
                                    case PlantSlotType.Storage:
                                        GiantHandler.Inst.doUpgradeStorage(idPlant, m_SlotIndex, 1)
                                            .SetSuccessAction(DoUpgradeResult);
                                        break;
                                }
                            }
                        );
                }
            }
        }
        else
        {
            // The reasons are checked in order and the first match wins: the account-wide plant-up
            // flag, then max level, then hall level, and otherwise a resource shortage. For
            // example, a max-level slot with the flag off shows the BASE_PLANT_SLOT_UPGRADE_MAX
            // text.
            string msg = "";

            if (!AccountDataStore.instance.baseData.isEnablePlantUp)
            {
                msg = Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_SLOT_UPGRADE_MAX);
            }
            else if (m_IsMaxLevel)
            {
                msg = Datatable.Inst.GetUIText(UITextEnum.COMMON_MAXLEVEL_TEXT);
            }
            else if (PlayerDataStore.PlayerData.HallLv < m_EnableHallLevel)
            {
                msg = Datatable.Inst.GetUIText(UITextEnum.COMMON_HALL_LEVEL_LACK);
            }
            else
            {
                msg = Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, Datatable.Inst.GetItemName(m_BuildCostItemID));
            }

            GlobalSystemRewardMsgHandler.instance.ShowMessage(msg);
        }
    }

    /// <summary>
    /// MAX 버튼 클릭
    /// </summary>
    public void OnClickBtn_Max()
    {
        // The Max button does nothing but show the max-level message.
        GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_LEVELUP_MAXLEVEL);
    }

    #endregion Button CallBack

    #region Method - UI

    /// <summary>
    /// UI 정보 갱신
    /// </summary>
    private void UpdateUI()
    {
        // Stops a running CheckInstantlyCompleteUpgrade before this method may start it again, so
        // two loops never write the cost at the same time.
        StopAllCoroutines();

        BUILDING idBuilding = m_SelectedItem.idBuilding;
        // The slot lists in the plant data give the current level and timing; the datatable rows
        // give stats, costs and build time per level.
        GiantPlantData plantData = m_SelectedItem.GetPlantData();
        Datatable.BaseBuilding dtBase = m_SelectedItem.GetDtBaseBuilding();

        // These are reset on every redraw. m_EnableHallLevel stays 1 when there is no next level.
        m_IsMaxLevel = false;
        m_EnableHallLevel = 1;
        bool newPlant = false;

        // curLevel stays 0 when the slot index is past the end of the slot list. Such a slot is
        // treated as a new slot to build.
        int curLevel = 0, upgradeCost = 0;
        m_BuildCostItemID = default(int);
        long curUpgradeTime = 0;
        int nextUpgradeTime = 0;

        // UI 초기화
        m_Gauge01_Cur.fillAmount = 0;
        // All four gauges are cleared first, so a value left from another slot type cannot remain.
        m_Gauge02_Cur.fillAmount = 0;
        m_Gauge01_Next.fillAmount = 0;
        m_Gauge02_Next.fillAmount = 0;

        // The cost button is the default. The confirm button appears only through
        // CompleteUpgradeUI.
        m_Obj_ConfirmBtn.SetActive(false);
        m_Obj_CostBtn.SetActive(true);

        // 슬롯 타입에 따른 UI 변경
        switch (m_SlotType)
        {
            // 생산
            case PlantSlotType.Production:
                {
                    // The last production row is the denominator for both gauges, so a fill is the
                    // stat divided by its max-level value.
                    Datatable.PlantProduction dtMax = m_SelectedItem.GetDtPlantProductionLast();

                    m_Text_SlotName.text = dtBase.PlantProductionName;
                    m_Img_SlotIcon.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Production, idBuilding);

                    m_Img_Icon01.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Resource01, idBuilding);

                    m_Img_Icon02.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Resource02, idBuilding);
                    // Production shows a second gauge for capacity beside production power.
                    m_Obj_02.SetActive(true);

                    // 현재 레벨 및 강화 종료 시간 // SlotIndex에 Data가 없다는 것은 건설중인 상태
                    if (m_SlotIndex < plantData.productSlot.Count)
                    {
                        // The slot entry gives the level, the upgrade time and the end time.
                        // upgradeTime above zero later marks the slot as processing.
                        var data = plantData.productSlot[m_SlotIndex];
                        curLevel = data.level;
                        curUpgradeTime = data.upgradeTime;
                        m_UpgradeEndTime = data.upgradeEndTime;
                    }

                    Datatable.PlantProduction dtCurrent = null;
                    // The row for level + 1 describes the next step; a null row means max level.
                    // Free instant completion is allowed only when that row has IsFreeComplete ==
                    // 1 and the slot index is 0.
                    Datatable.PlantProduction dtNext = m_SelectedItem.GetDtPlantProduction(curLevel + 1);

                    // 기본 생산 건물일 때
                    m_IsFreeInstantlyComplete = dtNext != null && ((dtNext.IsFreeComplete == 1) && m_SlotIndex == 0);

                    int curProductionPower, curCapacity;
                    // At level 0 there is no current row, so the current stats count as zero and
                    // the slot is flagged as new.
                    if (curLevel > 0)
                    {
                        dtCurrent = m_SelectedItem.GetDtPlantProduction(curLevel);

                        curProductionPower = dtCurrent.ProductionPower;
                        curCapacity = dtCurrent.Capacity;
                    }
                    else
                    {
                        newPlant = true;
                        curProductionPower = 0;
                        curCapacity = 0;
                    }
     
                    int nextProductionPower;
                    int nextCapacity;

                    // The gauge text shows the current value with the gain in brackets. For
                    // example, power 10 with a next value of 15 gives the label, then "10 (+5)".
                    if (dtNext != null)
                    {
                        m_EnableHallLevel = dtNext.EnableHallLevel;

                        nextProductionPower = dtNext.ProductionPower;
                        nextCapacity = dtNext.Capacity;

                        m_BuildCostItemID = dtNext.CostItemID;
                        upgradeCost = dtNext.CostValue();
                        nextUpgradeTime = dtNext.BuildTime;

                        m_Text_Gauge01.text = AL.Util.StringFormat("{0}{1} (+{2})", Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_PRODUCTION_POWER)
                                                                          , curProductionPower, nextProductionPower - curProductionPower);

                        m_Text_Gauge02.text = AL.Util.StringFormat("{0}{1} (+{2})", Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_PRODUCTION_CAPACITY)
                                                                            , curCapacity, nextCapacity - curCapacity);
                    }
                    else // Max Level
                    {
                        // The max-level branch reads dtCurrent, which is loaded only when curLevel
                        // > 0. The next values copy the current ones, so both gauges show the same
                        // fill.
                        m_IsMaxLevel = true;

                        nextProductionPower = dtCurrent.ProductionPower;
                        nextCapacity = dtCurrent.Capacity;

                        m_Text_Gauge01.text = AL.Util.StringFormat("{0}{1}", Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_PRODUCTION_POWER), curProductionPower);
                        m_Text_Gauge02.text = AL.Util.StringFormat("{0}{1}", Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_PRODUCTION_CAPACITY), curCapacity);
                    }

                    // 게이지 갱신
                    m_Gauge01_Next.fillAmount = (float)nextProductionPower / (float)dtMax.ProductionPower;
                    // Example: capacity 200 against a max of 1000 gives a fill of 0.2.
                    m_Gauge02_Next.fillAmount = (float)nextCapacity / (float)dtMax.Capacity;
                    m_Gauge01_Cur.fillAmount = (float)curProductionPower / (float)dtMax.ProductionPower;
                    m_Gauge02_Cur.fillAmount = (float)curCapacity / (float)dtMax.Capacity;

                    // For an existing slot, a next fill below the minimum is raised to that
                    // minimum, and the current fill is scaled in proportion. For example, with a
                    // minimum of 0.15, current 0.05 and next 0.1, current becomes 0.05 / 0.1 ×
                    // 0.15 = 0.075 and next becomes 0.15.
                    if (curLevel > 0)
                    {
                        // 다음이 넘어가는 것이 안보이게 처리
                        if (m_Gauge01_Next.fillAmount < m_MinGaugeValue)
                        {
                            float newValue;

                            newValue = m_Gauge01_Cur.fillAmount / m_Gauge01_Next.fillAmount
                                                                * m_MinGaugeValue;

                            m_Gauge01_Cur.fillAmount = newValue;
                            m_Gauge01_Next.fillAmount = m_MinGaugeValue;
                        }
                        if (m_Gauge02_Next.fillAmount < m_MinGaugeValue)
                        {
                            float newValue;

                            newValue = m_Gauge02_Cur.fillAmount / m_Gauge02_Next.fillAmount
                                                               * m_MinGaugeValue;

                            m_Gauge02_Cur.fillAmount = newValue;
                            m_Gauge02_Next.fillAmount = m_MinGaugeValue;
                        }
                    }
                    else
                    {
                        // For a new slot, only the next gauges are lifted to the minimum, and the
                        // current gauges are reset to zero.
                        if (m_Gauge01_Next.fillAmount < m_MinGaugeValue)
                        {
                            m_Gauge01_Next.fillAmount = m_MinGaugeValue;
                        }
                        if (m_Gauge02_Next.fillAmount < m_MinGaugeValue)
                        {
                            m_Gauge02_Next.fillAmount = m_MinGaugeValue;
                        }

                        m_Gauge01_Cur.fillAmount = 0;
                        m_Gauge02_Cur.fillAmount = 0;
                    }
                }
                break;

            // 저장
            case PlantSlotType.Storage:
                {
                    // Storage uses the last storage row as the gauge denominator and fills only
                    // the first gauge.
                    Datatable.PlantStorage dtMax = m_SelectedItem.GetDtPlantStorageLast();

                    m_Text_SlotName.text = dtBase.PlantStorageName;
                    m_Img_SlotIcon.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Storage, idBuilding);

                    m_Img_Icon01.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Resource03, idBuilding);
                    // Storage has no second stat, so the second gauge group is hidden.
                    m_Obj_02.SetActive(false);

                    // 현재 레벨 및 강화 종료 시간 // SlotIndex에 Data가 없다는 것은 건설중인 상태
                    if (m_SlotIndex < plantData.storageSlot.Count)
                    {
                        var data = plantData.storageSlot[m_SlotIndex];
                        curLevel = data.level;
                        curUpgradeTime = data.upgradeTime;
                        m_UpgradeEndTime = data.upgradeEndTime;
                    }

                    Datatable.PlantStorage dtCurrent = null;
                    // Same lookup as for production: a null next row means max level, and free
                    // completion needs IsFreeComplete == 1 on slot index 0.
                    Datatable.PlantStorage dtNext = m_SelectedItem.GetDtPlantStorage(curLevel + 1);
                    // 기본 생산 건물일 때
                    m_IsFreeInstantlyComplete = dtNext != null && ((dtNext.IsFreeComplete == 1) && m_SlotIndex == 0);

                    int curCapacity;
                    if (curLevel > 0)
                    {
                        dtCurrent = m_SelectedItem.GetDtPlantStorage(curLevel);
                        curCapacity = dtCurrent.Capacity;
                        // Here the current fill is set before the next fill, so the rescale below
                        // can use it.
                        m_Gauge01_Cur.fillAmount = (float)curCapacity / (float)dtMax.Capacity;
                    }
                    else
                    {
                        newPlant = true;
                        curCapacity = 0;
                        m_Gauge01_Cur.fillAmount = 0;
                    }

                    int nextCapacity;

                    if (dtNext != null)
                    {
                        m_EnableHallLevel = dtNext.EnableHallLevel;

                        nextCapacity = dtNext.Capacity;

                        m_BuildCostItemID = dtNext.CostItemID;
                        upgradeCost = dtNext.CostValue();
                        nextUpgradeTime = dtNext.BuildTime;

                        m_Text_Gauge01.text = AL.Util.StringFormat("{0}{1} (+{2})", Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_STORAGE_CAPACITY)
                                                                          , curCapacity, nextCapacity - curCapacity);
                    }
                    else // Max Level
                    {
                        m_IsMaxLevel = true;

                        // As in production, this relies on curLevel > 0, since dtCurrent is loaded
                        // only then.
                        nextCapacity = dtCurrent.Capacity;

                        m_Text_Gauge01.text = AL.Util.StringFormat("{0}{1}", Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_STORAGE_CAPACITY), curCapacity);
                    }

                    // 게이지 갱신
                    m_Gauge01_Next.fillAmount = (float)nextCapacity / (float)dtMax.Capacity;
                    // The rescale runs for any level. For a new slot the current fill is 0, so it
                    // stays 0 while next is raised.
                    if (m_Gauge01_Next.fillAmount < m_MinGaugeValue)
                    {
                        float newValue;

                        newValue = m_Gauge01_Cur.fillAmount / m_Gauge01_Next.fillAmount
                                                            * m_MinGaugeValue;

                        m_Gauge01_Cur.fillAmount = newValue;
                        m_Gauge01_Next.fillAmount = m_MinGaugeValue;
                    }
                }
                break;
        }

        // A new slot at level 0 is shown as level 1. The value 45 is passed through as is.
        Giant.Util.SetCommonLevel(m_Text_Lv, (curLevel > 0 ? curLevel : 1), 45);

        // 강화 및 건축
        if (newPlant)
        {
            // New slot: the "add slot" title is shown, and the next-level part is hidden.
            m_Text_Title.text = Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_SLOT_ADD);
            m_Obj_After.SetActive(false);

            m_UpgradeButton.gameObject.SetActive(true);
            m_MaxLevelButton.gameObject.SetActive(false);
        }
        else if (m_IsMaxLevel)
        {
            // Max level: only the Max button is shown, so clicks go to OnClickBtn_Max.
            m_Text_Title.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_MAXLEVEL_TEXT);
            m_Obj_After.SetActive(false);

            m_UpgradeButton.gameObject.SetActive(false);
            m_MaxLevelButton.gameObject.SetActive(true);
        }
        else
        {
            // Ordinary upgrade: the next-level text is shown beside the current level.
            m_Text_Title.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_UPGRADE);
            m_Obj_After.SetActive(true);
            Giant.Util.SetCommonLevel(m_Text_NextLv, curLevel + 1, 45);

            m_UpgradeButton.gameObject.SetActive(true);
            m_MaxLevelButton.gameObject.SetActive(false);
        }

        // 강화 여부에 따른 UI
        m_isProcessing = curUpgradeTime > 0;
        // Processing is derived from upgradeTime alone. A slot with no data has upgradeTime 0, so
        // it never counts as processing.
        if (m_isProcessing)
        {
            // 진행 중이면
            m_Obj_Upgrade.SetActive(true);
            // The timer text counts down using the server start and end times of the running
            // upgrade.
            m_UpgradeTimeText.SetServerEndTime(curUpgradeTime, m_UpgradeEndTime);
        }
        else
        {
            // At max level with no upgrade running, the method returns here. The cost setup, the
            // hall-level hint and the layout rebuild below are skipped.
            m_Obj_Upgrade.SetActive(!m_IsMaxLevel);

            // 최대 레벨일 때
            if (m_IsMaxLevel)
            {
                return;
            }
            // 강화 시간 표기
            m_UpgradeTimeText.SetTime(nextUpgradeTime);
            // When idle, the timer shows the full build time of the next level with a full gauge.
            m_UpgradeTimeText.SetGaugeFillAmount(1f, false);
        }

        if (m_isProcessing)
        {
            // The coroutine is started by name. The StopAllCoroutines call at the top of this
            // method stops it on the next redraw.
            m_CostButtonImage.sprite = m_ButtonSpriteSet.GetSprite(SpriteType.Base_Plant_Button_InstantlyComplete);
            StartCoroutine("CheckInstantlyCompleteUpgrade");
        }
        else
        {
            m_CostButtonImage.sprite = m_ButtonSpriteSet.GetSprite(SpriteType.Base_Plant_Button_Upgrade);

            // The cost linker stores this flag. OnClickBtn_Ok reads it back as m_Cost.IsEnable to
            // choose between upgrading and showing a reason.
            bool isActive = !m_IsMaxLevel && (PlayerDataStore.PlayerData.HallLv >= m_EnableHallLevel) && AccountDataStore.instance.baseData.isEnablePlantUp;

            // 최대 레벨일 때
            if (m_IsMaxLevel)
            {
                return;
            }

            // 강화 버튼에 비용 증가 연결
            m_Cost.SetEnableAndEnoughCostType(m_BuildCostItemID,
                                              isActive,
                                              upgradeCost,
                                              BUFF_EVENT.BUILDING_COST);

            // 강화 버튼 텍스트 설정
            m_Text_UpgradeBtn.text = (newPlant) ? Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_SLOT_BUILD)
                                             : Datatable.Inst.GetUIText(UITextEnum.COMMON_UPGRADE);
        }

        // 다음 건축단계를 위한 조건 안내
        if ((m_EnableHallLevel > PlayerDataStore.PlayerData.HallLv) && (!m_IsMaxLevel))
        {
            // The hint appears only when the next level needs a higher hall level than the player
            // has.
            m_Text_NextLevel.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_NEXT_ENABLE_HALL_LEVEL_TEXT, new object[] { m_EnableHallLevel });
        }
        else
        {
            m_Text_NextLevel.text = string.Empty;
        }

        // Forces the level texts' layout to be rebuilt now, because their contents changed in this
        // pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_LevelTextLayoutGroup.transform as RectTransform);
    }

    /// <summary>
    /// UI 갱신
    /// </summary>
    private void OnUpgraded()
    {
        // Panel data is refreshed first, so that UpdateUI reads the slot state that follows the
        // server result.
        m_BasePanelHandler.RefreshData(false);

        UpdateUI();
    }

    /// <summary>
    /// 즉시 완료시 코스트 갱신
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckInstantlyCompleteUpgrade()
    {
        // Updates the instant-complete cost on the cost button until the server time reaches
        // m_UpgradeEndTime, then switches to the confirm state.
        float untilNextCheck = 0;

        long curTime = GiantHandler.Inst.serverTime;

        m_Text_UpgradeBtn.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_COMPLETE_INSTANTLY);

        // A free completion is set to a Cash cost of 0 once, before the loop.
        if (m_IsFreeInstantlyComplete)
        {
            m_Cost.SetEnoughCostType(PlayerDataFieldType.Cash, 0, BUFF_EVENT.NONE);
        }

        while (curTime < m_UpgradeEndTime)
        {
            // 무료일 때
            if (m_IsFreeInstantlyComplete)
            {
                m_Cost.SetText(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE), false);
                // In the free case, the loop waits the whole remaining time in one step: the
                // difference is scaled by 0.001, so for example 30000 becomes 30 seconds.
                yield return new WaitForSecondsRealtime(0.001f * (m_UpgradeEndTime - curTime));
            }
            else
            {
                // GetCompleteCost returns the current cost and, through untilNextCheck, how long
                // to wait before computing it again.
                m_InstantlyCompleteCost = Giant.Util.GetCompleteCost(curTime,
                                                               m_UpgradeEndTime,
                                                               Datatable.Inst.settingData.InstantCompleteCostOnBuild,
                                                               out untilNextCheck);

                m_Cost.SetEnoughCostType(PlayerDataFieldType.Cash, m_InstantlyCompleteCost, BUFF_EVENT.NONE);
                // WaitForSecondsRealtime ignores Time.timeScale, so the countdown does not stop if
                // game time is paused.
                yield return new WaitForSecondsRealtime(untilNextCheck);
            }

            // Server time is read again after each wait, so the loop ends once the end time has
            // passed.
            curTime = GiantHandler.Inst.serverTime;
        }

        // Runs only when the loop ends without being stopped. A redraw that stops the coroutine
        // skips this step.
        CompleteUpgradeUI();
    }

    /// <summary>
    /// 강화 완료 UI 처리
    /// </summary>
    private void CompleteUpgradeUI()
    {
        // The cost button is swapped for the confirm button, which OnClickBtn_Ok detects through
        // activeSelf.
        m_Obj_ConfirmBtn.SetActive(true);
        m_Obj_CostBtn.SetActive(false);
        m_UpgradeTimeText.SetGaugeFillAmount(1f, false);
        m_UpgradeTimeText.SetText(Datatable.Inst.GetUIText(UITextEnum.COMMON_COMPLETE));
    }

    /// <summary>
    /// 강화 종료시간 가지고 오기
    /// </summary>
    /// <param name="slotTpye"></param>
    /// <param name="slotIndex"></param>
    /// <returns></returns>
    private long GetUpgradeEndTime(PlantSlotType slotTpye, int slotIndex)
    {
        // Reads the item's current plant data. It returns 0 when the slot index has no entry;
        // every slot type other than Production is looked up in the storage list.
        GiantPlantData plantData = m_SelectedItem.GetPlantData();

        switch (slotTpye)
        {
            case PlantSlotType.Production:

                if (slotIndex < plantData.productSlot.Count)
                {
                    return plantData.productSlot[slotIndex].upgradeEndTime;
                }

                break;
            default:

                if (slotIndex < plantData.storageSlot.Count)
                {
                    return plantData.storageSlot[slotIndex].upgradeEndTime;
                }

                break;
        }

        return 0L;
    }

    #endregion Method - UI

    #region Method - Etc

    /// <summary>
    /// 강화 완료 결과
    /// </summary>
    private void OnCompleteUpgradeResult()
    {
        // Reports the level-related tutorial triggers after a completed upgrade.
        UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.PLANT_PRODUCTION_LV,
                                                      EVENT_TRIGGER.PLANT_STORAGE_LV,
                                                      EVENT_TRIGGER.ANY_PLANT_LV,
                                                      EVENT_TRIGGER.BUILD_PLANT_FULLSET);

        BasePanel.instance.baseWorkingIconLinker.HideWorkingIcon(m_SelectedItem.transform);

        SoundManager.instance.PlayEffect(SoundEffect.ItemSummon);

        // The effect is switched off before being switched on, so it starts again even if it is
        // still playing. Its completion action hides it afterward.
        m_CompleteEffect.gameObject.SetActive(false);
        m_CompleteEffect.SetOnCompleteAction(() => m_CompleteEffect.gameObject.SetActive(false));
        m_CompleteEffect.gameObject.SetActive(true);

        // Refreshes the panel and redraws this popup with the new level.
        OnUpgraded();
    }

    /// <summary>
    /// 확인버튼 눌렀을 때 
    /// </summary>
    private void OnClickConfirmButton()
    {
        // Sends the completion request that matches the slot type. Both success paths go to
        // OnCompleteUpgradeResult.
        int idPlant = (int)m_SelectedItem.idBuilding;

        // 해당 강화 슬롯 강화
        switch (m_SlotType)
        {
            // 생산
            case PlantSlotType.Production:
                GiantHandler.Inst.doCompleteUpgradeProduction(idPlant, m_SlotIndex)
                    .SetSuccessAction(OnCompleteUpgradeResult);
                break;

            // 저장
            case PlantSlotType.Storage:
                GiantHandler.Inst.doCompleteUpgradeStorage(idPlant, m_SlotIndex)
                    .SetSuccessAction(OnCompleteUpgradeResult);
                break;
        }
    }

    /// <summary>
    /// 강화 결과
    /// </summary>
    private void DoUpgradeResult()
    {
        // The working icon's end time is looked up from the item's plant data before OnUpgraded
        // refreshes the panel.
        BasePanel.instance.baseWorkingIconLinker.ShowWorkingIcon(m_SelectedItem.transform, GetUpgradeEndTime(m_SlotType, m_SlotIndex));

        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ANY_PLANT_START_BUILD);
        OnUpgraded();
    }

    #endregion Method - Etc

}
