/*
 * Drives the lobby world map by difficulty. On show it picks a difficulty, marks the selected
 * difficulty button and its notifications, and has WorldMapHandler reload area data and unlock
 * checks for it. Clicks on map entries arrive through actions it installs on WorldMapHandler, and
 * each pushes the matching panel. On hide it either saves the current difficulty or restores the
 * ocean to the selected search area's difficulty, depending on the transition direction.
 * m_Difficulty is the shared state read when hiding, during buff-driven refreshes and by the early
 * return on repeated button clicks.
 */
using UnityEngine;

public class LobbyMainPanel : Panel
{
    /// <summary>
    /// Objects for one difficulty; the array index is the difficulty, so index 0 is the normal mode
    /// and 1 the hard mode.
    /// </summary>
    [System.Serializable]
    public class DifficultyButton
    {
        public GameObject m_ButtonObject;
        public GameObject m_NotiObject;
        public GameObject m_SelectObject;
    }


    [SerializeField]
    private DifficultyButton[] m_DifficultyButtons;
    private int m_Difficulty;

    protected override void Awake()
    {
        base.Awake();
    }

    protected void OnEnable()
    {
        // Paired with the removal in OnDisable, so buff updates reload area data only while the
        // panel is enabled.
        AccountDataStore.instance.updateBuffEventDelegate += UpdateData;
    }

    protected void OnDisable()
    {
        AccountDataStore.instance.updateBuffEventDelegate -= UpdateData;
    }

    protected override void Show(params object[] values)
	{
        // -1 means no difficulty was passed, and InitUI then derives one from the current search
        // area.
        int difficulty = -1;

        if (values.Length > 0)
        {
            difficulty = (int)values[0];

        }

        ShowPanel(difficulty);

        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.IS_LOBBY);
    }

    protected override void Hide(params object[] values)
    {
        HidePanel();
    }
        
    private void ShowPanel(int difficulty)
    {
        CompleteShowAnimation();

        // The handlers are reinstalled on each show, so map clicks reach this panel.
        WorldMapHandler.inst.clickEnterAreaItemAction = OnClickEnterAreaItem;
        WorldMapHandler.inst.clickEnterAreaItemInfoAction = OnClickEnterAreaItemInfo;

        InitUI(difficulty, null);
    }

    private void HidePanel()
    {
        // Forward saves m_Difficulty through SavePanelData and Backward calls RestoreOcene; any
        // other direction does neither.
        switch (m_Direction)
        {
            case Direction.Forward:
                {
                    SavePanelData(m_Difficulty);
                }
                break;

            case Direction.Backward:
                {
                    RestoreOcene();
                }
                break;
        }

        WorldMapHandler.inst.SetEnterAreaItemActive(false);

        CompleteHideAnimation();
    }

    public override bool OnCallByBackButtonManager()
    {
        BaseOperatorUnit.instance.ExitGame(false);
        return true;
    }

    public void OnClickNormalMode()
    {
        ClickDifficultyMode(0);
    }

    public void OnClickHardMode()
    {
        ClickDifficultyMode(1);
    }

    void InitUI(int difficulty, System.Action unlockAreaCompleteAction)
    {
        bool isShowHardMode = AccountDataStore.instance.IsShowHardMode();

        // With no search area (id 0 or less) the difficulty defaults to 0; otherwise the area's
        // own difficulty is used, so an area with difficulty 1 opens the hard mode.
        if (difficulty < 0)
        {
            int currentIDSearch = AccountDataStore.instance.GetCurrentIDSearch(true);
            difficulty = currentIDSearch > 0 ? AccountDataStore.instance.areas[currentIDSearch].difficulty : 0;
        }

        for (int count = 0; count < m_DifficultyButtons.Length; ++count)
        {
            // All buttons are shown or hidden together, depending on whether the hard mode is
            // shown.
            m_DifficultyButtons[count].m_ButtonObject.SetActive(isShowHardMode);
            m_DifficultyButtons[count].m_SelectObject.SetActive(count == difficulty);
            // The notification appears only on unselected difficulties that have an area that can
            // be unlocked; the selected button never shows it.
            m_DifficultyButtons[count].m_NotiObject.SetActive(count != difficulty ?
                Datatable.Inst.IsExistPossibleUnlockSearchArea(count) : false);
        }

        SetDifficultyMode(difficulty, unlockAreaCompleteAction);
        WorldMapHandler.inst.SetEnterAreaItemActive(true);

        SoundManager.instance.PlayBGM(SoundBGM.Lobby, true, false);
    }

    void RestoreOcene()
    {
        int selectIdSearch = AccountDataStore.instance.GetCurrentIDSearch(false);
        int nextDifficulty = AccountDataStore.instance.areas[selectIdSearch].difficulty;

        // The ocean is redrawn only when the selected area's difficulty differs; leaving while on
        // hard with a normal area selected calls UpdateOcean(0).
        if (nextDifficulty != m_Difficulty)
        {
            WorldMapHandler.inst.UpdateOcean(nextDifficulty);
        }
    }

    void ClickDifficultyMode(int difficulty)
    {
        // Clicking the difficulty that is already selected does nothing, so map data is not
        // reloaded.
        if (m_Difficulty == difficulty)
        {
            return;
        }

        SetDifficultyMode(difficulty, null);
        WorldMapHandler.inst.SetEnterAreaItemActive(false);
        WorldMapHandler.inst.SetEnterAreaItemActive(true);

        for (int count = 0; count < m_DifficultyButtons.Length; ++count)
        {
            m_DifficultyButtons[count].m_SelectObject.SetActive(count == difficulty);
            // Notifications are cleared on every button, not only on the selected one.
            m_DifficultyButtons[count].m_NotiObject.SetActive(false);
        }
    }

    void SetDifficultyMode(int difficulty, System.Action unlockAreaCompleteAction)
    {
        m_Difficulty = difficulty;

        // world map update
        WorldMapHandler.inst.UpdateAreaData(difficulty);
        WorldMapHandler.inst.CheckUnLockArea(difficulty, unlockAreaCompleteAction);
    }

    // 월드맵의 지역, 지역 목록의 탐색 지역, 아레나/결투장 포털
    void OnClickEnterAreaItem(AreaEnterItemType type, int idDungeon, int idSearch)
    {
        switch (type)
        {
            case AreaEnterItemType.Region:
                PanelManager.inst.PushPanel(PanelType.AreaList, false, idSearch, true);
                break;
            case AreaEnterItemType.Area:
                // Entering an area first runs DoSearchArea; its callback then opens exploration
                // with the level-up and first-search flags it reports.
                AccountDataStore.instance.DoSearchArea(idSearch, false, (isLevelUp, isFirstSearch) => MoveExplorationMain(idSearch, isLevelUp, isFirstSearch));
                break;
            case AreaEnterItemType.Arena:
                PanelManager.inst.PushPanel(PanelType.Arena);
                break;
            case AreaEnterItemType.Duel:
                PanelManager.inst.PushPanel(PanelType.Duel);
                break;
        }
    }

    void OnClickEnterAreaItemInfo(int idSearch)
    {
        // Ids of 0 or less are ignored, and no panel is pushed.
        if (idSearch > 0)
            PanelManager.inst.PushPanel(PanelType.ExplorationMonsterInfo, false, idSearch);
    }

    void MoveExplorationMain(int idSearch, bool isLevelUp, bool isFirstSearch)
    {
        PanelManager.inst.PushPanel(PanelType.ExplorationMain, false, idSearch, true, isLevelUp, isFirstSearch);
    }

    void UpdateData()
    {
        // Reloads the map for the difficulty last set whenever buff data changes.
        WorldMapHandler.inst.UpdateAreaData(m_Difficulty);
    }
    
}
