using UnityEngine;

public class LobbySceneHandler : MonoBehaviour
{
    private void Start()
    {
        WorldMapHandler.inst.Init();

        PanelManager.inst.PushPanel(PanelType.LobbyMain);
        SoundManager.instance.PlayBGM(SoundBGM.Lobby, true);

        // 로비에서 시즌 변경, 시즌 보상 수령 (결전, 대결, 월드보스)
        StartCoroutine(AccountDataStore.instance.pvpSeasonInfo.UpdateLobby());
        StartCoroutine(AccountDataStore.instance.duelSeasonInfo.UpdateLobby());
        StartCoroutine(AccountDataStore.instance.worldBossSeasonInfo.UpdateLobby());
    }
}
