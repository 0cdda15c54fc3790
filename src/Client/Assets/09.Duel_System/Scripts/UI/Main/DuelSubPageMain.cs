/*
 * Drives the main duel tab. Each time the page is enabled it loads the saved duel formation into
 * hero slots, decides whether starting costs a free daily entry or gems, shows daily attendance
 * reward progress and the season rule, then polls every frame for the server day rollover.
 * SetGameFormation computes m_IsValidForm and m_IsUsableHero. Both SetStartButton (graying) and
 * OnClickStartButton (guards) read them, so the formation must be loaded first. Starting a duel
 * saves an in-stage marker, confirms any gem cost, sends the request and opens the matching popup
 * on success. The reward button acts on the state that SetReward last derived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuelSubPageMain : DuelSubPageBase {
    [SerializeField]
    private STGrayScaleGroup m_StartButtonGrayScaleGroup;

    [SerializeField]
    private STText m_StartButtonRemainText;

    [SerializeField]
    private UICostButtonLinker m_StartInstantCost;
    
    [SerializeField]
    private GameObject m_GameFormEditCharSlotPrefab;

    [SerializeField]
    private Transform m_GameFormEditCharSlotParent;

    [SerializeField]
    private STImage[] m_RewardCountImages;

    [SerializeField]
    private SpriteSet m_IconSpriteSet;

    [SerializeField]
    private TimeTextLinker m_RewardTimeText;

    [SerializeField]
    private GameObject m_RewardNotReadyObject;

    [SerializeField]
    private GameObject m_RewardReadyObject;

    [SerializeField]
    private GameObject m_RewardReceivedObject;

    [SerializeField]
    private STPrefabGenerator m_DuelRulePrefabGenerator;

    [SerializeField]
    private DuelMatchingPopup m_DuelMatchingPopup;

    /// <summary>
    /// Fetched once in Awake from the generator, then refreshed with season info on every enable.
    /// </summary>
    private DuelRuleItem m_DuelRuleItem;

    /// <summary>
    /// Loaded from device storage in SetGameFormation. m_GameFormation is the same array as
    /// m_GameFormData.idHeroes, holding hero ids with 0 for an empty slot. m_GameFormIndex is the
    /// saved index passed back when saving or editing the form.
    /// </summary>
    private GameFormData m_GameFormData;
    private int[] m_GameFormation;
    private int m_GameFormIndex;

    /// <summary>
    /// True when form data exists and at least one of its first five entries is a hero.
    /// </summary>
    private bool m_IsValidForm;

    /// <summary>
    /// True when no hero in the formation is dispatched for gathering or banned this season. It is
    /// false when there is no formation.
    /// </summary>
    private bool m_IsUsableHero;

    /// <summary>
    /// True once today's free entries are used up, so that starting a duel costs gems. Set in
    /// SetStartButton.
    /// </summary>
    private bool m_IsCash;

    /// <summary>
    /// Derived in SetReward and read by OnClickRewardButton.
    /// </summary>
    private DuelDailyRewardState m_RewardState;

    private List<GameFormEditCharListItem> m_Slots = new List<GameFormEditCharListItem>();

    /// <summary>
    /// Runs once. It pops MaxEliteHeroNum slot items from the pool under the slot parent, each
    /// calling SelectFormMemberSlot when tapped. It then shows only as many reward tick images as
    /// DuelAttendRewardCount: 5 images with a count of 3 leaves indices 0-2 visible.
    /// </summary>
    void Awake() {
        int slotCount = Datatable.Inst.settingData.MaxEliteHeroNum;

        for (int i = 0; i < slotCount; i++) {
            GameFormEditCharListItem slot = GameObjectPool.Pop(m_GameFormEditCharSlotPrefab, false, m_GameFormEditCharSlotParent, false).GetComponent<GameFormEditCharListItem>();
            slot.Init(true, i, SelectFormMemberSlot);
            m_Slots.Add(slot);
        }

        int rewardCount = Datatable.Inst.settingData.DuelAttendRewardCount;
        for (int i = 0; i < m_RewardCountImages.Length; i++) {
            m_RewardCountImages[i].gameObject.SetActive(i < rewardCount);
        }

        m_RewardTimeText.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));

        m_DuelRuleItem = m_DuelRulePrefabGenerator.Get<DuelRuleItem>();
	}
	
	/// <summary>
	/// The order matters: SetGameFormation sets the two validity flags that SetStartButton reads to
	/// gray the button.
	/// </summary>
	void OnEnable() {
        SetGameFormation();
        SetStartButton();
        SetReward();
        SetRule();

        // Started by name on each enable. Unity ends it when this GameObject is deactivated.
        StartCoroutine("CheckTime");
	}

    /// <summary>
    /// The guards run in order (season, then at least one elite hero, then no unusable hero), and
    /// each shows its own message and stops.
    /// </summary>
    public void OnClickStartButton() {
        // 현재 시즌이 아님
        if (AccountDataStore.instance.duelSeasonInfo.IsOnSeason() == false) {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.ARENA_NOT_SEASON);
            return;
        }

        // 엘리트 영웅 선택 필요
        if (m_IsValidForm == false) {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.ARENA_SELECT_ELITE_HERO_MSG);
            return;
        }

        // 사용할 수 없는 영웅을 사용 중
        if (m_IsUsableHero == false) {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_INCLUDE_DISABLE_HERO);
            return;
        }

        // The in-stage marker is saved before any cost prompt, so it is written even if the gem
        // popup is then cancelled.
        Save();

        // 보석 사용 후에 요청
        if (m_IsCash) {
            // 보석 부족, 팝업 실행
            if (m_StartInstantCost.IsEnoughCost == false) {
                m_StartInstantCost.DefaultNotEnoughAction();
                return;
            }

            // 확인 팝업 후 요청
            int idItem = 12;
            int cost = Datatable.Inst.settingData.DuelAttendCash;
            SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.DUEL_BATTLE_USE_CASH, idItem, cost)
                .SetClickOKButtonAction(() => {
                    // The cost is checked again when OK is pressed, and the request is sent only
                    // if that check passes.
                    if (AccountDataStore.instance.CheckEnoughCostType(idItem, cost, true)) {
                        DoRequestDuel();
                    }
                });

            return;
        }

        // 기본은 바로 요청
        DoRequestDuel();
    }

    void DoRequestDuel() {
        // Sends the cash flag with the formation's hero ids, and success opens the matching popup.
        GiantHandler.Inst.doDuelRequest(m_IsCash, m_GameFormData.idHeroes)
            .SetSuccessAction(() => {
                GlobalPopupManager.Inst.ShowPopup(m_DuelMatchingPopup);
            })
            .SetFailureAction((error) => {
                GiantHandler.DefaultRequestFailure(error);

                // For this one error code the start button is rebuilt, which re-reads the
                // remaining count and the cost state.
                if (error.Equals("38005")) {
                    SetStartButton();
                }
            });
    }

    public void OnClickRewardButton() {
        // The behavior follows m_RewardState as SetReward last computed it.
        switch (m_RewardState) {
            // 조건 충족되지 않음
            case DuelDailyRewardState.NotReady:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.DUEL_DAILY_REWARD_NOT_READY, Datatable.Inst.settingData.DuelAttendRewardCount);
                break;
            // 수령 가능, 요청
            case DuelDailyRewardState.Ready:
                GiantHandler.Inst.doDuelDailyReward()
                    .SetSuccessAction(() => {
                        // Once the result popup is shown, SetReward runs to recompute the state
                        // from the updated account data.
                        GlobalOverlayPopupManager.Inst.ShowRewardResultPopup(RewardResultPopupType.Duel)
                            .SetShowPopupAction(SetReward);
                    });
                break;
            // 수령 받은 상태
            case DuelDailyRewardState.Received:
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.DUEL_DAILY_REAWARD_RECEIVED);
                break;
        }
    }

    void Save() {
        string jsonString = AL.Util.JsonEncode2(new InStageInfoData {
                                  Type = 6
                              });

        DeviceSaveManager.Inst.SaveInStageData(jsonString);
    }

    bool IsValidGameFormation() {
        return (null != m_GameFormData) && (0 < GetEliteHeroCount(m_GameFormation));
    }

    /// <summary>
    /// Counts nonzero ids in indices 0-4 only, so the array must hold at least five entries: [0, 7,
    /// 0, 4, 0] gives 2.
    /// </summary>
    private int GetEliteHeroCount(int[] gameFormation) {
        int cnt = 0;

        for (int i = 0; i < 5; ++i) {
            if (gameFormation[i] != 0) {
                cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Id 0 marks an empty slot and is skipped, so an array with no heroes counts as usable.
    /// </summary>
    bool IsUsableHeroes() {
        if (null == m_GameFormation) {
            return false;
        }

        for (int i = 0; i < m_GameFormation.Length; ++i) {
            if ((m_GameFormation[i] > 0) && IsNotUsableHero(AccountDataStore.instance.GetHeroData(m_GameFormation[i]))) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A hero is unusable when it is dispatched for gathering or on the season's ban list.
    /// </summary>
    bool IsNotUsableHero(GiantHeroData heroData) {
        if (heroData.isGatherDispatch)
            return true;

        return AccountDataStore.instance.duelSeasonInfo.IsBannedHero(heroData.idHero);
    }

    void SetGameFormation() {
        // Slots are reset first so that heroes from an earlier enable do not linger.
        for (int i = 0; i < m_Slots.Count; i++) {
            m_Slots[i].ResetData();
        }

        int groupBuff = AccountDataStore.instance.duelSeasonInfo.GetGroupBuff();
        int settingCount = Datatable.Inst.settingData.MaxEliteHeroNum;
        // check equals settingCount, so both the compaction and the length test below use
        // MaxEliteHeroNum.
        int check = settingCount;
        GameFormBattleType battleType = GameFormBattleType.Duel;
        // Falls back to a fresh duel form when nothing is saved.
        DeviceSaveManager.Inst.LoadGameFormData(battleType, out m_GameFormData, out m_GameFormIndex);
        if (null == m_GameFormData) {
            m_GameFormData = EnumExtensions.GameFormExtensions.GetNewGameFormData(battleType);
        }

        m_GameFormation = m_GameFormData.idHeroes;

        int slotIndex = 0;
        bool isGameFormNeedReset = false;
        int idHero = 0;
        if (null != m_GameFormation) {
            // Walks at most MaxEliteHeroNum entries. Each nonzero, unlocked hero fills the next
            // slot from index 0 and is grayed if unusable. Empty or locked entries are zeroed, and
            // a locked one flags the form for rewrite.
            for (int i = 0; i < m_GameFormation.Length; ++i) {
                if (i >= check) {
                    break;
                }

                idHero = m_GameFormation[i];

                GiantHeroData heroData = AccountDataStore.instance.GetHeroData(idHero);
                // heroData is read only when idHero is nonzero, because && short-circuits.
                if ((0 != idHero) && !heroData.isLocked) {
                    m_Slots[slotIndex].SetData(AccountDataStore.instance.GetHeroData(idHero), true);
                    m_Slots[slotIndex].SetGrayScale(IsNotUsableHero(heroData));
                    m_Slots[slotIndex].CheckUsableDuelData(heroData, groupBuff);
                    slotIndex++;
                } else {
                    m_GameFormation[i] = 0;
                    if (0 != idHero) {
                        isGameFormNeedReset = true;
                    }
                }

                if (i == (Datatable.Inst.settingData.MaxEliteHeroNum - 1)) {
                    slotIndex = Datatable.Inst.settingData.MaxEliteHeroNum;
                }
            }

            // Rewrites the form when a locked hero was removed or the stored length differs from
            // the setting. With 5 slots, [0, 7, 9 (locked), 4, 0] becomes [0, 7, 0, 4, 0] above
            // and is compacted here to [7, 4, 0, 0, 0]. A 3-entry [7, 4, 2] is padded to [7, 4, 2,
            // 0, 0].
            if (isGameFormNeedReset || (m_GameFormation.Length != check)) {
                List<int> idHeroes = new List<int>();
                for (int i = 0; i < settingCount; i++) {
                    if (m_GameFormation.Length <= i) {
                        break;
                    }
                    idHero = m_GameFormation[i];
                    if (0 != idHero) {
                        idHeroes.Add(idHero);
                    }
                }
                for (int i = idHeroes.Count; i < settingCount; i++) {
                    idHeroes.Add(0);
                }

                for (int i = settingCount; i < check; i++) {
                    if (m_GameFormation.Length <= i) {
                        break;
                    }
                    idHero = m_GameFormation[i];
                    if (0 != idHero) {
                        idHeroes.Add(idHero);
                    }
                }
                for (int i = idHeroes.Count; i < check; i++) {
                    idHeroes.Add(0);
                }

                // The field and the form data now point to the same new array. Auto-skill flags
                // are reset to true for every slot, and the form is saved back under the loaded
                // index.
                m_GameFormData.idHeroes = m_GameFormation = idHeroes.ToArray();
                m_GameFormData.isAutoSkillEnables = new bool[check];
                for (int i = 0; i < check; i++) {
                    m_GameFormData.isAutoSkillEnables[i] = true;
                }

                DeviceSaveManager.Inst.SaveGameFormData(battleType, (int)GameFormType.Normal, m_GameFormData, m_GameFormIndex);
            }

            // Validity is computed after any compaction, so it matches the saved form.
            m_IsValidForm = IsValidGameFormation();
            m_IsUsableHero = IsUsableHeroes();

            return;
        }

        // Without a formation array the start button stays grayed and the click guards reject the
        // start.
        m_IsValidForm = false;
        m_IsUsableHero = false;
    }

    void SetStartButton() {
        // m_IsCash becomes true once no free entries remain today, and the button then shows the
        // gem cost instead of the count. Otherwise 2 left of 5 shows "2 / 5".
        int maxCount = Datatable.Inst.settingData.DuelDailyMaxCount;

        int remainCount = AccountDataStore.instance.user.duelDailyRemainCountByToday;
        
        // 보석 사용 여부 결정
        m_IsCash = (remainCount <= 0);
        m_StartButtonRemainText.gameObject.SetActive(!m_IsCash);
        m_StartInstantCost.gameObject.SetActive(m_IsCash);

        if (m_IsCash) {
            m_StartInstantCost.SetEnoughCostType(12, Datatable.Inst.settingData.DuelAttendCash);
        } else {
            m_StartButtonRemainText.text = AL.Util.StringFormat("{0} / {1}", new object[] { remainCount, maxCount });
        }

        

        // 현재 시즌이 아니면 비활성화
        // 엘리트 영웅 선택 안하면 비활성화
        m_StartButtonGrayScaleGroup.SetActive(AccountDataStore.instance.duelSeasonInfo.IsOnSeason() == false || m_IsUsableHero == false || m_IsValidForm == false);
    }

    /// <summary>
    /// The first duelDailyRewardCount images get the checked sprite and the rest get the unchecked
    /// one.
    /// </summary>
    void SetReward() {
        int currentRewardCount = AccountDataStore.instance.user.duelDailyRewardCount;
        for (int i = 0; i < m_RewardCountImages.Length; i++) {
            m_RewardCountImages[i].sprite = m_IconSpriteSet.GetSprite((i < currentRewardCount) ? SpriteType.DEFAULT_CHECK : SpriteType.COMMON_CHECK_N);
        }

        // 오늘 받았으면 시간표시
        if (Giant.Util.IsToday(AccountDataStore.instance.user.duelDailyRewardTime)) {
            m_RewardState = DuelDailyRewardState.Received;
            // Already claimed today, so the timer counts down to the next server day.
            m_RewardTimeText.SetServerEndTime(Giant.Util.GetNextDayServerTime());
        } else {
            // 수령 가능한 개수 충족
            if (currentRewardCount >= Datatable.Inst.settingData.DuelAttendRewardCount) {
                m_RewardState = DuelDailyRewardState.Ready;
            }
            // 수령 가능한 개수 미충족
            else {
                m_RewardState = DuelDailyRewardState.NotReady;
            }
        }

        // Exactly one of the three state objects is active.
        m_RewardNotReadyObject.SetActive(m_RewardState == DuelDailyRewardState.NotReady);
        m_RewardReadyObject.SetActive(m_RewardState == DuelDailyRewardState.Ready);
        m_RewardReceivedObject.SetActive(m_RewardState == DuelDailyRewardState.Received);
    }

    void SetRule() {
        m_DuelRuleItem.SetData(AccountDataStore.instance.duelSeasonInfo);
    }

    /// <summary>
    /// The tapped index is ignored. Any slot opens the deck setting panel for the whole duel form,
    /// with the current data and saved index.
    /// </summary>
    void SelectFormMemberSlot(int index) {
        PanelManager.inst.PushPanel(PanelType.DeckSetting, false, GameFormBattleType.Duel, GameFormType.Duel, m_GameFormIndex, m_GameFormData, false, null);
    }

    /// <summary>
    /// Re-evaluates the gray state every frame so that it follows season changes. When server time
    /// reaches the captured next-day boundary, it refreshes the start button and the reward, then
    /// captures the following boundary.
    /// </summary>
    IEnumerator CheckTime() {
        long nextTime = Giant.Util.GetNextDayServerTime();
        while (true) {
            m_StartButtonGrayScaleGroup.SetActive(AccountDataStore.instance.duelSeasonInfo.IsOnSeason() == false || m_IsUsableHero == false || m_IsValidForm == false);

            if (GiantHandler.Inst.serverTime >= nextTime) {
                SetStartButton();
                SetReward();
                nextTime = Giant.Util.GetNextDayServerTime();
            }

            yield return null;
        }
    }
}
