/*
 * Sets up the guild base scene: it listens for panel changes, opens the guild base panel, starts
 * its music and, if a guild battle join is pending, opens the battle panel once. Each panel about
 * to be shown decides whether the world map is sharp and scrollable or blurred and locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildBaseSceneHandler : MonoBehaviour
{
    void Start()
    {
        // Subscribed before the first push, so opening the guild base panel already runs the
        // unblur callback.
        PanelManager.inst.willShowPanelAction += OnWillShowPanel;
        PanelManager.inst.PushPanel(PanelType.GuildBase);
        SoundManager.instance.PlayBGM(SoundBGM.GuildBaseNormal);

        if(AccountDataStore.instance.isGuildBattleJoin)
        {
            PanelManager.inst.PushPanel(PanelType.GuildBattle, false, GuildBattleTabType.BattleJoin);
            // Cleared right after use, so the battle panel opens only on this one scene entry.
            AccountDataStore.instance.isGuildBattleJoin = false;
        }
    }

    void OnDestroy()
    {
        PanelManager.inst.willShowPanelAction -= OnWillShowPanel;
    }

    //---------------------------------------------------------------------------------------
    #region 패널매니저콜백
    void OnWillShowPanel(PanelManager.PanelData panelData)
    {
        switch (panelData.type)
        {
            case PanelType.GuildBase:
                GuildBaseWorldMapHandler.inst.SetBlur(false);
                GuildBaseWorldMapHandler.inst.SetEnableScroll(true);
                break;
            // Any panel other than the guild base covers the map, so the map is blurred and
            // dragging is blocked.
            default:
                GuildBaseWorldMapHandler.inst.SetBlur(true);
                GuildBaseWorldMapHandler.inst.SetEnableScroll(false);
                break;
        }
    }
    #endregion
}
