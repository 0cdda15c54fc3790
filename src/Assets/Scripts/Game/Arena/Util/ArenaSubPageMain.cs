/*
 * Runs the arena main page: it shows the saved arena formation, the daily reward counters with a
 * reset countdown, and a start button that begins matchmaking. On enable, the formation is loaded,
 * cleaned and drawn into the slots built in Awake. Any heroes that no longer qualify are dropped
 * and, when needed, the saved data is rewritten into an elite block followed by a support block.
 * The cleanup also sets the two flags that gate the start button. Starting a match saves an
 * in-stage marker, subscribes to socket events and blocks input. Those subscriptions and the block
 * are undone when matching joins, errors, disconnects or the request fails. A coroutine re-checks
 * the button's gray state every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using EnumExtensions;
using UnityEngine;

public class ArenaSubPageMain : ArenaSubPageBase
{
    [SerializeField]
    private STGrayScaleGroup m_StartButtonGrayScaleGroup = null;

    [SerializeField]
    private GameObject m_GameFormEditCharSlotPrefab = null;

    [SerializeField]
    private Transform m_GameFormEditCharSlotParent = null;

    [SerializeField]
    private STText m_DailyArenaCurrencyText = null;

    [SerializeField]
    private STText m_DailyGoldText = null;

    [SerializeField]
    private TimeTextLinker m_DailyRemainTimeText = null;

    [SerializeField]
    private ArenaMatchingPopup m_ArenaMatchingPopup = null;

    /// <summary>
    /// Elite slots come first and support slots follow; with 5 elite and 3 support from the table,
    /// slots carry indices 0–4 and 5–7.
    /// </summary>
    private List<GameFormEditCharListItem> m_Slots = new List<GameFormEditCharListItem>();

    private GameFormData m_GameFormData = null;

    /// <summary>
    /// The hero ids of the loaded formation, in the same elite-then-support order as the slots; 0
    /// marks an empty place.
    /// </summary>
    private int[] m_ArenaFormation = null;

    private int m_GameFormIndex = 0;

    /// <summary>
    /// Set by SetArenaFormation and read by the start button and CheckTime; false until a formation
    /// has been loaded.
    /// </summary>
    private bool m_IsValidForm = false;

    private bool m_IsUsableHero = false;

    void Awake()
    {
        int maxEliteHeroNum = Datatable.Inst.settingData.MaxEliteHeroNum;
        int maxSupportHeroNum = Datatable.Inst.settingData.MaxArenaSupportHeroNum;

        for (int i = 0; i < maxEliteHeroNum; i++)
        {
            var slotItem = GameObjectPool.Pop(m_GameFormEditCharSlotPrefab, false, m_GameFormEditCharSlotParent).GetComponent<GameFormEditCharListItem>();
            slotItem.Init(true, i, SelectFormMemberSlot);

            m_Slots.Add(slotItem);
        }

        for (int i = 0; i < maxSupportHeroNum; i++)
        {
            var slotItem = GameObjectPool.Pop(m_GameFormEditCharSlotPrefab, false, m_GameFormEditCharSlotParent).GetComponent<GameFormEditCharListItem>();
            slotItem.Init(false, i + maxEliteHeroNum, SelectFormMemberSlot);

            m_Slots.Add(slotItem);
        }

        // When the daily countdown ends, the counters are recomputed; by then the server time has
        // passed the reset, so they show zero and the next day's reset time.
        m_DailyRemainTimeText.timeEndAction = SetDailyReward;
        m_DailyRemainTimeText.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_EXTRA_BOSS_GRADE_RESET_TIME_FORMAT));
    }

    private void OnEnable()
    {
        SetArenaFormation();
        SetDailyReward();
        // Started by name, so the string must match the coroutine method exactly.
        StartCoroutine("CheckTime");
    }

    public void OnClickStartButton()
    {
        // The checks run in this order, so the player sees only the first failing reason:
        // off-season, then no elite hero, then an unusable hero.
        if (AccountDataStore.instance.arenaSeasonInfo.IsOnSeason() == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.ARENA_NOT_SEASON);
            return;
        }

        if (m_IsValidForm == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.ARENA_SELECT_ELITE_HERO_MSG);
            return;
        }

        if (m_IsUsableHero == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_INCLUDE_DISABLE_HERO);
            return;
        }

        Save();
        // Subscribes the socket handlers before the request is sent, so an early "arenaJoined" or
        // error message is not missed.
        ShowLoading(true);

        int eliteHeroNum = Datatable.Inst.settingData.MaxEliteHeroNum;
        int supportHeroNum = Datatable.Inst.settingData.MaxArenaSupportHeroNum;

        // The total slot count is sent with the hero ids; on failure the loading state is undone
        // here because no socket message will follow.
        GiantHandler.Inst.doMatchingArena(m_GameFormData.idHeroes, DECK_TYPE.ARENA, eliteHeroNum + supportHeroNum).SetFailureAction(delegate(object error)
        {
            ShowLoading(false);
            GiantHandler.DefaultRequestFailure(error);
        });
    }

    private void OnMatchingArena(string cmd, IDictionary dic)
    {
        switch (cmd)
        {
            case "arenaJoined":
            {
                // m_UpdatePanel is forwarded so that a successful disconnect from the matching
                // popup can refresh the owning panel.
                GlobalPopupManager.Inst.ShowPopup(m_ArenaMatchingPopup).SetOnDisconnectMatchingSuccess(m_UpdatePanel);
                ShowLoading(false);

                break;
            }
            case "error":
            {
                // Handlers are removed before the socket is closed, so this close does not run
                // OnDisconnectedSocket.
                ShowLoading(false);
                GiantHandler.Inst.CloseArenaSocket();

                break;
            }
        }
    }

    private void OnDisconnectedSocket(bool isCalledByCloseSocket)
    {
        // The flag chooses the text: a close requested by the client shows COMMON_CONNECT_FAIL,
        // and any other drop shows COMMON_CONNECT_LOSS.
        SystemPopupManager.Inst.ShowOneButtonPopup(isCalledByCloseSocket ? UITextEnum.COMMON_CONNECT_FAIL : UITextEnum.COMMON_CONNECT_LOSS, UITextEnum.COMMON_OK);
        ShowLoading(false);
    }

    /// <summary>
    /// Each true call adds the handlers once and each false call removes them, so calls must stay
    /// paired or a handler runs twice per message.
    /// </summary>
    private void ShowLoading(bool isShow)
    {
        if (isShow == true)
        {
            GiantHandler.Inst.onReceiveSocketMessageDelegate += OnMatchingArena;
            GiantHandler.Inst.onDisconnectedSocketDelegate += OnDisconnectedSocket;
            InputBlocker.inst.SetBlock(gameObject);
        } 
        else
        {
            GiantHandler.Inst.onReceiveSocketMessageDelegate -= OnMatchingArena;
            GiantHandler.Inst.onDisconnectedSocketDelegate -= OnDisconnectedSocket;
            InputBlocker.inst.ResetBlock(gameObject);
        }
    }

    private void Save()
    {
        var inStageInfoData = new InStageInfoData()
        {
            Type = 4,
        };

        // The marker with Type 4 is stored on the device before matching starts, so a later launch
        // can tell which mode was in progress.
        string json = AL.Util.JsonEncode2(inStageInfoData);
        DeviceSaveManager.Inst.SaveInStageData(json);
    }

    private bool IsValidGameFormation()
    {
        if (m_GameFormData == null)
        {
            return false;
        }

        // A formation needs at least one elite hero to be valid.
        if (GetEliteHeroCount(m_ArenaFormation) <= 0)
        {
            return false;
        }

        return true;
    }

    private int GetEliteHeroCount(int[] arenaFormation)
    {
        int count = 0;

        // Only the first five entries count as elite here, so the formation array must hold at
        // least five entries.
        const int ELITE_END_INDEX = 5;
        for (int i = 0; i < ELITE_END_INDEX; i ++)
        {
            if (arenaFormation[i] == 0)
            {
                continue;
            }

            count++;
        }

        return count;
    }

    private bool IsUsableHeroes()
    {
        if (m_ArenaFormation == null)
        {
            return false;
        }

        // Every entry is checked, empty places included; the first hero flagged isGatherDispatch
        // makes the whole formation unusable.
        for (int i = 0; i < m_ArenaFormation.Length; i++)
        {
            var data = AccountDataStore.instance.GetHeroData(m_ArenaFormation[i]);

            if (data.isGatherDispatch)
            {
                return false;
            }
        }

        return true;
    }

    private void SetArenaFormation()
    {
        for (int i = 0; i < m_Slots.Count; i++)
        {
            m_Slots[i].ResetData();
        }

        int maxEliteHeroNum = Datatable.Inst.settingData.MaxEliteHeroNum;
        int maxSupportHeroNum = Datatable.Inst.settingData.MaxArenaSupportHeroNum;
        int maxHeroNum = maxEliteHeroNum + maxSupportHeroNum;

        const GameFormBattleType type = GameFormBattleType.Arena;
        // If no saved arena formation exists, a fresh one is made for the Arena type so that the
        // steps below always have data.
        DeviceSaveManager.Inst.LoadGameFormData(type, out m_GameFormData, out m_GameFormIndex);

        if (m_GameFormData == null)
        {
            m_GameFormData = type.GetNewGameFormData();
        }

        m_ArenaFormation = m_GameFormData.idHeroes;

        int index = 0;
        bool isSetAnyHero = false;

        int id = 0;
        if (m_ArenaFormation != null)
        {
            // Heroes are packed to the front of each block on screen: with 5 elite places and
            // stored elite ids [0, 12, 0, 0, 0], hero 12 fills slot 0.
            for (int i = 0; i < m_ArenaFormation.Length; i++)
            {
                if (i >= maxHeroNum)
                {
                    break;
                }

                id = m_ArenaFormation[i];
                var data = AccountDataStore.instance.GetHeroData(id);

                // The hero data is read only for a nonzero id, because the check short-circuits;
                // locked heroes are cleared from the formation.
                if (id != 0 && data.isLocked == false)
                {
                    m_Slots[index].SetData(data, true);
                    m_Slots[index].SetGrayScale(data.isGatherDispatch);
                    index++;
                }
                else
                {
                    m_ArenaFormation[i] = 0;
                    // Only a nonzero id that was cleared marks the data for rewriting; empty
                    // places alone do not.
                    if (id != 0)
                    {
                        isSetAnyHero = true;
                    }
                }

                // After the last elite place, the slot index jumps to the first support slot, so
                // support heroes never fill leftover elite slots.
                if (i == Datatable.Inst.settingData.MaxEliteHeroNum - 1)
                {
                    index = Datatable.Inst.settingData.MaxEliteHeroNum;
                }
            }

            // The data is rebuilt when a hero was dropped or the stored length differs from the
            // table's slot total.
            if (isSetAnyHero || m_ArenaFormation.Length != maxHeroNum)
            {
                List<int> arenaFormations = new List<int>();

                // The rebuild packs each block separately: with 3 elite and 2 support places, [7,
                // 0, 9, 0, 4] becomes [7, 9, 0, 4, 0].
                for (int i = 0; i < maxEliteHeroNum; i++)
                {
                    if (m_ArenaFormation.Length <= i)
                    {
                        break;
                    }

                    id = m_ArenaFormation[i];
                    if (id != 0)
                    {
                        arenaFormations.Add(id);
                    }
                }

                for (int i = arenaFormations.Count; i < maxEliteHeroNum; i++)
                {
                    arenaFormations.Add(0);
                }

                for (int i = maxEliteHeroNum; i < maxHeroNum; i++)
                {
                    if (m_ArenaFormation.Length <= i)
                    {
                        break;
                    }

                    id = m_ArenaFormation[i];
                    if (id != 0)
                    {
                        arenaFormations.Add(id);
                    }
                }

                for (int i = arenaFormations.Count; i < maxHeroNum; i++)
                {
                    arenaFormations.Add(0);
                }

                m_ArenaFormation = arenaFormations.ToArray();
                m_GameFormData.idHeroes = m_ArenaFormation;
                // The rebuilt formation gets a new auto-skill array of the new length with every
                // entry on.
                m_GameFormData.isAutoSkillEnables = new bool[maxHeroNum];

                for (int i = 0; i < maxHeroNum; i++)
                {
                    m_GameFormData.isAutoSkillEnables[i] = true;
                }

                //セーブデータの正常化
                DeviceSaveManager.Inst.SaveGameFormData(type, 0, m_GameFormData, m_GameFormIndex);
            }

            m_IsValidForm = IsValidGameFormation();
            m_IsUsableHero = IsUsableHeroes();
            // The button is grayed when the season is off or either check failed; CheckTime keeps
            // this current afterwards.
            m_StartButtonGrayScaleGroup.SetActive(!AccountDataStore.instance.arenaSeasonInfo.IsOnSeason() || !m_IsUsableHero || !m_IsValidForm);
        }
        else
        {
            m_IsValidForm = false;
            m_IsUsableHero = false;
            m_StartButtonGrayScaleGroup.SetActive(true);
        }
    }

    private void SetDailyReward()
    {      
        int currency, gold;
        long nextResetTime = AccountDataStore.instance.user.arenaDailyNextResetTime;
        // Once server time reaches the stored reset time, the stored counts belong to the previous
        // day, so zeros are shown and the countdown targets the next server day.
        if (GiantHandler.Inst.serverTime >= nextResetTime)
        {
            currency = 0;
            gold = 0;
            nextResetTime = Giant.Util.GetNextDayServerTime();
        }
        else
        {
            currency = AccountDataStore.instance.user.arenaDailyCurrencyCount;
            gold = AccountDataStore.instance.user.arenaDailyGoldCount;
        }

        var myGradeData = AccountDataStore.instance.arenaSeasonInfo.GetMyGradeData();

        // Each counter reads as used over the daily cap of the player's current grade, for example
        // "3 / 10".
        m_DailyArenaCurrencyText.text = AL.Util.StringFormat("{0} / {1}", currency, myGradeData.DailyMaxCurrency);
        m_DailyGoldText.text = AL.Util.StringFormat("{0} / {1}", gold, myGradeData.DailyMaxGold);

        m_DailyRemainTimeText.SetServerEndTime(nextResetTime);
    }

    /// <summary>
    /// The slot index is not used; any slot opens the deck setting panel on the whole arena
    /// formation.
    /// </summary>
    private void SelectFormMemberSlot(int index)
    {
        PanelManager.inst.PushPanel(PanelType.DeckSetting, false, GameFormBattleType.Arena, GameFormType.Arena, m_GameFormIndex, m_GameFormData, false, null);
    }

    private IEnumerator CheckTime()
    {
        while (true)
        {
            // Re-evaluated every frame, so the button grays out as soon as the season ends while
            // the page is open.
            m_StartButtonGrayScaleGroup.SetActive(!AccountDataStore.instance.arenaSeasonInfo.IsOnSeason() || !m_IsUsableHero || !m_IsValidForm);
            yield return null;
        }
    }
}
