using UnityEngine;

public class LobbySceneHandler : MonoBehaviour
{
    private void Start()
    {
        WorldMapHandler.inst.Init();

        PanelManager.inst.PushPanel(PanelType.LobbyMain);
        // 자동 탐색 중 전투나 탐색 카드의 전투에서 돌아오면 탐색 화면에서 이어간다.
        if (AutoExplorationManager.Inst.isPlaying || IsBackFromCardBattle())
            PanelManager.inst.PushPanel(PanelType.ExplorationMain, false, AccountDataStore.instance.GetCurrentIDSearch(), false, false, false);
        SoundManager.instance.PlayBGM(SoundBGM.Lobby, true);
        // 로그인 뒤 처음 로비에 들어오면 모든 트리거의 이벤트를 살핀다 (한 번만)
        UITutorialEventManager.instance.CheckAllTrigger();

        // 로비에서 시즌 변경, 시즌 보상 수령 (결전, 대결, 월드보스)
        StartCoroutine(AccountDataStore.instance.pvpSeasonInfo.UpdateLobby());
        StartCoroutine(AccountDataStore.instance.duelSeasonInfo.UpdateLobby());
        StartCoroutine(AccountDataStore.instance.worldBossSeasonInfo.UpdateLobby());
    }

    // 탐색 카드로 시작한 전투 (InStageInfoType.Default : 스테이지, 보스, 히어로전, 거점전 등) 에서 돌아왔다.
    // 아레나, 결투장, 복수전은 카드에서 시작하지 않는다.
    private static bool IsBackFromCardBattle()
    {
        return BaseOperatorUnit.instance.prevSceneType == PlaySceneType.PreGame && DeviceSaveManager.Inst.IsSavedInStageInfoData()
            && DeviceSaveManager.Inst.LoadInStageInfoData().Type == (int)InStageInfoType.Default;
    }
}
