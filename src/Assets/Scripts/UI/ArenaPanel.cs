/*
 * Arena lobby screen. While shown, it marks the current content as the arena, shows the countdown
 * for the current season phase and switches between sub pages with a tab group. When opened during
 * a season, it first requests any pending arena reward and shows a reward popup if there is one,
 * then requests rankings. Every path ends in UpdateUI. A per-frame coroutine waits for a new
 * season, then refreshes the season data and reruns ShowPanel with isInit false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaPanel : Panel
{
    [SerializeField] private ArenaMyRankingItem m_ArenaMyRankingItem;
    [SerializeField] private TabButtonGroup m_TabButtonGroup;
    [SerializeField] private ArenaRewardPopup m_ArenaRewardPopupPrefab;
    [SerializeField] private STText m_ArenaConditionText;
    [SerializeField] private TimeTextLinker m_RemainTimeTextLinker;

    [SerializeField] private ArenaSubPageBase[] m_Objects;

    /// <summary>
    /// Pages start hidden. Each page gets a callback that reruns ShowPanel(false), so a page can
    /// refresh the whole lobby.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_Objects.Length; ++i)
        {
            m_Objects[i].gameObject.SetActive(false);
            m_Objects[i].SetOnUpdatePanel(() =>
            { 
                ShowPanel(false);
            });
        }
    }

    protected override void Show(params object[] values)
    {
        AccountDataStore.instance.currentContentType = CONTENT_TYPE.ARENA;
        ShowPanel();
        CompleteShowAnimation();
    }

    protected override void Hide(params object[] values)
    {
        AccountDataStore.instance.currentContentType = CONTENT_TYPE.NONE;
        CompleteHideAnimation();
    }
    
    public void OnClickShopButton()
    {
        PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.SPECIAL, Datatable.Inst.settingData.PurchaseSubCategoryArena);
    }

    /// <summary>
    /// isInit decides whether rankings are requested when no reward is pending. Refreshes from
    /// pages and from a new season pass false and only redraw.
    /// </summary>
    private void ShowPanel(bool isInit = true)
    {
        m_ArenaMyRankingItem.Init();
        TimeTextInit();

        // UpdateUI runs whether the ranking request succeeds or fails, so the panel always
        // redraws.
        System.Action doArenaRanking = () =>
        {
            GiantHandler.Inst.doArenaRanking().
            SetSuccessAction(() =>
            {
                UpdateUI();
            })
            .SetFailureAction((object error) =>
            {
                GiantHandler.DefaultRequestFailure(error);
                UpdateUI();
                return;
            });
        };

        if (AccountDataStore.instance.arenaSeasonInfo.IsOnSeason())
        {
            GiantHandler.Inst.doTakeArenaReward()
                .SetSuccessAction(() =>
                {
                    if (AccountDataStore.instance.GetRewardDataCount() > 0)
                    {
                        // When a reward is pending, the ranking request waits until the reward
                        // popup is closed.
                        GlobalPopupManager.Inst.ShowPopup(m_ArenaRewardPopupPrefab).
                        SetHidePopupAction(()=>
                        {
                            doArenaRanking();
                        });
                    }
                    else if (isInit)
                    {
                        doArenaRanking();
                    }
                    else
                    {
                        UpdateUI();
                    }
                })
                .SetFailureAction((object error) =>
                {
                    GiantHandler.DefaultRequestFailure(error);
                    UpdateUI();
                    return;
                });
        }
        else
        {
            // Outside a season no request is sent and the panel only redraws.
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        m_RemainTimeTextLinker.timeEndAction = OnEndTime;
        m_ArenaMyRankingItem.Init();
        TimeTextInit();
        int tabPage = m_TabButtonGroup.SelectedIndex;
        // A SelectedIndex of -1 means the tab group is not set up yet, so it is wired and tab 0 is
        // selected. Otherwise the open page is toggled off and on to rerun its enable and disable
        // logic.
        if (tabPage == -1)
        {
            m_TabButtonGroup.Init(OnClickTabButton);
            m_TabButtonGroup.OnTouchTabButton(0);
        }
        else
        {
            m_Objects[tabPage].gameObject.SetActive(false);
            m_Objects[tabPage].gameObject.SetActive(true);
        }
        
        // Restarting keeps a single CheckTime coroutine per panel.
        this.StopCoroutine("CheckTime");
        this.StartCoroutine("CheckTime");
    }

    /// <summary>
    /// Polls every frame until the season info reports a new season, then refreshes the lobby data
    /// and reruns ShowPanel(false).
    /// </summary>
    IEnumerator CheckTime()
    {
        while(AccountDataStore.instance.arenaSeasonInfo.IsNewSeason() == false)
        {
            yield return null;
        }
        
        StartCoroutine(AccountDataStore.instance.arenaSeasonInfo.UpdateLobbySub(() =>
            {
                ShowPanel(false);
            }));
    }

    /// <summary>
    /// Picks the label and countdown target by phase: season end while a season runs, reward start
    /// during checking time, and next season start otherwise.
    /// </summary>
    private void TimeTextInit()
    {
        if (AccountDataStore.instance.arenaSeasonInfo.IsOnSeason())
        {
            m_ArenaConditionText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_SEASON_TIME);
            m_RemainTimeTextLinker.SetServerEndTime(AccountDataStore.instance.arenaSeasonInfo.endDate);
        }
        else if (AccountDataStore.instance.arenaSeasonInfo.IsCheckingTime())
        {
            m_ArenaConditionText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_CHECK_TIME);
            m_RemainTimeTextLinker.SetServerEndTime(AccountDataStore.instance.arenaSeasonInfo.rewardStartDate);
        }
        else
        {
            m_ArenaConditionText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_NEXT_TIME);
            m_RemainTimeTextLinker.SetServerEndTime(AccountDataStore.instance.arenaSeasonInfo.startDateNext);
        }
    }

    /// <summary>
    /// Fires when the countdown ends, so the text moves on to the next phase's target.
    /// </summary>
    private void OnEndTime()
    {
        TimeTextInit();
    }

    /// <summary>
    /// Activates only the page at index. An index past the array's end hides all pages.
    /// </summary>
    private void OnClickTabButton(int index)
    {
        for (int i = 0; i < m_Objects.Length; ++i)
        {
            m_Objects[i].gameObject.SetActive(i==index);
        }
    }
}
