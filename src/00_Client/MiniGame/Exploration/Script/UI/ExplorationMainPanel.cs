/*
 * Runs the main exploration screen of the mini-game. On show it records the chosen search area,
 * picks the HUD, plays any queued popups, then builds the card grid, target info, fever effects
 * and exploration button. The exploration button checks the area cost and a remaining-card
 * warning, claims any leftover fever card, and sends a search request; on success the same popup
 * chain runs again before the cards are rebuilt with after-exploration handling. Card clicks are
 * routed by category to chain-touch handling, fever claiming, battle setup, or NPC and guild
 * panels. Every step reads the area id that ShowPanel stores in m_IDSearch, and
 * m_IsPlayingShowExplorationCardAnimation stays raised from the start of each popup chain until
 * the card sequence finishes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using STDOTweenExtensions;
using UnityEngine;

/// <summary>
/// Show and Hide receive the panel arguments as an object array; everything after that is
/// coroutines and server callbacks chained off those two entry points.
/// </summary>
public class ExplorationMainPanel : Panel
{
    [SerializeField] private GameObject m_ExplorationFeverEffectPrefab;
    [SerializeField] private ExplorationCardsItem m_ExplorationCardsItem;
    [SerializeField] private ExplorationButtonItem m_ExplorationButtonItem;
    [SerializeField] private ExplorationTargetInfoItem m_ExplorationTargetInfoItem;
    [SerializeField] private GameObject m_AutoExplorationButtonObject;
    [SerializeField] private STGrayScaleGroup m_AutoExplorationGrayScaleGroup;
    [SerializeField] private STEffectGenerator m_FeverOnEffectGenerator;
    [SerializeField] private BaseLevelUpPopup m_LevelupPopupPrefab;
    [SerializeField] private TargetClearPopup m_TargetClearPopupPrefab;
    [SerializeField] private NewTargetPopup m_NewTargetPopupPrefab;
    [SerializeField] private ClearAreaPopup m_ClearAreaPopupPrefab;
    [SerializeField] private ReviewPopup m_ReviewPopupPrefab;
    [SerializeField] private UIEffectPopup m_FindMainQuestTargetPopupPrefab;
    [SerializeField] private UIEffectPopup m_FindExtraBossPopupPrefab;
    [SerializeField] private UIEffectPopup m_DungeonMoveFloorPopupPrefab;
    /// <summary>
    /// Fever popups: the start prefab is used when the area has no saved fever count, and the boost
    /// prefab when extra fever count is being added on top of it.
    /// </summary>
    [SerializeField] private FeverEffectPopup m_FeverReadyPopupPrefab;
    [SerializeField] private FeverEffectPopup m_FeverStartPopupPrefab;
    [SerializeField] private FeverEffectPopup m_FeverBoostPopupPrefab;
    [SerializeField] private DailyAttendanceEventPopup m_DailyAttendPopupPrefab;
    [SerializeField] private AutoExplorationStartPopup m_AutoExplorationStartPopupPrefab;
    [SerializeField] private Transform m_SearchBuffParentTranform;
    [SerializeField] private SearchBuffMainItem m_SearchBuffMainItemPrefab;
    /// <summary>
    /// Flying fever effect: ShowFeverAnimation moves it to the tapped card, tweens it to its
    /// parent's local origin, then hides it again.
    /// </summary>
    [SerializeField] private Transform m_ExplorationFeverEffectGenerator;
    [SerializeField] private ExtraBossSearchInfoItem m_ExtraBossSearchInfoItem;
    /// <summary>
    /// Hint line under the cards; SetDesc decides whether it shows the battle-lose text, the
    /// unlockable-area text, or nothing.
    /// </summary>
    [SerializeField] private STText m_DescText;
    
    
    /// <summary>
    /// Both properties forward to the card container, so they reflect whatever cards were built by
    /// the last Show on it.
    /// </summary>
    public List<ExplorationCardItem> explorationCardItems { get { return m_ExplorationCardsItem.explorationCardItems; } } 
    public ExplorationCardItem remainFeverCardItem { get { return m_ExplorationCardsItem.GetRemainFeverCard(); } }

    /// <summary>
    /// Set only in ShowPanel; the popups, server requests and button data all read this id, so it
    /// must be set before any of them run.
    /// </summary>
    private int m_IDSearch;
    private SearchBuffMainItem m_SearchBuffMainItem = null;
    /// <summary>
    /// Last seen scroll search buff, kept so UpdateSearchBuff refreshes the button only when that
    /// buff object actually changes.
    /// </summary>
    private GiantSearchBuff m_OldSearchBuff;

    /// <summary>
    /// Raised at the start of FirstAdditionalPopup and lowered at the end of AfterCardAnimation, or
    /// directly when the panel is inactive when the cards finish showing.
    /// </summary>
    private bool m_IsPlayingShowExplorationCardAnimation = false;
    public bool isPlayingShowExplorationCardAnimation { get { return m_IsPlayingShowExplorationCardAnimation; } }


    /// <summary>
    /// Subscriptions made here live for the whole object and are removed in OnDestroy in the same
    /// order; the chain-touch callback is installed through a setter rather than added to a list.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_ExplorationCardsItem.clickExplorationCardDelegate += OnClickExplorationCard;
        m_ExplorationButtonItem.clickButtonDelegate += OnClickExplorationButton;
        AccountDataStore.instance.searchBuff.updateDelegate += UpdateSearchBuff;

        ChainTouchManager.inst.SetOnUpdateSubQuest(UpdateExplorationUI);
    }

    private void OnDestroy()
    {
        m_ExplorationCardsItem.clickExplorationCardDelegate -= OnClickExplorationCard;
        m_ExplorationButtonItem.clickButtonDelegate -= OnClickExplorationButton;
        AccountDataStore.instance.searchBuff.updateDelegate -= UpdateSearchBuff;
        
        // Cleared through the same setter used in Awake, by passing null.
        ChainTouchManager.inst.SetOnUpdateSubQuest(null);
    }

    /// <summary>
    /// The buff-event handler is attached only while the panel is enabled, so button refreshes from
    /// buff events happen only while it is active.
    /// </summary>
    protected void OnEnable()
    {
        AccountDataStore.instance.updateBuffEventDelegate += SetExplorationButton;
    }

    protected void OnDisable()
    {
        AccountDataStore.instance.updateBuffEventDelegate -= SetExplorationButton;
    }

    /// <summary>
    /// values[0] must be the area id. The three flags are read only when all of them are present:
    /// Show(5, true, true) has three values, so it still becomes ShowPanel(5, false, false, false).
    /// </summary>
    protected override void Show(params object[] values)
    {
        if(values.Length >= 4)
        {
            ShowPanel((int)values[0], (bool)values[1], (bool)values[2], (bool)values[3]);
        }
        else
        {
            ShowPanel((int)values[0], false, false, false);
        }
    }

    protected override void Hide(params object[] values)
    {
        HidePanel();
    }

    /// <summary>
    /// Order matters: the area id is stored globally, saved to the device and kept in m_IDSearch
    /// before the popup coroutine starts, because that coroutine and InitPanel read it.
    /// </summary>
    private void ShowPanel(int idSearch, bool isAnimation = false, bool isLevelUp = false, bool isFirstSearch = false)
    {
        
        AccountDataStore.instance.idSearchCurrent = idSearch;
        DeviceSaveManager.Inst.SaveCurrentSearchID(idSearch);

        var idCostItem = Datatable.Inst.GetAreaCostItemID(idSearch);
        // A cost item of BP selects HudType.Exploration; any other cost item selects
        // ExplorationBP.
        var hudType = (idCostItem == (int)CostType.BP) ? HudType.Exploration : HudType.ExplorationBP;
        HudManager.inst.SetActiveHudObject(hudType, true);

        m_IDSearch = idSearch;

        // For a level-up or first search, the base show completion runs here, ahead of the popups;
        // otherwise it is reached later through InitExplorationCards.
        if(isLevelUp || isFirstSearch)
        {
            CompleteShowAnimation();
        }
        
        // StartCoroutine runs synchronously up to the first yield. With no popup to wait for,
        // InitPanel has already run by the time the auto-exploration check below executes.
        StartCoroutine(FirstAdditionalPopup(true, isAnimation, isLevelUp, isFirstSearch));

        // A reserved stop ends auto exploration with the UserAction reason and argument 0;
        // otherwise it is resumed and, if flagged, its lobby popup is shown.
        if (AutoExplorationManager.Inst.isPlaying == true)
        {
            if (AutoExplorationManager.Inst.isReserveStop == true)
            {
                AutoExplorationManager.Inst.StopPlay(AutoExplorationStopReason.UserAction, 0);
            }
            else
            {
                AutoExplorationManager.Inst.ResumePlay();

                if (AutoExplorationManager.Inst.isNeedShowPopup == true)
                {
                    AutoExplorationManager.Inst.ShowAutoExplorationLobbyPopup();
                }
            }
        }

    }

    /// <summary>
    /// Saves the current area id with false before completing the hide, after hiding the card
    /// container.
    /// </summary>
    private void HidePanel()
    {
        m_ExplorationCardsItem.Hide();
        SavePanelData(m_IDSearch, false);
        CompleteHideAnimation();
    }

    /// <summary>
    /// The search buff is initialised before the cards, and the auto button is updated last, after
    /// the cards have been requested.
    /// </summary>
    private void InitPanel(int idSearch, bool isAnimation)
    {
        InitSearchBuff();
        InitExplorationCards(idSearch, isAnimation);
        UpdateAutoExplorationButton();
    }
    /// <summary>
    /// The buff display is created on the first call and reused afterwards, then refreshed for the
    /// elixir and scroll buff types.
    /// </summary>
    private void InitSearchBuff()
    {
        if (m_SearchBuffMainItem == null)
        {
            m_SearchBuffMainItem = Giant.Util.MakeItem<SearchBuffMainItem>(m_SearchBuffMainItemPrefab, m_SearchBuffParentTranform);
        }
        m_SearchBuffMainItem.ShowSearchBuff(new SEARCH_BUFF_TYPE[] { SEARCH_BUFF_TYPE.SB_ELIXIR_TYPE, SEARCH_BUFF_TYPE.SB_SCROLL_TYPE });

        // Null when no scroll buff is held; UpdateSearchBuff compares later updates against this
        // snapshot.
        m_OldSearchBuff = (AccountDataStore.instance.searchBuff.ContainsKey((int)SEARCH_BUFF_TYPE.SB_SCROLL_TYPE)) ?
            AccountDataStore.instance.searchBuff[(int)SEARCH_BUFF_TYPE.SB_SCROLL_TYPE] : null;
    }

    private void InitExplorationCards(int idSearch, bool isAnimation)
    {
        CheckInitExplorationEvent();
        SetExplorationCards(idSearch, isAnimation, false);
        CompleteShowAnimation();
    }

    /// <summary>
    /// Card building is wrapped in explorationAction so it can be delayed. Outside a tutorial, with
    /// an attendance reward pending, the claim request runs first and the action waits until the
    /// attendance popup hides. If the claim fails, the action runs at once and then the default
    /// failure handler.
    /// </summary>
    private void SetExplorationCards(int idSearch, bool isAnimation, bool isAfterExploration)
    {
        CheckExplorationEvent();
        Action explorationAction = () =>
        {
            UpdateExtraBossSearchInfo();
            m_ExplorationCardsItem.Show(idSearch, isAnimation, () => 
            {
                // StartCoroutine cannot start on an inactive object, so in that case the animation
                // flag is cleared here, because AfterCardAnimation, which would clear it, never
                // runs.
                if(gameObject.activeInHierarchy)
                    StartCoroutine(AfterCardAnimation(isAnimation, isAfterExploration));
                else
                    m_IsPlayingShowExplorationCardAnimation = false;
            });

            SetDesc();
            UpdateFeverState();
            // The button's fever data is refreshed here unless this is an after-exploration pass
            // with a pending feverReady reward; in that case AfterCardAnimation refreshes it after
            // the fever popups.
            if(AccountDataStore.instance.GetRewardByType("feverReady") == null||
                isAfterExploration==false)
            {
                UpdateFeverButtonData();
            }
        };

        if (UITutorialEventManager.instance.IsPlaying() == false)
        {
            if (AccountDataStore.instance.attendCheck.IsOnAttendReward() == true)
            {
                GiantHandler.Inst.doClaimAttendCheck()
                    .SetSuccessAction(()=>
                    {
                        GlobalPopupManager.Inst.ShowPopup<DailyAttendanceEventPopup>(m_DailyAttendPopupPrefab)
                            .SetHidePopupAction(explorationAction);
                    })
                    .SetFailureAction((object error) =>
                    {
                        explorationAction();
                        GiantHandler.DefaultRequestFailure(error);
                    });
            }
            else
            {
                explorationAction();
            }
        }
        else
        {
            explorationAction();
        }
    }

    /// <summary>
    /// Priority order: the battle-lose text wins when coming back from PreGame with the flag set,
    /// then the unlockable-area text; otherwise the line is hidden.
    /// </summary>
    private void SetDesc()
    {
        if(BaseOperatorUnit.instance.prevSceneType == PlaySceneType.PreGame && AccountDataStore.instance.isShowBattleLoseMsg == true)
        {
            m_DescText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_BATTLE_LOSE_MSG);
            m_DescText.gameObject.SetActive(true);
        }
        else if (Datatable.Inst.IsExistPossibleUnlockSearchArea() == true)
        {
            m_DescText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_EXIST_UNLOCK_AREA);
            m_DescText.gameObject.SetActive(true);
        }
        else
        {
            m_DescText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Target info, fever effect and BGM, then the button, all for the current area id.
    /// </summary>
    private void UpdateFeverState()
    {
        SetExplorationTargetInfo(m_IDSearch);
        SetFeverState(m_IDSearch);
        SetExplorationButton();
    }

    /// <summary>
    /// Only fever areas push data to the button here; SetExplorationButton sets it unconditionally.
    /// </summary>
    private void UpdateFeverButtonData()
    {
        if (AccountDataStore.instance.IsFeverArea(m_IDSearch)==true)
        {
            m_ExplorationButtonItem.SetData(m_IDSearch);
        }
    }

    /// <summary>
    /// The fever-on effect plays only in the Active state; every other state stops it, and the BGM
    /// is chosen with the same test.
    /// </summary>
    private void SetFeverState(int idSearch)
    {
        var feverState = AccountDataStore.instance.GetFeverState(idSearch);
        if (feverState == FeverState.Active)
        {
            m_FeverOnEffectGenerator.Play();
        }
        else
        {
            m_FeverOnEffectGenerator.Stop();
        }
        PlayBGM(idSearch);
    }

    /// <summary>
    /// Every button refresh also re-evaluates the lure animation.
    /// </summary>
    private void SetExplorationButton()
    {
        m_ExplorationButtonItem.SetData(m_IDSearch);
        CheckLureExplorationButton();
    }

    private void SetExplorationTargetInfo(int idSearch)
    {
        m_ExplorationTargetInfoItem.SetData(idSearch);
    }

    /// <summary>
    /// The lure animation is always stopped first and restarted only when every card is cleared, so
    /// it never keeps playing after cards reappear.
    /// </summary>
    private void CheckLureExplorationButton()
    {
        m_ExplorationButtonItem.StopLureAnimation();
        if (m_ExplorationCardsItem.isAllClear == false)
            return;
        m_ExplorationButtonItem.PlayLureAnimation();
    }

    /// <summary>
    /// Not enough cost returns silently. The remaining-card warning appears only when non-fever
    /// cards are left, the warning has not been muted and auto exploration is off; ticking the
    /// check adds RemainCard to the muted warnings, and OK proceeds in either case.
    /// </summary>
    public void OnClickExplorationButton()
    {
        var idCostItem = Datatable.Inst.GetAreaCostItemID(m_IDSearch);
        var value = Datatable.Inst.GetAreaCost(m_IDSearch);
        if (AccountDataStore.instance.CheckEnoughCostType(idCostItem, value) == false)
        {
            return;
        }

        if (m_ExplorationCardsItem.isAllClearWithoutFever==false&&
            AccountDataStore.instance.explorationWarningTypes.Contains(ExplorationWarningType.RemainCard)==false&&
            AutoExplorationManager.Inst.isPlaying==false)
        {
            SystemPopupManager.Inst.ShowCheckSystemPopup(
                Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_RESEARCH_ALERT),
                Datatable.Inst.GetUIText(UITextEnum.COMMON_NEVER_SEE_AGAIN))
                .SetOnClickOKButton((isCheck) =>
                {
                    if (isCheck == true)
                    {
                        AccountDataStore.instance.explorationWarningTypes.Add(ExplorationWarningType.RemainCard);
                    }
                    OnConfirmResearchDialog();
                });
        }
        else
        {
            OnConfirmResearchDialog();
        }
    }

    /// <summary>
    /// When auto exploration is allowed, the start popup opens with the alias "autoexploration";
    /// otherwise a message lists the unmet requirement.
    /// </summary>
    public void OnClickAutoExplorationButton()
    {
        if (IsEnableAutoExploration() == true)
        {
            GlobalPopupManager.Inst.ShowPopup<AutoExplorationStartPopup>(m_AutoExplorationStartPopupPrefab)
                .SetAlias("autoexploration");
        }
        else
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(GetAutoExplorationDisableMsg());
        }
    }

    private void OnConfirmResearchDialog()
    {
        CheckRemainFeverCard();
    }

    /// <summary>
    /// A leftover fever card is claimed first, and the search runs only after its fever popup
    /// hides; with none, the search runs immediately.
    /// </summary>
    private void CheckRemainFeverCard()
    {
        var remainFeverCard = remainFeverCardItem;
        if (remainFeverCard != null)
        {
            ClickExplorationFeverCard(remainFeverCard, () => { DoExploration(); });
        }
        else
        {
            DoExploration();
        }
    }

    /// <summary>
    /// The fever count is read before the request, so that after success the button can show one
    /// less. A count of 3 becomes SetFeverCount(2), while a count of 0 or a missing fever object
    /// leaves the button alone.
    /// </summary>
    private void DoExploration()
    {
        int oldFeverCnt = 0;
        GiantFeverData feverData = AccountDataStore.instance.areas[m_IDSearch].fever;
        if (feverData != null && feverData.count > 0)
        {
            oldFeverCnt = feverData.count;
        }

        var idOld = AccountDataStore.instance.GetCurrentIDSearch();
        
        Action successAction = () =>
        {
            // During auto exploration each successful search is counted, and a fever search is
            // counted again as a fever search.
            if (AutoExplorationManager.Inst.isPlaying == true)
            {
                AutoExplorationManager.Inst.AddSearchCount();

                if (AccountDataStore.instance.IsFeverArea(m_IDSearch, true) == true)
                {
                    AutoExplorationManager.Inst.AddFeverCount();
                }
            }

            if(oldFeverCnt > 0)
            {
                m_ExplorationButtonItem.SetFeverCount(oldFeverCnt - 1);
            }
            // A level-up popup is queued only when a levelUp reward exists and
            // IsStackedTreasureChest also holds.
            bool isLevelUp = AccountDataStore.instance.GetRewardByType("levelUp") != null && AccountDataStore.instance.IsStackedTreasureChest();

            // isInit false makes the chain end in CompleteDoExploration, which rebuilds the cards
            // with animation and after-exploration handling.
            StartCoroutine(FirstAdditionalPopup(false, true, isLevelUp, false));
        };

        // Cleared before the request so SetDesc stops showing the battle-lose text after this
        // search.
        AccountDataStore.instance.isShowBattleLoseMsg = false;
        GiantHandler.Inst.doSearchArea(m_IDSearch).SetSuccessAction(successAction);
    }

    private void CompleteDoExploration()
    {
        SetExplorationCards(m_IDSearch, true, true);
    }

    private void ShowCardTargetAnimation(bool isAnimation)
    {
        m_ExplorationCardsItem.ShowTargetAnimation(isAnimation);
    }

    private void CheckInitExplorationEvent()
    {
        UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.DEFEAT_BATTLE);
    }

    private void CheckExplorationEvent()
    {
        UITutorialEventManager.instance.CheckTriggers(
            EVENT_TRIGGER.CURRENT_SEARCH_ID,
            EVENT_TRIGGER.SEARCH_COUNT,
            EVENT_TRIGGER.EP_FIRST_FIND,
            EVENT_TRIGGER.STAGE_FIND,
            EVENT_TRIGGER.TREASURE_BOX_FIND,
            EVENT_TRIGGER.MASTER_LV,
            EVENT_TRIGGER.CHECK_FEVER,
            EVENT_TRIGGER.IS_SEARCH_MAP
            );
    }

    /// <summary>
    /// Pre-card popup chain. The level-up popup comes first. The new-target popup follows on a
    /// first search, when the player level is above 2 and the area is a main quest area, with the
    /// dungeon floor popup before it in a dungeon search. The chain then either initialises the
    /// panel or rebuilds the cards after a search.
    /// </summary>
    IEnumerator FirstAdditionalPopup(bool isInit, bool isAnimation, bool isLevelUp, bool isFirstSearch)
    {
        m_IsPlayingShowExplorationCardAnimation = true;
        if (isLevelUp == true)
        {
            yield return GlobalPopupManager.Inst.ShowPopup<BaseLevelUpPopup>(m_LevelupPopupPrefab).SetAlias("baselevelup").WaitForHide();
        }

        if (isFirstSearch == true && PlayerDataStore.PlayerData.PlayerLv > 2 && AccountDataStore.instance.IsMainQuestArea(m_IDSearch) == true)
        {
            if (AccountDataStore.instance.IsCurrentDungeonSearch())
            {
                yield return GlobalPopupManager.Inst.ShowPopup<UIEffectPopup>(m_DungeonMoveFloorPopupPrefab).WaitForHide();
            }
            yield return StartCoroutine(ShowNewTargetPopup(AccountDataStore.instance.GetMainQuestStageID()));
        }
        if (isInit == true)
        {
            InitPanel(m_IDSearch, isAnimation);
        }
        else
        {
            CompleteDoExploration();
        }
    }

    /// <summary>
    /// Post-card popup chain: main quest clear, then a new target, then area clear, then the review
    /// popup, and finally the hint text is refreshed to match the new state.
    /// </summary>
    IEnumerator AdditionalPopup()
    {
        bool isClearArea = false;

        if (AccountDataStore.instance.IsCompleteMainQuest() == true)
        {
            yield return StartCoroutine(ShowClearTargetPopup());

            // The new-target popup after a quest clear uses the same level and main-quest-area
            // test as on first search.
            if (PlayerDataStore.PlayerData.PlayerLv > 2 && AccountDataStore.instance.IsMainQuestArea(m_IDSearch) == true)
            {
                yield return StartCoroutine(ShowNewTargetPopup(AccountDataStore.instance.GetMainQuestStageID()));
            }
        }

        if (AccountDataStore.instance.IsClearArea(m_IDSearch) == true)
        {
            isClearArea = true;
            yield return StartCoroutine(ShowClearAreaPopup());
            HudManager.inst.CheckBackButtonAnimation();
        }

        //리뷰 팝업
        if (isClearArea == true && DeviceSaveManager.Inst.IsReviewState() == false)
        {
            // The review popup needs an area clear in this pass, no saved review state, and the
            // whole region cleared at this area's difficulty.
            var idRegion = Datatable.Inst.GetIDRegion(m_IDSearch);
            var difficulty = Datatable.Inst.GetAreaDifficulty(m_IDSearch);
            if(AccountDataStore.instance.IsAllClearRegion(idRegion, difficulty))
            {
                yield return StartCoroutine(ShowReviewPopup());
            }
        }

        SetDesc();
    }

    /// <summary>
    /// Runs after the cards finish showing. Additional popups come first, then the found-target
    /// popups (only when animating), the fever start effect and fever-boost popup, and finally the
    /// target animation and button refresh before the animation flag is lowered.
    /// </summary>
    IEnumerator AfterCardAnimation(bool isAnimation, bool isAfterExploration)
    {
        yield return StartCoroutine(AdditionalPopup());

        if (isAnimation == true)
        {
            if (m_ExplorationCardsItem.HasMainQuestCard == true)
            {
                SoundManager.instance.PlayEffect(SoundEffect.FindTarget);
                yield return GlobalPopupManager.Inst.ShowPopup<UIEffectPopup>(m_FindMainQuestTargetPopupPrefab).WaitForHide();
            }

            if (m_ExplorationCardsItem.HasExtraBossTargetCard == true)
            {
                SoundManager.instance.PlayEffect(SoundEffect.FindTarget);
                yield return GlobalPopupManager.Inst.ShowPopup<UIEffectPopup>(m_FindExtraBossPopupPrefab).WaitForHide();
            }
        }

        GiantRewardData feverReadyReward = AccountDataStore.instance.GetRewardByType("feverReady");
        if (feverReadyReward != null)
        {
            if (isAnimation == true)
            {
                if (m_ExplorationCardsItem.IsExFever() == true)
                {
                    yield return StartCoroutine(m_ExplorationCardsItem.ShowExFeverStartEffect());
                }
            }
        }

        // The extra-fever loop effect is shown whether or not there is a pending feverReady
        // reward.
        m_ExplorationCardsItem.ShowExFeverLoopEffect();

        if (feverReadyReward != null)
        {
            SoundManager.instance.PlayEffect(SoundEffect.FindTarget);
            GiantFeverData feverData = AccountDataStore.instance.areas[m_IDSearch].fever;
            if (feverData != null)
            {
                var feverState = AccountDataStore.instance.GetFeverState(m_IDSearch);
                if (feverState == FeverState.Active)
                {
                    // The shown amount adds one for an after-exploration pass. For example, count
                    // 5 and saveCount 2 give 5 - 2 + 1 = 4 after a search, and 3 on first show.
                    string msg = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_FEVER_COUNT_PLUS,
                        feverData.count - feverData.saveCount + (isAfterExploration ? 1 : 0));

                    yield return GlobalPopupManager.Inst.ShowPopup<FeverEffectPopup>(m_FeverBoostPopupPrefab, msg).WaitForHide();
                }
            }

            // 피버보상 했을때 보상제거
            if (feverReadyReward != null)
            {
                AccountDataStore.instance.RemoveReward(feverReadyReward);
            }
        }

        // These run last, so the target animation and button state reflect any rewards removed
        // above.
        ShowCardTargetAnimation(isAnimation);
        UpdateFeverButtonData();
        UpdateAutoExplorationButton();
        m_IsPlayingShowExplorationCardAnimation = false;


    }

    /// <summary>
    /// The stage id is read before the completion request, so the popup gets the value as it stood
    /// before the request; the coroutine waits for a success response before continuing.
    /// </summary>
    IEnumerator ShowClearTargetPopup()
    {
        var idStage = AccountDataStore.instance.GetMainQuestStageID();
        yield return GiantHandler.Inst.doCompleteMainQuest(AccountDataStore.instance.GetMainQuest()).WaitForSuccessResponse();

        UpdateExtraBossSearchInfo();
        SetExplorationTargetInfo(m_IDSearch);

        yield return GlobalPopupManager.Inst.ShowPopup<TargetClearPopup>(m_TargetClearPopupPrefab, m_IDSearch, idStage,
            AccountDataStore.instance.GetRewardDataList()).WaitForHide();

        // As in DoExploration, the level-up popup needs both the levelUp reward and the
        // stacked-chest check.
        if (AccountDataStore.instance.GetRewardByType("levelUp") != null)
        {
            if(AccountDataStore.instance.IsStackedTreasureChest())
                yield return GlobalPopupManager.Inst.ShowPopup<BaseLevelUpPopup>(m_LevelupPopupPrefab).SetAlias("baselevelup").WaitForHide();
        }

        // The fever state and button are refreshed after the popups, then the tutorial triggers
        // tied to quest clear, level, items and a full fever gauge are checked.
        UpdateFeverState();
        UpdateFeverButtonData();
        UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.CLEAR_MAINQUEST, EVENT_TRIGGER.MASTER_LV, EVENT_TRIGGER.OWN_ITEM, EVENT_TRIGGER.FEVER_GAUGE_MAX);
    }

    IEnumerator ShowNewTargetPopup(int idStage)
    {
        yield return GlobalPopupManager.Inst.ShowPopup<NewTargetPopup>(m_NewTargetPopupPrefab, idStage).WaitForHide();
    }

    IEnumerator ShowClearAreaPopup()
    {
        yield return GlobalPopupManager.Inst.ShowPopup<ClearAreaPopup>(m_ClearAreaPopupPrefab, m_IDSearch).WaitForHide();
    }

    IEnumerator ShowReviewPopup()
    {
        yield return GlobalPopupManager.Inst.ShowPopup<ReviewPopup>(m_ReviewPopupPrefab).WaitForHide();
    }
    /// <summary>
    /// Categories not listed fall through with no action. Gold and treasure cards go to chain-touch
    /// handling, battle-like cards to the form editor, and fever cards are claimed without a
    /// follow-up search.
    /// </summary>
    private void OnClickExplorationCard(ExplorationCardItem item)
    {
        switch ((EP_CATEGORY)item.epData.category)
        {
            case EP_CATEGORY.GOLD:
            case EP_CATEGORY.TREASURE_SINGLE:
            case EP_CATEGORY.TREASURE_NORMAL:
                ChainTouchManager.inst.CheckChainTouch(item);
                break;
            case EP_CATEGORY.FEVER:
                ClickExplorationFeverCard(item, null);
                break;
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.GROUP_BATTLE:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
            case EP_CATEGORY.STAGE_WORLDBOSS:
                ClickExplorationBattleCard(item);
                break;
            case EP_CATEGORY.PVP_BASE_BATTLE:
                ClickExplorationBaseRaidCard(item);
                break;
            case EP_CATEGORY.PVP_HERO_BATTLE:
                // Hero PvP needs at least one defense deck entry; otherwise a two-button popup
                // offers to open PvpInfo on its defense deck tab.
                if (AccountDataStore.instance.user.pvpDeck.Count > 0)
                {
                    ClickExplorationBattleCard(item);
                }
                else
                {
                    SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.PVP_ALERT_NO_DEFENSE_SLOT).SetClickOKButtonAction(() =>
                    {
                        PanelManager.inst.PushPanel(PanelType.PvpInfo, false, PvpMainTabType.PvpDefenseDeck);
                    });
                }
                break;
            case EP_CATEGORY.GUILD_TARGET:
                ClickExplorationGuildTagetCard(item);
                break;
            case EP_CATEGORY.GATHER_HERB:
            case EP_CATEGORY.GATHER_VEIN:
            case EP_CATEGORY.GATHER_TREE:
                ClickExplorationGatherCard(item);
                break;
            case EP_CATEGORY.NPC:
                ClickExplorationNPCCard(item);
                break;
        }
    }

    /// <summary>
    /// After the server accepts the card, the release animation plays only for fever-card
    /// instances; the fever animation then runs cb after its popup hides, and the cards refresh
    /// right away. A null cb is allowed.
    /// </summary>
    private void ClickExplorationFeverCard(ExplorationCardItem item, Action cb)
    {
        GiantHandler.Inst.doSuccEp(item.epData.idSearch, item.epData.epNum).SetSuccessAction(() =>
        {
            if(item as ExplorationFeverCardItem != null)
            {
                (item as ExplorationFeverCardItem).PlayReleaseAnimation();
            }
            ShowFeverAnimation(item.transform.position, cb);
            m_ExplorationCardsItem.Refresh();
        });
    }

    private void ClickExplorationBattleCard(ExplorationCardItem item)
    {
        ShowGameFormEdit(item);
    }

    private void ClickExplorationBaseRaidCard(ExplorationCardItem item)
    {
        var epData = item.epData;
        // The raid request is sent only while isCheck is false; afterwards the form editor opens
        // directly.
        if (epData.baseRaid.isCheck == false)
        {
            GiantHandler.Inst.doRequestBaseRaid(epData.idSearch, epData.epNum).SetSuccessAction(() =>
            {
                ShowGameFormEdit(item);
            });
        }
        else
        {
            ShowGameFormEdit(item);
        }
    }

    private void ClickExplorationGuildTagetCard(ExplorationCardItem item)
    {
        GiantHandler.Inst.doGetTargetGuildDetailInfo(item.epData.gid)
            .SetSuccessAction(() =>
            {
                PanelManager.inst.PushPanel(PanelType.GuildTarget, false, item.epData);
            });
    }

    private void ClickExplorationGatherCard(ExplorationCardItem item)
    {
        ShowGameFormEdit(item);
    }

    /// <summary>
    /// The contact logic is handed to the NPC_CONTACT tutorial trigger together with the card's
    /// value. An uncleared NPC card is first marked cleared on the server, then the panel opens.
    /// </summary>
    private void ClickExplorationNPCCard(ExplorationCardItem item)
    {
        Action cb = () =>
        {
            if (item.epData.clear == false)
            {
                GiantHandler.Inst.doSuccEp(m_IDSearch, (int)item.epData.epNum)
                    .SetSuccessAction(() =>
                    {
                        ShowNPCPanel(item);
                    });
            }
            else
            {
                ShowNPCPanel(item);
            }
        };

        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.NPC_CONTACT, cb, new int[] { item.epData.value });
    }

    /// <summary>
    /// Counts are read before the tween and stay fixed for the callback. DOKill cancels any earlier
    /// tween, the effect moves to local (0,0) over 1 with OutSine, and the callback passed to
    /// DOInvoke with 2 hides it and shows the popup.
    /// </summary>
    private void ShowFeverAnimation(Vector3 position, Action explorationAction)
    {
        GiantFeverData feverData = AccountDataStore.instance.GetFeverData(m_IDSearch);
        var feverCnt = feverData.count;
        var saveCount = feverData.saveCount;

        m_ExplorationFeverEffectGenerator.gameObject.SetActive(true);
        m_ExplorationFeverEffectGenerator.SetAsLastSibling();
        m_ExplorationFeverEffectGenerator.position = position;
        m_ExplorationFeverEffectGenerator.DOKill();
        m_ExplorationFeverEffectGenerator.DOLocalMoveXY(0, 0, 1).SetEase(Ease.OutSine);
        m_ExplorationFeverEffectGenerator.DOInvoke(() =>
        {
            m_ExplorationFeverEffectGenerator.DOKill();
            m_ExplorationFeverEffectGenerator.gameObject.SetActive(false);

            UpdateFeverState();
            UpdateFeverButtonData();

            // A positive saveCount means the boost popup with the added amount, e.g. count 6 and
            // saveCount 2 show 4; otherwise the start popup shows the full count.
            if (saveCount > 0)
            {
                string msg = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_FEVER_COUNT_PLUS, feverCnt - saveCount);
                GlobalPopupManager.Inst.ShowPopup<FeverEffectPopup>(m_FeverBoostPopupPrefab, msg)
                    .SetHidePopupAction(() =>
                    {
                        if (explorationAction != null)
                        {
                            explorationAction();
                        }
                    });
            }
            else
            {
                string msg = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_FEVER_COUNT, feverCnt);
                GlobalPopupManager.Inst.ShowPopup<FeverEffectPopup>(m_FeverStartPopupPrefab, msg)
                    .SetHidePopupAction(() =>
                    {
                        if (explorationAction != null)
                        {
                            explorationAction();
                        }
                    });
            }

            UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.CHECK_FEVER);
        }, 2);

    }

    private void ShowGameFormEdit(ExplorationCardItem item)
    {
        PanelManager.inst.PushPanel(PanelType.GameFormEdit, false, item.epData, item.rectTransformRef.position);
    }

    private void ShowNPCPanel(ExplorationCardItem item)
    {
        PanelManager.inst.PushPanel(PanelType.NPC, false, item.epData);
    }

    /// <summary>
    /// Allowed when the area table sets neither a quest nor a search count, or when the quest is
    /// completed, or when the area's search count has reached a positive threshold. For example, a
    /// threshold of 10, 7 searches and an incomplete quest return false.
    /// </summary>
    private bool IsEnableAutoExploration()
    {
        GiantAreaData areaData = AccountDataStore.instance.GetAreaData(m_IDSearch);
        Datatable.Search_Area search_Area = Datatable.Inst.dtSearch_Area[m_IDSearch];

        int idQuest = search_Area.AutoExplorationMainQuest;
        int countSearch = search_Area.AutoExplorationSearchCount;

        if (idQuest == 0 && countSearch == 0)
        {
            return true;
        }

        if (AccountDataStore.instance.IsCompletedMainQuest(idQuest) == true)
        {
            return true;
        }

        if (countSearch > 0 && areaData.count >= countSearch)
        {
            return true;
        }

        return false;
    }

    private string GetAutoExplorationDisableMsg()
    {
        Datatable.Search_Area search_Area = Datatable.Inst.dtSearch_Area[m_IDSearch];
        int idQuest = search_Area.AutoExplorationMainQuest;
        int countSearch = search_Area.AutoExplorationSearchCount;

        if (idQuest != 0)
        {
            // The quest index is turned into a 1-based position for display; the message includes
            // the search count only when a positive one is also required.
            int targetIndex = Datatable.Inst.GetMainQuestIndex(m_IDSearch, idQuest) + 1;
            string targetName = Datatable.Inst.GetMainQuestLeaderMonsterName(idQuest);

            if (countSearch > 0)
            {
                return Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AUTO_EXPLORATION_DISABLE_ALL, targetIndex, targetName, countSearch);
            }

            return Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AUTO_EXPLORATION_DISABLE_TARGET, targetIndex, targetName);
        }

        // Reached only when no quest id is set, so the message is about the search count alone.
        return Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AUTO_EXPLORATION_DISABLE_SEARCH, countSearch);
    }

    /// <summary>
    /// The button is hidden unless the configured enabling area exists; when shown, it is grayed
    /// out while IsEnableAutoExploration is false.
    /// </summary>
    private void UpdateAutoExplorationButton()
    {
        bool isExist = AccountDataStore.instance.IsExistArea(Datatable.Inst.settingData.AutoExplorationEnableArea);
        m_AutoExplorationButtonObject.SetActive(isExist);
        if (isExist == true)
        {
            m_AutoExplorationGrayScaleGroup.SetActive(IsEnableAutoExploration() == false);
        }
    }

    /// <summary>
    /// A null buff means that buff type has ended; its name text is found by offsetting
    /// SEARCH_BUFF_TYPE_20 by the type value. Only a changed scroll buff refreshes the button.
    /// </summary>
    private void UpdateSearchBuff(int type, GiantSearchBuff searchBuff)
    {
        if (searchBuff == null)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.SEARCH_BUFF_END_MSG, Datatable.Inst.GetUIText(UITextEnum.SEARCH_BUFF_TYPE_20 + type)));
        }

        if (type == (int)SEARCH_BUFF_TYPE.SB_SCROLL_TYPE && m_OldSearchBuff != searchBuff)
        {
            m_OldSearchBuff = searchBuff;
            SetExplorationButton();
        }
    }

    private void UpdateExtraBossSearchInfo()
    {
        m_ExtraBossSearchInfoItem.UpdateUI();
    }

    /// <summary>
    /// Fever BGM only in the Active state; any other state plays the normal exploration BGM.
    /// </summary>
    private void PlayBGM(int idSearch)
    {
        if (FeverState.Active == AccountDataStore.instance.GetFeverState(idSearch))
        {
            SoundManager.instance.PlayBGM(SoundBGM.ExplorationFever);
        }
        else
        {
            SoundManager.instance.PlayBGM(SoundBGM.ExplorationNormal);
        }
    }

    /// <summary>
    /// Installed on ChainTouchManager in Awake, so sub-quest updates there re-check the lure
    /// animation.
    /// </summary>
    private void UpdateExplorationUI()
    {
        CheckLureExplorationButton();
    }
}
