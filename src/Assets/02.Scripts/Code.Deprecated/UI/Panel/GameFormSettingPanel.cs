/// <summary>
/// 배치 설정 패널
/// </summary>
public class GameFormSettingPanel : Panel
{
    /// <summary>
    /// 토글 타입
    /// </summary>
    enum TabType
    {
        Deck5 = 0,
        Deck10 = 1,
        Pvp = 2,
    }
    
    private const int CHAR_ID = 9001;
    
    [UnityEngine.SerializeField]
    private CharacterDetailViewItem m_CharacterDetailViewItem = null;

    [UnityEngine.SerializeField]
    private TabButtonGroup m_TabButtonGroup = null;

    [UnityEngine.SerializeField]
    private GameFormSettingPageHandler m_Handler = null;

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
        this.m_CharacterDetailViewItem.Show(GameFormSettingPanel.CHAR_ID, false);
        this.UpdateUI();
        this.CompleteShowAnimation();
    }

    private void HidePanel()
    {
        this.m_CharacterDetailViewItem.HideAndRelease();
        this.CompleteHideAnimation();
    }

    private void UpdateUI()
    {
        // A SelectedIndex of -1 means the tab group has not been initialized yet. The first show
        // wires the click callback and touches the Deck5 tab, then returns so the direct call
        // below is skipped. Later shows re-apply the tab that is already selected, so the handler
        // gets fresh data on every show.
        if (this.m_TabButtonGroup.SelectedIndex == -1)
        {
            this.m_TabButtonGroup.Init(this.OnClickTabButton);
            this.m_TabButtonGroup.OnTouchTabButton((int)TabType.Deck5);
            return;
        }
        this.OnClickTabButton(this.m_TabButtonGroup.SelectedIndex);
    }

    private void OnClickTabButton(int index)
    {
        // The index is cast straight to TabType, so the enum values must match the tab button
        // positions. An index outside 0 to 2 matches no case and leaves the handler's data
        // unchanged.
        switch ((TabType)index)
        {
            case TabType.Deck5:
                this.m_Handler.SetData(GameFormType.Deck5);
                break;

            case TabType.Deck10:
                this.m_Handler.SetData(GameFormType.Deck10);
                break;

            case TabType.Pvp:
                this.m_Handler.SetData(GameFormType.Pvp);
                break;
        }
    }
}
