/*
 * Sets up the base scene: it hooks panel show and hide events, opens the main base panel and plays
 * the base music. It then swaps the world-map background as panels change.
 */
using UnityEngine;

public class BaseSceneHandler : MonoBehaviour
{
    private void Start()
    {
        // Subscribing before PushPanel lets this handler see BaseMain being shown and set the
        // default background.
        PanelManager.inst.willShowPanelAction += OnWillShowPanel;
        PanelManager.inst.didHidePanelAction += OnDidHidePanel;

        PanelManager.inst.PushPanel(PanelType.BaseMain);
        SoundManager.instance.PlayBGM(SoundBGM.BaseNormal, true);
    }

    private void OnDestroy()
    {
        PanelManager.inst.willShowPanelAction -= OnWillShowPanel;
        PanelManager.inst.didHidePanelAction -= OnDidHidePanel;
    }

    private void OnWillShowPanel(PanelManager.PanelData panelData)
    {
        // Panels reached by going back are skipped here, because the hide handler restores the
        // background for them.
        if (panelData.panel.direction == Panel.Direction.Backward)
        {
            return;
        }

        switch (panelData.type)
        {
            case PanelType.BaseMain:
                BaseWorldMapHandler.inst.SetBG(SpriteType.Base_BG_Default);
                break;

            case PanelType.GameFormEdit:
            case PanelType.Purchase:
            case PanelType.DetailGiantAndTower:
            case PanelType.DetailPlant:
            case PanelType.Inventory:
                BaseWorldMapHandler.inst.SetBG(SpriteType.Base_BG_Detail_Default);
                break;
        }
    }

    private void OnDidHidePanel(PanelManager.PanelData panelData)
    {
        // Only backward hides count, so leaving a detail panel by going back resets the default
        // background.
        if (panelData.panel.direction == Panel.Direction.Forward)
        {
            return;
        }

        switch (panelData.type)
        {
            case PanelType.GameFormEdit:
            case PanelType.Purchase:
            case PanelType.Inventory:
            case PanelType.DetailPlant:
            case PanelType.DetailGiantAndTower:
                BaseWorldMapHandler.inst.SetBG(SpriteType.Base_BG_Default);
                break;
        }
    }
}
