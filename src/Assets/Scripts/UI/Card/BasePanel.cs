/*
 * Runs the base screen as a single static instance: opening clears the selection, refreshes the
 * selected plant and the raid shield, and shows the battle alert only on the first open. Clicking
 * a building calls ChangeIDBuilding to move the highlight, then opens a navigator whose buttons
 * depend on the building type. Navigator clicks come back to OnClickNavigationButton, which
 * switches on the current building to open popups or push panels. Server requests through
 * GiantHandler finish in success actions that refresh data and play effects. m_SelectedItem and
 * m_IDBuilding are shared state, and plant actions expect m_SelectedItem to be set by
 * OnClickBaseItem or ShowPlantPopupTutorial first.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class BasePanel : Panel {

    /// <summary>
    /// Assigned in Awake and returned by the static instance property.
    /// </summary>
    private static BasePanel s_Instance;

    /// <summary>
    /// These prefabs serve as keys for GlobalPopupManager: the same reference is used to show a
    /// popup, look up an open one, and hide it.
    /// </summary>
    [SerializeField] HallUpgradePopup m_HallUpgradePopupPreab;
    [SerializeField] BaseSubPlantPopup m_SubPlantPopupPrefab;
    [SerializeField] GuildDonationPopup m_GuildDoantionPopupPrefab;
    [SerializeField] BaseSubPlantSlotPopup m_SubPlantSlotPopupPrefab;
    [SerializeField] BaseBattleAlertPopup m_BattleAlertPopupPrefab;
    [SerializeField] BaseBattleLogPopup m_BattleLogPopupPrefab;
    [SerializeField] BaseBuildingInfoPopup m_BaseInfoPopupPrefab;
    [SerializeField] CommunityPopup m_GameUICommunityPrefab;

    /// <summary>
    /// GetSprite reads this set with a base SpriteType plus an offset derived from the building id.
    /// </summary>
    [SerializeField] SpriteSet m_BaseSpriteSet;
    [SerializeField] GameObject m_Obj_Shield;
    [SerializeField] STButton m_Btn_BattleLog;
    [SerializeField] TimeTextLinker m_Text_ShieldTime;
    [SerializeField] BaseNavigatior m_BaseNavigator;
    [SerializeField] BaseLaboratoryItem m_BaseLaboratoryItem;
    [SerializeField] STAnimationItem m_LaboratoryCompleteEffect;
    [SerializeField] STAnimationItem m_HallUpgradeCompleteEffect;
    /// <summary>
    /// Indexed by building id minus one in ShowSelectEffect, and searched by idBuilding in
    /// ShowPlantPopupTutorial.
    /// </summary>
    [SerializeField] BaseBuildingItem[] m_BaseBuildingItems;

    /// <summary>
    /// This class never assigns it, but Hide and CheckLaboratoryComplete call it, so it must be set
    /// before either runs.
    /// </summary>
    [HideInInspector] public BaseWorkingIconLinker baseWorkingIconLinker;

    /// <summary>
    /// Cleared to null by Init on every open and set by OnClickBaseItem or ShowPlantPopupTutorial.
    /// OnClickSlotComplete, SaveResourceEndCB and OpenDefensePanel use it without a null check.
    /// </summary>
    private BasePlantItem m_SelectedItem;
    private PlantSlotType m_SlotType;
    private int m_SlotIndex;
    /// <summary>
    /// True from Awake and cleared in the first InitBattleLog, so the battle alert appears only on
    /// this instance's first open.
    /// </summary>
    private bool m_FirstOpen;
    /// <summary>
    /// Starts as the enum's zero value, which ShowSelectEffect ignores, so the first
    /// ChangeIDBuilding has no old highlight to turn off.
    /// </summary>
    private BUILDING m_IDBuilding;
    public static BasePanel instance {
        get {
            return s_Instance;
        }
    }
    protected override void Awake() {
        base.Awake();

        s_Instance = this;
        m_FirstOpen = true;

        // Removed again in OnDestroy, so the handler does not outlive the panel.
        GiantHandler.Inst.updateUserDelegate += OnUpdateUserData;
    }
    private void OnDestroy() {
        GiantHandler.Inst.updateUserDelegate -= OnUpdateUserData;
    }
    protected override void Show(params object[] values) {
        OpenPage(values);
    }
    protected override void Hide(params object[] values) {
        // Popups and working icons are hidden before the hide animation is completed.
        CloseBasePopups();
        baseWorkingIconLinker.AllHideWorkingIcon();

        CompleteHideAnimation();
    }
    /// <summary>
    /// The back button clears the looting log and loads the lobby scene, then returns true to the
    /// caller.
    /// </summary>
    public override bool OnCallByBackButtonManager() {  
        AccountDataStore.instance.ClearLootingLogData();
        BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby);
        return true;
    }

    private void OnUpdateUserData(UserDataFlag updateUserDataflag) {
        // Only reacts when the flag set includes the BaseStorage bit and base storage exists.
        // Updates that carry other bits alone are ignored.
        if ((updateUserDataflag & UserDataFlag.BaseStorage) == 0 || !AccountDataStore.instance.IsExistBaseStorage())
            return;

        // The resource request goes through Global's fast task queue rather than being made inside
        // the update callback.
        Global.Inst.PushFastTask(() => {
            GiantHandler.Inst.doGetBaseResource();
        } );
    }
    private void OpenPage(params object[] args) {
        // Init clears the selection first, so this RefreshData call only updates the shield.
        Init();
        RefreshData(false);
        InitBattleLog();

        CompleteShowAnimation();

        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.IS_BASE_MAP);
    }
    public void OnSelectSlot(PlantSlotType slotType, int slotIndex) {
        GlobalPopupManager.Inst.ShowPopup(m_SubPlantSlotPopupPrefab, this, m_SelectedItem, slotType, slotIndex);
    }
    /// <summary>
    /// Only Production and Storage slots are handled. For any other slot type, and when the server
    /// request does not succeed, onComplete is never called. On success the data refreshes, the
    /// item shows its completion effect, onComplete runs, and only then are the tutorial triggers
    /// checked.
    /// </summary>
    public void OnClickSlotComplete(PlantSlotType slotType, int slotIndex, Action onComplete = null) {
        switch (slotType) {
            case PlantSlotType.Production: {
                GiantHandler.Inst.doCompleteUpgradeProduction(m_SelectedItem.GetPlantData().idPlant, slotIndex)
                                .SetSuccessAction(() => {
                                    RefreshData(false);
                                    m_SelectedItem.HideWorkingIcon();
                                    m_SelectedItem.ShowUpgradeCompleteEffect();
                                    m_SelectedItem.RemoveMarker(61300);

                                    if (onComplete != null)
                                        onComplete();

                                    UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.PLANT_PRODUCTION_LV, EVENT_TRIGGER.ANY_PLANT_LV, EVENT_TRIGGER.BUILD_PLANT_FULLSET);
                                } );
                break;
            }
            case PlantSlotType.Storage: {
                GiantHandler.Inst.doCompleteUpgradeStorage(m_SelectedItem.GetPlantData().idPlant, slotIndex)
                                .SetSuccessAction(() => {
                                    RefreshData(false);
                                    m_SelectedItem.HideWorkingIcon();
                                    m_SelectedItem.ShowUpgradeCompleteEffect();
                                    m_SelectedItem.RemoveMarker(61300);

                                    if (onComplete != null)
                                        onComplete();

                                    UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.PLANT_STORAGE_LV, EVENT_TRIGGER.ANY_PLANT_LV, EVENT_TRIGGER.BUILD_PLANT_FULLSET);
                                } );
                break;
            }
        }
    }
    public BasePlantItem GetSelectedItem() {
        return m_SelectedItem;
    }
    /// <summary>
    /// Picks the sprite type for building 1 and adds the building id minus one. For example,
    /// Storage with building id 3 gives Base_Storage0_Building + 2. This needs each sprite family
    /// laid out in building order. Any other PlantSpriteType returns null.
    /// </summary>
    public Sprite GetSprite(PlantSpriteType plantSpriteType, BUILDING idBuilding) {
        SpriteType type = SpriteType.None;

        switch (plantSpriteType) {
            case PlantSpriteType.Production: {
                type = SpriteType.Base_Production0_Building;
                break;
            }
            case PlantSpriteType.Storage: {
                type = SpriteType.Base_Storage0_Building;
                break;
            }
            case PlantSpriteType.Resource01: {
                type = SpriteType.Base_ResourceIcon0_Building;
                break;
            }
            case PlantSpriteType.Resource02: {
                type = SpriteType.Base_ResourceIcon1_Building;
                break;
            }
            case PlantSpriteType.Resource03: {
                type = SpriteType.Base_ResourceIcon2_Building;
                break;
            }
            default: {
                return null;
            }
        }

        int idOffset = (int)idBuilding - 1;
        return m_BaseSpriteSet.GetSprite(type + idOffset);
    }
    public void OnClickBtn_BattleLogIcon() {
        ShowBattleLogPopup();
    }
    /// <summary>
    /// Highlights and selects the item, then shows the navigator. If an upgrade is pending it first
    /// finishes that on the server, and if resources can be collected it first saves them. In those
    /// two cases the navigator appears only from the completion callback.
    /// </summary>
    public void OnClickBaseItem(BasePlantItem item) {
        ChangeIDBuilding(item.idBuilding);
        m_SelectedItem = item;
        // Lets the plant item update the navigator's save button as soon as a product can be
        // collected.
        m_SelectedItem.SetOnEnableGetProduct(OnEnableGetProduct);

        if (m_SelectedItem.GetPlantData().isUpgradeComplete) {
            var info = m_SelectedItem.GetPlantData().curCompleteUpgradeInfo;
            OnClickSlotComplete(info.plantSlotType, info.slotIndex, () => {
                ShowBaseNavigator();
            });
        } else if (m_SelectedItem.IsEnableGetResource()) {
            SaveResourceEndCB(() => {
                ShowBaseNavigator();
            });
        } else {
            ShowBaseNavigator();
        }
    }
    private void ShowBaseNavigator() {
        CloseBasePopups();

        // Guild members get the extra GuildDonation button. Otherwise the button set and arguments
        // are the same.
        if (AccountDataStore.instance.IsOnGuildMembership()) {
            m_BaseNavigator.Show(m_IDBuilding, new BaseNavigationButtonType[] { BaseNavigationButtonType.Info, BaseNavigationButtonType.Upgrade, BaseNavigationButtonType.GuildDonation, BaseNavigationButtonType.Save, BaseNavigationButtonType.Defense },
                                GetSprite(PlantSpriteType.Resource01, m_IDBuilding), m_SelectedItem.GetSaveBtnState())
                                .SetOnClickButton(OnClickNavigationButton)
                                .SetSelectItem(m_SelectedItem);
        } else {
            m_BaseNavigator.Show(m_IDBuilding, new BaseNavigationButtonType[] { BaseNavigationButtonType.Info, BaseNavigationButtonType.Upgrade, BaseNavigationButtonType.Save, BaseNavigationButtonType.Defense },
                                GetSprite(PlantSpriteType.Resource01, m_IDBuilding), m_SelectedItem.GetSaveBtnState())
                                .SetOnClickButton(OnClickNavigationButton)
                                .SetSelectItem(m_SelectedItem);
        }
    }
    private void OnEnableGetProduct() {
        m_BaseNavigator.UpdateUI(m_SelectedItem.GetSaveBtnState());
    }

    /// <summary>
    /// The int is cast straight to BUILDING. Popups close only if the previous building was not
    /// GUILD_BASE. REFINERY, LUMBERMILL and MINE only move the highlight here, because their
    /// navigator is opened from OnClickBaseItem.
    /// </summary>
    public void OnClickTypeButton(int type) {
        if (m_IDBuilding != BUILDING.GUILD_BASE)
            CloseBasePopups();
        ChangeIDBuilding((BUILDING)type);

        switch (m_IDBuilding) {
            case BUILDING.HALL: {
                // Sends the hall completion request, if one is due, before the navigator opens.
                // Its effect plays whenever the server answers.
                CheckHallUpgradeComplete();
                m_BaseNavigator.Show(m_IDBuilding, new BaseNavigationButtonType[] { BaseNavigationButtonType.Info, BaseNavigationButtonType.Upgrade })
                                .SetOnClickButton(OnClickNavigationButton);
                break;
            }
            case BUILDING.REFINERY: {
                break;
            }
            case BUILDING.LUMBERMILL: {
                break;
            }
            case BUILDING.MINE: {
                break;
            }
            case BUILDING.GIANTBUILDING: {
                m_BaseNavigator.Show(m_IDBuilding, new BaseNavigationButtonType[] { BaseNavigationButtonType.Info, BaseNavigationButtonType.GiantTowerSetting })
                                .SetOnClickButton(OnClickNavigationButton);
                break;
            }
            case BUILDING.RESEARCH: {
                CheckLaboratoryComplete();
                m_BaseNavigator.Show(m_IDBuilding, new BaseNavigationButtonType[] { BaseNavigationButtonType.Info, BaseNavigationButtonType.Laboratory })
                                .SetOnClickButton(OnClickNavigationButton);
                break;
            }
            case BUILDING.WORKSHOP: {
                m_BaseNavigator.Show(m_IDBuilding, new BaseNavigationButtonType[] { BaseNavigationButtonType.Info, BaseNavigationButtonType.Craft })
                                .SetOnClickButton(OnClickNavigationButton);
                break;
            }
            case BUILDING.GUILD_BASE: {
                // Members fetch guild data and load the guild base scene only after that succeeds.
                // Non-members get the community popup instead.
                if (AccountDataStore.instance.IsOnGuildMembership()) {
                    GiantHandler.Inst.doGetGuildData()
                                    .SetSuccessAction(() => {
                                        BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.GuildBase);
                                    } );
                } else {
                    GlobalPopupManager.Inst.ShowPopup(m_GameUICommunityPrefab);
                }

                break;
            }
            default: {
                break;
            }
        }
    }
    /// <summary>
    /// When ignoreStorageFullAlarm is true, as after a save, a full-storage alarm on the selected
    /// item is closed. The sub plant popup refreshes only if a plant is selected, but the shield
    /// always updates.
    /// </summary>
    public void RefreshData(bool ignoreStorageFullAlarm) {
        if (m_SelectedItem != null) {
            m_SelectedItem.RefreshResource();
            if (ignoreStorageFullAlarm) {
                if (m_SelectedItem.GetPlantData().isStorageFull)
                    m_SelectedItem.CloseAlarm(ignoreStorageFullAlarm);
            }
            RefreshSubPlantPopup();
        }
        UpdateShield();
    }
    public void OnClickBackCancelButton() {
        CloseBasePopups();
    }
    /// <summary>
    /// Does nothing if the sub plant popup is already open or no building item matches the id. When
    /// several match, the last one wins. The match is cast directly to BasePlantItem, so a
    /// non-plant item would throw.
    /// </summary>
    public void ShowPlantPopupTutorial(int idBuilding) {
        if (GlobalPopupManager.Inst.GetPopup(m_SubPlantPopupPrefab) != null)
            return;

        BaseBuildingItem selectedItem = null;
        for (int i = 0; i < m_BaseBuildingItems.Length; i++) {
            if ((int)m_BaseBuildingItems[i].idBuilding == idBuilding)
                selectedItem = m_BaseBuildingItems[i];
        }

        if (selectedItem == null)
            return;

        ChangeIDBuilding(selectedItem.idBuilding);
        m_SelectedItem = (BasePlantItem)selectedItem;

        GlobalPopupManager.Inst.ShowPopup(m_SubPlantPopupPrefab, this, m_SelectedItem)
                        .SetInitOnceAction(InitSubPlantPopup);
    }
    private void Init() {
        m_SelectedItem = null;

        m_LaboratoryCompleteEffect.gameObject.SetActive(false);
    }
    private void InitBattleLog() {
        if (m_FirstOpen) {
            ShowBattleAlertPopup();
            m_FirstOpen = false;
        }

        // The button depends on plantLogs, while the alert popup depends on lootingLogs.
        m_Btn_BattleLog.gameObject.SetActive(AccountDataStore.instance.plantLogs.Count > 0);
    }
    /// <summary>
    /// Shows the shield while server time is before raidShieldTime, then schedules itself to run
    /// again at expiry so the shield turns off.
    /// </summary>
    private void UpdateShield() {
        long endTime = AccountDataStore.instance.baseData.raidShieldTime;
        if (endTime > 0 && GiantHandler.Inst.serverTime < endTime) {
            m_Obj_Shield.SetActive(true);
            m_Text_ShieldTime.SetServerEndTime(endTime);

            // Times are in milliseconds and Invoke takes seconds. For example, 90000 ms remaining
            // gives a delay of 90 seconds.
            float duration = (endTime - GiantHandler.Inst.serverTime) * 0.001f;
            Invoke("UpdateShield", duration);
        } else {
            m_Obj_Shield.SetActive(false);
        }
    }
    /// <summary>
    /// Returns false and calls successCB right away when the plant does not exist, has no
    /// production, or has full storage. Otherwise it sends the extract request and returns true. In
    /// that case successCB runs only after the request succeeds.
    /// </summary>
    private bool DoExtractResource(BasePlantItem item, Action successCB) {
        GiantPlantData plantData = item.GetPlantData();
        int idPlant = (int)item.idBuilding;

        if (!AccountDataStore.instance.IsExistPlant(idPlant) || plantData.curProduction <= 0 || plantData.isStorageFull) {
            if (successCB != null)
                successCB();

            return false;
        }

        GiantHandler.Inst.doExtractResource(idPlant)
                        .SetSuccessAction(() => {
                            GiantRewardData[] rewards = AccountDataStore.instance.GetRewardDataList();
                            // Only the first reward is shown as a treasure box, at the plant
                            // item's anchored position.
                            if (rewards.Length > 0) {
                                RewardBoxManager.Inst.OpenTreasureNormal(rewards[0].id, rewards[0].value, item.GetAnchoredPosition());
                            }

                            if (successCB != null)
                                successCB();
                        } );

        return true;
    }
    private void ShowBattleAlertPopup() {
        if (AccountDataStore.instance.lootingLogs.Count > 0) {
            GlobalPopupManager.Inst.ShowPopup(m_BattleAlertPopupPrefab);
        }
    }
    private void ShowBattleLogPopup() {
        // The lookup keeps a second battle log popup from opening over one already shown.
        if (GlobalPopupManager.Inst.GetPopup(m_BattleLogPopupPrefab) == null)
            GlobalPopupManager.Inst.ShowPopup(m_BattleLogPopupPrefab);
    }
    private void ShowSubPlantPopup() {
        if (GlobalPopupManager.Inst.GetPopup(m_SubPlantPopupPrefab) == null) {
            GlobalPopupManager.Inst.ShowPopup(m_SubPlantPopupPrefab, this, m_SelectedItem)
                            .SetInitOnceAction(InitSubPlantPopup);
        }
    }
    /// <summary>
    /// Non-members and members still before their donateReset time get a message. Otherwise the
    /// donation popup opens once, with the building id and a callback that reopens the navigator.
    /// </summary>
    private void ShowGuildDonation() {
        if (!AccountDataStore.instance.IsOnGuildMembership()) {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.GUILD_NON_SIGNUP_MESSAGE));
        } else if (GiantHandler.Inst.serverTime < AccountDataStore.instance.guildData.GetGuildMyMemberData().donateReset) {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.GUILD_DONATION_TIME_LIMIT));
        } else {
            if (GlobalPopupManager.Inst.GetPopup(m_GuildDoantionPopupPrefab) == null)
                GlobalPopupManager.Inst.ShowPopup(m_GuildDoantionPopupPrefab, m_IDBuilding, new Action(ShowBaseNavigator));
        }
    }
    private void ShowHallUpgradePopup() {
        if (GlobalPopupManager.Inst.GetPopup(m_HallUpgradePopupPreab) == null)
            GlobalPopupManager.Inst.ShowPopup(m_HallUpgradePopupPreab);
    }
    /// <summary>
    /// Runs once when the sub plant popup is created and wires its save button to SaveResource.
    /// </summary>
    private void InitSubPlantPopup(PopupUI popup) {
        (popup as BaseSubPlantPopup).SetOnClickBtn_PlantSave(SaveResource);
    }
    private void RefreshSubPlantPopup() {
        BaseSubPlantPopup subPlantPopup = GlobalPopupManager.Inst.GetPopup(m_SubPlantPopupPrefab);
        if (subPlantPopup == null)
            return;

        subPlantPopup.RefreshData();
    }
    /// <summary>
    /// Dispatches on the building chosen last, not on the button alone. Clicks for GUILD_BASE or
    /// any unlisted building do nothing.
    /// </summary>
    private void OnClickNavigationButton(BaseNavigationButtonType type) {
        switch (m_IDBuilding) {
            case BUILDING.HALL: {
                HallObjectRun(type);
                break;
            }
            case BUILDING.REFINERY:
            case BUILDING.LUMBERMILL:
            case BUILDING.MINE: {
                PlantObjectRun(type);
                break;
            }
            case BUILDING.GIANTBUILDING: {
                GiantObjectRun(type);
                break;
            }
            case BUILDING.RESEARCH: {
                LaboratoryObjectRun(type);
                break;
            }
            case BUILDING.WORKSHOP: {
                WorkRoomObjectRun(type);
                break;
            }
        }
    }
    private void HallObjectRun(BaseNavigationButtonType type) {
        switch (type) {
            case BaseNavigationButtonType.Info: {
                ShowInfoPopup();
                break;
            }
            case BaseNavigationButtonType.Upgrade: {
                ShowHallUpgradePopup();
                break;
            }
        }
    }
    private void PlantObjectRun(BaseNavigationButtonType type) {
        switch (type) {
            case BaseNavigationButtonType.Info: {
                ShowInfoPopup();
                break;
            }
            case BaseNavigationButtonType.Defense: {
                // Popups close before the plant detail panel is pushed with the selected building
                // id.
                CloseBasePopups();
                OpenDefensePanel();
                break;
            }
            case BaseNavigationButtonType.Save: {
                SaveResource();
                break;
            }
            case BaseNavigationButtonType.Upgrade: {
                ShowSubPlantPopup();
                break;
            }
            case BaseNavigationButtonType.GuildDonation: {
                ShowGuildDonation();
                break;
            }
        }
    }
    private void GiantObjectRun(BaseNavigationButtonType type) {
        switch (type) {
            case BaseNavigationButtonType.Info: {
                ShowInfoPopup();
                break;
            }
            case BaseNavigationButtonType.GiantTowerSetting: {
                CloseBasePopups();
                PanelManager.inst.PushPanel(PanelType.DetailGiantAndTower, false, GiantTowerTabType.Giant);
                break;
            }
        }
    }
    private void LaboratoryObjectRun(BaseNavigationButtonType type) {
        switch (type) {
            case BaseNavigationButtonType.Info: {
                ShowInfoPopup();
                break;
            }
            case BaseNavigationButtonType.Laboratory: {
                CloseBasePopups();
                PanelManager.inst.PushPanel(PanelType.Laboratory);
                break;
            }
        }
    }
    private void WorkRoomObjectRun(BaseNavigationButtonType type) {
        switch (type) {
            case BaseNavigationButtonType.Info: {
                ShowInfoPopup();
                break;
            }
            case BaseNavigationButtonType.Craft: {
                CloseBasePopups();
                PanelManager.inst.PushPanel(PanelType.WorkRoom);
                break;
            }
        }
    }
    private void SaveResource() {
        SaveResourceEndCB(null);
    }
    private void ShowInfoPopup() {
        GlobalPopupManager.Inst.ShowPopup(m_BaseInfoPopupPrefab, m_IDBuilding);
    }
    /// <summary>
    /// An empty production or full storage ends with a message, and a full storage also closes its
    /// alarm. Otherwise it extracts, then runs RefreshData(true) to clear the full alarm. endCB
    /// runs on every path except an extract request that does not succeed.
    /// </summary>
    private void SaveResourceEndCB(Action endCB = null) {
        if (m_SelectedItem.GetCurProduction() <= 0) {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_PRODUCTION_EMPTY));
            if (endCB != null)
                endCB();

            return;
        }
        if (m_SelectedItem.GetPlantData().isStorageFull) {
            m_SelectedItem.CloseAlarm(true);
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_STORAGE_FULL_ALERT));
            if (endCB != null)
                endCB();

            return;
        }

        DoExtractResource(m_SelectedItem, () => {
            RefreshData(true);
            if (endCB != null)
                endCB();
        } );
    }
    /// <summary>
    /// Only calls the server when research is flagged complete. On success it hides the laboratory
    /// working icon and plays the effect once: the completion handler deactivates the effect and
    /// removes itself.
    /// </summary>
    private void CheckLaboratoryComplete() {
        if (!AccountDataStore.instance.baseData.isResearchComplete)
            return;

        GiantHandler.Inst.doCompleteResearch()
                        .SetSuccessAction(() => {
                            baseWorkingIconLinker.HideWorkingIcon(m_BaseLaboratoryItem.transform);
                            m_LaboratoryCompleteEffect.gameObject.SetActive(true);
                            m_LaboratoryCompleteEffect.SetOnCompleteAction((item) => {
                                m_LaboratoryCompleteEffect.gameObject.SetActive(false);
                                m_LaboratoryCompleteEffect.SetOnCompleteAction(null);
                            } );
                        } );
    }
    /// <summary>
    /// Requests hall completion only when the hall reports its upgrade complete.
    /// </summary>
    private void CheckHallUpgradeComplete() {
        if (!AccountDataStore.instance.hall.IsComplete())
            return;

        GiantHandler.Inst.doCompleteUpgradeHall()
                .SetSuccessAction(OnCompleteHallUpgrade);
    }
    private void OnCompleteHallUpgrade() {
        m_HallUpgradeCompleteEffect.gameObject.SetActive(true);
        // The UPGRADE_HALL tutorial trigger fires only after the effect finishes, and the handler
        // clears itself so it cannot fire twice.
        m_HallUpgradeCompleteEffect.SetOnCompleteAction((item) => {
            m_HallUpgradeCompleteEffect.gameObject.SetActive(false);
            m_HallUpgradeCompleteEffect.SetOnCompleteAction(null);

            UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.UPGRADE_HALL);
        } );
    }
    private void OpenDefensePanel() {
        PanelManager.inst.PushPanel(PanelType.DetailPlant, false, (int)m_SelectedItem.idBuilding);
    }
    /// <summary>
    /// Only the donation and sub plant popups and the navigator close. Info, battle log, hall
    /// upgrade and alert popups stay open.
    /// </summary>
    private void CloseBasePopups() {
        GlobalPopupManager.Inst.HidePopup(m_GuildDoantionPopupPrefab);
        GlobalPopupManager.Inst.HidePopup(m_SubPlantPopupPrefab);
        m_BaseNavigator.Hide();
    }
    /// <summary>
    /// The old highlight is turned off before the id changes, so the old and new buildings can't
    /// both stay highlighted.
    /// </summary>
    private void ChangeIDBuilding(BUILDING idBuilding) {
        ShowSelectEffect((int)m_IDBuilding, false);
        m_IDBuilding = idBuilding;
        ShowSelectEffect((int)m_IDBuilding, true);
    }
    private void ShowSelectEffect(int idBuilding, bool isShow) {
        // Building ids are 1-based and ids outside the array are skipped. With 7 items, id 7 uses
        // index 6 and id 8 is skipped. Id 0, meaning nothing selected yet, is also skipped.
        if (idBuilding == 0 || m_BaseBuildingItems.Length < idBuilding)
            return;

        m_BaseBuildingItems[idBuilding - 1].ShowSelectEffect(isShow);
    }
}
