/*
 * Drives a queued tutorial: callers report game triggers, rows from
 * Datatable.Inst.dtEventTriggerGroups are tested against account, scene and UI state, and the
 * first matching row not yet queued has its EventAction rows added to m_EventActionDataList.
 * NextEvent pops one step at a time from the head entry and starts ExecuteEvent. ExecuteEvent
 * waits until scene loading, panel changes, animations, requests and popups are idle, then runs
 * the step by its action name. Quick steps call NextEvent themselves; display steps leave
 * advancing to a later NextEvent call, and answer popups or checkhero can insert extra actions
 * right after the head. A "_endeventaction" step removes the head entry and may report completion
 * to the server and re-check CLEAR_EVENT, so follow-up tutorials chain; m_IsPlaying and the end
 * callback reset only when the queue runs empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Giant;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using STDOTweenExtensions;

/// <summary>
/// Expects one live instance: Awake overwrites the static reference, and m_TutorialEventItemManager
/// must be assigned in the Inspector because Awake calls into it without a null check.
/// </summary>
public class UITutorialEventManager : MonoBehaviour
{
	/// <summary>
	/// Result of IsBlocked, read by ExecuteEvent: any value other than NonBlock keeps the step
	/// waiting, and only BlockWithInputBlock keeps the InputBlocker held for this GameObject.
	/// </summary>
	private enum BlockState
	{
		NonBlock,
		BlockWithInputBlock,
		BlockWithoutInputBlock
	}

	private static UITutorialEventManager m_Inst;
	/// <summary>
	/// Queue of tutorial entries; index 0 is the entry whose steps NextEvent pops, and it is
	/// removed only by a "_endeventaction" step. AddEventActionList appends to the end,
	/// InsertEventActionList places entries right after index 0.
	/// </summary>
	private List<EventActionData> m_EventActionDataList = new List<EventActionData>();
	/// <summary>
	/// Trigger record IDs already queued by AddEventActionList; nothing removes them, so
	/// GetSatisfyEventTrigger skips a record after it is queued, for the life of this component.
	/// </summary>
	private HashSet<int> m_AlreadyEventTriggers = new HashSet<int>();

	[SerializeField]
	private UITutorialEventItemManager m_TutorialEventItemManager;

	private int m_CurrentEventID = 0;

	private bool m_IsCheckAllTrigger = false;

	/// <summary>
	/// True from the first queued trigger until NextEvent finds the queue empty; CheckTrigger uses
	/// it to choose between starting NextEvent and only appending.
	/// </summary>
	private bool m_IsPlaying = false;

	/// <summary>
	/// Skip mode: while set, NextEvent discards steps that IsEnableSkipEvent accepts; it is cleared
	/// by the first executed step not listed in IsDontStopSkip, or when the queue empties.
	/// </summary>
	private bool m_IsSkip = false;

    /// <summary>
    /// Keys from the latest keyed CheckTrigger call; they are not cleared afterwards, so a later
    /// NPC_CONTACT check made without keys still compares against them.
    /// </summary>
    private int[] m_TempKeys = null;

	/// <summary>
	/// Invoked once by NextEvent when the queue empties, then cleared.
	/// </summary>
	private System.Action m_OnEndTutorial = null;

    public static UITutorialEventManager instance
    {
        get
        {
            return m_Inst;
        }
    }

    /// <summary>
    /// Hands NextEvent to the item manager. Display steps in ExecuteEvent never call NextEvent
    /// themselves, so they rely on another caller to move on, such as this callback, Skip or
    /// CheckSkipNextAction.
    /// </summary>
    private void Awake()
    {
        m_Inst = this;
        m_TutorialEventItemManager.SetNextAction(NextEvent);
    }

	public bool IsPlaying()
	{
		return m_IsPlaying;
	}

    /// <summary>
    /// Deactivating the GameObject makes Unity stop coroutines started by this component, including
    /// a waiting ExecuteEvent; Resume only reactivates the object and does not restart them.
    /// </summary>
    public void Pause()
    {
        gameObject.SetActive(false);
    }

    public void Resume()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Array.Sort reorders the caller's array in place by enum value, so lower-numbered triggers
    /// are checked first and can start the queue. Null or empty input does nothing.
    /// </summary>
    public void CheckTriggers(params EVENT_TRIGGER[] triggers)
    {
        if(triggers == null || triggers.Length == 0)
        {
            return;
        }
        Array.Sort(triggers);
        for (int i = 0; i < triggers.Length; ++i)
        {
            CheckTrigger(triggers[i]);
        }
    }

	/// <summary>
	/// The keys are stored before the check so NPC_CONTACT can compare against keys[0]. If a
	/// tutorial is playing after the check, onEndTutorial replaces any stored end callback and runs
	/// when the queue empties; otherwise it runs at once and false is returned. The result is true
	/// whenever any tutorial is playing, including one started by an earlier call.
	/// </summary>
	public bool CheckTrigger(EVENT_TRIGGER trigger, System.Action onEndTutorial, params int[] keys)
	{
		m_TempKeys = keys;
		CheckTrigger(trigger);
		m_OnEndTutorial = IsPlaying() ? onEndTutorial : null;

		if (IsPlaying() == false && onEndTutorial != null)
			onEndTutorial();

		return IsPlaying();
	}

    /// <summary>
    /// Queues at most one record per call: the first satisfied, not yet queued record in the
    /// trigger's group. NextEvent is called only when nothing was playing, and before m_IsPlaying
    /// is set. This order works because entries leave the queue only inside ExecuteEvent, which
    /// yields at least one frame first, so the flag is already true by then.
    /// </summary>
    public void CheckTrigger(EVENT_TRIGGER trigger)
    {
        Datatable.EventTrigger temp = GetSatisfyEventTrigger(trigger);

        if (temp == null)
        {
            return;
        }

        if (AddEventActionList(temp.ID) == false)
        {
            return;
        }

        if (m_IsPlaying == false)
        {
            NextEvent();
        }
        m_IsPlaying = true;
    }

    /// <summary>
    /// Runs once per instance: it treats every integer from INITIAL to RANKUP_CORE_COMPLETE as a
    /// trigger, skipping the listed ones. Integers with no group in the table queue nothing. The
    /// flag is set even when nothing was queued, so later calls return at once.
    /// </summary>
    public void CheckAllTrigger()
    {
        if (m_IsCheckAllTrigger == true)
        {
            return;
        }
        for (int i = (int)EVENT_TRIGGER.INITIAL; i <= (int)EVENT_TRIGGER.RANKUP_CORE_COMPLETE; ++i)
        {
            switch ((EVENT_TRIGGER)i)
            {
                case EVENT_TRIGGER.NUMBERING:
                case EVENT_TRIGGER.SET_ENABLE_SCRIPT_ADS:
                case EVENT_TRIGGER.UNLOCK_ENABLE_SCRIPT_ADS:
                case EVENT_TRIGGER.CHECK_COVENANT_LV_UP:
                case EVENT_TRIGGER.CHECK_HERO_TEN_GACHA:
                case EVENT_TRIGGER.CHECK_HERO_ONE_GACHA:
                case EVENT_TRIGGER.CHECK_ITEM_GACHA:
                    continue;
            }
            CheckTrigger((EVENT_TRIGGER)i);
        }
        m_IsCheckAllTrigger = true;
    }

    public bool IsFocusMarker(int marker)
    {
        return m_TutorialEventItemManager.IsFocusItem(marker);
    }

    /// <summary>
    /// Returns the first record in the group, in table order, that is not already queued and passes
    /// IsSatisfy. Returns null when the group is missing or empty, or when no record matches.
    /// </summary>
    private Datatable.EventTrigger GetSatisfyEventTrigger(EVENT_TRIGGER trigger)
    {
        List<Datatable.EventTrigger> tempList;
        if (!(Datatable.Inst.dtEventTriggerGroups.TryGetValue(trigger, out tempList) && tempList.Count > 0))
        {
            return null;
        }
        for (int i = 0; i < tempList.Count; ++i)
        {
            if (m_AlreadyEventTriggers.Contains(tempList[i].ID) == true)
            {
                continue;
            }
            if (IsSatisfy(tempList[i]))
            {
                return tempList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A record qualifies only if all of these hold: the account has not completed it, its
    /// forced-clear condition (checked when ForcedClearType is above zero) does not hold, and both
    /// trigger conditions hold. A satisfied forced-clear condition rules the record out even when
    /// its triggers match.
    /// </summary>
    private bool IsSatisfy(Datatable.EventTrigger data)
    {
        if (AccountDataStore.instance.IsCompletedEventTrigger(data.ID) == true)
        {
            return false;
        }
        if (data.ForcedClearType > 0 && IsSatisfy((int)data.ForcedClearType, data.ForcedClearVal1, data.ForcedClearVal2))
        {
            return false;
        }
        return IsSatisfy((int)data.Trigger0Type, data.Trigger0Val1, data.Trigger0Val2) && IsSatisfy((int)data.Trigger1Type, data.Trigger1Val1, data.Trigger1Val2);
    }

    /// <summary>
    /// Evaluates one condition; a type of 0 or below marks an empty slot and passes. Types the
    /// switch does not handle, and cases that break, reach the final return false. The ANY_HERO_
    /// cases pass -1 where the other hero cases pass value1.
    /// </summary>
    private bool IsSatisfy(int type, int value1, int value2)
    {
        if (type <= 0)
        {
            return true;
        }
        switch ((EVENT_TRIGGER)type)
        {
            case EVENT_TRIGGER.INITIAL:
            case EVENT_TRIGGER.CLEAR_ALL_EP:
                return true;
            case EVENT_TRIGGER.CLEAR_MAINQUEST:
                return AccountDataStore.instance.IsCompletedMainQuest(value1);
            case EVENT_TRIGGER.MASTER_LV:
                // Inclusive range: with value1 5 and value2 10, levels 5 through 10 pass and level
                // 11 fails.
                return PlayerDataStore.PlayerData.PlayerLv >= value1 && PlayerDataStore.PlayerData.PlayerLv <= value2;
            case EVENT_TRIGGER.UNLOCK_SEARCH_ID:
                return AccountDataStore.instance.IsExistArea(value1);
            case EVENT_TRIGGER.HERO_EVO:
                return AccountDataStore.instance.IsReachedHeroEvo(value1, value2);
            case EVENT_TRIGGER.CLEAR_EVENT:
                return AccountDataStore.instance.IsCompletedEventTrigger(value1);
            case EVENT_TRIGGER.CURRENT_SEARCH_ID:
                return AccountDataStore.instance.GetCurrentIDSearch() == value1;
            case EVENT_TRIGGER.OWN_ITEM:
                return AccountDataStore.instance.GetItemCount(value1) >= value2;
            case EVENT_TRIGGER.HERO_NUMBER:
                // Inclusive range as with MASTER_LV; if value2 is below value1, no hero count
                // passes.
                int heroCount = AccountDataStore.instance.GetHeroCount();
                return heroCount >= value1 && heroCount <= value2;
            case EVENT_TRIGGER.ANY_HERO_REACHED_RANK:
                return AccountDataStore.instance.IsReachedHeroRank(-1, value1);
            case EVENT_TRIGGER.ANY_HERO_REACHED_LV:
                return AccountDataStore.instance.IsReachedHeroLevel(-1, value1);
            case EVENT_TRIGGER.HERO_SUMMONED:
                return AccountDataStore.instance.IsExistHero(value1);
            case EVENT_TRIGGER.HERO_LV:
                return AccountDataStore.instance.IsReachedHeroLevel(value1, value2);
            case EVENT_TRIGGER.HERO_RANK:
                return AccountDataStore.instance.IsReachedHeroRank(value1, value2);
            case EVENT_TRIGGER.SEARCH_COUNT:
                return AccountDataStore.instance.GetAreaSearchCount(value1) >= value2;
            case EVENT_TRIGGER.EP_FIRST_FIND:
                return AccountDataStore.instance.IsCheckFirstFindEP((EP_CATEGORY)value1);
            case EVENT_TRIGGER.ANY_HERO_EQUIPED_6ITEMS:
                return AccountDataStore.instance.IsPossibleHeroRankUp(-1);


            // These cases ignore the values and pass whenever the current scene is PreGame.
            case EVENT_TRIGGER.ACTIVATE_SKILL:
            case EVENT_TRIGGER.ACTIVATE_FATAL:
            case EVENT_TRIGGER.ACTIVATE_BOSS_SKILL_WARNING:
            case EVENT_TRIGGER.START_BOSS_BATTLE:
                return BaseOperatorUnit.instance.sceneType == PlaySceneType.PreGame;
            case EVENT_TRIGGER.STAGE_FIND:
                return AccountDataStore.instance.IsFindStageEP(value1);
            case EVENT_TRIGGER.TREASURE_BOX_FIND:
                return AccountDataStore.instance.IsFindTreasureNormalEP(value1);
            case EVENT_TRIGGER.ITEM_EQUIP:
                return AccountDataStore.instance.IsEquipedHeroItem(value1, value2);
            case EVENT_TRIGGER.ITEM_UNEQUIP:
                return !AccountDataStore.instance.IsEquipedHeroItem(value1, value2);
            case EVENT_TRIGGER.JOIN_FORM_EDIT:
            case EVENT_TRIGGER.JOIN_ASSIGN_HERO_SELECT:
                return PanelManager.IsShowCurrentPanel(PanelType.GameFormEdit);
            case EVENT_TRIGGER.IS_SUMMONSHOP:
                return PanelManager.IsShowCurrentPanel(PanelType.SummonShop);
            case EVENT_TRIGGER.IS_AREALIST:
                return PanelManager.IsShowCurrentPanel(PanelType.AreaList);
            case EVENT_TRIGGER.IS_LOBBY:
                return PanelManager.IsShowCurrentPanel(PanelType.LobbyMain);
            case EVENT_TRIGGER.IS_SEARCH_MAP:
                return PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain);
            case EVENT_TRIGGER.IS_CHARACTER_INFO:
                return PanelManager.IsShowCurrentPanel(PanelType.DetailHero);
            case EVENT_TRIGGER.CLEAR_STAGE:
                // Any star count above zero counts as cleared.
                return AccountDataStore.instance.GetStageStar(value1, value2) > 0;
            case EVENT_TRIGGER.IS_BASE_MAP:
                return BaseOperatorUnit.instance.sceneType == PlaySceneType.Base;
            case EVENT_TRIGGER.CORE_MAX_ENCHANT:
                return AccountDataStore.instance.HasMaxCore();


            case EVENT_TRIGGER.ANY_HERO_EVO_UP:
                return AccountDataStore.instance.IsReachedHeroEvo(-1, 2);
            case EVENT_TRIGGER.GET_CORE_IN_BATTLE:
                // Requires both that the previous scene was PreGame and that a reward of type
                // "core" exists.
                return BaseOperatorUnit.instance.prevSceneType == PlaySceneType.PreGame && AccountDataStore.instance.GetRewardByType("core") != null;
            case EVENT_TRIGGER.ANY_CORE_EQUIP:
                return AccountDataStore.instance.IsFindEquipCoreHero();
            case EVENT_TRIGGER.DEFEAT_BATTLE:
                return BaseOperatorUnit.instance.prevSceneType == PlaySceneType.PreGame && AccountDataStore.instance.IsFindDefeatStageEP();
            case EVENT_TRIGGER.LOW_GOLD:
                return SystemPopupManager.Inst.IsShowPopupByAliasName("notenoughgold");
            case EVENT_TRIGGER.ANY_EXEP_FIND:
                return AccountDataStore.instance.IsFindExtraEP();
            case EVENT_TRIGGER.CHECK_FEVER:
                // Passes only while the exploration panel is current and value1 equals the current
                // fever state cast to int.
                return PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) && value1 == (int)AccountDataStore.instance.GetFeverState();
            case EVENT_TRIGGER.ANY_SEARCH_BUFF_ACTIVATE:
                return AccountDataStore.instance.IsExistExplorationBuff();
            case EVENT_TRIGGER.SEARCH_BUFF_FINISH:
                return !AccountDataStore.instance.IsExistExplorationBuff();
            case EVENT_TRIGGER.NPC_FIND:
                return AccountDataStore.instance.IsFindNPCEP(value1);
            case EVENT_TRIGGER.NPC_CONTACT:
                // Reads keys stored by the keyed CheckTrigger overload; with no keys the condition
                // fails.
                if (m_TempKeys == null || m_TempKeys.Length <= 0) return false;
                return m_TempKeys[0] == value1;
            case EVENT_TRIGGER.GATHERING:
                return AccountDataStore.instance.IsFindAssignHero();
            case EVENT_TRIGGER.GATHER_FINISH:
                return true;
            case EVENT_TRIGGER.OPEN_PLANT_UI:
                // value1 selects the building whose sub-plant popup must currently exist; any
                // other building value fails.
                switch ((BUILDING)value1)
                {
                    case BUILDING.REFINERY:
                        return PopupManager.GetPopupByAll("refinerysubplantpopup") != null;
                    case BUILDING.LUMBERMILL:
                        return PopupManager.GetPopupByAll("lumbermillsubplantpopup") != null;
                    case BUILDING.MINE:
                        return PopupManager.GetPopupByAll("minesubplantpopup") != null;
                    default:
                        return false;
                }
            case EVENT_TRIGGER.OPEN_LAB_UI:
                return PanelManager.IsShowCurrentPanel(PanelType.Laboratory);
            case EVENT_TRIGGER.OPEN_WORKSHOP_UI:
                return PopupManager.GetPopupByAll("baseworkroommakepopup") != null;
            case EVENT_TRIGGER.PLANT_PRODUCTION_LV:
                return AccountDataStore.instance.GetPlantFirstProductSlotLevel(value1) >= value2;
            case EVENT_TRIGGER.PLANT_STORAGE_LV:
                return AccountDataStore.instance.GetPlantFirstStorageSlotSlotLevel(value1) >= value2;
            case EVENT_TRIGGER.ANY_PLANT_START_BUILD:
                return AccountDataStore.instance.IsUpgradeToPlantSlotLevel(value1);
            case EVENT_TRIGGER.ANY_PLANT_LV:
                return AccountDataStore.instance.IsExistPlantSlotLevel(value1);
            case EVENT_TRIGGER.BUILD_PLANT_FULLSET:
                return AccountDataStore.instance.IsFullSetPlant();
            case EVENT_TRIGGER.ANY_RESEARCH_FINISH:
                return AccountDataStore.instance.IsExistResearchSkillLevel(1);
            case EVENT_TRIGGER.BASE_BE_ATTACKED:
                // Any looting log entry is enough to pass.
                return AccountDataStore.instance.lootingLogs.Count > 0;
            case EVENT_TRIGGER.CHECK_NOTHING_EVO_POPUP:
                return true;
            case EVENT_TRIGGER.BUY_COUNT_GOTCHA:
                // value1 is a goods log key and value2 the minimum count; a missing log fails.
                GiantGoodsLog log;
                return AccountDataStore.instance.goodsLogs.TryGetValue(value1, out log) && (log.count >= value2);
            case EVENT_TRIGGER.UPGRADE_HALL:
                return AccountDataStore.instance.hall.level >= value1;
            case EVENT_TRIGGER.GET_TOWER:
                return AccountDataStore.instance.GetAllTowerData().Count >= value1;
            case EVENT_TRIGGER.SET_GIANT:
                // Passes only when the plant exists, is not null and has a nonzero giantSocket; a
                // missing plant breaks out to the final return false.
                GiantPlantData plant;
                if (AccountDataStore.instance.plants.TryGetValue(value1, out plant))
                {
                    return plant != null && plant.giantSocket != 0;
                }
                break;
            // Requires the hero in value1 to be at evo 2. It then counts unlocked evo 1 cores:
            // rank 1 cores of the hero's own character, and rank 2 cores of the character in
            // value2. It passes with at least two of the first kind and at least twice
            // CoreMaxEnchantLevel of the second; with CoreMaxEnchantLevel 5 that is ten.
            case EVENT_TRIGGER.CHECK_EVO_TUTORIAL2:
                {
                    GiantHeroData heroData = AccountDataStore.instance.GetHeroData(value1);
                    const int evolv = 2;
                    const int prevEvo = evolv - 1;
                    if (heroData.evo != evolv)
                    {
                        return false;
                    }
                    int charType = heroData.idCharData;
                    int curCount = 0;
                    int enchantCount = 0;
                    foreach (var coreData in AccountDataStore.instance.core.inventory)
                    {
                        GiantCoreData core = coreData.Value;
                        if (core.evo == prevEvo && core.rank == 1 && core.isLock == false && core.dtCharData.ID == charType)
                        {
                            curCount++;

                        }
                        else if (core.evo == prevEvo && core.rank == 2 && core.isLock == false && core.dtCharData.ID == value2)
                        {
                            enchantCount++;
                        }
                    }

                    if (curCount < 2)
                    {
                        return false;
                    }
                    if (enchantCount < (Datatable.Inst.settingData.CoreMaxEnchantLevel * 2))
                    {
                        return false;
                    }

                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// The checks are ordered: scene, panel, animation and request waits return BlockWithInputBlock
    /// first. The popup and panel-animation waits, which return BlockWithoutInputBlock, are reached
    /// only when all four earlier checks are clear.
    /// </summary>
    private BlockState IsBlocked()
    {
        if (IsReadyScene() == false)
        {
            return BlockState.BlockWithInputBlock;
        }
        if (IsReadyPanel() == false)
        {
            return BlockState.BlockWithInputBlock;
        }
        if (IsReadyAnimation() == false)
        {
            return BlockState.BlockWithInputBlock;
        }
        if (IsReadyRequest() == false)
        {
            return BlockState.BlockWithInputBlock;
        }
        if (IsReadyPopup() == false)
        {
            return BlockState.BlockWithoutInputBlock;
        }
        if (IsRunAnimation() == true)
        {
            return BlockState.BlockWithoutInputBlock;
        }
        return BlockState.NonBlock;
    }

    /// <summary>
    /// A missing BaseOperatorUnit counts as ready, and the same holds for a missing PanelManager
    /// below.
    /// </summary>
    private bool IsReadyScene()
    {
        if (BaseOperatorUnit.instance == null)
        {
            return true;
        }
        return BaseOperatorUnit.instance.IsLoaded();
    }

    private bool IsReadyPanel()
    {
        if (PanelManager.inst == null)
        {
            return true;
        }
        return PanelManager.inst.isShowingPanel == false && PanelManager.inst.isHidingPanel == false;
    }

    private bool IsReadyPopup()
    {
        return PopupManager.isPauseEventAction == false;
    }

    private bool IsReadyAnimation()
    {
        return STEffectItemManager.inst.isPauseEventAction == false && TweenExtensions.IsPauseEventAction() == false;
    }

    private bool IsReadyRequest()
    {
        return GiantHandler.Inst.isRequesting == false;
    }

    /// <summary>
    /// Without a PanelManager, no panel animation is treated as running.
    /// </summary>
    private bool IsRunAnimation()
    {
        if (PanelManager.inst == null)
        {
            return false;
        }
        return PanelManager.inst.isRunAnimation;
    }


    /// <summary>
    /// Appends the trigger's actions to the end of the queue. The ID is recorded as queued only
    /// when its group had actions, so a record with no actions stays unmarked and
    /// GetSatisfyEventTrigger can return it again.
    /// </summary>
    private bool AddEventActionList(int idEventTrigger)
    {
        bool temp = InsertEventActionList(-1, idEventTrigger);
        if (temp == true)
        {
            m_AlreadyEventTriggers.Add(idEventTrigger);
        }
        return temp;
    }

    /// <summary>
    /// Inserts right after the head entry, so these actions run before anything else already
    /// waiting. CheckHero and OnClickAnswerPopup call it while a tutorial is running.
    /// </summary>
    private bool InsertEventActionList(int idEventTrigger)
    {
        return InsertEventActionList(1, idEventTrigger);
    }

    /// <summary>
    /// A positive insert value places entries from that index onward, in order, each tagged with
    /// the head entry's trigger ID; zero or below appends. Inserting reads index 0, so the queue
    /// must not be empty. With insert 1 and three actions, they land at indices 1, 2 and 3, ahead
    /// of entries that were at 1. Returns false without changes when the group is missing or empty.
    /// </summary>
    private bool InsertEventActionList(int insert, int idEventTrigger)
    {
        List<Datatable.EventAction> tempList;
        if (!(Datatable.Inst.dtEventActionGroups.TryGetValue(idEventTrigger, out tempList) == true && tempList.Count > 0))
        {
            return false;
        }
        bool isInsert = insert > 0;
        int lastIDEventTrigger = 0;
        if (isInsert == true)
        {
            lastIDEventTrigger = m_EventActionDataList[0].idEventTrigger;
        }
        for (int i = 0; i < tempList.Count; ++i)
        {
            EventActionData temp = new EventActionData(tempList[i]);
            if (isInsert == true)
            {
                temp.SetBaseIDEventTrigger(lastIDEventTrigger);
                temp.AddFinishData();
                m_EventActionDataList.Insert(insert++, temp);
            }
            else
            {
                temp.AddFinishData();
                m_EventActionDataList.Add(temp);
            }
        }
        return true;
    }

    /// <summary>
    /// Trigger ID of the head entry, or -1 when the queue is empty; the "_endeventaction" step
    /// compares against it.
    /// </summary>
    private int GetNextIDEventTrigger()
    {
        if (m_EventActionDataList.Count <= 0)
        {
            return -1;
        }
        return m_EventActionDataList[0].idEventTrigger;
    }

    /// <summary>
    /// Advances one step. With an empty queue it ends the tutorial: the playing and skip flags are
    /// reset and the end callback runs once. Otherwise it pops the next step from the head entry; a
    /// null pop returns without starting anything.
    /// </summary>
    private void NextEvent()
    {
        if (m_EventActionDataList.Count <= 0)
        {
            m_IsPlaying = false;
            m_IsSkip = false;

			if (m_OnEndTutorial != null)
				m_OnEndTutorial();
			m_OnEndTutorial = null;

            return;
        }
        EventActionData.Data data = m_EventActionDataList[0].Pop();
        if (data == null)
        {
            return;
        }

        // In skip mode, skippable steps are dropped without running and the next one is tried at
        // once, with one recursion per dropped step.
        if (m_IsSkip == true && IsEnableSkipEvent(data) == true)
        {
            NextEvent();
            return;
        }

        // Skip mode survives only the steps listed in IsDontStopSkip. For example, while skipping,
        // "shownarration" is dropped, "hidenarration" runs and keeps skip mode, and "showpanel"
        // runs and ends it.
        if (IsDontStopSkip(data) == false)
        {
            m_IsSkip = false;
        }

        StartCoroutine(ExecuteEvent(data));
    }

    /// <summary>
    /// Drops the head entry so the next entry becomes the head; an empty queue is left as is.
    /// </summary>
    private void MakeNextEventAction()
    {
        if (m_EventActionDataList.Count <= 0)
        {
            return;
        }
        m_EventActionDataList.RemoveAt(0);
    }

    /// <summary>
    /// Names of steps that keep skip mode on when they run; matching is case-insensitive through
    /// ToLower.
    /// </summary>
    private bool IsDontStopSkip(EventActionData.Data data)
    {
        string actionID = data.action.ToLower();
        switch (actionID)
        {
            case "deletecu":
            case "hidenarration":
            case "clearevent":
            case "hide3dcharacterdialog":
            case "hidepopupimage":
            case "closeallpopup":
            case "hideminidialog":
            case "closepanel":
            case "hideblackscreen":
            case "_endeventaction":
            case "settextanchor":
            case "setdefaulttextanchor":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Decides which steps skip mode may drop. Focus, panel, scene, cleanup and flow steps return
    /// false, as do unknown names, so they still run. Dropping showselect or showselectpos also
    /// means no answer inserts extra actions.
    /// </summary>
    private bool IsEnableSkipEvent(EventActionData.Data data)
    {
        string actionID = data.action.ToLower();
        switch (actionID)
        {
            case "deletecu":
            case "hidenarration":
            case "pausegame":
            case "playgame":
            case "showpanel":
            case "setfocus":
            case "setfocustext":
            case "setsmartfocus":
            case "setherofocus":
            case "setcorefocus":
            case "setgiantfocus":
            case "settowerfocus":
            case "setitemfocus":
            case "setmonstercardfocus":
            case "movebase":
            case "closeallpopup":
            case "closepanel":
            case "checkhero":
            case "_endeventaction":
            case "clearevent":
            case "hide3dcharacterdialog":
            case "hidepopupimage":
            case "hideblackscreen":
            case "hideminidialog":
            case "showcoreconditionfocus":
            case "settextanchor":
            case "setdefaulttextanchor":
                return false;
            case "setdelay":
            case "showminidialog":
            case "showcharacterdialog":
            case "setspeech":
            case "setspeechpos":
            case "setspeechtype":
            case "showinform":
            case "showselect":
            case "showselectpos":
            case "shownarration":
            case "show3dcharacterdialog":
            case "set3dcharacter":
            case "showpopupimage":
            case "showblackscreen":
            case "showplant":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Holds input for this GameObject, then waits at least one frame and until IsBlocked reports
    /// NonBlock. The input block is released as soon as the state is anything but
    /// BlockWithInputBlock, and the loop does not set it again.
    /// </summary>
    private IEnumerator ExecuteEvent(EventActionData.Data data)
    {
        BlockState type = BlockState.NonBlock;
        InputBlocker.inst.SetBlock(this.gameObject);
        do
        {
            yield return null;
            type = IsBlocked();
            if (type != BlockState.BlockWithInputBlock)
            {
                InputBlocker.inst.ResetBlock(this.gameObject);
            }
        }
        while (type != BlockState.NonBlock);

        // Steps that call NextEvent here finish at once. The others (showpanel, setdelay, dialogs,
        // narration, focus with a valid marker, choices, popup images and some hide steps) leave
        // advancing to a later NextEvent call. Values are read with int.Parse, which throws on
        // malformed data and ends this coroutine.
        string actionID = data.action.ToLower();
        switch (actionID)
        {
            case "pausegame":
                if (PreGameHandler.Inst != null)
                {
                    PreGameHandler.Inst.PauseGame(true);
                }
                NextEvent();
                break;
            case "playgame":
                if (PreGameHandler.Inst != null)
                {
                    PreGameHandler.Inst.PauseGame(false);
                }
                NextEvent();
                break;
            case "showpanel":
                m_TutorialEventItemManager.HideDialogItem();
                m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
                m_TutorialEventItemManager.ShowPanel(data.values[0].ConvertStringToPanelType());
                break;
            case "setdelay":
                m_TutorialEventItemManager.ShowDealyItem(int.Parse(data.values[0]));
                break;
            case "setfocus":
                SetFocus(int.Parse(data.values[0]));
                break;
            case "setfocustext":
                SetFocusText(int.Parse(data.values[0]), int.Parse(data.values[1]), ConvertToTextAnchor(data.values[2]));
                break;
            case "setsmartfocus":
                SetSmartFocus(int.Parse(data.values[0]), data.values);
                break;
            // Each list-focus case passes the step's list type and value plus its own two marker
            // bases; SetListFocus forms the final marker.
            case "setherofocus":
                SetListFocus(int.Parse(data.values[0]), int.Parse(data.values[1]), 1100000, 2100001);
                break;
            case "setcorefocus":
                SetListFocus(int.Parse(data.values[0]), int.Parse(data.values[1]), 1200000, 2200001);
                break;
            case "setgiantfocus":
                SetListFocus(int.Parse(data.values[0]), int.Parse(data.values[1]), 1300000, 2300001);
                break;
            case "settowerfocus":
                SetListFocus(int.Parse(data.values[0]), int.Parse(data.values[1]), 1400000, 2400001);
                break;
            case "setitemfocus":
                SetListFocus(int.Parse(data.values[0]), int.Parse(data.values[1]), 10000000, 20000001);
                break;
            case "setmonstercardfocus":
                SetFocus(int.Parse(data.values[0]));
                break;
            case "showcoreconditionfocus":
                SetCoreConditionFocus(int.Parse(data.values[0]), int.Parse(data.values[1]), int.Parse(data.values[2]), int.Parse(data.values[3]));
                break;
            case "showminidialog":
                m_TutorialEventItemManager.HideCharacterDialogSpeech();
                m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
                m_TutorialEventItemManager.ShowDialogItem(int.Parse(data.values[0]), int.Parse(data.values[1]), data.values[2]);
                break;
            case "hideminidialog":
                m_TutorialEventItemManager.HideDialogItem();
                NextEvent();
                break;
            case "showcharacterdialog":
                m_TutorialEventItemManager.HideDialogItem();
                m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
                m_TutorialEventItemManager.ShowCharacterDialogItem(data.values[0], data.values[1]);
                break;
            case "deletecu":
                m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
                NextEvent();
                break;
            case "setspeech":
                m_TutorialEventItemManager.SetCharacterDialogSpeech(data.values[0], data.values[1]);
                NextEvent();
                break;
            case "setspeechpos":
                m_TutorialEventItemManager.SetCharacterDialogSpeechPosition(data.values[0], int.Parse(data.values[1]));
                NextEvent();
                break;
            case "setspeechtype":
                m_TutorialEventItemManager.SetCharacterDialogSpeechType(int.Parse(data.values[0]), int.Parse(data.values[1]));
                NextEvent();
                break;
            case "showinform":
                m_TutorialEventItemManager.ShowUnlockContentsPopup(data.values[0], data.values[1], data.values[2]);
                break;
            case "showselect":
                m_TutorialEventItemManager.ShowAnswerPopup(OnClickAnswerPopup, data.values);
                break;
            case "showselectpos":
                m_TutorialEventItemManager.ShowAnswerPopupPosition(OnClickAnswerPopup, data.values);
                break;
            case "shownarration":
                // With three or more values, the overload with two strings is used and values[2]
                // is the flag; otherwise values[1] is the flag. A flag is true only for the value
                // 1.
                if (data.values.Length >= 3)
                {
                    m_TutorialEventItemManager.ShowNarration(data.values[0], data.values[1], int.Parse(data.values[2]) == 1);
                }
                else
                {
                    m_TutorialEventItemManager.ShowNarration(data.values[0], int.Parse(data.values[1]) == 1);
                }
                break;
            case "hidenarration":
                // The flag is forced to false while skip mode is on.
                m_TutorialEventItemManager.HideNarration(m_IsSkip == false && int.Parse(data.values[0]) == 1);
                break;
            case "clearevent":
                // Waits until the completion request has finished, or was skipped because it was
                // already logged, before advancing.
                yield return StartCoroutine(ClearEvent(int.Parse(data.values[0])));
                NextEvent();
                break;
            case "checkhero":
                CheckHero(data.values);
                NextEvent();
                break;
            case "movebase":
                // The load is started without waiting for it; the next step still passes through
                // IsReadyScene before it runs.
                if (BaseOperatorUnit.instance.sceneType != PlaySceneType.Base)
                {
                    BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Base, false, null);
                }
                NextEvent();
                break;
            case "closeallpopup":
                GlobalPopupManager.Inst.HideAllPopup();
                NextEvent();
                break;
            case "closepanel":
                // The panel is popped only when it is the one currently shown.
                if (PanelManager.IsShowCurrentPanel(data.values[0].ConvertStringToPanelType()) == true)
                {
                    PanelManager.inst.PopPanel();
                }
                NextEvent();
                break;
            case "set3dcharacter":
                m_TutorialEventItemManager.HideDialogItem();
                m_TutorialEventItemManager.Set3DCharacterDialogCharacter(int.Parse(data.values[0]), int.Parse(data.values[1]));
                NextEvent();
                break;
            case "show3dcharacterdialog":
                m_TutorialEventItemManager.Set3DCharacterDialogSpeech(data.values[0]);
                break;
            case "hide3dcharacterdialog":
                m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
                break;
            case "showpopupimage":
                m_TutorialEventItemManager.ShowNrrationPopupImage(data.values[0], data.values[1]);
                break;
            case "hidepopupimage":
                m_TutorialEventItemManager.HideNarrationPopupImage();
                break;
            case "showblackscreen":
                if (data.values.Length >= 2)
                {
                    m_TutorialEventItemManager.ShowNarrationBGImage(data.values[0], int.Parse(data.values[1]) == 1);
                }
                else
                {
                    m_TutorialEventItemManager.ShowNarrationBGImage(int.Parse(data.values[0]) == 1);
                }
                break;
            case "hideblackscreen":
                // As with hidenarration, the flag is forced to false while skip mode is on.
                m_TutorialEventItemManager.HideNarrationBGImage(m_IsSkip == false && int.Parse(data.values[0]) == 1);
                NextEvent();
                break;
            case "showplant":
                if (BasePanel.instance != null)
                {
                    BasePanel.instance.ShowPlantPopupTutorial(int.Parse(data.values[0]));
                }
                NextEvent();
                break;
            case "_endeventaction":
                // Removes the finished head entry first, so GetNextIDEventTrigger sees the next
                // one. Finish is skipped when the new head's trigger ID equals the ID in the step:
                // with a step naming 10, a next entry of trigger 10 skips it, and one of trigger
                // 12 runs Finish(10). Finish's CLEAR_EVENT check only appends, because m_IsPlaying
                // is still true, so the NextEvent below starts what it queued or ends the
                // tutorial.
                MakeNextEventAction();
                int withClearIDEventAction = int.Parse(data.values[0]);
                if (GetNextIDEventTrigger() != withClearIDEventAction)
                {
                    yield return StartCoroutine(Finish(withClearIDEventAction));
                }
                NextEvent();
                break;
            case "settextanchor":
                m_TutorialEventItemManager.SetTextAnchor(ConvertToTextAnchor(data.values[0]));
                NextEvent();
                break;
            case "setdefaulttextanchor":
                m_TutorialEventItemManager.SetDefaultTextAnchor();
                NextEvent();
                break;
            default:
                NextEvent();
                break;
        }
    }

    /// <summary>
    /// Case-insensitive parse of a TextAnchor name. Enum.TryParse also accepts numeric strings, and
    /// anything it cannot parse falls back to MiddleCenter.
    /// </summary>
    private TextAnchor ConvertToTextAnchor(string str)
    {
        TextAnchor enumValue;
        if (Enum.TryParse(str, true, out enumValue))
        {
            return enumValue;
        }
        return TextAnchor.MiddleCenter;
    }

    private void SkipToNext()
    {
        m_TutorialEventItemManager.NextSkip();
    }

    /// <summary>
    /// Entering skip mode a second time does nothing. With isRunNextEvent true, NextEvent is called
    /// at once; with false, skip mode takes effect at the next NextEvent, for example through
    /// CheckSkipNextAction.
    /// </summary>
    public void Skip(bool isRunNextEvent = true)
    {
        if (m_IsSkip == true)
        {
            return;
        }
        m_IsSkip = true;
        if (isRunNextEvent == true)
        {
            NextEvent();
        }
    }

    /// <summary>
    /// Advances only while skip mode is on; otherwise it does nothing.
    /// </summary>
    public void CheckSkipNextAction()
    {
        if (m_IsSkip == true)
        {
            NextEvent();
        }
    }

    /// <summary>
    /// A negative marker, such as -1 from the smart-focus helpers, skips the step by advancing at
    /// once. Otherwise dialogs are hidden, the focus is shown, and the step waits.
    /// </summary>
    private void SetFocus(int idFocus)
    {
        if (idFocus < 0)
        {
            NextEvent();
            return;
        }
        m_TutorialEventItemManager.HideDialogItem();
        m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
        m_TutorialEventItemManager.ShowFocusItem(idFocus, null, TextAnchor.UpperLeft);
    }

    /// <summary>
    /// The focus text is the DialogText of the first action row in group textid; an unknown textid
    /// shows the focus with null text.
    /// </summary>
    private void SetFocusText(int idFocus, int textid, TextAnchor textAnchor)
    {
        if (idFocus < 0)
        {
            NextEvent();
            return;
        }
        m_TutorialEventItemManager.HideDialogItem();
        m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
        string text = null;
        if (Datatable.Inst.dtEventActionGroups.ContainsKey(textid))
        {
            int textCount = Datatable.Inst.dtEventActionGroups[textid].Count;
            text = Datatable.Inst.dtEventActionGroups[textid][0].DialogText;
        }
        m_TutorialEventItemManager.ShowFocusItem(idFocus, text, textAnchor);
    }

    /// <summary>
    /// Acts only when the current panel is Core, casting it to CoreDetailPanel to find the matching
    /// list item. When the panel differs or no item matches, the step is skipped with NextEvent.
    /// </summary>
    public void SetCoreConditionFocus(int idChar, int evo, int rank, int enchant)
    {
        if (PanelManager.inst.currentPanelData.type != PanelType.Core)
        {
            NextEvent();
            return;
        }
        m_TutorialEventItemManager.HideDialogItem();
        m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
        CoreListItem item = ((CoreDetailPanel)PanelManager.inst.currentPanelData.panel).GetCoreListItem(idChar, evo, rank, enchant);
        if (item == null)
        {
            NextEvent();
            return;
        }
        m_TutorialEventItemManager.ShowFocusItem(item.thisButton, null, TextAnchor.UpperLeft);
    }

    /// <summary>
    /// type picks a helper that computes a marker; unknown types advance at once. The value array
    /// is not read here.
    /// </summary>
    private void SetSmartFocus(int type, string[] value)
    {
        switch ((TutorialSmartFocusType)type)
        {
            case TutorialSmartFocusType.EnableEvolutionHero:
                SetFocus(GetEnableEvolutionHeroFocus());
                break;
            case TutorialSmartFocusType.LowLevelHero:
                SetFocus(GetLowLevelHeroFocus());
                break;
            case TutorialSmartFocusType.ExistHeroCore:
                SetFocus(GetExistHeroCore());
                break;
            default:
                NextEvent();
                break;
        }
    }

    /// <summary>
    /// ID mode adds idFocus to idMarker; Index mode treats idFocus as one-based from indexMarker.
    /// With the setherofocus bases, ID 15 gives 1100015, index 1 gives 2100001 and index 3 gives
    /// 2100003; an unknown type advances at once.
    /// </summary>
    private void SetListFocus(int type, int idFocus, int idMarker,  int indexMarker)
    {
        switch((TutorialListFocusType)type)
        {
            case TutorialListFocusType.ID:
                SetFocus(idMarker + idFocus);
                break;
            case TutorialListFocusType.Index:
                SetFocus(indexMarker + idFocus - 1);
                break;
            default:
                NextEvent();
                break;
        }
    }

    /// <summary>
    /// Marker for the first hero, in dictionary order, with isEvolutionNotification set, using the
    /// same 1100000 base as setherofocus by ID; -1 when no hero has it.
    /// </summary>
    private int GetEnableEvolutionHeroFocus()
    {
        foreach (var qheroDataPair in AccountDataStore.instance.heroes)
        {
            GiantHeroData heroData = qheroDataPair.Value;

            if (heroData.isEvolutionNotification)
            {
                return 1100000 + heroData.idHero;
            }
        }

        return -1;
    }

    /// <summary>
    /// The strict comparison keeps the first hero found among equal lowest levels: heroes at levels
    /// 3, 1, 1 give the first level-1 hero. Returns -1 when there are no heroes.
    /// </summary>
    private int GetLowLevelHeroFocus()
    {
        GiantHeroData lowLevelData = null;
        foreach (var pairData in AccountDataStore.instance.heroes)
        {
            GiantHeroData heroData = pairData.Value;
            if (lowLevelData == null)
            {
                lowLevelData = heroData;
            }
            else if (lowLevelData.level > heroData.level)
            {
                lowLevelData = heroData;
            }
        }
        if (lowLevelData != null)
        {
            return 1100000 + lowLevelData.idHero;
        }

        return -1;
    }

    /// <summary>
    /// Marker for the first inventory core whose idHero is a key in heroes, using the 2200001 base
    /// that setcorefocus uses in Index mode; -1 when none.
    /// </summary>
    private int GetExistHeroCore()
    {
        foreach (var coreDataPair in AccountDataStore.instance.core.inventory)
        {
            GiantCoreData core = coreDataPair.Value;
            if (AccountDataStore.instance.heroes.ContainsKey(core.idHero) == false)
            {
                continue;
            }
            return 2200001 + core.idDtCore;
        }
        return -1;
    }

    /// <summary>
    /// Values come in pairs of hero ID and trigger ID. Each pair whose hero exists inserts its
    /// actions right after the head, so later pairs end up ahead of earlier ones: with owned heroes
    /// A then B, B's actions run first. A value that fails TryParse becomes 0.
    /// </summary>
    private void CheckHero(string[] value)
    {
        for (int i = 0; i < value.Length; i += 2)
        {
            int idHero;
            int.TryParse(value[i], out idHero);
            int idEvent;
            int.TryParse(value[i + 1], out idEvent);

            if (AccountDataStore.instance.IsExistHero(idHero) == true)
            {
                InsertEventActionList(idEvent);
            }
        }
    }

    /// <summary>
    /// Hides dialogs and waits for the item manager to report clear, if it has not already. It then
    /// reports the event complete and checks CLEAR_EVENT, so tutorials conditioned on this event
    /// can queue.
    /// </summary>
    private IEnumerator Finish(int idEvent)
    {
        m_TutorialEventItemManager.HideDialogItem();
        m_TutorialEventItemManager.Hide3DCharacterDialogCharacter();
        if (m_TutorialEventItemManager.isClear == false)
        {
            yield return m_TutorialEventItemManager.WaitForClear();
        }
        yield return StartCoroutine(ClearEvent(idEvent));
        CheckTrigger(EVENT_TRIGGER.CLEAR_EVENT);
    }

    /// <summary>
    /// Skips the request when eventLogs already holds a nonzero count for the event; otherwise it
    /// sends doCompleteEvent and waits on its WaitForSuccessResponse.
    /// </summary>
    private IEnumerator ClearEvent(int idEvent)
    {
        int count;
        if (AccountDataStore.instance.eventLogs.TryGetValue(idEvent, out count) == true && count != 0)
        {
            yield break;
        }
        yield return GiantHandler.Inst.doCompleteEvent(idEvent).WaitForSuccessResponse();
    }

    /// <summary>
    /// Answer popup callback: a positive trigger ID inserts its actions right after the head, and
    /// zero or below adds nothing. It does not call NextEvent itself.
    /// </summary>
    private void OnClickAnswerPopup(int idEventTrigger)
    {
        if (idEventTrigger <= 0)
        {
            return;
        }
        InsertEventActionList(idEventTrigger);
    }

}
