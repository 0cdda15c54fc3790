/*
 * Shows the guild battle panel, where the selected tab index switches on the matching entry of
 * m_Objects and hides the rest. Show reads an optional requested tab from its first argument. It
 * initializes the tab group on the first show and only updates it on later shows. While
 * GetGBCalculateSeasonID is positive, the GuildBattle tab is redirected to BattleJoin, and the
 * formation button's check delegate blocks the button with a popup. Hide stores the selected tab
 * through SavePanelData, and the other buttons open the ranking popup, the info tooltip or the
 * battle log.
 */
using UnityEngine;

/// <summary>
/// 길드전 패널
/// </summary>
public class GuildBattlePanel : Panel
{
    /// <summary>
    /// 토글 버튼 그룹
    /// </summary>
	[SerializeField]
    private TabButtonGroup m_TabButtonGroup = null;

    /// <summary>
    /// Indexed by tab index. UpdateTab activates only the object whose position equals the selected
    /// tab.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Objects = null;

    [SerializeField]
    private GuildRankingPopup m_GuildRankingPopupPrefab = null;
    [SerializeField]
    private GuildBattleLogPopup m_GuildBattleLogPopupPrefab = null;

    [SerializeField]
    private RectTransform m_InfoRectTransform = null;

    [SerializeField]
    private STButton m_FormationTabBtn = null;

    [SerializeField]
    private GameObject m_BetaSeasonObject = null;

    protected override void Show(params object[] values)
    {
        // The first argument is cast to int as the requested tab. Without arguments, -1 means no
        // request.
        int selectedIndex = values.Length >= 1 ? (int)values[0] : -1;
        if (this.m_TabButtonGroup.SelectedIndex < 0)
        {
            this.InitTab(selectedIndex);
        }
        else
        {
            this.UpdateTab(selectedIndex);
        }

        HudManager.inst.SetTitle(Datatable.Inst.GetGuildBuildingName((int)GuildBuildingType.guildBattle));

        this.m_BetaSeasonObject.SetActive(Datatable.Inst.isGBBetaSeason);

        // 로직이 복잡하진 않지만 버튼 애니메이션 도중에 시즌계산 시간이 오면 오류가 발생할 수 있기 때문에
        // 정상적으로 버튼이 실행되었는지 확인하는 델리게이트 추가
        this.m_FormationTabBtn.isCheckRunEnableFunc = this.OnCheckButtonRunEnable;
        this.CompleteShowAnimation();
    }

    protected override void Hide(params object[] values)
    {
        this.SavePanelData(this.m_TabButtonGroup.SelectedIndex);
        this.CompleteHideAnimation();
    }

    /// <summary>
    /// All tab objects start hidden, so none shows until a tab is applied.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < m_Objects.Length; i++)
        {
            m_Objects[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// SelectIndex 선택된 탭이 없으면 0
    /// </summary>
    private void InitTab(int tabIndex)
    {
        // A request for GuildBattle while a season is being calculated becomes BattleJoin. A
        // negative index also falls back to BattleJoin.
        if (tabIndex >= 0 && (int)GuildBattleTabType.GuildBattle == tabIndex && Datatable.Inst.GetGBCalculateSeasonID() > 0)
        {
            tabIndex = (int)GuildBattleTabType.BattleJoin;
        }
        else if (tabIndex < 0)
        {
            tabIndex = (int)GuildBattleTabType.BattleJoin;
        }

        this.m_TabButtonGroup.Init(this.OnClickTabButton);
        this.m_TabButtonGroup.OnTouchTabButton(tabIndex);
    }

    /// <summary>
    /// Setting으로 들어왔을 때 패널에서 선택된 탭 셋팅으로 초기화
    /// </summary>
    private void UpdateTab(int tabIndex)
    {
        // With no requested tab, the tab already selected is kept.
        tabIndex = tabIndex >= 0 ? tabIndex : this.m_TabButtonGroup.SelectedIndex;
        if (tabIndex >= 0 && (int)GuildBattleTabType.GuildBattle == tabIndex && Datatable.Inst.GetGBCalculateSeasonID() > 0)
        {
            tabIndex = (int)GuildBattleTabType.BattleJoin;
        }
        else if (tabIndex < 0)
        {
            tabIndex = (int)GuildBattleTabType.BattleJoin;
        }
        // Only the button visuals are updated here, and the object loop below applies the content.
        this.m_TabButtonGroup.UpdateSelectTabButtonUI(tabIndex);
        for (int i = 0; i < this.m_Objects.Length; i++)
        {
            this.m_Objects[i].gameObject.SetActive(tabIndex == i);
        }
    }

    /// <summary>
    /// 길드 탭 버튼 체크 함수
    /// </summary>
    /// <returns></returns>
    private bool OnCheckButtonRunEnable()
    {
        // Returning false stops the button action and shows the calculation-time popup instead.
        if (Datatable.Inst.GetGBCalculateSeasonID() > 0)
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.BATTLE_TOWER_CALCULATE_TIME, UITextEnum.COMMON_OK);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 탭버튼
    /// </summary>
    private void OnClickTabButton(int index)
    {
        this.UpdateTab(index);
    }

    /// <summary>
    /// 랭킹 버튼
    /// </summary>
    public void OnClickBtnGuildRaking()
    {
        GlobalPopupManager.Inst.ShowPopup(this.m_GuildRankingPopupPrefab);
    }

    /// <summary>
    /// 정보 버튼
    /// </summary>
    public void OnClickBtnInfo()
    {
        TooltipManager.Inst.ShowTooltip(TooltipType.GuildBuilding, this.m_InfoRectTransform, (int)GuildBuildingType.guildBattle);
    }

    /// <summary>
    /// 역사 버튼
    /// </summary>
    public void OnClickBtnHistory()
    {
        // The battle log is requested first, and the popup opens only after the request succeeds.
        GiantHandler.Inst.doGetGuildBattleLog().SetSuccessAction(() =>
        {
            GlobalPopupManager.Inst.ShowPopup(this.m_GuildBattleLogPopupPrefab);
        });
    }
}
