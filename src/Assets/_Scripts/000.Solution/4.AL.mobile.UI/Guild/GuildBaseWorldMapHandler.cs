/*
 * Drives the guild base world map. A static instance is set in Awake for other scripts to reach. A
 * building tap first refreshes guild data from the server. It then sends non-members back to the
 * lobby and opens the matching panel for members. SetBlur and SetEnableScroll let the scene
 * handler dim and lock the map while another panel is in front.
 */
using UnityEngine;

public class GuildBaseWorldMapHandler : MonoBehaviour {

    static GuildBaseWorldMapHandler m_Inst;
    public static GuildBaseWorldMapHandler inst
    {
        get
        {
            return m_Inst;
        }
    }

    [SerializeField] SpriteSet m_GuildBaseMapSpriteSet;

    [SerializeField] STImage m_ImageWorldMap01;
    [SerializeField] STImage m_ImageWorldMap02;
    [SerializeField] GameObject m_ObjectBuildings;

    [SerializeField] STImage m_ScrollMapImage;

    void Awake()
    {
        // The last instance to wake becomes the shared one; the scene handler's panel callback
        // relies on it existing.
        m_Inst = this;
    }

    public void OnClickTypeButton(GuildBaseBuildingItem item)
    {
        // Membership is checked only after the guild data request succeeds, so the decision uses
        // fresh server state.
        GiantHandler.Inst.doGetGuildData().SetSuccessAction(delegate
        {
            if (!AccountDataStore.instance.IsOnGuildMembership())
            {
                SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.GUILD_NON_SIGNUP_MESSAGE, UITextEnum.COMMON_OK)
                .SetClickButtonAction(delegate
                {
                    // The one-button popup's only action is to leave for the lobby; no building
                    // panel opens.
                    BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby);
                });

                return;
            }


            switch (item.idGuildBuilding)
            {
                case GUILD_BUILDING.GUILD_HALL:
                    PanelManager.inst.PushPanel(PanelType.GuildHall);
                    break;
                case GUILD_BUILDING.STORAGE_DARK:
                case GUILD_BUILDING.STORAGE_LUMBER:
                case GUILD_BUILDING.STORAGE_CUBIC:
                    // The three storage buildings share one panel and tell it which storage to
                    // show by passing the building id.
                    PanelManager.inst.PushPanel(PanelType.GuildStorage, false, item.idGuildBuilding);
                    break;
                case GUILD_BUILDING.GUILD_SHOP:
                    PanelManager.inst.PushPanel(PanelType.GuildShop);
                    break;
                case GUILD_BUILDING.BATTLE_TOWER:
                    PanelManager.inst.PushPanel(PanelType.GuildBattle);
                    break;
                case GUILD_BUILDING.GUILD_LABORATORY:
                    PanelManager.inst.PushPanel(PanelType.GuildLaboratory);
                    break;
                default:
                    // Buildings without a case only get a slide message, and no panel is pushed.
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_COMING_SOON);
                    break;
            }
        });
    }

    public void SetBlur(bool val)
    {
        if(val)
        {
            m_ImageWorldMap01.sprite = m_GuildBaseMapSpriteSet.GetSprite(SpriteType.Guild_World_Map_Blur_1);
            m_ImageWorldMap02.sprite = m_GuildBaseMapSpriteSet.GetSprite(SpriteType.Guild_World_Map_Blur_2);
            // Hiding the building objects while blurred also removes their tap targets.
            m_ObjectBuildings.SetActive(false);
        }
        else
        {
            m_ImageWorldMap01.sprite = m_GuildBaseMapSpriteSet.GetSprite(SpriteType.Guild_World_Map_1);
            m_ImageWorldMap02.sprite = m_GuildBaseMapSpriteSet.GetSprite(SpriteType.Guild_World_Map_2);
            m_ObjectBuildings.SetActive(true);
        }
    }

    public void SetEnableScroll(bool val)
    {
        // Turning off raycast hits on the scroll image stops it from receiving drags, which keeps
        // the map still under overlay panels.
        m_ScrollMapImage.raycastTarget = val;
    }
}
