/*
 * Guild panel whose show and hide finish at once; the back button loads the lobby scene, and the
 * attack button opens the guild battle panel on its join tab.
 */
using UnityEngine.SceneManagement;

/// <summary>
/// 길드 패널
/// </summary>
public class GuildBasePanel : Panel
{
    protected override void Show(params object[] values)
    {
        this.CompleteShowAnimation();
    }

    protected override void Hide(params object[] values)
    {
        this.CompleteHideAnimation();
    }
    public override bool OnCallByBackButtonManager()
    {
        BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby);
        return true;
    }

    public void OnClickBtnGuildAtk()
    {
        PanelManager.inst.PushPanel(PanelType.GuildBattle, false, GuildBattleTabType.BattleJoin);
    }
}
