/*
 * Drives the guild-battle target panel. On enable it leaves remove mode; if a season is current
 * and the account's placement is the main one, it fetches the target guild list (and the selected
 * guild's details) before redrawing, and otherwise it empties the cached targets and redraws at
 * once. UpdateUI rebuilds the scroll list from the shared guildBattleTargetDic, keeps
 * m_IdSelectedGuild pointing at a listed guild and fills the season counters; between seasons it
 * shows a countdown to the end of settlement or to the next season instead. Tapping an item either
 * loads that guild's details and moves the highlight, or, in remove mode, confirms, animates and
 * deletes the target on the server. Countdown ends and successful deletes call back into InitUI,
 * so the panel refreshes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleSubPageJoinEdit : MonoBehaviour
{
    [SerializeField]
    private STScrollRect m_TargetGuildScrollRect;
    [SerializeField]
    private GuildBattleTargetListItem m_GuildBattleTargetListPrefab;
    [SerializeField]
    private STPrefabGenerator m_EnemyGuildInfoPrefabGenerator;

    [SerializeField]
    private GameObject m_RemoveModeObj;
    [SerializeField]
    private GameObject m_RemoveEnableMarkObj;
    [SerializeField]
    private GameObject m_FormEditButton;
    [SerializeField]
    private STText m_RemoveModeText;
    [SerializeField]
    private STText m_CoinText;
    [SerializeField]
    private STText m_TotalCoinText;

    [SerializeField]
    private STText m_AttackCountText;
    [SerializeField]
    private STText m_DefenseCountText;
    [SerializeField]
    private STText m_DestoryCountText;
    [SerializeField]
    private STText m_RankText;
    [SerializeField]
    private STText m_MemberText;
    [SerializeField]
    private TimeTextLinker m_TimeLeftText;
    [SerializeField]
    private TimeTextLinker m_SeasonStartText;

    [SerializeField]
    private STText m_UpperInfoText;
    [SerializeField]
    private STText m_RightInfoText;
    [SerializeField]
    private GameObject m_RightEmptyObject;
    [SerializeField]
    private GameObject m_ActiveObject;
    [SerializeField]
    private GameObject m_EmptyObject;
    [SerializeField]
    private GameObject m_SeasonInfoObject;
    [SerializeField]
    private STText m_TopInfoText;
    [SerializeField]
    private GameObject m_TargetListObject;

    /// <summary>
    /// Maps each listed guild id to its list item so selection and removal can find the item by id;
    /// emptied and refilled on every UpdateUI.
    /// </summary>
    Dictionary<string, GuildBattleTargetListItem> m_TargetGiantList = new Dictionary<string, GuildBattleTargetListItem>();
    /// <summary>
    /// Guild whose details are shown. It may be null, and it survives refreshes so the same guild
    /// stays selected while it is still listed.
    /// </summary>
    private string m_IdSelectedGuild;
    /// <summary>
    /// Created from the prefab generator on the first enable only, then reused.
    /// </summary>
    private GuildEnemyInfoSubPage m_EnemyGuildInfo;

    /// <summary>
    /// While true, tapping a list item offers to delete that target instead of selecting it.
    /// </summary>
    bool m_IsRemoveMode;


    private void OnEnable()
    {
        // Every time the panel is shown it starts in normal select mode.
        m_IsRemoveMode = false;

        if (m_EnemyGuildInfo == null)
        {
            m_EnemyGuildInfo = m_EnemyGuildInfoPrefabGenerator.Get<GuildEnemyInfoSubPage>();
        }         
        InitUI();
    }

    /// <summary>
    /// Shows the empty placeholder until data is ready and decides which guild's details to load.
    /// Rule: keep the previous selection if it is still in the dictionary with live slots;
    /// otherwise take the first guild of the ordered list if it has live slots; otherwise clear the
    /// selection. Details are requested only for a guild with live slots. Example: previous id no
    /// longer in the dictionary, first entry has 2 live slots, so the first entry's id is selected
    /// and its details fetched before UpdateUI.
    /// </summary>
    private void InitUI()
    {
        // Swapped back by UpdateUI once it runs.
        m_EmptyObject.SetActive(true);
        m_ActiveObject.SetActive(false);

        // Only this case talks to the server. In every other case the cached targets are cleared,
        // so UpdateUI shows the no-target layout.
        if (Datatable.Inst.GetCurrentGBSeason() > 0
            && AccountDataStore.instance.guildBattleData.placement == (int) GiantPlacementType.GBPlacement_Main)
        {
            GiantHandler.Inst.doGetTargetGuildList().SetSuccessAction(() =>
            {
                var dic = AccountDataStore.instance.guildBattleTargetDic;
                var list = GuildBattleTarget.GetTargetGuildListOrderBy();
                if (list.Count > 0)
                {
                    // The previous selection wins when it is still listed and has live slots.
                    if (m_IdSelectedGuild != null
                        && dic.ContainsKey(m_IdSelectedGuild)
                        && dic[m_IdSelectedGuild].liveSlotCount > 0)
                    {
                        GiantHandler.Inst.doGetTargetGuildDetailInfo(m_IdSelectedGuild).SetSuccessAction(() =>
                        {
                            UpdateUI();
                        });
                    }
                    else if (list[0].Value.liveSlotCount > 0)
                    {
                        // Falls back to the first guild of the ordered list, but details are only
                        // requested because it still has live slots.
                        m_IdSelectedGuild = list[0].Key;
                        GiantHandler.Inst.doGetTargetGuildDetailInfo(m_IdSelectedGuild).SetSuccessAction(() =>
                        {
                            UpdateUI();
                        });
                    }
                    else
                    {
                        // No guild with live slots. Dropping the selection makes UpdateUI pick the
                        // first list entry without any detail request.
                        m_IdSelectedGuild = null;
                        UpdateUI();
                    }
                }
                else
                {
                    UpdateUI();
                }
            });
        }
        else
        {
            AccountDataStore.instance.guildBattleTargetDic.Clear();
            UpdateUI();
        }
    }

    /// <summary>
    /// Redraws every widget from cached data and makes no request of its own. Widgets are reset
    /// first, and then exactly one of three branches fills them: current season, settlement or
    /// upcoming season, or off season.
    /// </summary>
    void UpdateUI()
    {
        m_EmptyObject.SetActive(false);
        m_ActiveObject.SetActive(true);

        // Both the id map and the scroll items are emptied so no row from the previous draw
        // survives.
        m_TargetGiantList.Clear();
        m_TargetGuildScrollRect.Clear();

        GuildBattleData gbd = AccountDataStore.instance.guildBattleData;
        GuildMemberData mgmd = AccountDataStore.instance.guildData.GetGuildMyMemberData();

        // Hidden by default; shown again only for managers when targets are listed.
        m_RemoveModeObj.SetActive(false);


        var currentGBSeasonID = Datatable.Inst.GetCurrentGBSeason();
        var nextGBSeasonID = Datatable.Inst.GetNextGBSeasonID();
        var calculateGBSeasonID = Datatable.Inst.GetGBCalculateSeasonID();

        // Drops callbacks set by an earlier draw; only the branch taken below installs a new one.
        m_TimeLeftText.timeEndAction = null;
        m_SeasonStartText.timeEndAction = null;

        if (currentGBSeasonID > 0)
        {
            m_UpperInfoText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_ATTACK_GUILD_MSG);

            var list = GuildBattleTarget.GetTargetGuildListOrderBy();
            if (list.Count > 0)
            {
                // Reselects the first entry when nothing is selected or the selected guild has
                // left the dictionary, e.g. after it was deleted.
                if (m_IdSelectedGuild == null || !AccountDataStore.instance.guildBattleTargetDic.ContainsKey(m_IdSelectedGuild))
                {
                    m_IdSelectedGuild = list[0].Key;
                }

                GuildBattleTarget gbt = AccountDataStore.instance.guildBattleTargetDic[m_IdSelectedGuild];


                m_SeasonInfoObject.SetActive(true);                
                m_RightEmptyObject.SetActive(false);


                m_TopInfoText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_ATTACK_GUILD_MSG);

                for (int i = 0; i < list.Count; i++)
                {
                    // Each row is taken from the scroll rect's reuse pool, bound to
                    // OnSelectTargetGuild and given the current remove mode before drawing.
                    var item = m_TargetGuildScrollRect.GetReuseItem(m_GuildBattleTargetListPrefab) as GuildBattleTargetListItem;
                    var idTargetGuild = list[i].Key;
                    item.SetData(idTargetGuild, OnSelectTargetGuild);
                    item.RemoveMode = m_IsRemoveMode;
                    item.UpdateUI();

                    m_TargetGiantList.Add(idTargetGuild, item);
                }

                //모드 변경 버튼
                if (mgmd.authority <= 1)
                {
                    // Only members whose authority value is 1 or lower get the remove-mode toggle;
                    // its label switches between the enter and cancel texts.
                    m_RemoveModeObj.SetActive(true);
                    m_RemoveEnableMarkObj.SetActive(m_IsRemoveMode);
                    m_RemoveModeText.text = Datatable.Inst.GetUIText(m_IsRemoveMode ? UITextEnum.BATTLE_TOWER_ATTACK_GUILD_CANCEL : UITextEnum.BATTLE_TOWER_ATTACK_GUILD);
                }

                //선택된 길드 정보
                m_TargetGiantList[m_IdSelectedGuild].SetSelect(true);
                // Formation editing needs main placement, own brokenState 0 and at least one live
                // slot on the selected target.
                m_FormEditButton.SetActive(gbd.placement == (int)GiantPlacementType.GBPlacement_Main && gbd.brokenState == 0 && gbt.liveSlotCount > 0);
                // The second argument is true when the selected target has no live slots left.
                m_EnemyGuildInfo.SetData(m_IdSelectedGuild, gbt.liveSlotCount == 0);

            }
            else
            {
                //표시할 길드 정보가 없다.
                m_FormEditButton.SetActive(false);
                // With no targets, the details part is reset with a null id and the right side
                // shows the no-shared-target text.
                m_SeasonInfoObject.SetActive(true);
                m_EnemyGuildInfo.SetData(null, false);

                m_RightEmptyObject.SetActive(true);
                m_RightInfoText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_NO_SHARED_GIANT);

                m_TopInfoText.text = string.Empty;
            }
            
            // Battle counters are filled whether or not any target is listed.
            m_AttackCountText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_COUNT_UNIT, gbd.attack);
            m_DefenseCountText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_COUNT_UNIT, gbd.defense);            
            m_MemberText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_CURRENT_MAX_MEMBER
                , gbd.attackMember.Count, AccountDataStore.instance.guildData.memberCount);
            m_DestoryCountText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_GUILD_NAME_FORMAT, gbd.succBrokenGuild);

            // Counts down to the current season's end timestamp.
            m_TimeLeftText.SetServerEndTime(Datatable.Inst.dtGBSeason[currentGBSeasonID].GetGBSeasonEndTimeStamp());
            
            // When the season ends the callback unhooks itself and reruns InitUI, which
            // re-evaluates the season state and refetches.
            m_TimeLeftText.timeEndAction = () =>
            {
                m_TimeLeftText.timeEndAction = null;
                InitUI();
            };
        }
        else
        {
            // No current season: season widgets hidden, details part put in empty mode.
            m_TopInfoText.text = string.Empty;
            m_RightEmptyObject.SetActive(false);
            m_FormEditButton.SetActive(false);
            m_SeasonInfoObject.SetActive(false);

            // A settling season takes priority over the next-season countdown.
            if(calculateGBSeasonID > 0)
            {
                m_EnemyGuildInfo.SetEmptyMode(string.Empty);

                m_SeasonStartText.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_CALCULATE_REMAIN_TIME_INFO));

                // Multiplying by 60 * 1000 turns the setting from minutes into milliseconds before
                // it is added to the season end stamp; e.g. 30 gives 1,800,000.
                var calculateTime = Datatable.Inst.settingData.GBCalculateTime * 60 * 1000;  //순위 집계 중 시간
                m_SeasonStartText.SetServerEndTime((Datatable.Inst.dtGBSeason[calculateGBSeasonID]).GetGBSeasonEndTimeStamp() + calculateTime);
                m_SeasonStartText.timeEndAction = () =>
                {
                    m_SeasonStartText.timeEndAction = null;
                    // After settlement the guild data is reloaded first, so InitUI redraws with
                    // fresh results.
                    GiantHandler.Inst.doGetGuildData().SetSuccessAction(() =>
                    {
                        InitUI();
                    });                    
                };
            }
            else if (nextGBSeasonID > 0)
            {
                m_EnemyGuildInfo.SetEmptyMode(string.Empty);
                m_SeasonStartText.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_COMING_SOON_MSG));
                m_SeasonStartText.SetServerEndTime((Datatable.Inst.dtGBSeason[nextGBSeasonID]).GetGBSeasonBeginTimeStamp());
                m_SeasonStartText.timeEndAction = () =>
                {
                    m_SeasonStartText.timeEndAction = null;
                    InitUI();
                };
            }
            else
            {
                // No settling or upcoming season: only the off-season message, no countdown.
                m_EnemyGuildInfo.SetEmptyMode(Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_OFF_SEASON_MSG));
            }
        }

        // The start countdown shows during settlement, or when the current season id is exactly -1
        // and a next season exists.
        m_SeasonStartText.gameObject.SetActive(calculateGBSeasonID > 0 || (currentGBSeasonID == -1 && nextGBSeasonID > 0));
        // Coin texts are filled in every branch.
        m_CoinText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_GUILD_COIN_PLUS, gbd.coin);
        m_TotalCoinText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_GUILD_COIN_TOTAL, AccountDataStore.instance.guildData.coin);
    }

    /// <summary>
    /// Tap handler passed to every row. In remove mode it deletes the target; otherwise it selects
    /// it.
    /// </summary>
    public void OnSelectTargetGuild(string idGuild)
    {
        if (m_IsRemoveMode)
        {           
            string mainMsg = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_REMOVE_TARGET_GUILD, AccountDataStore.instance.guildBattleTargetDic[idGuild].name);            
            SystemPopupManager.Inst.ShowTwoButtonPopup(mainMsg).SetClickOKButtonAction(() =>
            {
                // The row animates out first; the server delete follows, and the local entry is
                // removed only after it succeeds, before InitUI refetches.
                m_TargetGiantList[idGuild].DoRemoveAnimation(()=> {
                    GiantHandler.Inst.doDeleteShareTargetGuild(idGuild).SetSuccessAction(() =>
                    {
                        AccountDataStore.instance.guildBattleTargetDic.Remove(idGuild);
                        InitUI();

                    }).SetFailureAction(OnRequestFailure);
                });                    
            });
        }
        else
        {            
            var tgt = AccountDataStore.instance.guildBattleTargetDic[idGuild];

            // Moves the highlight from the old row to the new one and stores the id; UpdateUI then
            // redraws with this guild's details.
            var updateAction = new Action(() =>
            {
                if (m_IdSelectedGuild == null)
                {
                    m_TargetGiantList[idGuild].SetSelect(true);
                }
                else
                {
                    m_TargetGiantList[m_IdSelectedGuild].SetSelect(false);
                    m_TargetGiantList[idGuild].SetSelect(true);
                }
                m_IdSelectedGuild = idGuild;
                UpdateUI();
            });

            // Details are fetched only for a different guild that has live slots. Tapping the
            // current guild, or one with no live slots, redraws at once.
            if (tgt.liveSlotCount > 0 && m_IdSelectedGuild != idGuild)
            {
                GiantHandler.Inst.doGetTargetGuildDetailInfo(idGuild).SetSuccessAction(() =>
                {
                    updateAction();
                });
            }
            else 
            {
                updateAction();
            }
        }
    }

    public void OnClickBtnDeleteMode()
    {
        // Redrawing applies the new mode to every row's remove marker and to the toggle label.
        m_IsRemoveMode = !m_IsRemoveMode;
        UpdateUI();
    }

    public void OnClickBtnFormEdit()
    {
        // Opens the formation editor only when the target has at least one alive slot, and passes
        // that count to GetEpData.
        int aliveCount = AccountDataStore.instance.targetGuildBattleData.GetSlotStatusCount(GiantSlotStatus.Alive);
        if (aliveCount > 0)
        {
            PanelManager.inst.PushPanel(PanelType.GameFormEdit, false
                , AccountDataStore.instance.targetGuildBattleData.GetEpData(aliveCount), Vector3.zero);
        }
    }

    #region Request CallBack
    
    /// <summary>
    /// Guild-refresh errors get InitUI as the follow-up so the panel reloads; other errors use the
    /// default handling with no follow-up.
    /// </summary>
    void OnRequestFailure(object error)
    {
        if (Giant.Util.IsGuildRefreshError(error))
        {
            GiantHandler.DefaultRequestFailure(error, InitUI);
        }
        else
        {
            GiantHandler.DefaultRequestFailure(error, null);
        }
    }
    #endregion
}
