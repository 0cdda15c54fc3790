/*
 * Runs one battle from entry to result screen. Start reads the saved in-stage info to pick the
 * episode data and checks it against the data tables. It then loads the battle scene from an asset
 * bundle, spawns the enemies and the player's formation, and hands them to the scene's
 * GameHandler. While the battle runs, Update advances game time and watches time limits,
 * CheckGameState decides win or loss, and CheckEndGame and EndGame lead to the server result
 * request and the result popup. Real arena battles take their start time, end time and opponent
 * actions from the socket and wait for a server-decided finish time. Stat arrays use a
 * non-negative index for the player's side, and enemy index -(i+1) maps to enemy slot i.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

using EnumExtensions;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Giant;

public class PreGameHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the newest instance and read through Inst, so the last awakened handler
    /// wins.
    /// </summary>
    private static PreGameHandler _inst;
    [SerializeField] private PreGameUIHandler uiHandler;
    [SerializeField] private GameObject allyMarkPrefab;
    /// <summary>
    /// Raised only by onGamePrepareCompleted, and only when something has subscribed.
    /// </summary>
    public System.Action evtStartLogin;
    public static PreGameHandler Inst { get { return _inst; } }
    /// <summary>
    /// Duel battles force AutoBattleType.All in CheckEP; every other category loads the
    /// device-saved setting.
    /// </summary>
    public AutoBattleType autoBattleType { get; set; } = AutoBattleType.None;
    public int battleSpeedIndex { get; set; } = 0;
    /// <summary>
    /// The table key is battleSpeedIndex + 1, so index 0 reads row 1. CheckEP treats Count - 1 as
    /// the top index when it decides whether to reset a locked maximum speed.
    /// </summary>
    public float battleSpeed { get { return Datatable.Inst.dtBattleSpeed[battleSpeedIndex + 1].Speed; } }

    /// <summary>
    /// Cleared at each DoStartGame and passed to every character made by CreateMyCharacter. Key 9
    /// is filled from the PARTY_ATTACK buff only when that buff is non-zero and the battle is
    /// neither arena nor duel.
    /// </summary>
    private Dictionary<int, float> buffEvents = new Dictionary<int, float>();
    /// <summary>
    /// AddFatalSkillPoint multiplies every incoming point by this value. It stays 1 unless
    /// CheckStageData loads a stage's FatalGaugeRate, so non-stage battles keep whatever rate was
    /// set last.
    /// </summary>
    private float fatalGaugeRate = 1f;
    /// <summary>
    /// 게임 내의 타임(일시정지 포함)
    /// </summary>
    public float gameTime { get; private set; }
    /// <summary>
    /// 실제시간 전투 시작 시간
    /// </summary>
    public long serverStartTime { get; private set; }
    /// <summary>
    /// 실제시간 전투 끝 시간
    /// </summary>
    public long serverFinishTime { get; private set; }
    /// <summary>
    /// 실제시간 전투 종료 시간
    /// </summary>
    public long serverEndTime { get; private set; }
    /// <summary>
    /// 게임 내의 타임 종료까
    /// </summary>
    public float remainTime { get; private set; }
    /// <summary>
    /// PauseGame changes this and returns early when the value is unchanged. Update refuses to end
    /// a timed-out battle while it is true, and EndGame closes the pause popup when it is set.
    /// </summary>
    public bool isPause { get; private set; } = false;
    /// <summary>
    /// Moves None, GameLoad, Start, Play (or PlayBefore for the arena bot), EndWait, End, Result,
    /// Clear. Update, EndGame and the arena coroutines all branch on it, so a new state must be
    /// added to their checks.
    /// </summary>
    public GameState gameState { get; private set; }
    [HideInInspector] public GameHandler gameHandler { get; private set; }
    [HideInInspector] public CameraController cameraController { get; private set; }

    /// <summary>
    /// Reads epData directly, so this and every is...Battle property below is valid only after
    /// CheckEPData has stored an accepted epData.
    /// </summary>
    private EP_CATEGORY epCategory { get { return (EP_CATEGORY)epData.category; } }
    private bool isBossBattle { get; set; } = false;
    /// <summary>
    /// World boss, dungeon and other categories outside this list get no star rating, no
    /// idLastClearStage update and no post-battle stat refresh.
    /// </summary>
    private bool isStageBattle // 일반스테이지, 에픽몬스터결전
    {
        get
        {
            switch (epCategory)
            {
                case EP_CATEGORY.STAGE_MONSTER:
                case EP_CATEGORY.STAGE_BOSS:
                case EP_CATEGORY.STAGE_DUNGEON_TARGET:
                case EP_CATEGORY.STAGE_EXTRABOSS: 
                    return true; 
            }
            return false; 
        }
    }
    private bool isRaidBattle // 거점
    { 
        get 
        { 
            switch (epCategory)
            {
                case EP_CATEGORY.PVP_BASE_BATTLE:
                case EP_CATEGORY.PVP_BASE_REVENGE: 
                    return true; 
            }
            return false; 
        } 
    }
    private bool isHeroBattle // 히어로전
    { 
        get 
        { 
            switch (epCategory)
            {
                case EP_CATEGORY.PVP_HERO_BATTLE:
                case EP_CATEGORY.PVP_HERO_REVENGE: 
                    return true; 
            }
            return false; 
        } 
    }
    public bool isGroupBattle { get { return epCategory == EP_CATEGORY.GROUP_BATTLE; } }
    public bool isArenaBattle { get { return epCategory == EP_CATEGORY.PVP_ARENA_BATTLE; } }
    public bool isWorldBossBattle { get { return epCategory == EP_CATEGORY.STAGE_WORLDBOSS; } }
    /// <summary>
    /// World boss battles reuse epData.value as the season id; every other category reports 0.
    /// </summary>
    public int idWorldBossSeason { get { return isWorldBossBattle ? epData.value : 0; } }
    public bool isGuildBattle { get { return epCategory == EP_CATEGORY.GUILD_BATTLE; } }
    public bool isDuelBattle { get { return epCategory == EP_CATEGORY.PVP_DUEL_BATTLE; } }
    /// <summary>
    /// True only for an arena match against a non-bot opponent. It moves timing to server time,
    /// sends the end through the socket, stops the enemy fatal gauge and turns off UpdateGameStat.
    /// </summary>
    public bool isArenaRealBattle { get; private set; } = false;
    /// <summary>
    /// Assigned only at the end of CheckEPData, after every validation has passed. CheckEP uses its
    /// null state to decide between loading the level and InitFailed.
    /// </summary>
    GiantEPData epData;

    GiantWorldBossData worldBossData;
    Datatable.BattleSceneData battleSceneData;
    Datatable.StageData stageData;
    StageHelperData stageHelperData;
    /// <summary>
    /// Enemy list in spawn order. CheckRemoveCharacter writes null into slots instead of removing
    /// them, so indices stay stable for the -(i+1) mapping and may contain nulls.
    /// </summary>
    List<CharacterBase> enemyCharacterObjs = new List<CharacterBase>();
    /// <summary>
    /// Player characters, elites first, then supports, then summons added later. Position in this
    /// list equals the character's stat index, and entries can become null.
    /// </summary>
    List<CharacterBase> myCharacterObjs = new List<CharacterBase>();
    /// <summary>
    /// Parallel to gameFormationIds, holding null for empty formation slots. DoBattleResult and
    /// CheckReward index it with the same i as the formation.
    /// </summary>
    List<CharacterBase> myGameFormCharObjs = new List<CharacterBase>();
    /// <summary>
    /// characterIndexSelf values of characters partway through a resurrection. CheckGameState reads
    /// it so that a pending revive holds back a win or loss.
    /// </summary>
    List<int> resurrectCharacterIndices = new List<int>();
    /// <summary>
    /// Elites are formation slots 0 to 4 that spawned. myCharacterCount counts every spawned
    /// formation hero, so supports are list indices myEliteCount to myCharacterCount - 1.
    /// </summary>
    int myEliteCount = 0;
    int myCharacterCount = 0;
    int enemyEliteCount = 0;
    /// <summary>
    /// Key into dtReservedPos for the current boss, or 0 when there is none. The two flag arrays
    /// mark which melee and ranged positions around the boss are already taken.
    /// </summary>
    int idReservedPos = 0;
    bool[] isUsedMeleesPos;
    bool[] isUsedRangesPos;
    Transform characterParent;
    /// <summary>
    /// Group battle only: kill count per enemy idSubData, filled in CheckGameState and passed to
    /// the result screen.
    /// </summary>
    Dictionary<int, int> killDatas = new Dictionary<int, int>();
    CharacterBase bossObj;
    /// <summary>
    /// Key of the next world boss rage step in dtWorldBossRage. 0 means no step is pending, and
    /// Update stops checking.
    /// </summary>
    int idNextWorldBossRage = 0;

    /// <summary>
    /// Hero ids per formation slot from LoadGameForm. A value of 0 or less marks an empty slot.
    /// </summary>
    int[] gameFormationIds;
    bool[] isAutoSkillEnables;
    /// <summary>
    /// Set only for arena by CheckChangeStageHelperPos. When true, GetStageHelperPos swaps which
    /// stage positions belong to each side.
    /// </summary>
    bool isChangeStageHelperPos = false;
    GameStatData[] enemyStatDatas;
    GameStatData[] myStatDatas;
    List<GiantRewardData> rewards = new List<GiantRewardData>();

    /// <summary>
    /// Fatal gauges run from 0 to 100. DoStartGame sets the start values and AddFatalSkillPoint
    /// clamps at 100.
    /// </summary>
    float enemyFatalSkillPoint;
    float myFatalSkillPoint;
    /// <summary>
    /// Battle length in gameTime seconds. When it is 0 or less, Update falls back to serverEndTime.
    /// </summary>
    float gameEndTime;
    int groupPoint;
    /// <summary>
    /// -1 means no star rating. CheckGameState computes 1 to 3 stars only for a stage win.
    /// </summary>
    int stageStar = -1;
    int oldGrade;
    long worldBossBestDamage;
    /// <summary>
    /// Damage per slot index for the world boss, sized at start to the player count plus the enemy
    /// count.
    /// </summary>
    long[] damageLogs;
    GameResult gameResult;
    bool isRaidTimeOver = false;  // combat => 거점 타임오버로 수정
    bool isReceivedDisconnectedSocket = false;

    /// <summary>
    /// False until PlayGame runs. Boss battles stay false until the first character is deployed,
    /// and each deployment path calls PlayGame once through this flag.
    /// </summary>
    bool isPlayStarted;
    /// <summary>
    /// Selects which self-check one character may report this battle. The Check* methods near the
    /// end read it, and isPveCheckSend keeps the report to one.
    /// </summary>
    PveCheckType pveCheckType;
    int pveCheckIndex;
    bool isPveCheckSend = false;
    [HideInInspector] private int mapNumber;

    private void Awake()
    {
        _inst = this;
        // Keeps this object alive when LoadLevelAsync loads the battle scene and when
        // ReturnPrevScene leaves it.
        DontDestroyOnLoad(this);
        gameState = GameState.None;
    }

    private void Start()
    {
        cameraController = GetComponent<CameraController>();

        // These subscriptions are removed in OnDestroy. They are added for every battle type, but
        // their handlers only act on arena messages.
        GiantHandler.Inst.onReceiveSocketMessageDelegate += OnReceiveArenaSocketMessage;
        GiantHandler.Inst.onDisconnectedSocketDelegate += OnDisconnectedSocket;

        // Setup starts straight away from Start; nothing waits for an external login step.
        onGameLoginCompleted();
    }

    private void OnDestroy()
    {
        allyMarkPrefab = null;

        if (AutoExplorationManager.Inst.isPlaying)
            AutoExplorationManager.Inst.HideAutoExplorationPopup();

        AccountDataStore.instance.currentContentType = CONTENT_TYPE.NONE;    //인로그인 방지

        GiantHandler.Inst.onReceiveSocketMessageDelegate -= OnReceiveArenaSocketMessage;
        GiantHandler.Inst.onDisconnectedSocketDelegate -= OnDisconnectedSocket;
    }

    private void Update()
    {
        // Two timing modes exist. A positive gameEndTime counts local gameTime, for example 90
        // seconds minus 30 elapsed leaves a remainTime of 60. Otherwise a positive serverEndTime
        // counts against the server clock in milliseconds.
        if (gameState == GameState.Play)
        {
            bool isTimeOver = false;
            gameTime += Time.deltaTime;

            if (gameEndTime > 0f)
            {
                remainTime = gameEndTime - gameTime;

                if (gameTime >= gameEndTime)
                    isTimeOver = true;

                // Each rage step fires once when gameTime reaches its Second value. It amplifies
                // boss damage and warns, then moves to the next key if the table has one.
                // Otherwise it becomes 0, which ends further checks.
                if (isWorldBossBattle && idNextWorldBossRage > 0 && gameTime >= Datatable.Inst.dtWorldBossRage[idNextWorldBossRage].Second)
                {
                    bossObj.SetWorldBossDamageAmplify(Datatable.Inst.dtWorldBossRage[idNextWorldBossRage].Multiplier);
                    uiHandler.ShowWorldBossWarningPopup();

                    if (Datatable.Inst.dtWorldBossRage.ContainsKey(idNextWorldBossRage + 1))
                        idNextWorldBossRage++;
                    else
                        idNextWorldBossRage = 0;
                }
            }
            else if (serverEndTime > 0)
            {
                // The difference is a long in milliseconds, so the division truncates to whole
                // seconds, for example 4500 ms becomes 4.
                remainTime = (serverEndTime - GiantHandler.Inst.serverTime) / 1000;

                if (GiantHandler.Inst.serverTime >= serverEndTime)
                    isTimeOver = true;
            }
            

            // isTimeOver is recomputed every frame, so a time-out reached while paused ends the
            // battle on the first frame after unpausing.
            if (isTimeOver)
            {
                remainTime = 0f;

                if (!isPause)
                    EndGameTimeOver();
            }
        }
        else if (gameState == GameState.EndWait)
        {
            if (GiantHandler.Inst.serverTime >= serverEndTime)
            {
                remainTime = 0f;
            }
            else
            {
                remainTime = (serverEndTime - GiantHandler.Inst.serverTime) / 1000;
            }

            if (GiantHandler.Inst.serverTime >= serverFinishTime + 3000)
            {
                EndGame(GameResult.None, 0f);
            }
        }
    }

    private void onGamePrepareCompleted()
    {
        if (evtStartLogin != null)
            evtStartLogin();
    }

    private void onGameLoginCompleted()
    {
        Init();
    }

    #region 게임 초기화

    private void Init()
    {
        // CheckEP runs synchronously and calls LoadLevelAsync only when an episode was accepted.
        CheckEP(LoadLevelAsync);
    }

    /// <summary>
    /// Every setup failure path comes here. It shows a one-button popup whose OK returns to the
    /// previous scene.
    /// </summary>
    private void InitFailed()
    {
        SuperOverlayPopupManager.Inst.ShowOneButtonPopup(UITextEnum.BATTLE_INVALID, UITextEnum.COMMON_OK)
            .SetClickButtonAction(ReturnPrevScene);
    }

    /// <summary>
    /// 전투시작 EP데이타를 별도로 넘겨주지 않고 UnloadScene로 게임에 진입했을때의 처리용
    /// </summary>
    private void CheckEP(System.Action cb)
    {
        System.Action action = () =>
        {
            cb();
        };

        // Clearing first means the null check below reflects only this call's lookup and not a
        // previous battle's episode.
        epData = null;

        // 튜토리얼 외의 방식으로 진입했을 경우 (CombatStart로 진입한 경우라면 30007 에러 체크 시에 문의 바람)
        CheckStageInfoData();

        if (epData != null)
        {
            // Restores the saved speed, then drops it to index 0 for arena, or when the top speed
            // is saved but locked. With 3 speed rows, a saved index of 2 (Count - 1) resets to 0
            // unless MAXIMUM_BATTLE_SPEED is unlocked.
            battleSpeedIndex = DeviceSaveManager.Inst.LoadGameBattleSpeed();

            if (isDuelBattle)
                autoBattleType = AutoBattleType.All;
            else
                autoBattleType = DeviceSaveManager.Inst.LoadGameAutoBattleType();

            // 최대 배속으로 보지 않아도 되는 컨텐츠는 최대 배속 해제
            if (isArenaBattle || (!Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.MAXIMUM_BATTLE_SPEED) && battleSpeedIndex >= Datatable.Inst.dtBattleSpeed.Count - 1))
                battleSpeedIndex = 0;
            
            action();
        }
        else
        {
            InitFailed();
        }
    }


    /// <summary>
    /// StageInfo.json을 확인해서 에피소드(스테이지, 보스, 히어로전 등) 구한다(튜토리얼 포함).
    /// </summary>
    private void CheckStageInfoData()
    {
        // With nothing saved, the field stays null and CheckEP shows InitFailed.
        if (!DeviceSaveManager.Inst.IsSavedInStageInfoData()) return;

        var inStageInfoData = DeviceSaveManager.Inst.LoadInStageInfoData();
        // This local shadows the field on purpose. The field is written only by CheckEPData after
        // validation passes.
        GiantEPData epData = null;

        // Each entry type reads its episode from a different store. An unlisted type leaves epData
        // null, and CheckEPData then rejects it.
        switch ((InStageInfoType)inStageInfoData.Type)
        {
            case InStageInfoType.Default:       // 스테이지, 보스, 에픽몬스터, (튜토리얼)
                epData = AccountDataStore.instance.GetAreaEP(inStageInfoData.SearchID, inStageInfoData.epNum);
                break;
            case InStageInfoType.BaseRevenge:   // 거점복수
                epData = AccountDataStore.instance.plantLogs[inStageInfoData.UID].epData;
                break;
            case InStageInfoType.HeroRevenge:   // 히어로복수
                epData = AccountDataStore.instance.GetPvpDefenseLog(inStageInfoData.UID).epData;
                break;
            case InStageInfoType.Arena:         // 아레나
                epData = AccountDataStore.instance.arena.epData;
                break;
            case InStageInfoType.GuildBattle:   // 길드전
                epData = AccountDataStore.instance.targetGuildBattleData.epData;
                AccountDataStore.instance.isGuildBattleJoin = true;     //20210628 길드전 들어가면 초봉 알림 제거
                break;
            case InStageInfoType.Duel:         // 결투장
                epData = AccountDataStore.instance.duel.epData;
                break;
        }

        CheckEPData(epData);
    }


    private void CheckEPData(GiantEPData epData)
    {
        if (epData == null) return;
       

        // First pass: validates the table data each category needs and records mapNumber. Any
        // failed check, and any category not listed, returns before this.epData is set, which
        // makes CheckEP fail.
        switch ((EP_CATEGORY)epData.category)
        {
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
                if (!CheckStageData(epData.value)) return;
                break;
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_BASE_REVENGE:
                if (!CheckBattleSceneData(epData.category, epData.baseRaid.mainPlant.idPlant)) return;
                break;
            case EP_CATEGORY.PVP_HERO_BATTLE:
            case EP_CATEGORY.PVP_HERO_REVENGE:
            case EP_CATEGORY.PVP_ARENA_BATTLE:
            case EP_CATEGORY.PVP_DUEL_BATTLE:
                // PvP-style battles need at least one opposing hero as well as a scene row for the
                // category.
                if (epData.pvp == null || epData.pvp.hero.Count <= 0) return;
                if (!CheckBattleSceneData(epData.category, 0)) return;
                break;
            case EP_CATEGORY.GROUP_BATTLE:
                if (!CheckBattleSceneData(epData.category, 0)) return;
                break;
            case EP_CATEGORY.STAGE_WORLDBOSS:
                worldBossData = epData.worldBossData;
                if (worldBossData == null || !CheckStageData(worldBossData.idStage)) return;

                // From the starting value 0, this selects rage step 1 when the table has it.
                // Update then walks the steps in key order.
                if (Datatable.Inst.dtWorldBossRage.ContainsKey(idNextWorldBossRage + 1))
                    idNextWorldBossRage++;

                // Season best damage is captured now so ShowGameResult can flag a new record
                // against the value from before this battle.
                worldBossBestDamage = AccountDataStore.instance.worldBossSeasonInfo.damageMax;
                break;
            case EP_CATEGORY.GUILD_BATTLE:
                if (!CheckBattleSceneData(epData.category, 0)) return;
                break;

            // 이 구조체에 담기지 않는 컨텐츠
            case EP_CATEGORY.GOLD:
            case EP_CATEGORY.TREASURE_SINGLE:
            case EP_CATEGORY.TREASURE_NORMAL:
            case EP_CATEGORY.FEVER:
            case EP_CATEGORY.GUILD_TARGET:
            case EP_CATEGORY.GATHER_HERB:
            case EP_CATEGORY.GATHER_VEIN:
            case EP_CATEGORY.GATHER_TREE:
            case EP_CATEGORY.NPC:
                return;
            default:
                return;
        }

        CONTENT_TYPE contentType = CONTENT_TYPE.NONE;

        // Second pass: sets the content type, whether a boss flow is used, and whether the arena
        // match is against a real opponent. Guild and world boss battles use the boss flow even
        // without a stage boss row.
        switch ((EP_CATEGORY)epData.category)
        {
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_EXTRABOSS:
                isBossBattle = true;
                isArenaRealBattle = false;
                break;
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_BASE_REVENGE:
                contentType = CONTENT_TYPE.RAID;
                isBossBattle = true;
                isArenaRealBattle = false;
                break;
            case EP_CATEGORY.PVP_HERO_BATTLE:
            case EP_CATEGORY.PVP_HERO_REVENGE:
                contentType = CONTENT_TYPE.PVP;
                isBossBattle = false;
                isArenaRealBattle = false;
                break;
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
                isBossBattle = Datatable.Inst.GetIsBossStage(epData.value);
                isArenaRealBattle = false;
                break;
            case EP_CATEGORY.PVP_ARENA_BATTLE:
                contentType = CONTENT_TYPE.ARENA;
                isBossBattle = false;
                isArenaRealBattle = !AccountDataStore.instance.arena.isBot;
                // Seeds the position swap for both arena sides before any spawning reads
                // GetStageHelperPos.
                CheckChangeStageHelperPos();
                break;
            case EP_CATEGORY.STAGE_WORLDBOSS:
                isBossBattle = true;
                isArenaRealBattle = false;
                break;
            case EP_CATEGORY.GUILD_BATTLE:
                isBossBattle = true;
                isArenaRealBattle = false;
                break;
            default:
                isBossBattle = false;
                isArenaRealBattle = false;
                break;
        }

        // Set for every accepted category, NONE for stage types. OnDestroy resets it to NONE.
        AccountDataStore.instance.currentContentType = contentType;
        this.epData = epData;
    }

    private bool CheckStageData(int idStage)
    {
        // A stage needs both its stage row and its enemy list. The enemy list is read later by
        // CreateStageEnemyCharacters without another check.
        if (!Datatable.Inst.dtStageData.ContainsKey(idStage) || !Datatable.Inst.dtStageEnemies.ContainsKey(idStage))
        {
            return false;
        }

        this.stageData = Datatable.Inst.dtStageData[idStage];
        mapNumber = stageData.Scene;
        fatalGaugeRate = stageData.FatalGaugeRate;

        return true;
    }

    private bool CheckBattleSceneData(int epCategory, int idBuilding)
    {
        // Raid battles look up by the main plant id. Other categories pass building id 0.
        battleSceneData = Datatable.Inst.GetBattleSceneData(epCategory, idBuilding);

        if (battleSceneData == null) return false;

        mapNumber = battleSceneData.Scene;

        return true;
    }

    private void CheckChangeStageHelperPos()
    {
        GiantArenaData arena = AccountDataStore.instance.arena;

        // Seeding Unity's global Random with the room sequence makes both arena clients draw the
        // same idRandomPos. This also makes later UnityEngine.Random draws in this battle follow
        // that seed.
        Random.InitState(arena.seqRoom);

        int idRandomPos = Random.Range(0, 2);
        bool isSmallUIdUser = GiantHandler.Inst.GetUidUser() < arena.uidUser;

        // The two clients disagree on the uid comparison, so exactly one of them swaps. On a roll
        // of 0 the user with the smaller uid keeps charsPos; on a roll of 1 that user takes
        // enemiesPos. Both screens then agree on one layout.
        isChangeStageHelperPos = (idRandomPos == 0 && !isSmallUIdUser) || (idRandomPos == 1 && isSmallUIdUser);
    }

    private void InitReservedPos(int idReservedPos)
    {
        // A new id allocates one used flag per melee and ranged position in its table. An unknown
        // id stores 0, which makes GetClosestReservedPosIndex return -1. The same positive id just
        // clears the flags so a restarted battle starts free.
        if (this.idReservedPos != idReservedPos)
        {
            if (Datatable.Inst.dtReservedPos.TryGetValue(idReservedPos, out var data))
            {
                this.idReservedPos = idReservedPos;
                isUsedMeleesPos = new bool[data.MeleePositionsXYZ().Count];
                isUsedRangesPos = new bool[data.RangePositionsXYZ().Count];
            }    
            else
            {
                this.idReservedPos = 0;
            }
        }
        else
        {
            if (idReservedPos > 0)
            {
                for (var i = 0; i < isUsedMeleesPos.Length; i++)
                    isUsedMeleesPos[i] = false;

                for (var i = 0; i < isUsedRangesPos.Length; i++)
                    isUsedRangesPos[i] = false;
            }
        }
    }

    private void LoadLevelAsync()
    {
        // Scene and bundle share one name made from the zero-padded map number, for example
        // mapNumber 12 gives Game0012. GameLoad lets onSceneLoaded accept only this load.
        var currentSceneName = $"Game{mapNumber:0000}";
        gameState = GameState.GameLoad;
        BaseOperatorUnit.instance.LoadLevelFromAssetBundle_Async(currentSceneName, currentSceneName, true, onSceneLoaded, onSceneLoadFailed);
    }

    private void SetupCameraController()
    {
        // Without a main camera the whole camera setup, including the stage field of view, is
        // skipped.
        if (Camera.main == null)
            return;

        Camera mainCamera = Camera.main;
        cameraController.SetCamera(mainCamera);
        uiHandler.SetupWorldCamera(mainCamera);
        AdjustStageCamera(mainCamera);
    }

    private void AdjustStageCamera(Camera camera)
    {
        camera.fieldOfView = stageHelperData.cameraFOV;
        // Passes a getter instead of a value so the camera always reads the current battleSpeed
        // after speed changes.
        cameraController.Initialize(isBossBattle, isWorldBossBattle, stageHelperData, () => { return battleSpeed; });
    }

    private void StartGame()
    {
        StartCoroutine(DoStartGame());
    }

    private IEnumerator DoStartGame()
    {
        // Input stays blocked until the battle is ready or setup fails. Every exit below resets
        // the block for this owner.
        InputBlocker.inst.SetBlock(this);

        CharacterBase.StartNewGame();
        gameState = GameState.Start;
        buffEvents.Clear();

        // Starting fatal gauges: arena gives the player 55 and the enemy 0, duel gives both 55.
        // Other battles give the enemy 55 and the player the value saved in clientData, which
        // BattleResultProcess writes back, so the gauge carries between battles.
        if (isArenaBattle)
        {
            enemyFatalSkillPoint = 0f;
            myFatalSkillPoint = 55f;
        }
        else if (isDuelBattle)
        {
            enemyFatalSkillPoint = 55f;
            myFatalSkillPoint = 55f;
        }
        else
        {
            float buff_value = 0f;

            buff_value = AccountDataStore.instance.GetBuffValue(BUFF_EVENT.PARTY_ATTACK);
            if (buff_value != 0) buffEvents.Add(9, buff_value);

            enemyFatalSkillPoint = 55f;
            myFatalSkillPoint = AccountDataStore.instance.clientData.fatalSkillPoint;
        }

        characterParent = gameHandler.characterParent;

        // Waits one frame before reading positions and camera.
        yield return null;

        // Enemy-side slot 0, the point every player character is spawned facing.
        Vector3 firstPartyCharPos = GetStageHelperPos(false, 0); // enemy

        Vector3 firstMonsterPos;

        // Stage bosses face a point 30 units back along the flattened camera forward, which is not
        // renormalized. A forward of (0, -0.5, 0.87) becomes (0, 0, 0.87), so the point is 26.1
        // units toward -z from the first enemy slot.
        if (isBossBattle && !isWorldBossBattle) 
        { 
            Vector3 camForward = Camera.main.transform.forward;
            camForward.y = 0;

            firstMonsterPos = firstPartyCharPos - (camForward * 30f);
        }
        else
        {
            firstMonsterPos = GetStageHelperPos(true, 0);
        }

        // Only CreatePvpEnemyCharacters increments this, counting heroes with index below 5. Other
        // modes pass 0 to GameHandler.
        enemyEliteCount = 0;

        bool isSuccess;
        int leaderIndex = -1;
        int bossIndex = -1;

        EP_CATEGORY ep_category = epCategory;
        // Raid and guild builders create the boss first, so bossIndex is 0. Stage enemies report
        // their own boss and leader indices, and PvP and group battles keep -1.
        switch(ep_category)
        {
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_BASE_REVENGE:
                isSuccess = CreateBaseRaidEnemyCharacters(firstMonsterPos);
                bossIndex = 0;
                break;
            case EP_CATEGORY.PVP_HERO_BATTLE:
            case EP_CATEGORY.PVP_HERO_REVENGE:
            case EP_CATEGORY.PVP_ARENA_BATTLE:
            case EP_CATEGORY.PVP_DUEL_BATTLE:
                isSuccess = CreatePvpEnemyCharacters(firstMonsterPos);
                break;
            case EP_CATEGORY.GROUP_BATTLE:
                isSuccess = CreateGroupEnemyCharacters(firstMonsterPos);
                break;
            case EP_CATEGORY.GUILD_BATTLE:
                isSuccess = CreateGuildEnemyCharacters(firstMonsterPos);
                bossIndex = 0;
                break;
            default:
                isSuccess = CreateStageEnemyCharacters(firstMonsterPos, out bossIndex, out leaderIndex);
                break;
        }
        
        // A boss battle without a boss is treated as a setup failure. Only raid, guild and a stage
        // with a Role 6 enemy assign bossObj.
        if (!isSuccess || (isBossBattle && bossObj == null))
        {
            InputBlocker.inst.ResetBlock(this);
            InitFailed();
            yield break;
        }

        // Counts filled formation slots to size myStatDatas. For example, {101, 0, 205, 0, 0, 330}
        // gives 3.
        int formationIdCount = 0;

        int formationIdsLength = gameFormationIds.Length;
        
        for (int i = 0; i < formationIdsLength; i++)
        {
            if (gameFormationIds[i] > 0)
                formationIdCount++;
        }

        myStatDatas = new GameStatData[formationIdCount];

        formationIdsLength = gameFormationIds.Length;

        int statIndex = 0;
        myEliteCount = 0;
        myCharacterCount = 0;

        // statIndex counts only spawned heroes, so it is both the stat slot and the list position.
        // Formation slots 0 to 4 are elites.
        for (int i = 0; i < formationIdsLength; i++)
        {
            if (gameFormationIds[i] <= 0)
            {
                // Keeps myGameFormCharObjs aligned with gameFormationIds for the per-slot reads in
                // DoBattleResult and CheckReward.
                myGameFormCharObjs.Add(null);
                continue;
            }

            GiantHeroData heroData = AccountDataStore.instance.GetHeroData(gameFormationIds[i]);

            Vector3 pos = GetStageHelperPos(true, statIndex);

            CharacterBase character = CreateMyCharacter(heroData, pos, Quaternion.LookRotation(firstPartyCharPos - pos, Vector3.up), statIndex, i < 5);
            
            if (character != null)
            {
                // In stage boss and arena battles, players spawn hidden and are revealed by touch
                // or auto placement or by PlaceHero. World boss characters stay visible.
                if (!isWorldBossBattle)
                {
                    if (isBossBattle || isArenaBattle)
                    {
                        character.gameObject.SetActive(false);
                    }
                }

                myCharacterObjs.Add(character);
                uiHandler.AddCharacter(character);

                if (i < 5)
                    myEliteCount++;

                myCharacterCount++;

                myStatDatas[statIndex] = new GameStatData();
                // Records the hero's level and exp before the battle. CheckReward later adds the
                // values after the battle to the same slot.
                myStatDatas[statIndex].SetData(statIndex, heroData.idCharData, heroData.rank, heroData.evo, heroData.level, heroData.exp, Datatable.Inst.GetCharExpRate(CHARACTER_TYPE.HERO, heroData.exp, heroData.level));
                statIndex++;
            }
            else
            {
                InputBlocker.inst.ResetBlock(this);
                InitFailed();
                yield break;
            }

            myGameFormCharObjs.Add(character);
        }

        // Raid battles pass the defender nickname and arena battles pass the enemy hero gear. Both
        // are null otherwise.
        gameHandler.Initialize(gameFormationIds, isAutoSkillEnables,
            myCharacterObjs, enemyEliteCount, enemyCharacterObjs, bossIndex, leaderIndex
            , isRaidBattle, (isRaidBattle ? epData.baseRaid.GetNickname() : null) // 거점전 닉네임
            , (isArenaBattle ? epData.pvp.hero : null)   // 아레나 장비
            );

        // Waits for GameHandler to report isInited before touching the camera.
        while (!gameHandler.isInited)
            yield return null;

        cameraController.ResetCameraData();

        if (!isArenaBattle)
        {
            PlayCameraControl();

            if (isWorldBossBattle || isGuildBattle)
            {
                // World boss and guild battles rotate the self-check every battle. A counter
                // reaching 7 gives 7 % 3 = 1, which picks Stat. The checked character is a random
                // elite.
                int value = ++AccountDataStore.instance.otherPveCheckCount % 3; //ServerPveCheckCycle

                switch (value)
                {
                    case 0: pveCheckType = PveCheckType.SkillHeal; break;
                    case 1: pveCheckType = PveCheckType.Stat; break;
                    case 2: pveCheckType = PveCheckType.SkillDamage; break;
                }

                pveCheckIndex = UnityEngine.Random.Range(0, myEliteCount);
                isPveCheckSend = false;
            }
            else
            {
                // Other non-arena battles check only every PveCheckCycle battles. With a cycle of
                // 5: count 10 gives (10/5) % 4 = 2, SkillDamage; 15 gives 3, Stat; 20 gives 0,
                // SkillHeal; 5 gives 1, Stat.
                int values = ++AccountDataStore.instance.pveCheckCount;

                if (values % Datatable.Inst.settingData.PveCheckCycle == 0)
                {
                    int value = (values / Datatable.Inst.settingData.PveCheckCycle) % 4;

                    switch (value)
                    {
                        case 0: pveCheckType = PveCheckType.SkillHeal; break;
                        case 2: pveCheckType = PveCheckType.SkillDamage; break;
                        default: pveCheckType = PveCheckType.Stat; break;
                    }

                    pveCheckIndex = UnityEngine.Random.Range(0, myEliteCount);
                    isPveCheckSend = false;
                }
                else
                    pveCheckType = PveCheckType.None;
            }
        }
        else if (!isArenaRealBattle)
        {
            // Bot arena picks only an index. The Check* methods use a separate bot-arena branch
            // that ignores pveCheckType.
            pveCheckIndex = UnityEngine.Random.Range(0, myEliteCount);
            isPveCheckSend = false;
        }

        BaseOperatorUnit.instance.FinishLoadProgress();
        yield return null;

        yield return new WaitForSeconds(0.5f);

        isPlayStarted = false;
        gameTime = 0f;

        // Sets the time limit per category. Raid uses server time. The arena bot limit is set in
        // PlayGameForArenaBotBattle, and real arena uses serverEndTime from the arenaStart
        // message.
        switch(ep_category)
        {
            case EP_CATEGORY.STAGE_MONSTER:
                gameEndTime = Datatable.Inst.settingData.MonsterTime;
                break;
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_EXTRABOSS:
                gameEndTime = Datatable.Inst.settingData.BossTime;
                break;
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_BASE_REVENGE:
                // The setting is in seconds and the server clock is in milliseconds, so 180 gives
                // serverTime + 180000.
                serverEndTime = GiantHandler.Inst.serverTime + (Datatable.Inst.settingData.RaidBattleTime * 1000);  // gameEndTime => serverEndTime
                break;
            case EP_CATEGORY.PVP_HERO_BATTLE:
            case EP_CATEGORY.PVP_HERO_REVENGE:
                gameEndTime = Datatable.Inst.settingData.PvpTime;
                // The grade before the battle is kept so the result screen can show a grade
                // change.
                oldGrade = AccountDataStore.instance.pvpSeasonInfo.grade;
                break;
            case EP_CATEGORY.GROUP_BATTLE:
                gameEndTime = Datatable.Inst.settingData.GroupBattleTime;
                break;
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
                gameEndTime = isBossBattle ? Datatable.Inst.settingData.BossTime : Datatable.Inst.settingData.MonsterTime;
                break;
            case EP_CATEGORY.PVP_ARENA_BATTLE:
                oldGrade = AccountDataStore.instance.user.arenaGrade;
                break;
            case EP_CATEGORY.STAGE_WORLDBOSS:
                gameEndTime = Datatable.Inst.settingData.WorldBossTime;
                break;
            case EP_CATEGORY.GUILD_BATTLE:
                gameEndTime = Datatable.Inst.settingData.GBOneAttackTime;
                break;
            case EP_CATEGORY.PVP_DUEL_BATTLE:
                gameEndTime = Datatable.Inst.settingData.DuelTime;
                break;
        }

        gameHandler.UpdateTimeScale();

        // World boss: each player character claims its nearest free reserved spot around the boss
        // from where it spawned. Damage logs are sized for both sides, and play starts only after
        // the intro popup hides.
        if (isWorldBossBattle) 
        {
            InitReservedPos(bossObj.charData.ReservedPos);

            for (int i = 0; i < myCharacterObjs.Count; i++)
            {
                CharacterBase character = myCharacterObjs[i];

                int idReservedPos = GetClosestReservedPosIndex(character.charData.Attack_RangeType, character.transformRef.position);

                character.InitializeReservedPos(idReservedPos);
            }

            damageLogs = new long[myCharacterObjs.Count + enemyCharacterObjs.Count];
            // The boss reports damage through UpdateDamageLog, which indexes damageLogs by slot.
            bossObj.updateDamageAction = UpdateDamageLog;

            yield return uiHandler.ShowWorldBossStartPopup(epData.value).WaitForHide();
            yield return new WaitForSeconds(0.5f);

            uiHandler.ShowGamePlay(epCategory, myFatalSkillPoint, worldBossData);
            PlayGame();
            StartEnableCameraControl();
        }
        else if (isBossBattle)
        {
            uiHandler.ShowGamePlay(epCategory, myFatalSkillPoint, worldBossData);

            InitReservedPos(bossObj.charData.ReservedPos);

            // Supports exist when more heroes spawned than elites. The indicator sits at the
            // player's slot-5 stage position.
            if (myEliteCount < myCharacterCount)
            {
                Vector3 firstPartyCharPos1 = GetStageHelperPos(true, 5);
                uiHandler.ShowSupportIndicator(firstPartyCharPos1);
            }

            gameState = GameState.Play;
            // Only returns early while an elite is hidden and alive. With no elites it goes
            // straight to scheduling supports.
            CheckPlayGameMyCharacter();

            UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.START_BOSS_BATTLE);
        }
        else
        {
            uiHandler.ShowGamePlay(epCategory, myFatalSkillPoint, worldBossData);
            // Id 0 is stored as no reserved table, so summons and deployments get no reserved
            // spot.
            InitReservedPos(0);

            if (epCategory == EP_CATEGORY.GROUP_BATTLE)
                StartCoroutine(PlayGameForGroupBattle());
            else if (epCategory == EP_CATEGORY.PVP_ARENA_BATTLE)
            {
                if (isArenaRealBattle)
                    StartCoroutine(PlayGameForArenaBattle());
                else
                    StartCoroutine(PlayGameForArenaBotBattle());
            }
            else
            {                
                PlayGame();
            }

            StartEnableCameraControl();
        }

        SoundManager.instance.PlayBGM(isBossBattle ? SoundBGM.BGM_BOSSBATTLE_SCENE_01 : SoundBGM.BGM_BATTLE_SCENE_01);
        InputBlocker.inst.ResetBlock(this);
        // Runs only during auto exploration, after setup and input unblock.
        StartCoroutine(CheckAutoExploration());
    }

    private IEnumerator CheckAutoExploration()
    {
        if (AutoExplorationManager.Inst.isPlaying == false)
            yield break;

        AutoExplorationManager.Inst.ShowAutoExplorationBattlePopup();

        // Stage bosses wait for the auto-input press because characters start hidden. Other modes
        // are already playing.
        if (!isWorldBossBattle && isBossBattle)
        {
            yield return new WaitForSeconds(Datatable.Inst.settingData.AutoExplorationWaitTime);
            uiHandler.OnClickAutoInputBtn();
        }
    }

    Vector3 GetStageHelperPos(bool isMyCharacter, int index)
    {
        // Player characters use charsPos and enemies use enemiesPos, unless arena swapped the
        // sides. An index past the end of the list gives Vector3.zero.
        if ((isMyCharacter && !isChangeStageHelperPos) || (!isMyCharacter && isChangeStageHelperPos))
        {
            if (stageHelperData.charsPos.Count <= index)
                return Vector3.zero;

            return stageHelperData.charsPos[index];
        }

        if (stageHelperData.enemiesPos.Count <= index)
            return Vector3.zero;

        return stageHelperData.enemiesPos[index];
    }

    void UpdateDamageLog(int slotIndex, long damage)
    {
        // Accumulates per slot. The array is sized once in DoStartGame.
        damageLogs[slotIndex] += damage;
    }

    public bool IsEnableTouch(int slotIndex)
    {
        // Example with 5 elites and 8 heroes: slots 0 to 4 are always touchable, and hero battles
        // also allow slots 8 and above. Real arena allows slots below 8, and the arena bot allows
        // every slot.
        return (slotIndex < myEliteCount) || (slotIndex >= myCharacterCount && isHeroBattle) || (isArenaBattle && (slotIndex < myCharacterCount || !isArenaRealBattle));
    }

    private void PlayGame()
    {
        gameState = GameState.Play;
        isPlayStarted = true;

        // Only active characters start. Hidden ones start later through their own deployment
        // paths.
        for (int i = 0; i < enemyCharacterObjs.Count; i++)
        {
            if (enemyCharacterObjs[i].gameObject.activeSelf)
                enemyCharacterObjs[i].PlayGame();
        }

        for (int i = 0; i < myCharacterObjs.Count; i++)
        {
            if (myCharacterObjs[i].gameObject.activeSelf)
                myCharacterObjs[i].PlayGame();
        }

        // A gauge carried over at 100 or more is announced right away.
        if (IsFatalSkillFull())
            gameHandler.NotifyMyFatalSkillFull();
    }

    IEnumerator PlayGameForGroupBattle()
    {
        PlayGame();

        // Walks enemies in list order and stops at the first null or non-GROUP_HERO entry. Each
        // hidden one waits until its table Time in gameTime, for example Time 20 at gameTime 5
        // waits 15 seconds.
        for (int i = 0; i < enemyCharacterObjs.Count; i++)
        {
            if (enemyCharacterObjs[i] == null || enemyCharacterObjs[i].charType != CHARACTER_TYPE.GROUP_HERO)
                break;

            if (enemyCharacterObjs[i].gameObject.activeSelf == false)
            {
                var groupBattle = Datatable.Inst.dtGroupBattle[enemyCharacterObjs[i].idData];

                yield return new WaitForSeconds((float)groupBattle.Time - gameTime);

                // The battle may end during the wait, so later arrivals are cancelled.
                if (gameState != GameState.Play)
                    yield break;

                PlayGameForGroupBattleCharacter(enemyCharacterObjs[i]);
            }
        }
    }

    void PlayGameForGroupBattleCharacter(CharacterBase character)
    {
        character.gameObject.SetActive(true);
        character.PlayGameForGroupBattle();
    }

    IEnumerator PlayGameForArenaBotBattle()
    {
        // Shows the first elites on both sides. The battle waits for SetPlayGame to move the state
        // to PlayBefore before any character acts.
        PlaceHero(enemyCharacterObjs, enemyEliteCount);
        PlaceHero(myCharacterObjs, myEliteCount);

        PlayCameraControl();
        uiHandler.ShowArenaBattleStartOnce();

        while (gameState != GameState.PlayBefore)
        {
            yield return null;
        }

        gameEndTime = Datatable.Inst.settingData.ArenaBattleTime;

        PlayGame();

        // Shows the support notice when the player fields fewer elites than the episode allows.
        if (myEliteCount < epData.maximumEliteHeroCount)
            uiHandler.ShowArenaSupportNoti(true);

        uiHandler.HideArenaBattleStartPopup();
    }

    IEnumerator PlayGameForArenaBattle()
    {
        // 소켓 연결 체크 예외 처리
        if (!GiantHandler.Inst.IsConnectedArenaSocket())
        {
            // No socket: a result already received ends the battle. Otherwise the disconnect
            // handling runs, unless OnDisconnectedSocket already handled it.
            if (string.IsNullOrEmpty(GiantHandler.Inst.recvArenaResult))
            {
                if (!isReceivedDisconnectedSocket)
                    OnDisconnectedSocket(GiantHandler.Inst.IsCalledByCloseArenaSocket());
            }
            else
            {
                EndGame(GameResult.None, 0);
            }

            yield break;
        }   

        ArenaBattleHandler.Inst.Init();
        GiantHandler.Inst.doArenaReady();

        PlaceHero(enemyCharacterObjs, enemyEliteCount);
        PlaceHero(myCharacterObjs, myEliteCount);

        PlayCameraControl();

        // serverStartTime comes from the arenaStart message. The loop waits for the message and
        // then for the server clock to pass that time, and gives up if an arenaResult ended the
        // battle first.
        while (serverStartTime <= 0 || GiantHandler.Inst.serverTime < serverStartTime)
        {
            if (gameState == GameState.End)
                yield break;

            yield return null;
        }

        if (gameState == GameState.End)
            yield break;

        PlayGame();

        if (myEliteCount < epData.maximumEliteHeroCount)
            uiHandler.ShowArenaSupportNoti(true);

        uiHandler.HideArenaBattleStartPopup();

        // ArenaBattleHandler is fed every frame while play or end-wait lasts, and once more after,
        // so no late data is left unapplied.
        while (gameState == GameState.Play || gameState == GameState.EndWait)
        {
            ArenaBattleHandler.Inst.UpdateData();
            yield return null;
        }

        ArenaBattleHandler.Inst.UpdateData();
    }

    void PlaceHero(List<CharacterBase> characterList, int count)
    {
        // Assumes each list holds the elites first, as the PvP sort and the formation loop
        // arrange.
        for (int i = 0; i < count; i++)
        {
            characterList[i].gameObject.SetActive(true);
        }
    }

    void PlayGameForArenaBattleCharacter(CharacterBase character)
    {
        character.gameObject.SetActive(true);
        character.PlayGameForArenaBattle();
    }

    public void SetPlayGame()
    {
        gameState = GameState.PlayBefore;
    }

    public void PauseGame(bool value)
    {
        // DOTween.TogglePause flips the tween group, so the early return for an unchanged value
        // keeps the tweens in step with isPause.
        if (isPause == value) return;

        isPause = value;
        gameHandler.UpdateTimeScale();
        DOTween.TogglePause("GamePauseAnim");

        if (isPause)
            STEffectItemManager.inst.Pause("GamePauseAnim");
        else
            STEffectItemManager.inst.Play("GamePauseAnim");
    }

    public void QuitGame()
    {
        // Clears any selection first. A quit duel counts as a loss. Other modes pass None, which
        // EndGame turns into each category's default.
        uiHandler.OnClickSelect(-1);
        EndGame(isDuelBattle ? GameResult.Lose : GameResult.None);
    }

    public void PlayGameMyEliteCharactersByAutoInput()
    {
        // Starts the battle on the first deployment. Each hidden elite then claims a reserved spot
        // from its current position.
        if (!isPlayStarted)
            PlayGame();

        for (int i = 0; i < myEliteCount; i++)
        {
            CharacterBase character = myCharacterObjs[i];

            if (character.gameObject.activeSelf == false)
            {
                int idReservedPos = GetClosestReservedPosIndex(character.charData.Attack_RangeType, character.transformRef.position);
                character.InitializeReservedPos(idReservedPos);

                character.gameObject.SetActive(true);
                character.PlayGame();
            }
        }

        CheckPlayGameMyCharacter();
    }

    public void PlayGameMyEliteCharacter(int slotIndex, Vector3 startPos)
    {
        CharacterBase character = myCharacterObjs[slotIndex];
        // A touch on an already active character is ignored, so repeated touches do nothing.
        if (character.gameObject.activeSelf)
            return;

        if (!isPlayStarted)
            PlayGame();

        // The reserved spot is chosen from the touch point, and the character is then moved onto
        // that point.
        int idReservedPos = GetClosestReservedPosIndex(character.charData.Attack_RangeType, startPos);

        character.InitializeReservedPos(idReservedPos);

        character.transformRef.position = startPos;
        character.gameObject.SetActive(true);
        character.PlayGame();
        CheckPlayGameMyCharacter();
    }

    public void PlayGameMyArenaSupportCharacter(int slotIndex)
    {
        // Each guard can reject the request: an unknown support, one already on the field, no
        // empty or dead elite slot, or a placement block that could not be taken.
        int characterIndex = gameHandler.GetCharacterIndexByArenaSupport(slotIndex);
        if (characterIndex < 0) return;

        CharacterBase character = myCharacterObjs[characterIndex];
        if (character.gameObject.activeSelf)
            return;

        int emptySlotIndex = gameHandler.GetEmptyOrDeadEliteSlotIndex();
        if (emptySlotIndex < 0) return;

        if (!gameHandler.SetPlacementBlock()) return;

        Vector3 pos = GetStageHelperPos(true, characterIndex);
        // Faces the character from its stage position toward the opposing side's first slot.
        Vector3 dir = GetStageHelperPos(false, 0) - pos;        // 적 기준 처음 스테이지 위치 - 위치

        // Real arena only sends a placement request here and places nothing. The public
        // StartArenaPlacement overload takes a GiantArenaBattlePlacementAns, the type built from
        // Placement socket info.
        if (isArenaRealBattle)
        {
            GiantArenaBattlePlacementReq req = new GiantArenaBattlePlacementReq();
            req.charIndex = GetCharacterListIndex(character);
            req.uiSlotIndex = emptySlotIndex;
            req.SetPos(pos);
            req.SetDir(dir);
            GiantHandler.Inst.doArenaBattlePlacement(req);
        }
        else
        {
            StartArenaPlacement(character, emptySlotIndex, pos, dir);
        }

        uiHandler.HideArenaBattleEndPopup();
    }

    public void PlayGameMyArenaRandomSupportCharacter()
    {
        int slotIndex = gameHandler.GetByArenaRandomSupportSlotIndex();

        PlayGameMyArenaSupportCharacter(slotIndex);
    }

    private void PlayGameMySupportCharacters()
    {
        // Runs through Invoke by name one second after CheckPlayGameMyCharacter. A battle that has
        // left Play by then deploys no one.
        if (gameState != GameState.Play)
            return;

        // With no supports, only camera control is enabled, on the next late task.
        if (myEliteCount == myCharacterCount)
        {
            Global.Inst.PushLateTask(StartEnableCameraControl);
            return;
        }

        if (!isPlayStarted)
            PlayGame();

        uiHandler.HideSupportIndicator();

        Vector3 pos = uiHandler.GetSupportIndicatorPosition();

        // Every hidden support spawns at the indicator point and claims its own reserved spot.
        // Camera control returns 1000 ms later.
        for (int i = myEliteCount; i < myCharacterCount; i++)
        {
            CharacterBase character = myCharacterObjs[i];

            if (character.gameObject.activeSelf == false)
            {
                character.transform.position = pos;
                int idReservedPos = GetClosestReservedPosIndex(character.charData.Attack_RangeType, pos);
                character.InitializeReservedPos(idReservedPos);

                character.gameObject.SetActive(true);
                character.PlayGame();
            }
        }

        Global.Inst.PushTimeout(1000, StartEnableCameraControl);
    }

    void PlayGameEnemyArenaSupportCharacter()
    {
        // Bot arena only, invoked after an enemy hero's death animation. It places the enemy's
        // first support into a free enemy elite slot.
        if (gameState != GameState.Play)
            return;

        CharacterBase character = gameHandler.GetEnemyCharacterByArenaSupport(0);

        if (character == null || character.gameObject.activeSelf)
            return;

        int emptySlotIndex = gameHandler.GetEnemyEmptyOrDeadEliteSlotIndex();
        if (emptySlotIndex < 0) return;

        Vector3 pos = GetStageHelperPos(false, -(character.characterIndexSelf + 1));
        Vector3 dir = GetStageHelperPos(true, 0) - pos;         // 나 기준 처음 스테이지 위치 - 위치

        StartArenaPlacement(character, emptySlotIndex, pos, dir);
    }

    int GetClosestReservedPosIndex(bool attackRangeType, Vector3 startPos)
    {
        // Returns -1 when there is no boss or no reserved table, and characters then get no
        // reserved spot.
        if (bossObj == null || idReservedPos <= 0)
            return -1;

        // Table points are in boss-local space: the boss's current position with its initial
        // rotation. Only x and z are used.
        var inpterm = Matrix4x4.TRS(bossObj.transformRef.position, bossObj.initialRot, Vector3.one);
        var data = Datatable.Inst.dtReservedPos[idReservedPos];

        var positionsXYZ = attackRangeType ? data.RangePositionsXYZ() : data.MeleePositionsXYZ();
        var usedPos = attackRangeType ? isUsedRangesPos : isUsedMeleesPos;

        float minDist = float.MaxValue;
        int resultIndex = -1;

        // Picks the nearest free spot by horizontal squared distance and marks it taken. With the
        // boss at (10,0,0) unrotated, points (2,_,0) and (0,_,3) and a start at (10,0,5), the
        // distances are 29 and 4, so index 1 wins. Ties keep the lower index, and -1 means all
        // spots are taken.
        for (var i = 0; i < positionsXYZ.Count; i++)
        {
            if (!usedPos[i])
            {
                var pos = inpterm.MultiplyPoint3x4(new Vector3(positionsXYZ[i][0], 0, positionsXYZ[i][2])) - startPos;
                pos.y = 0;
                float value = pos.sqrMagnitude;

                if (value < minDist)
                {
                    minDist = pos.sqrMagnitude;
                    resultIndex = i;
                }
            }
        }

        if (resultIndex >= 0)
            usedPos[resultIndex] = true;

        return resultIndex;
    }

    private void StartEnableCameraControl()
    {
        cameraController.SetEnableControl(true);
    }

    private void PlayCameraControl()
    {
        cameraController.PlayGame(isBossBattle, isWorldBossBattle, myEliteCount, myCharacterObjs, enemyCharacterObjs);
    }

    void CheckPlayGameMyCharacter()
    {
        // Returns while any elite is still hidden and alive. Once each elite is active or dead,
        // the auto button hides and supports deploy one second later through Invoke by method
        // name.
        for (int i = 0; i < myEliteCount; i++)
        {
            if (myCharacterObjs[i] != null)
            {
                if (myCharacterObjs[i].gameObject.activeSelf == false && !myCharacterObjs[i].isDead)
                    return;
            }
        }

        uiHandler.HideAutoInputButton();
        Invoke("PlayGameMySupportCharacters", 1.0f);
    }

    bool CreateBaseRaidEnemyCharacters(Vector3 firstCharPos)
    {
        var baseRaid = epData.baseRaid;
        var plant = baseRaid.mainPlant;
        var giant = baseRaid.mainGiant;

        // Sizes enemy stats as the giant plus one per positive tower socket. Sockets {3, 0, 7}
        // give 3.
        int statCharacterCount = 0;

        statCharacterCount = 1; // 이게 보스에 대한 카운트

        for (int i = 0; i < plant.towerSocket.Count; i++)
        {
            if (plant.towerSocket[i] > 0)
                statCharacterCount++;
        }

        if (giant == null || !Datatable.Inst.GetCharInfo(CHARACTER_TYPE.GIANT, giant.idGiant, out var idChar))
        {
            return false;
        }

        int statIndex = 0;

        Vector3 pos = GetStageHelperPos(false, statIndex);

        // The giant takes enemy slot 0 and stat index -1, and becomes the boss.
        CharacterBase character = CreateEnemyCharacter(giant, pos, Quaternion.LookRotation(firstCharPos - pos, Vector3.up), -(statIndex + 1));

        if (character == null)
        {
            return false;
        }

        enemyCharacterObjs.Add(character);
        bossObj = character;

        // The boss is excluded from the normal HP display.
        uiHandler.AddDontShowHPCharacter(character);

        enemyStatDatas = new GameStatData[statCharacterCount];
        enemyStatDatas[statIndex] = new GameStatData();
        enemyStatDatas[statIndex].SetData(-(statIndex + 1), idChar, 0, 0, giant.level , 0, 0f);
        statIndex++;
         
        // Each tower is positioned by its socket position i, not by its stat index, and gets
        // Vector3.zero past the end of towersPos. Any tower with no data or no char info fails the
        // whole setup.
        for (int i = 0; i < plant.towerSocket.Count; i++)
        {
            int idPlantSlot = plant.towerSocket[i];

            if (idPlantSlot > 0)
            {
                if (!baseRaid.tower.ContainsKey(idPlantSlot) || !Datatable.Inst.GetCharInfo(CHARACTER_TYPE.TOWER, idPlantSlot, out idChar))
                {
                    return false;
                }

                pos = i < stageHelperData.towersPos.Count ? stageHelperData.towersPos[i] : Vector3.zero;

                character = CreateEnemyCharacter(baseRaid.tower[idPlantSlot], pos, Quaternion.LookRotation(firstCharPos - pos, Vector3.up), -(statIndex + 1));

                if (character == null)
                {
                    return false;
                }

                enemyCharacterObjs.Add(character);

                enemyStatDatas[statIndex] = new GameStatData();
                enemyStatDatas[statIndex].SetData(-(statIndex + 1), idChar, 0, 0, baseRaid.tower[idPlantSlot].level, 0, 0f);
                statIndex++;
            }
        }

        return true;
    }

    bool CreateGuildEnemyCharacters(Vector3 firstCharPos)
    {
        GuildBattleData guildBattleData = AccountDataStore.instance.targetGuildBattleData;
        GiantGuildBattleData targetGiantGuildBattleData = AccountDataStore.instance.guildBattleTargetDic[epData.gid];
        GiantSlot giant = guildBattleData.giantSlot[epData.value];

        int statCharacterCount = 0;

        statCharacterCount = 1; // 이게 보스에 대한 카운트

        // Guild towers are keyed from 1, so a Count of 3 reads keys 1, 2 and 3. Otherwise this
        // mirrors the raid builder.
        for (int i = 0; i < giant.tower.Count; i++)
        {
            if (giant.tower[i + 1].idTower > 0)
                statCharacterCount++;
        }

        if (!Datatable.Inst.GetCharInfo(CHARACTER_TYPE.GIANT, giant.idGiant, out int idChar))
        {
            return false;
        }

        int statIndex = 0;

        Vector3 pos = GetStageHelperPos(false, statIndex);

        CharacterBase character = CreateEnemyCharacter(giant, pos, Quaternion.LookRotation(firstCharPos - pos, Vector3.up), -(statIndex + 1));

        if (character == null)
        {
            return false;
        }

        enemyCharacterObjs.Add(character);
        bossObj = character;

        uiHandler.AddDontShowHPCharacter(character);

        enemyStatDatas = new GameStatData[statCharacterCount];
        enemyStatDatas[statIndex] = new GameStatData();
        enemyStatDatas[statIndex].SetData(-(statIndex + 1), idChar, 0, 0, giant.level, 0, 0f);
        statIndex++;

        for (int i = 0; i < giant.tower.Count; i++)
        {
            GuildTowerData guildTower = giant.tower[i + 1];

            int idTower = guildTower.idTower;

            if (idTower > 0)
            {
                if (!Datatable.Inst.GetCharInfo(CHARACTER_TYPE.TOWER, idTower, out idChar))
                {
                    return false;
                }

                pos = i < stageHelperData.towersPos.Count ? stageHelperData.towersPos[i] : Vector3.zero;

                character = CreateEnemyCharacter(guildTower, pos, Quaternion.LookRotation(firstCharPos - pos, Vector3.up), -(statIndex + 1));

                if (character == null)
                {
                    return false;
                }

                enemyCharacterObjs.Add(character);

                enemyStatDatas[statIndex] = new GameStatData();
                enemyStatDatas[statIndex].SetData(-(statIndex + 1), idChar, 0, 0, guildTower.level, 0, 0f);
                statIndex++;
            }
        }

        return true;
    }

    bool CreatePvpEnemyCharacters(Vector3 firstCharPos)
    {
        var pvp = epData.pvp;
        int idChar;
        int charCnt = 0;
        // One stat slot per opposing hero. Heroes with index below 5 count as enemy elites.
        int statCnt = pvp.hero.Count;
        enemyStatDatas = new GameStatData[statCnt];
        var enemiesInfo = new EnemiesInfo[statCnt];

        // 아레나 히어로 장착 정보
        foreach (var hero in pvp.hero)
        {
            var values = hero.Value;

            if (!Datatable.Inst.GetCharInfo(CHARACTER_TYPE.HERO, values.idHero, out idChar))
            {
                return false;
            }

            var data = new EnemiesInfo();

            data.stageEnemiesInfo = null;
            data.heroData = values;
            data.charData = Datatable.Inst.dtCharData[idChar];

            enemiesInfo[charCnt++] = data;

            if (values.index < 5)
            {
                enemyEliteCount++;
            }
        }

        // Arena sorts by hero index so elites come first for PlaceHero. Other PvP modes use the
        // stage enemy ordering. Spawn positions follow the sorted order.
        if (isArenaBattle)
        {
            System.Array.Sort(enemiesInfo, EnemiesInfo.SortHeroIndex);
        }
        else
        {
            System.Array.Sort(enemiesInfo, EnemiesInfo.SortEnemiesInfo);
        }

        for (int i = 0; i < statCnt; i++)
        {
            var heroData = enemiesInfo[i].heroData;

            Datatable.Inst.GetCharInfo(CHARACTER_TYPE.HERO, heroData.idHero, out idChar);

            Vector3 pos = GetStageHelperPos(false, i);

            CharacterBase character = CreateEnemyCharacter(heroData, pos, Quaternion.LookRotation(firstCharPos - pos, Vector3.up), -(i + 1));

            if (character == null)
            {
                return false;
            }

            // Arena enemies wait hidden for PlaceHero or placement data.
            if (isArenaBattle)
            {
                character.gameObject.SetActive(false);
            }

            enemyCharacterObjs.Add(character);

            enemyStatDatas[i] = new GameStatData();
            enemyStatDatas[i].SetData(-(i + 1), heroData.idCharData, heroData.rank, heroData.evo, heroData.level, 0, 0f);
        }

        return true;
    }

    bool CreateGroupEnemyCharacters(Vector3 firstCharPos)
    {
        var enemyGroup = epData.enemyGroup;

        // Each row of the sorted group table becomes one enemy. A random hero of the row's
        // EnemyType is placed at its StartPos slot, hidden until PlayGameForGroupBattle reaches
        // its Time.
        if (!Datatable.Inst.dtSortedGroupBattle.ContainsKey(enemyGroup))
        {
            return false;
        }

        var data = Datatable.Inst.dtSortedGroupBattle[enemyGroup];

        int statIndex = 0;
        int statCnt = data.Count;
        enemyStatDatas = new GameStatData[statCnt];

        for (; statIndex < data.Count; statIndex++)
        {
            var groupBattle = data[statIndex];
            int idHero = Datatable.Inst.GetRandomGroupHeroID(enemyGroup, groupBattle.EnemyType);
            int idChar;

            if (!Datatable.Inst.GetCharInfo(CHARACTER_TYPE.HERO, idHero, out idChar))
            {
                return false;
            }

            Vector3 pos = GetStageHelperPos(false, groupBattle.StartPos);

            CharacterBase character = CreateEnemyCharacter(groupBattle, idHero, pos, Quaternion.LookRotation(firstCharPos - pos, Vector3.up), -(statIndex + 1));

            if (character == null)
            {
                return false;
            }

            character.gameObject.SetActive(false);
            enemyCharacterObjs.Add(character);

            enemyStatDatas[statIndex] = new GameStatData();
            enemyStatDatas[statIndex].SetData(-(statIndex + 1), idChar, groupBattle.Rank, groupBattle.Evo, groupBattle.Level, 0, 0f);
        }

        return true;
    }

    bool CreateStageEnemyCharacters(Vector3 firstCharPos, out int bossIndex, out int leaderIndex)
    {
        // Only rows valid for the episode's random group spawn. The first pass counts them to size
        // the arrays.
        var monsters = Datatable.Inst.dtStageEnemies[stageData.StageID];
        var idRandomGroup = epData.idRandomGroup;

        int count = 0;

        for (int i = 0; i < monsters.Count; i++)
        {
            if (monsters[i].IsValid(idRandomGroup))
                count++;
        }

        enemyStatDatas = new GameStatData[count];

        bossIndex = -1;
        leaderIndex = -1;

        EnemiesInfo[] enemiesInfo = new EnemiesInfo[count];

        int cachedCnt;
        int topIndex = -1;

        for (int i = 0; i < monsters.Count; i++)
        {
            var values = monsters[i];

            if (values.IsValid(idRandomGroup))
            {
                if (!Datatable.Inst.GetCharInfo(CHARACTER_TYPE.MONSTER, values.EnemyID, out cachedCnt))
                {
                    return false;
                }

                var data = new EnemiesInfo();

                data.stageEnemiesInfo = values;
                data.charData = Datatable.Inst.dtCharData[cachedCnt];

                // Pre-increment from -1 fills the array from index 0 upward.
                enemiesInfo[++topIndex] = data;
            }
        }

        System.Array.Sort(enemiesInfo, EnemiesInfo.SortEnemiesInfo);

        for (int i = 0; i < count; i++)
        {
            var values = enemiesInfo[i].stageEnemiesInfo;

            Datatable.Inst.GetCharInfo(CHARACTER_TYPE.MONSTER, values.EnemyID, out cachedCnt);

            var charData = Datatable.Inst.dtCharData[cachedCnt];

            // After sorting, the first enemy with Role 6 becomes the boss and the first with a
            // positive Leader becomes the leader. Each stays -1 if no enemy matches.
            if (bossIndex < 0 && charData.Role == 6)
            {
                bossIndex = i;
            }

            if (leaderIndex < 0 && values.Leader > 0)
            {
                leaderIndex = i;
            }

            Vector3 pos = GetStageHelperPos(false, i);

            int level = values.Level();
            CharacterBase character = CreateEnemyCharacter(values, pos, Quaternion.LookRotation(firstCharPos - pos, Vector3.up), -(i + 1), i == bossIndex, level);

            if (character == null)
            {
                return false;
            }

            enemyCharacterObjs.Add(character);

            if (i == bossIndex)
            {
                bossObj = character;
            }

            // In boss battles every Role 6 enemy hides its HP bar, not only the first.
            if (isBossBattle && character.charData.Role == 6)
            {
                uiHandler.AddDontShowHPCharacter(character);
            }

            enemyStatDatas[i] = new GameStatData();
            enemyStatDatas[i].SetData(-(i + 1), cachedCnt, 0, 0, level, 0, 0f);
        }

        return true;
    }

    private CharacterBase CreateEnemyCharacter(Datatable.StageEnemiesInfo enemiesInfo, Vector3 spawnPos, Quaternion spawnRot, int index, bool isFirstBoss, int enemyLv)
    {
        // Needs both char data and a skill set, or null is returned and the caller fails setup.
        var charData = Datatable.Inst.GetCharData(CHARACTER_TYPE.MONSTER, enemiesInfo.EnemyID);

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        var character = GetCharacter(charData.PrefabName, spawnPos, spawnRot);

        if (character == null)
            return null;

        var monsterData = Datatable.Inst.dtMonsterData[enemiesInfo.EnemyID];
        // World boss enemies get stat bonus 0. Others take a bonus from the search id and stage
        // grade.
        character.Initialize(enemiesInfo, monsterData, GameCharacterType.EnemyCharacter, index, enemiesInfo.CharType(), isWorldBossBattle ? 0 : enemiesInfo.MonsterStatBonusID(epData.idSearch, stageData.Grade));
        character.ReadyResource();

        if (isFirstBoss)
        {
            // Only the first boss reports its skill target to the aggro display.
            character.checkSkillObjectiveAction += SetAggroCharacter;
        }

        return character;
    }

    CharacterBase CreateEnemyCharacter(GiantHeroData heroData, Vector3 spawnPos, Quaternion spawnRot, int index)
    {
        // Opposing heroes use the opponent's research skills and cores from epData.pvp, with no
        // buff events or search buff.
        return CreateCharacter(heroData, GameCharacterType.EnemyCharacter, spawnPos, spawnRot, index, false, null, null, epData.pvp.researchSkill, epData.pvp.core);
    }

    CharacterBase CreateEnemyCharacter(GiantGiantData giantData, Vector3 spawnPos, Quaternion spawnRot, int index)
    {
        var charData = giantData.charData;

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        var character = GetCharacter(charData.PrefabName, spawnPos, spawnRot);

        if (character == null)
            return null;

        // Raid giants carry the raid's research skills and report aggro targets.
        character.Initialize(giantData, GameCharacterType.EnemyCharacter, index, epData.baseRaid.researchSkill);
        character.ReadyResource();
        character.checkSkillObjectiveAction += SetAggroCharacter;

        return character;
    }

    CharacterBase CreateEnemyCharacter(GiantSlot giantSlot, Vector3 spawnPos, Quaternion spawnRot, int index)
    {
        var charData = giantSlot.charData;

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        var character = GetCharacter(charData.PrefabName, spawnPos, spawnRot);

        if (character == null)
            return null;

        var db = AccountDataStore.instance.targetGuildBattleData;

        // Guild giants start from the slot's current hp and maxHp, with both slot and guild
        // research skills.
        character.Initialize(giantSlot, GameCharacterType.EnemyCharacter, index, giantSlot.researchSkill, db.guildResearchSkill, giantSlot.hp, giantSlot.maxHp);
        character.ReadyResource();
        character.checkSkillObjectiveAction += SetAggroCharacter;

        return character;
    }

    CharacterBase CreateEnemyCharacter(GiantTowerData towerData, Vector3 spawnPos, Quaternion spawnRot, int index)
    {
        var charData = towerData.charData;

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        var character = GetCharacter(charData.PrefabName, spawnPos, spawnRot);

        if (character == null)
            return null;

        // Towers get no aggro callback.
        character.Initialize(towerData, GameCharacterType.EnemyCharacter, index);
        character.ReadyResource();

        return character;
    }

    CharacterBase CreateEnemyCharacter(GuildTowerData towerData, Vector3 spawnPos, Quaternion spawnRot, int index)
    {
        var charData = towerData.charData;

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        var character = GetCharacter(charData.PrefabName, spawnPos, spawnRot);

        if (character == null)
            return null;

        character.Initialize(towerData, GameCharacterType.EnemyCharacter, index);
        character.ReadyResource();

        return character;
    }

    private CharacterBase CreateEnemyCharacter(Datatable.GroupBattle groupBattle, int idHero, Vector3 spawnPos, Quaternion spawnRot, int index)
    {
        var heroData = Datatable.Inst.dtHeroData[idHero];

        var charData = Datatable.Inst.GetCharData(CHARACTER_TYPE.HERO, idHero);

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        var character = GetCharacter(charData.PrefabName, spawnPos, spawnRot);

        if (character == null)
            return null;

        character.Initialize(groupBattle, idHero, GameCharacterType.EnemyCharacter, index);
        character.ReadyResource();

        return character;
    }

    CharacterBase CreateMyCharacter(GiantHeroData heroData, Vector3 spawnPos, Quaternion spawnRot, int index, bool isElite)
    {
        GiantSearchBuff searchBuff = null;

        // The search buff under key 2 applies outside arena, guild and duel battles.
        if (!isArenaBattle && !isGuildBattle && !isDuelBattle && AccountDataStore.instance.searchBuff.ContainsKey(2)) searchBuff = AccountDataStore.instance.searchBuff[2];

        CharacterBase character = CreateCharacter(heroData, GameCharacterType.MyCharacter, spawnPos, spawnRot, index, isElite, buffEvents,
            searchBuff,
            AccountDataStore.instance.researchSkill,
            AccountDataStore.instance.core.inventory,
            isWorldBossBattle ? epData.worldBossOptions : null);

        if (character == null)
        {
            return null;
        }

        // Elites, and every arena character, get a pooled ally mark under the Master/Node_Shadow
        // child. ClearGame looks it up by the prefab's name and returns it to the pool.
        if (isElite || isArenaBattle)
        {
            var tr = allyMarkPrefab.transform;
            GameObjectPool.Pop(allyMarkPrefab, false, tr.localPosition, tr.localRotation, true, character.transformRef.Find("Master/Node_Shadow"));
        }

        return character;
    }

    CharacterBase CreateCharacter(GiantHeroData heroData, GameCharacterType gameCharType, Vector3 spawnPos, Quaternion spawnRot, int index, bool isMyElite,
        Dictionary<int, float> buffEvents,
        GiantSearchBuff searchBuff,
        GiantDictionary<int, int> researchSkills,
        GiantDictionary<int, GiantCoreData> coreInventory,
        List<Datatable.WorldBossOption> worldBossOptions = null)
    {
        var charData = heroData.charData;

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        string prefabName = charData.PrefabName;

        // A costume swaps the prefab only when both the costume row and its item exist. Otherwise
        // the base prefab is used.
        if (heroData.idCostume != 0 && Datatable.Inst.dtCostumeData.ContainsKey(heroData.idCostume))
        {
            var costume = Datatable.Inst.dtCostumeData[heroData.idCostume];
            int idItem = costume.ItemID;

            if (Datatable.Inst.dtItemBase.ContainsKey(idItem))
            {
                prefabName = Datatable.Inst.GetCharData(CHARACTER_TYPE.COSTUME, idItem).PrefabName;
            }
        }

        CharacterBase character = GetCharacter(prefabName, spawnPos, spawnRot);

        if (character == null) 
            return null; 

        // Group battle passes 0.1 instead of 1 for heroes outside the episode's group. Duel passes
        // DuelBattleAdvantage when the hero's Group matches the season buff group. Opposing duel
        // heroes come through here too, so the duel rule applies to both sides.
        float damageMultiplier = 1;


        if (isGroupBattle)
        {
            if (epData.myGroup != heroData.group)
                damageMultiplier = 0.1f;
        }
        else if(isDuelBattle)
        {
            if (charData.Group == AccountDataStore.instance.duelSeasonInfo.GetGroupBuff())
                damageMultiplier = Datatable.Inst.settingData.DuelBattleAdvantage;
        }

        character.Initialize(heroData, damageMultiplier, gameCharType, index, isMyElite,
            buffEvents, searchBuff, researchSkills, coreInventory, worldBossOptions);
        character.ReadyResource();

        return character;
    }

    private CharacterBase GetCharacter(string prefabName, Vector3 spawnPos, Quaternion spawnRot)
    {
        Object prefab = null;
        GameObject character = null;

        // A pooled prefab is popped directly. Otherwise the bundle load's callback must have run
        // before the null check below, or this returns null.
        if (GameObjectPool.ContainsKey(prefabName))
        {
            character = GameObjectPool.Pop(prefabName, true, spawnPos, spawnRot, false, characterParent);
        }
        else
        {
            AssetBundleManager.Inst.LoadAssetBundle<Object>(prefabName, (asset) => { prefab = asset; });

            if (prefab == null)
            {
                return null;
            }

            character = GameObjectPool.Pop(prefab, true, spawnPos, spawnRot, false, characterParent);
        }

        if (character != null)
        {
            return character.GetComponent<CharacterBase>();
        }
        else
        {
            return null;
        }
    }

    public void ReadySummonCharacter(int idSummon)
    {
        // Preloads a summon prefab and its birth effect into the pool. A prefab already pooled
        // skips the whole step, including the effect.
        if (!Datatable.Inst.GetCharInfo(CHARACTER_TYPE.SUMMON, idSummon, out int id))
        {
            return;
        }

        var charData = Datatable.Inst.dtCharData[id];
        string prefabName = charData.PrefabName;

        if (GameObjectPool.ContainsKey(prefabName))
        {
            return;
        }

        Object prefab = null;

        AssetBundleManager.Inst.LoadAssetBundle<Object>(prefabName, (asset) => { prefab = asset; });
        GameObjectPool.RegisterPrefab(prefabName, prefab, true);

        if (prefab != null)
        {
            var character = (prefab as GameObject).GetComponent<CharacterBase>();

            if (character != null)
            {
                character.SetCharData(charData);
                character.ReadyResource();
            }

            prefabName = Datatable.Inst.dtSummonData[idSummon].BirthEffect;

            if (!string.IsNullOrEmpty(prefabName) && !GameObjectPool.ContainsKey(prefabName))
            {
                AssetBundleManager.Inst.LoadAssetBundle<Object>(prefabName, (asset) => { prefab = asset; });
                GameObjectPool.RegisterPrefab(prefabName, prefab, true);
            }
        }
    }

    public CharacterBase SummonCharacter(int idSummon, int level, int evo, int rank, CHILD_STAT stat, double statValue, CharacterBase owner, CharacterBase skillObjective)
    {
        var charData = Datatable.Inst.GetCharData(CHARACTER_TYPE.SUMMON, idSummon);

        if (charData == null || !Datatable.Inst.dtCharSkillSets.ContainsKey(charData.ID))
        {
            return null;
        }

        var character = GetCharacter(charData.PrefabName, Vector3.zero, Quaternion.identity);

        if (character == null)
            return null;

        var summonData = Datatable.Inst.dtSummonData[idSummon];

        // A new summon takes the next free index. With 7 player characters it gets 7. With 7
        // enemies it gets -8, which maps back to enemy slot 7.
        int index = owner.gameCharType == GameCharacterType.MyCharacter ? myCharacterObjs.Count : -(enemyCharacterObjs.Count + 1);

        character.Initialize(summonData, owner.gameCharType, index, level, evo, rank, rank);
        SetSummonCharacterTransform(character, owner, skillObjective);

        character.InitializeSummon(owner, stat, statValue, summonData.BirthEffect);

        switch (owner.gameCharType)
        {
            case GameCharacterType.MyCharacter:
                {
                    // In boss battles a player summon claims a reserved spot from where it was
                    // placed.
                    if (isBossBattle)
                    {
                        int idReservedPos = GetClosestReservedPosIndex(character.charData.Attack_RangeType, character.transformRef.position);
                        character.InitializeReservedPos(idReservedPos);
                    }

                    myCharacterObjs.Add(character);
                    uiHandler.AddCharacter(character);

                    break;
                }
            case GameCharacterType.EnemyCharacter:
                {
                    enemyCharacterObjs.Add(character);
                    break;
                }
        }

        character.PlayGame();

        return character;
    }

    private void SetSummonCharacterTransform(CharacterBase character, CharacterBase owner, CharacterBase skillObjective)
    {
        List<Vector3> positionDatas = null;

        if (owner.gameCharType == GameCharacterType.MyCharacter)
            positionDatas = stageHelperData.mySummonsPos;
        else
            positionDatas = stageHelperData.enemySummonsPos;

        Vector3 position;
        Quaternion rotation;
        Vector3 objectivePos = skillObjective.transformRef.position;

        // With summon positions it picks one at random. Otherwise it spawns between owner and
        // target at owner radius plus summon radius plus 2 from the owner, so radii 1 and 0.5 give
        // 3.5 units. Both cases face the target on the horizontal plane.
        if (positionDatas != null && positionDatas.Count > 0)
        {
            position = positionDatas[UnityEngine.Random.Range(0, positionDatas.Count)];

            Vector3 dir = position - objectivePos;
            dir.y = 0f;
            dir.Normalize();

            rotation = Quaternion.LookRotation(-dir, Vector3.up);
        }
        else
        {
            Vector3 ownerPos = owner.transformRef.position;

            Vector3 dir = ownerPos - objectivePos;
            dir.y = 0f;
            dir.Normalize();

            position = ownerPos - (dir * (owner.capsuleRadius + character.capsuleRadius + 2f));
            rotation = Quaternion.LookRotation(-dir, Vector3.up);
        }

        character.transformRef.SetPositionAndRotation(position, rotation);
    }

    public CharacterBase GetBossCharacter()
    {
        return bossObj;
    }

    public CharacterBase GetMyCharacter(int characterIndex)
    {
        // An index out of range gives null instead of throwing.
        if (characterIndex < 0 || characterIndex >= myCharacterObjs.Count)
            return null;

        return myCharacterObjs[characterIndex];
    }

    public CharacterBase GetCharacter(bool isMyCharacter, int charListIndex)
    {
        if (isMyCharacter)
            return GetMyCharacter(charListIndex);

        // Enemy lookup takes a list position (0 and up), not the negative character index.
        if (charListIndex < 0 || charListIndex >= enemyCharacterObjs.Count)
            return null;

        return enemyCharacterObjs[charListIndex];
    }

    public List<CharacterBase> GetCharacterList(GameCharacterType gameCharType)
    {
        // Returns the live lists themselves, so callers see later additions and null slots.
        switch (gameCharType)
        {
            case GameCharacterType.MyCharacter:
                return myCharacterObjs;
            case GameCharacterType.EnemyCharacter:
                return enemyCharacterObjs;
        }

        return null;
    }

    public int GetCharacterListIndex(CharacterBase character)
    {
        List<CharacterBase> characterList = null;

        switch (character.gameCharType)
        {
            case GameCharacterType.MyCharacter:
                characterList = myCharacterObjs;
                break;
            case GameCharacterType.EnemyCharacter:
                characterList = enemyCharacterObjs;
                break;
        }

        // Matches by Equals and skips nulls. An unknown side or a missing character gives -1.
        return characterList?.FindIndex((obj) => { return obj != null && obj.Equals(character); }) ?? -1;
    }

    void SetAggroCharacter(CharacterBase character)
    {
        if (character != null)
            uiHandler.ShowAggro(character.characterIndexSelf);
        else
            uiHandler.HideAggro();
    }

    public void CheckGameState(CharacterBase character)
    {
        // Kill counting and end checks run only during Play. The condition-skill updates at the
        // bottom run in every state.
        if (gameState == GameState.Play)
        {
            switch (epCategory)
            {
                case EP_CATEGORY.GROUP_BATTLE:

                    // Each GROUP_HERO enemy passed here counts as one kill for its idSubData and
                    // adds its group point.
                    if (character.gameCharType == GameCharacterType.EnemyCharacter && character.charType == CHARACTER_TYPE.GROUP_HERO)
                    {
                        if (killDatas.ContainsKey(character.idSubData))
                        {
                            killDatas[character.idSubData]++;
                        }
                        else
                        {
                            killDatas.Add(character.idSubData, 1);
                        }

                        groupPoint += character.GetGroupPoint();

                        uiHandler.SetGroupPoint(groupPoint);
                    }
                    break;
                case EP_CATEGORY.PVP_ARENA_BATTLE:

                    if (character.IsMyHero())
                    {
                        uiHandler.ShowArenaSupportNoti(true);

                        // When every player elite slot is down and a support is still available,
                        // the end popup waits for the die animation.
                        if (gameHandler.IsAllDeadEliteSlots() && gameHandler.GetCharacterIndexByArenaSupport(0) >= 0)
                            uiHandler.ShowArenaBattleEndPopup(character.GetDieAnimationClipLength());
                    }
                    else if (!isArenaRealBattle && character.IsEnemyHero())
                    {
                        Invoke("PlayGameEnemyArenaSupportCharacter", character.GetDieAnimationClipLength());
                    }

                    break;
            }

            // The win check passes when every enemy is null, a tower or dead. Towers never have to
            // fall.
            bool isCheck = true;
            for (int i = 0; i < enemyCharacterObjs.Count; i++)
            {
                if (enemyCharacterObjs[i] != null && (enemyCharacterObjs[i].charType != CHARACTER_TYPE.TOWER && !enemyCharacterObjs[i].isDead))
                {
                    isCheck = false;
                    break;
                }
            }

            // A pending enemy revive holds the win only when every pending index is negative. {-3}
            // blocks the win, while {-3, 2} still wins.
            if (isCheck && (resurrectCharacterIndices.Count <= 0 || !resurrectCharacterIndices.TrueForAll((characterIndex) => { return characterIndex < 0; })))
            {
                stageStar = -1;

                if (isStageBattle)
                {
                    // Stars compare living heroes with min(hero count, episode maximum). With 6: 6
                    // alive gives 3, 4 alive (0.67) gives 2, 3 alive (0.5) gives 1. Summons past
                    // myCharacterCount are not counted.
                    int len = Mathf.Min(myCharacterCount, epData.maximumHeroCount);
                    int resultAliveCount = 0;
                    
                    for (int i = 0; i < myCharacterCount; i++)
                    {
                        if (myCharacterObjs[i] != null && !myCharacterObjs[i].isDead)
                            resultAliveCount++;
                    }

                    stageStar = len <= resultAliveCount ? 3 : (resultAliveCount / (float)len) >= 0.6f ? 2 : 1;
                }

                CheckEndGame(GameResult.Win, character.GetDieAnimationClipLength());
            }
            else
            {
                isCheck = true;
                for (int i = 0; i < myCharacterObjs.Count; i++)
                {
                    if (myCharacterObjs[i] != null && !myCharacterObjs[i].isDead)
                    {
                        isCheck = false;
                        break;
                    }
                }

                if (isCheck)
                {
                    // Mirrors the win rule: a loss waits only while every pending revive is the
                    // player's (non-negative).
                    if (resurrectCharacterIndices.Count <= 0 || !resurrectCharacterIndices.TrueForAll((characterIndex) => { return characterIndex >= 0; }))
                    {
                        float delay = character.GetDieAnimationClipLength();
                        CheckEndGame(GameResult.Lose, delay);
                    }
                }
            }
        }

        // Deaths of non-summons tell the dead character's side ALLY_DEAD and the other side
        // ENEMY_DEAD.
        if (character.charType != CHARACTER_TYPE.SUMMON)
        {
            switch (character.gameCharType)
            {
                case GameCharacterType.MyCharacter:
                    UpdateConditionSkill(myCharacterObjs, SKILL_CONDITION.ALLY_DEAD);
                    UpdateConditionSkill(enemyCharacterObjs, SKILL_CONDITION.ENEMY_DEAD);
                    break;
                case GameCharacterType.EnemyCharacter:
                    UpdateConditionSkill(enemyCharacterObjs, SKILL_CONDITION.ALLY_DEAD);
                    UpdateConditionSkill(myCharacterObjs, SKILL_CONDITION.ENEMY_DEAD);
                    break;
            }
        }
    }

    public void ResurrectCharacter(CharacterBase character, float lifeTime, ArenaBattleSplit battleSplit)
    {
        // Arena revive: the pending death is dropped and the object restarted, then the revive is
        // scheduled on the server timeline. At battleSpeed 2 the extra delay is 500 ms, and
        // lifeTime 5 schedules the second death 2500 ms after the revive.
        ArenaBattleHandler.Inst.RemoveDieCharacter(character);

        resurrectCharacterIndices.Add(character.characterIndexSelf);

        var gameObj = character.gameObject;

        if (gameObj.activeSelf)
        {
            character.StopDisappear();
            gameObj.SetActive(false);
        }

        gameObj.SetActive(true);
        character.ReadyResurrect();

        if (character.gameCharType == GameCharacterType.MyCharacter)
            uiHandler.HideArenaBattleEndPopup();

        long resultTime = battleSplit.resultTime + (long)(1000f / battleSpeed);  // 인게임의 경우 1초 결과가 지연된다.
        long hp = (long)battleSplit.skillSplit.value;
        ArenaBattleHandler.Inst.AddBattleData(resultTime, character, () =>
        {
            character.Resurrect(hp, 0);
            resurrectCharacterIndices.Remove(character.characterIndexSelf);

            ArenaBattleHandler.Inst.AddBattleData(resultTime + (long)(1000f * lifeTime / battleSpeed), character, character.ArenaDie, true);
        }, false);
    }

    public void ResurrectCharacter(CharacterBase character, long hp, float lifeTime)
    {
        StartCoroutine(CheckResurrectCharacter(character, hp, lifeTime));
    }

    private IEnumerator CheckResurrectCharacter(CharacterBase character, long hp, float lifeTime)
    {
        // The index is added before any wait so CheckGameState cannot end the battle during the
        // revive. The frame between StopDisappear and deactivation lets the stop take effect. The
        // character comes back one second later.
        resurrectCharacterIndices.Add(character.characterIndexSelf);

        var gameObj = character.gameObject;

        if (gameObj.activeSelf)
        {
            character.StopDisappear();
            yield return null;
            gameObj.SetActive(false);
        }
        else
        {
            yield return null;
        }

        gameObj.SetActive(true);
        character.ReadyResurrect();

        yield return new WaitForSeconds(1f);

        character.Resurrect(hp, lifeTime);
        resurrectCharacterIndices.Remove(character.characterIndexSelf);
    }

    public void RemoveCharacter(CharacterBase character)
    {
        StartCoroutine(CheckRemoveCharacter(character));
    }

    private IEnumerator CheckRemoveCharacter(CharacterBase character)
    {
        // A character whose characterIndex equals its own index is only hidden and keeps its slot.
        // Others wait for refCount to reach 0, unless ClearGame or a restart takes over, then null
        // their slot and return to the pool.
        character.gameObject.SetActive(false);

        if (character.characterIndex == character.characterIndexSelf)
            yield break;

        while (character.refCount > 0)
        {
            if (gameState == GameState.Clear || gameState == GameState.Start)
                yield break;

            yield return null;
        }

        if (character.gameCharType == GameCharacterType.EnemyCharacter)
        {
            enemyCharacterObjs[-(character.characterIndexSelf + 1)] = null;
        }
        else
        {
            myCharacterObjs[character.characterIndexSelf] = null;
            uiHandler.RemoveCharacter(character);
        }

        character.tag = TagNameMap.Untagged;
        GameObjectPool.Push(character.gameObject);
    }

    void UpdateConditionSkill(List<CharacterBase> characterList, SKILL_CONDITION condition)
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            if (characterList[i] != null)
                characterList[i].UpdateConditionSkill(condition);
        }
    }

    private void EndGameTimeOver()
    {
        // Time-out results: raid passes None and EndGame decides by boss HP, bot arena compares
        // living heroes, duel is a draw, and everything else is a loss. Real arena falls into the
        // last branch, but CheckEndGame ignores the result there.
        if (isRaidBattle)
        {
            var result = GameResult.None;
            CheckEndGame(result, 0, true);
        }
        else if (isArenaBattle && !isArenaRealBattle)
        {
            gameResult = CheckArenaFinish();
            CheckEndGame(gameResult, 0, true);
        }
        else if (isDuelBattle)
        {
            CheckEndGame(GameResult.Draw, 0, true);
        }
        else
        {
            CheckEndGame(GameResult.Lose, 0, true);
        }
    }

    private void CheckEndGame(GameResult result, float delay, bool isTimeOver = false)
    {
        // Real arena: only the first call counts, because serverFinishTime is then positive. It
        // enters EndWait with the server end time on a time-out, or otherwise the handler's result
        // time, and Update ends the battle 3 seconds after that.
        if (isArenaRealBattle)
        {
            if (serverFinishTime > 0)
                return;

            gameState = GameState.EndWait;
            serverFinishTime = isTimeOver ? serverEndTime : ArenaBattleHandler.Inst.GetResultTime();
        }
        else
        {
            EndGame(result, delay);
        }
    }

    private void EndGame(GameResult result, float delay = 0f)
    {
        // Only Start, Play and EndWait can end, and the state becomes End below, so repeated calls
        // do nothing.
        switch (gameState)
        {
            case GameState.Start:
            case GameState.Play:
            case GameState.EndWait:
                break;
            default:
                return;
        }

        if (isPause)
        {
            var popup = SystemPopupManager.Inst.GetPopup("gamepause");

            if (popup != null)
                popup.HidePopupByBackButtonManager();
        }

        switch (epCategory)
        {
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_BASE_REVENGE:
                isRaidTimeOver = GiantHandler.Inst.serverTime >= epData.baseRaid.raidServerEndTime; // [combat] m-gameFinish => 서버에서받은 전투서버시간 체크 => 거점 타임오버로 수정
                // Raid is lost on the server time-out or when the boss keeps more HP than 1 -
                // RaidWinHP. With RaidWinHP 0.3, 0.75 remaining loses and 0.6 wins.
                result = (isRaidTimeOver || bossObj.hpPercent > 1f - Datatable.Inst.settingData.RaidWinHP) ? GameResult.Lose : GameResult.Win;   
                break;
            case EP_CATEGORY.GROUP_BATTLE:
                result = GameResult.None;
                break;
            case EP_CATEGORY.PVP_ARENA_BATTLE:
                uiHandler.HideArenaBattleStartPopup();
                uiHandler.HideArenaBattleEndPopup();
                break;
            case EP_CATEGORY.STAGE_WORLDBOSS:
                // World boss wins when total damage reaches the season minimum.
                result = bossObj.totalDamage >= worldBossData.minDamage ? GameResult.Win : GameResult.Lose;
                break;
            case EP_CATEGORY.GUILD_BATTLE:
                result = GameResult.None;
                break;
            case EP_CATEGORY.PVP_DUEL_BATTLE:
                if (result == GameResult.None)
                    result = GameResult.Draw;
                break;
            default:
                if (result == GameResult.None)
                    result = GameResult.Lose;
                break;
        }

        gameState = GameState.End;
        gameResult = result;

        StopGame();

        // Converts totals into per-second values. At gameTime 50 the factor is 0.02, so 12000 in
        // stat 1 stores 240 in stat 10; stat 3 feeds stat 26 the same way.
        float tempTime = (1 / gameTime);

        if (enemyStatDatas != null && enemyStatDatas.Length > 0)
        {
            for (int i = 0; i < enemyStatDatas.Length; i++)
            {
                enemyStatDatas[i].gameStats[10] = (int)(tempTime * enemyStatDatas[i].gameStats[1]);
                enemyStatDatas[i].gameStats[26] = (int)(tempTime * enemyStatDatas[i].gameStats[3]);
            }
        }

        if (myStatDatas != null && myStatDatas.Length > 0)
        {
            for (int i = 0; i < myStatDatas.Length; i++)
            {
                myStatDatas[i].gameStats[10] = (int)(tempTime * myStatDatas[i].gameStats[1]);
                myStatDatas[i].gameStats[26] = (int)(tempTime * myStatDatas[i].gameStats[3]);
            }
        }

        // Characters play their win or lose animation after the delay. The result screen waits a
        // further 2 seconds, except in an arena battle that already has a server finish time.
        Invoke("ShowGameResultByCharacter", delay);
        float showGameResultTime = Time.time + delay + ((isArenaBattle && serverFinishTime > 0) ? 0f : 2f);
        StartCoroutine(BattleResultProcess(showGameResultTime));
    }

    private void StopGame()
    {
        for (int i = 0; i < enemyCharacterObjs.Count; i++)
        {
            if (enemyCharacterObjs[i] != null)
                enemyCharacterObjs[i].StopGame();
        }

        for (int i = 0; i < myCharacterObjs.Count; i++)
        {
            if (myCharacterObjs[i] != null)
                myCharacterObjs[i].StopGame();
        }

        if (gameHandler != null)
            gameHandler.StopGame();

        uiHandler.StopGame();

        cameraController.StopGame();
    }

    private IEnumerator BattleResultProcess(float showGameResultTime)
    {
        // Outside arena, the last cleared stage (on a stage win) and the fatal gauge are saved to
        // the server before the result request.
        if (!isArenaBattle)
        {
            if (gameResult == GameResult.Win && isStageBattle)
                AccountDataStore.instance.clientData.idLastClearStage = stageData.StageID;

            AccountDataStore.instance.clientData.fatalSkillPoint = myFatalSkillPoint;
            yield return GiantHandler.Inst.doClientData(AccountDataStore.instance.clientData).WaitForResponse();
        }

        yield return StartCoroutine(DoBattleResult());

        CheckReward();

        float currentTime = Time.time;

        InputBlocker.inst.SetBlock(this);
        // The wait counts from the target time, so slow requests shorten it, and input stays
        // blocked meanwhile.
        yield return new WaitForSeconds(showGameResultTime - currentTime);
        InputBlocker.inst.ResetBlock(this);

        ShowGameResult();
    }

    private IEnumerator DoBattleResult()
    {
        // successAction counts the battle for auto exploration. action reads gameResult only when
        // the response arrives. failAction reports the error and stops auto exploration.
        System.Action<bool> successAction = (isWin) => {
            if (AutoExplorationManager.Inst.isPlaying)
                AutoExplorationManager.Inst.AddBattleCount(isWin);
        };

        //ReSharper disable once ImplicitlyCapturedClosure
        System.Action action = () =>
        {
            successAction(gameResult == GameResult.Win);
        };

        //ReSharper disable once ImplicitlyCapturedClosure
        System.Action<object> failAction = (error) =>
        {
            GiantHandler.DefaultRequestFailure(error, null);

            if (AutoExplorationManager.Inst.isPlaying)
            {
                AutoExplorationManager.Inst.StopPlay(AutoExplorationStopReason.ServerError);
            }
        };

        // Reset for every battle. Only a non-win in the default stage branch sets it.
        AccountDataStore.instance.isShowBattleLoseMsg = false;

        switch (epCategory)
        {
            case EP_CATEGORY.PVP_BASE_BATTLE:   // 거점전 보상 수령 처리
                {
                    // A raid lost to the server time-out sends no request and counts as a loss for
                    // auto exploration. The revenge case below skips the request the same way.
                    if (isRaidTimeOver)
                    {
                        successAction(false);
                        yield break;
                    }

                    yield return GiantHandler.Inst.doResultBaseRaid(epData.idSearch, epData.epNum, 1f - bossObj.hpPercent, DECK_TYPE.BASE_RAID, gameFormationIds, epData.maximumHeroCount)
                        .SetSuccessAction(action)
                        .SetFailureAction(failAction)
                        .WaitForResponse();
                    break;
                }
            case EP_CATEGORY.PVP_BASE_REVENGE:  // 거점전 복수전 보상 수령 처리
                {
                    if (isRaidTimeOver)
                        yield break;

                    yield return GiantHandler.Inst.doResultRevengeRaid(1f - bossObj.hpPercent, DECK_TYPE.BASE_RAID, gameFormationIds, epData.maximumHeroCount).WaitForResponse();
                    break;
                }
            case EP_CATEGORY.PVP_HERO_BATTLE:   // 결전 보상 수령 처리
                {
                    // Each dictionary maps a hero id to 1 if dead and 0 if alive. The player side
                    // uses formation ids and the enemy side uses idData.
                    var myCharDic = new Dictionary<int, int>();
                    var enemyCharDic = new Dictionary<int, int>();
                    int len = Mathf.Min(gameFormationIds.Length, myGameFormCharObjs.Count);
                    for (int i = 0; i < len; i++)
                    {
                        if (gameFormationIds[i] > 0 && myGameFormCharObjs[i] != null)
                            myCharDic.Add(gameFormationIds[i], myGameFormCharObjs[i].isDead ? 1 : 0);
                    }

                    len = Mathf.Min(enemyStatDatas.Length, enemyCharacterObjs.Count);
                    for (int i = 0; i < len; i++)
                    {
                        if (enemyCharacterObjs[i] != null)
                            enemyCharDic.Add(enemyCharacterObjs[i].idData, enemyCharacterObjs[i].isDead ? 1 : 0);
                    }

                    yield return GiantHandler.Inst.doResultPvpHero(epData.idSearch, epData.epNum, gameResult == GameResult.Win
                        , myCharDic
                        , enemyCharDic
                        , DECK_TYPE.PVP, gameFormationIds, epData.maximumHeroCount)
                        .SetSuccessAction(action)
                        .SetFailureAction(failAction)
                        .WaitForResponse();
                    break;
                }
            case EP_CATEGORY.PVP_HERO_REVENGE:  // 결전 복수전 보상 수령 처리
                {
                    yield return GiantHandler.Inst.doResultRevengePvpHero(epData.pvp.uidPvpHeroLog, gameResult == GameResult.Win, Util.GetDeckList(gameFormationIds), DECK_TYPE.PVP, gameFormationIds, epData.maximumHeroCount).WaitForResponse();
                    break;
                }
            case EP_CATEGORY.GROUP_BATTLE:
                {
                    yield return GiantHandler.Inst.doResultGroupBattle(epData.idSearch, epData.epNum, groupPoint)
                        .SetSuccessAction(() => { successAction(true); })
                        .SetFailureAction(failAction)
                        .WaitForResponse();
                    break;
                }
            case EP_CATEGORY.PVP_ARENA_BATTLE:  // 아레나 보상 수령 처리
                {
                    // If the server has not yet sent a result, the local alive count is sent as
                    // win, draw or lose. Either way the server's answer then overwrites
                    // gameResult.
                    if (isArenaRealBattle)
                    {
                        if (string.IsNullOrEmpty(GiantHandler.Inst.recvArenaResult))
                        {
                            gameResult = CheckArenaFinish();

                            string result = "win";

                            switch (gameResult)
                            {
                                case GameResult.Win:
                                    result = "win";
                                    break;
                                case GameResult.Draw:
                                    result = "draw";
                                    break;
                                default:
                                    result = "lose";
                                    break;
                            }

                            GiantHandler.Inst.doArenaFinish(result);
                        }

                        yield return StartCoroutine(WaitForArenaResultResponse());
                    }
                    else
                    {
                        yield return GiantHandler.Inst.doResultArenaBot(gameResult.GetServerResult()).WaitForResponse();
                    }

                    break;
                }
            case EP_CATEGORY.STAGE_WORLDBOSS:
                {
                    yield return GiantHandler.Inst.doResultWorldBoss(epData.idSearch, epData.epNum, bossObj.totalDamage, gameFormationIds, damageLogs, DECK_TYPE.WORLDBOSS, gameFormationIds, epData.maximumHeroCount)
                        .WaitForResponse();
                    break;
                }
            case EP_CATEGORY.GUILD_BATTLE:
                {
                    yield return GiantHandler.Inst.doResultGuildBattle(epData.gid, epData.value, bossObj.totalDamage, DECK_TYPE.GUILD_BATTLE, gameFormationIds, epData.maximumHeroCount)
                        .WaitForResponse();
                    break;
                }
            case EP_CATEGORY.PVP_DUEL_BATTLE:   // 결투장 보상 수령 처리
                {
                    yield return GiantHandler.Inst.doDuelResult(gameResult.GetServerResult(), DECK_TYPE.DUEL, gameFormationIds, epData.maximumHeroCount).WaitForResponse();
                    break;
                }
            default:    // 스테이지, 보스, 에픽몬스터, 이벤트스테이지 보상 수령 처리
                {
                    // Episodes that allow support heroes report the auto member deck. Others
                    // report the main deck.
                    DECK_TYPE deckType = epData.maximumSupportHeroCount > 0 ? DECK_TYPE.AUTO_MEMBER : DECK_TYPE.MAIN;

                    if (gameResult == GameResult.Win)
                    {
                        yield return GiantHandler.Inst.doSuccBattleEp(epData.idSearch, epData.epNum, stageStar, Util.GetDeckList(gameFormationIds),
                            deckType, gameFormationIds, epData.maximumHeroCount)
                            .SetSuccessAction(action)
                            .SetFailureAction(failAction)
                            .WaitForResponse();
                    }
                    else
                    {
                        AccountDataStore.instance.isShowBattleLoseMsg = true;

                        yield return GiantHandler.Inst.doFailBattleEp(epData.idSearch, epData.epNum,
                            deckType, gameFormationIds, epData.maximumHeroCount)
                            .SetSuccessAction(action)
                            .SetFailureAction(failAction)
                            .WaitForResponse();
                    }

                    break;
                }
        }
    }

    GameResult CheckArenaFinish()
    {
        // Counts only living HERO-type characters, so summons never decide the arena. 3 against 2
        // wins, and equal counts draw.
        int myAliveCount = 0;
        int enemyAliveCount = 0;

        for (int i = 0; i < myCharacterObjs.Count; i++)
        {
            if (myCharacterObjs[i] != null && !myCharacterObjs[i].isDead && myCharacterObjs[i].charType == CHARACTER_TYPE.HERO)
            {
                myAliveCount++;
            }
        }

        for (int i = 0; i < enemyCharacterObjs.Count; i++)
        {
            if (enemyCharacterObjs[i] != null && !enemyCharacterObjs[i].isDead && enemyCharacterObjs[i].charType == CHARACTER_TYPE.HERO)
            {
                enemyAliveCount++;
            }
        }

        if (myAliveCount > enemyAliveCount)
        {
            return GameResult.Win;
        }
        else if (myAliveCount < enemyAliveCount)
        {
            return GameResult.Lose;
        }

        return GameResult.Draw;
    }

    private void CheckReward()
    {
        // Rewards are always refreshed. Only non-losing stage battles update post-battle level and
        // exp.
        rewards.Clear();
        rewards.AddRange(AccountDataStore.instance.GetRewardDataList());

        if (gameResult == GameResult.Lose)
            return;

        if (isStageBattle)
        {
            int statIndex = 0;
            // Walks formation slots with the same compact statIndex as DoStartGame, so each hero
            // updates the stat slot it filled at start.
            for (int i = 0; i < gameFormationIds.Length; i++)
            {
                if (gameFormationIds[i] > 0 && myGameFormCharObjs[i] != null)
                {
                    GiantHeroData heroData = AccountDataStore.instance.GetHeroData(gameFormationIds[i]);
                    myStatDatas[statIndex].SetNextData(heroData.level, heroData.exp, Datatable.Inst.GetCharExpRate(CHARACTER_TYPE.HERO, heroData.exp, heroData.level));

                    statIndex++;
                }
            }
        }
    }

    private void ShowGameResultByCharacter()
    {
        // Enemies play their win animation when the player lost. A draw plays win for neither
        // side.
        var isWin = gameResult == GameResult.Lose;
        for (int i = 0; i < enemyCharacterObjs.Count; i++)
        {
            if (enemyCharacterObjs[i] != null)
                enemyCharacterObjs[i].WinGame(isWin);
        }

        isWin = gameResult == GameResult.Win;
        for (int i = 0; i < myCharacterObjs.Count; i++)
        {
            if (myCharacterObjs[i] != null)
                myCharacterObjs[i].WinGame(isWin);
        }
    }

    private void ShowGameResult()
    {
        gameState = GameState.Result;
        gameHandler.UpdateTimeScale();

        string bossResultSpriteName = string.Empty;
        float remainHpValue = 1f;
        float totalDamagePercent = 0f;
        long totalDamage = 0;
        bool isNewRecord = false;

        // Without a boss the result shows full HP, no damage and no sprite.
        if (bossObj != null)
        {
            bossResultSpriteName = bossObj.charData.FaceImage;
            remainHpValue = bossObj.hpPercent;
            totalDamage = bossObj.totalDamage;

            totalDamagePercent = bossObj.GetTotalDamagePercent();

            if (isWorldBossBattle)
                isNewRecord = totalDamage > worldBossBestDamage;
        }

        GameResultArguments args = new GameResultArguments();
        args.SetData(epData, gameResult, isRaidTimeOver, stageStar, bossResultSpriteName, remainHpValue, groupPoint, oldGrade, rewards, gameHandler.heroDatas, myStatDatas, enemyStatDatas, killDatas,
            totalDamage, totalDamagePercent, isNewRecord);
        uiHandler.ShowGameResult(args);
    }

    public void ClearGame(bool restartBattle)
    {
        // The Clear state stops pending CheckRemoveCharacter coroutines before everything returns
        // to the pool.
        gameState = GameState.Clear;

        for (int i = 0; i < enemyCharacterObjs.Count; i++)
        {
            if (enemyCharacterObjs[i] != null)
            {
                enemyCharacterObjs[i].tag = TagNameMap.Untagged;
                GameObjectPool.Push(enemyCharacterObjs[i].gameObject);
            }
        }
        enemyCharacterObjs.Clear();

        for (int i = 0; i < myCharacterObjs.Count; i++)
        {
            if (myCharacterObjs[i] != null)
            {
                // Only characters given an ally mark in CreateMyCharacter look it up. It is found
                // by the prefab's name under the character's transform.
                if (i < myEliteCount || isArenaBattle)
                {
                    Transform tr = myCharacterObjs[i].transformRef.Find(allyMarkPrefab.name);

                    if (tr)
                        GameObjectPool.Push(tr.gameObject);
                }

                myCharacterObjs[i].tag = TagNameMap.Untagged;
                GameObjectPool.Push(myCharacterObjs[i].gameObject);
            }
        }
        myCharacterObjs.Clear();
        myGameFormCharObjs.Clear();

        // Skill effects and projectiles still in the scene go back to the pool so a restart starts
        // empty.
        var skillEffects = FindObjectsOfType<SkillEffect>();

        for (int i = 0; i < skillEffects.Length; i++)
        {
            GameObjectPool.Push(skillEffects[i].gameObject);
        }

        var projectiles = FindObjectsOfType<Projectile>();

        for (int i = 0; i < projectiles.Length; i++)
        {
            GameObjectPool.Push(projectiles[i].gameObject);
        }

        MoveNext(restartBattle);
    }

    private void MoveNext(bool restartBattle)
    {
        // A restart reuses the loaded scene and the current episode without checking them again.
        if (restartBattle)
            StartGame();
        else
            ReturnPrevScene();
    }

    public void ReturnPrevScene()
    {
        BaseOperatorUnit.instance.LoadLevel_Async(BaseOperatorUnit.instance.prevSceneType);
    }

    public void UpdateGameStat(int fromCharIndex, GameStatType type, long addValue = 1)
    {
        // Non-positive amounts are ignored, and real arena keeps no stats here.
        if (addValue <= 0 || isArenaRealBattle)
            return;

        GameStatData[] statDatas;
        int index;

        GetGameStatData(fromCharIndex, out statDatas, out index);

        statDatas[index].gameStats[(int)type] += addValue;
    }

    public void UpdateGameStat(int fromCharIndex, GameStatType type, int skillIndex, long addValue)
    {
        int plusType = 0;

        // Maps the skill slot (skillIndex + 1 as SKILL_TYPE) to an offset added to the stat type:
        // normal 0, touch 1, active and passive 2, fatal 3. Other skill types record nothing.
        switch ((SKILL_TYPE)(skillIndex + 1))
        {
            case SKILL_TYPE.NORMAL_SKILL:
                plusType = 0;
                break;
            case SKILL_TYPE.FATAL_SKILL:
                plusType = 3;
                break;
            case SKILL_TYPE.TOUCH_SKILL:
                plusType = 1;
                break;
            case SKILL_TYPE.ACTIVE_SKILL1:
            case SKILL_TYPE.ACTIVE_SKILL2:
            case SKILL_TYPE.ACTIVE_SKILL3:
            case SKILL_TYPE.ACTIVE_SKILL4:
            case SKILL_TYPE.PASSIVE_SKILL1:
            case SKILL_TYPE.PASSIVE_SKILL2:
            case SKILL_TYPE.PASSIVE_SKILL3:
                plusType = 2;
                break;
            default:
                return;
        }

        UpdateGameStat(fromCharIndex, (GameStatType)((int)type + plusType), addValue);
    }

    private void GetGameStatData(int charIndex, out GameStatData[] gameStatDatas, out int index)
    {
        // Negative indices map to enemy slots, so -3 gives slot 2.
        if (charIndex < 0)
        {
            gameStatDatas = enemyStatDatas;
            index = Mathf.Abs(charIndex) - 1;
        }
        else
        {
            gameStatDatas = myStatDatas;
            index = charIndex;
        }
    }

    public void GetAllGameStatDatas(out GameStatData[] myStatDatas, out GameStatData[] enemyStatDatas)
    {
        // ToArray copies the arrays but shares the GameStatData objects, so later edits to those
        // objects show in both.
        myStatDatas = this.myStatDatas.ToArray();
        enemyStatDatas = this.enemyStatDatas.ToArray();
    }

    #endregion

    #region 씬 콜백 처리

    void onSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Accepts only the load started by LoadLevelAsync. Other scene loads are ignored.
        if (gameState != GameState.GameLoad)
            return;

        gameHandler = FindObjectOfType<GameHandler>();

        if (gameHandler != null)
            gameHandler.SetHandler(this, uiHandler);

        // Stage helper data must be loaded before LoadStageAfter spawns characters, because every
        // spawn position comes from it.
        LoadStage();
        LoadStageAfter();
    }

    void onSceneLoadFailed()
    {
        InitFailed();
    }

    void LoadStage()
    {
        var stageHelperHandler = gameHandler.stageHelperHandler;

        if (stageHelperHandler == null)
            return;

        // Battle-scene categories take their helper index from battleSceneData. Stage and world
        // boss battles take it from stageData.
        switch (epCategory)
        {
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_HERO_BATTLE:
            case EP_CATEGORY.PVP_BASE_REVENGE:
            case EP_CATEGORY.PVP_HERO_REVENGE:
            case EP_CATEGORY.GROUP_BATTLE:
            case EP_CATEGORY.PVP_ARENA_BATTLE:
            case EP_CATEGORY.GUILD_BATTLE:
            case EP_CATEGORY.PVP_DUEL_BATTLE:
                stageHelperData = stageHelperHandler.GetData(battleSceneData.StageHelperIndex);
                break;
            default:
                stageHelperData = stageHelperHandler.GetData(stageData.StageHelperIndex);
                break;
        }

        // A helper entry without enemy positions falls back to the first entry.
        if (stageHelperData.enemiesPos == null || stageHelperData.enemiesPos.Count <= 0)
            stageHelperData = stageHelperHandler.GetFirstData();

        SetupCameraController();
    }

    void LoadStageAfter()
    {
        LoadGameForm();
        StartGame();
    }

    private void LoadGameForm()
    {
        GameFormData gameFormData;

        // Auto exploration uses its own saved formation, except in group battle.
        if (!isGroupBattle && AutoExplorationManager.Inst.isPlaying)
            gameFormData = DeviceSaveManager.Inst.LoadGameFormAutoData(epData.gameFormBattleType.GetGameFormType());
        else
            gameFormData = DeviceSaveManager.Inst.LoadGameFormData(epData.gameFormBattleType);

        gameFormationIds = gameFormData.idHeroes;
        isAutoSkillEnables = gameFormData.isAutoSkillEnables;
    }
    #endregion

    public bool CheckPveStat(int characterIndex)
    {
        // Bot arena lets the chosen index pass once, then sets it to -1. Other modes need type
        // Stat, the same index and no report yet.
        if (isArenaBattle && !isArenaRealBattle)
        {
            if (pveCheckIndex != characterIndex) return false;

            pveCheckIndex = -1;
        }
        else
        {
            if (pveCheckType != PveCheckType.Stat || pveCheckIndex != characterIndex || isPveCheckSend) return false;

            isPveCheckSend = true;
        }

        return true;
    }

    /// <summary>
    /// Bot arena shares isPveCheckSend with the heal check, so only the first skill check of either
    /// kind passes.
    /// </summary>
    public bool CheckPveSkillDamage()
    {
        if (isArenaBattle && !isArenaRealBattle)
        {
            if(isPveCheckSend) return false;
        }
        else
        {
            if (pveCheckType != PveCheckType.SkillDamage || isPveCheckSend) return false;
        }

        isPveCheckSend = true;

        return true;
    }

    public bool CheckPveSkillHeal()
    {
        if (isArenaBattle && !isArenaRealBattle)
        {
            if (isPveCheckSend) return false;
        }
        else
        {
            if (pveCheckType != PveCheckType.SkillHeal || isPveCheckSend) return false;
        }

        isPveCheckSend = true;

        return true;
    }

    public void AddFatalSkillPoint(GameCharacterType gameCharType, float point)
    {
        // Scaled by the stage rate: 20 points at 0.5 add 10. From 95, min(105, 100) gives 100 and
        // notifies once, and later additions return early until the gauge is used.
        point *= fatalGaugeRate;

        switch (gameCharType)
        {
            case GameCharacterType.MyCharacter:
                if (myFatalSkillPoint >= 100)
                    return;

                myFatalSkillPoint = Mathf.Min(myFatalSkillPoint + point, 100);
                uiHandler.SetFatalSkillPoint(myFatalSkillPoint);

                if (myFatalSkillPoint >= 100)
                {
                    gameHandler.NotifyMyFatalSkillFull();
                    uiHandler.SetFatalSkillFull(true);

                    UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ACTIVATE_FATAL);
                }
                break;
            case GameCharacterType.EnemyCharacter:
                {
                    // Real arena keeps no enemy gauge locally.
                    if (isArenaRealBattle || enemyFatalSkillPoint >= 100)
                        return;

                    enemyFatalSkillPoint = Mathf.Min(enemyFatalSkillPoint + point, 100);

                    if (enemyFatalSkillPoint >= 100)
                    {
                        gameHandler.NotifyEnemyFatalSkillFull();
                    }
                }
                break;
        }
    }

    public void UsedFatalSkillPoint(GameCharacterType gameCharType)
    {
        switch (gameCharType)
        {
            case GameCharacterType.MyCharacter:
                myFatalSkillPoint = 0;
                uiHandler.UsedFatalSkill();
                break;
            case GameCharacterType.EnemyCharacter:
                enemyFatalSkillPoint = 0;
                break;
        }
    }

    public bool IsFatalSkillFull()
    {
        return myFatalSkillPoint >= 100;
    }

    IEnumerator WaitForArenaResultResponse()
    {
        var giantHandler = GiantHandler.Inst;

        // Polls each frame until the server sends a result. An unknown string leaves gameResult as
        // it was.
        while (string.IsNullOrEmpty(giantHandler.recvArenaResult))
        {
            yield return null;
        }

        // 서버 응답
        switch (giantHandler.recvArenaResult)
        {
            case "win":
                gameResult = GameResult.Win;
                break;
            case "lose":
                gameResult = GameResult.Lose;
                break;
            case "draw":
                gameResult = GameResult.Draw;
                break;
        }

        if (GiantHandler.Inst.isArenaResultByDisconnected)
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_ARENA_DISCONNECTED_ENEMY);
    }

    private void OnReceiveArenaSocketMessage(string cmd, IDictionary dic)
    {
        switch (cmd)
        {
            case "arenaStart":
                {
                    // Both times are server milliseconds. serverEndTime also switches Update to
                    // server timing.
                    serverStartTime = long.Parse(dic["startTime"].ToString());
                    serverEndTime = long.Parse(dic["finishTime"].ToString());
                    
                    uiHandler.SetArenaBattleStartTime(serverStartTime);
                    break;
                }
            case "arenaBattleInfo":
                {
                    SetReceiveArenaBattleInfo(dic);
                    break;
                }
            case "arenaResult":
                {
                    // Ends with None. For real arena, DoBattleResult then waits for the server's
                    // result string.
                    EndGame(GameResult.None);
                    break;
                }
        }
    }

    private void OnDisconnectedSocket(bool isCalledByCloseSocket)
    {
        // The flag stops PlayGameForArenaBattle from handling the same disconnect again. A result
        // already received makes the disconnect harmless.
        isReceivedDisconnectedSocket = true;

        if (!string.IsNullOrEmpty(GiantHandler.Inst.recvArenaResult)) return;

        StopGame();

        SuperOverlayPopupManager.Inst.ShowOneButtonPopup(isCalledByCloseSocket ? UITextEnum.BATTLE_ARENA_CLOSE : UITextEnum.BATTLE_ARENA_INTERRUPTED, UITextEnum.COMMON_OK)
            .SetClickButtonAction(ReturnPrevScene);
    }

    private void SetReceiveArenaBattleInfo(IDictionary dic)
    {
        // Each entry is queued in ArenaBattleHandler under its server time and applied when that
        // time comes.
        IDictionary info = (IDictionary)dic["info"];

        long time = long.Parse(dic["time"].ToString());
        ArenaBattleInfoType type = (ArenaBattleInfoType)int.Parse(info["type"].ToString());

        switch (type)
        {
            case ArenaBattleInfoType.Placement:    // 배치
                {
                    GiantArenaBattlePlacementAns ans = new GiantArenaBattlePlacementAns();
                    ans.UpdateValues(info);

                    ArenaBattleHandler.Inst.AddBattleData(time, ans);
                    break;
                }
            case ArenaBattleInfoType.Move:    // 움직임
                {
                    GiantArenaBattleMoveAns ans = new GiantArenaBattleMoveAns();
                    ans.UpdateValues(info);

                    ArenaBattleHandler.Inst.AddBattleData(time, ans);
                    break;
                }
            case ArenaBattleInfoType.Skill:    // 스킬
                {
                    GiantArenaBattleSkillAns ans = new GiantArenaBattleSkillAns();
                    ans.UpdateValues(info);

                    ArenaBattleHandler.Inst.AddBattleData(time, ans);
                    break;
                }
            case ArenaBattleInfoType.Die:      // 사망(부활 포함)
                {
                    GiantArenaBattleDieAns ans = new GiantArenaBattleDieAns();
                    ans.UpdateValues(info);

                    // Death info is queued only for the player's characters.
                    if (!ans.isMyChar) return;

                    ArenaBattleHandler.Inst.AddBattleData(time, ans);
                    break;
                }
        }
    }

    public void StartArenaPlacement(CharacterBase character, GiantArenaBattlePlacementAns ans)
    {
        StartArenaPlacement(character, ans.uiSlotIndex, ans.GetPos(), ans.GetDir());
    }

    void StartArenaPlacement(CharacterBase character, int uiSlotIndex, Vector3 pos, Vector3 dir)
    {
        // Places and starts the character. The player side then releases the placement block and
        // refreshes the support notice from the remaining free slots.
        character.transformRef.position = pos;
        character.transformRef.rotation = Quaternion.LookRotation(dir, Vector3.up);

        PlayGameForArenaBattleCharacter(character);

        if (character.gameCharType == GameCharacterType.MyCharacter)
        {
            gameHandler.ResetPlacementBlock();
            gameHandler.StartMyArenaPlacement(uiSlotIndex, character.characterIndexSelf);

            uiHandler.ShowArenaSupportNoti(gameHandler.GetEmptyOrDeadEliteSlotIndex() >= 0);
        }
        else
        {
            // Enemy slots are passed as myCharacterCount - characterIndexSelf - 1. With 8 player
            // heroes and enemy index -3 this is 10. The last argument is true only against the
            // bot.
            gameHandler.StartEnemyArenaPlacement(uiSlotIndex, myCharacterCount - character.characterIndexSelf - 1, !isArenaRealBattle);
        }
    }
}
