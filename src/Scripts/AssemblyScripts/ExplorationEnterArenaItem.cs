/*
 * Drives the world-map portal that leads to either the arena or the duel mode, whichever the
 * account store reports. InitData picks the mode, reads the unlock flag from the client data, sets
 * the portal art and title, and refreshes the lock, cloud and duel reward icons before configuring
 * the inherited enter button. UnlockAnimation plays the cloud and unlock animations in sequence,
 * saves the opened flag to the server, and redraws as unlocked only after that save succeeds.
 * Clicks reach the base click callback only while m_IsOpen is true.
 */
using System;
using UnityEngine;

public class ExplorationEnterArenaItem : ExplorationEnterItem
{
    /// <summary>
    /// Animator state name played on the cloud when the portal unlocks.
    /// </summary>
    private const string CLOUD_MOVE_ANIMATION_STR = "Move";

    [SerializeField]
    private STImage m_AreaImage;
    [SerializeField]
    private GameObject m_LockObject;
    [SerializeField]
    private STAnimationItem m_CloudAnimationItem;
    [SerializeField]
    private STAnimationItem m_UnlockAnimationItem;
    [SerializeField]
    private GameObject m_DuelNormalObject;
    [SerializeField]
    private STImage[] m_DuelRewardCountImages;
    [SerializeField]
    private SpriteSet m_IconSpriteSet;

    /// <summary>
    /// Unlock state taken from client data in InitData and again after a successful unlock save;
    /// UpdateUI and OnClickArea read it.
    /// </summary>
    private bool m_IsOpen = false;

    #region Awake

    protected override void Awake()
    {
        base.Awake();

        // Shows only as many reward slots as the configured daily duel reward count; e.g. a count
        // of 3 with 5 images leaves images 0 to 2 visible.
        int count = Datatable.Inst.settingData.DuelAttendRewardCount;
        for (int i = 0; i < m_DuelRewardCountImages.Length; i++)
        {
            m_DuelRewardCountImages[i].gameObject.SetActive(i < count);
        }
    }

    #endregion

    #region Exploration Enter Item

    public override void UpdateAreaData(int difficulty)
    {
        InitData(difficulty);
    }

    #endregion

    #region Function

    public void InitData(int difficulty)
    {
        ARENADUEL_TYPE duelType = AccountDataStore.instance.GetArenaDuelType();
        // Anything other than ARENA is treated as duel, and the same choice decides the portal
        // sprite and title below.
        m_AreaEnterItemType = duelType == ARENADUEL_TYPE.ARENA ? AreaEnterItemType.Arena : AreaEnterItemType.Duel;

        m_IsOpen = AccountDataStore.instance.clientData.isOpenArena;

        m_AreaImage.sprite = m_WorldMapSpriteSet.GetSprite(duelType == ARENADUEL_TYPE.ARENA ? SpriteType.Exploration_Portal_01 : SpriteType.Exploration_Portal_02);
        m_AreaNameText.text = Datatable.Inst.GetUIText(duelType == ARENADUEL_TYPE.ARENA ? UITextEnum.LOBBY_MAIN_PORTAL_ARENA_TITLE : UITextEnum.LOBBY_MAIN_PORTAL_DUEL_TITLE);

        UpdateUI();

        Sprite targetSprite = m_WorldMapSpriteSet.GetSprite(SpriteType.Exploration_World_Arena);
        // Marker 0 skips the marker, and isArena makes the button colours follow the arena unlock
        // flag instead of area existence.
        InitEnterButton(0, targetSprite, false, true);
    }
    
    private void UpdateUI()
    {
        m_LockObject.SetActive(!m_IsOpen);
        m_CloudAnimationItem.gameObject.SetActive(!m_IsOpen);

        // Reward icons are shown only for an unlocked duel portal; arena or locked portals hide
        // the whole group.
        if (m_AreaEnterItemType == AreaEnterItemType.Duel && m_IsOpen)
        {
            m_DuelNormalObject.SetActive(true);

            // The first count slots get the checked sprite; e.g. 2 rewards taken with 3 visible
            // slots gives check, check, normal.
            int count = AccountDataStore.instance.user.duelDailyRewardCount;
            for (int i = 0; i < m_DuelRewardCountImages.Length; i++)
            {
                m_DuelRewardCountImages[i].sprite = m_IconSpriteSet.GetSprite(i < count ? SpriteType.Reward_Check : SpriteType.Reward_Normal);
            }
        }
        else
            m_DuelNormalObject.SetActive(false);
    }

    public override void UnlockAnimation(Action onComplete, Action<object> onFail)
    {
        // Animators are enabled only for the unlock sequence and switched off again once the save
        // succeeds.
        m_CloudAnimationItem.animator.enabled = true;
        m_CloudAnimationItem.Play(CLOUD_MOVE_ANIMATION_STR).SetOnCompleteAction((item) =>
            {
                m_UnlockAnimationItem.animator.enabled = true;
                m_UnlockAnimationItem.Play();
                m_UnlockAnimationItem.SetOnCompleteAction((item2) =>
                    {
                        // The flag is set in the shared client data before the save is sent, while
                        // m_IsOpen, the lock display and onComplete wait for the server's success
                        // callback.
                        AccountDataStore.instance.clientData.isOpenArena = true;
                        GiantHandler.Inst.doClientData(AccountDataStore.instance.clientData).SetSuccessAction(() =>
                            {
                                m_CloudAnimationItem.animator.enabled = false;
                                m_UnlockAnimationItem.animator.enabled = false;
                                m_IsOpen = AccountDataStore.instance.clientData.isOpenArena;
                                UpdateUI();

                                if (onComplete != null)
                                {
                                    onComplete();
                                }
                            });
                    });
            });
    }

    #endregion

    #region UI Event

    public override void OnClickArea()
    {
        // A locked portal shows a message naming the area whose search ID unlocks the arena, and
        // no click callback fires.
        if (!m_IsOpen)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AREA_DISABLE_MODE, Datatable.Inst.GetAreaName(Datatable.Inst.settingData.ArenaSearchIDForUnlock)));
            return;
        }

        CallOnClickAction();
    }

    #endregion
}
