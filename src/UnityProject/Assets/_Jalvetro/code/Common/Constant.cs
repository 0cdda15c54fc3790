/*
 * Collects the fixed names, ids, limits and timings that the client matches against Unity assets,
 * data tables and server replies. Almost everything is a compile-time const. The exception is
 * AnimParam, which holds Animator parameter hashes computed when the class is first used.
 * SpecialItemID adds two switch lookups that turn fixed item ids into player-data and resource
 * enums. Each value only works while it equals its counterpart elsewhere, such as a project tag,
 * an animator parameter, a table id or a server error code.
 */
using UnityEngine;

/// <summary>
/// Each string must equal a tag defined in the project exactly, case included, because Unity
/// matches tags by name.
/// </summary>
public class Tag
{
    public const string Untagged = "Untagged";
    public const string MyCharacter = "MyCharacter";
    public const string EnemyCharacter = "EnemyCharacter";
}

/// <summary>
/// Layer names resolve by exact name. LayerMask.NameToLayer returns -1 for a name the project does
/// not define.
/// </summary>
public class Layer
{
    public const string Default = "Default";
    public const string FocusCharacter = "FocusCharacter";
    public const string MapObject = "MapObject";
    public const string Ground = "Ground";
}

/// <summary>
/// Each name must match an Animator parameter exactly; otherwise its hash matches no parameter and
/// setting it does nothing visible.
/// </summary>
public class AnimParam
{
    /// <summary>
    /// These are static fields, not const, because StringToHash runs at runtime and a C# const must
    /// be known at compile time. Hashing once lets animator calls pass an int instead of a string
    /// on every frame.
    /// </summary>
    public static int IsMoving = Animator.StringToHash("IsMoving");
    public static int IsDead = Animator.StringToHash("IsDead");
    public static int IsInputSkill = Animator.StringToHash("IsInputSkill");
    public static int IsKnockback = Animator.StringToHash("IsKnockback");
    public static int IsStun = Animator.StringToHash("IsStun");
    public static int IsStop = Animator.StringToHash("IsStop");
    public static int SkillIndex = Animator.StringToHash("SkillIndex");
    public static int SkillAniIndex = Animator.StringToHash("SkillAniIndex");
    public static int Stop = Animator.StringToHash("Stop");
    public static int Damage = Animator.StringToHash("Damage");
    public static int Win = Animator.StringToHash("Win");
    public static int NoTransition = Animator.StringToHash("NoTransition");
    public static int RunAnimSpeed = Animator.StringToHash("RunAnimSpeed");
    public static int IsDragEnd = Animator.StringToHash("IsDragEnd");
    public static int IsTrigger = Animator.StringToHash("IsTrigger");
}

/// <summary>
/// Only the string value exists at runtime; the constant name is compile-time only. Case varies
/// between entries: DarkEther is "darkether" while DungeonToken is "dungeonToken", so copy values
/// exactly.
/// </summary>
public class RewardTypeName
{
    public const string Exp = "exp";
    public const string Energy = "energy";
    public const string Gold = "gold";
    public const string Ether = "ether";
    public const string Ethereum = "ethereum";
    public const string DungeonToken = "dungeonToken";
    public const string Item = "item";
    public const string FeverStar = "feverStar";
    public const string Hero = "hero";
    public const string Giant = "giant";
    public const string Cash = "cash";
    public const string DarkEther = "darkether";
    public const string Lumber = "lumber";
    public const string Cubic = "cubic";
    public const string ArenaCurrency = "arenaCurrency";
    public const string StarRewardCash = "starRewardCash";
    public const string LevelUp = "levelUp";
    public const string Inscription = "inscription";
    public const string PvpHeroPoint = "pvpHeroPoint";
    public const string Core = "core";
    public const string FeverReady = "feverReady";
    public const string HeroExp = "heroExp";
    public const string GroupBattleChest = "groupBattleChest";
    public const string ExtraBossPoint = "extraBossPoint";
    public const string ExtraBossClear = "extraBossClear";
    public const string ArenaPoint = "arenaPoint";
    public const string ArenaGrade = "arenaGrade";
    public const string GuildPoint = "guildPoint";
    public const string GuildCoin = "guildCoin";
    public const string DuelPoint = "duelPoint";

}

/// <summary>
/// Several values differ from their constant names, so search by value when tracing an action. For
/// example, HideCharacter is "deletecu", ShowInformation is "showinform", ShowAnswerPopup is
/// "showselect" and ShowNarrationBGImage is "showblackscreen". Every value is lowercase.
/// </summary>
public class EventActionName
{
    public const string PauseGame = "pausegame";
    public const string PlayGame = "playgame";
    public const string ShowPanel = "showpanel";
    public const string SetDelay = "setdelay";
    public const string SetFocus = "setfocus";
    public const string SetSmartFocus = "setsmartfocus";
    public const string SetHeroFocus = "setherofocus";
    public const string SetCoreFocus = "setcorefocus";
    public const string SetGiantFocus = "setgiantfocus";
    public const string SetTowerFocus = "settowerfocus";
    public const string SetItemFocus = "setitemfocus";
    public const string SetMonsterCardFocus = "setmonstercardfocus";
    public const string ShowMiniDialog = "showminidialog";
    public const string HideMiniDialog = "hideminidialog";
    public const string ShowInformation = "showinform";
    public const string ShowAnswerPopup = "showselect";
    public const string ShowAnswerPopupPosition = "showselectpos";
    public const string ShowNarration = "shownarration";
    public const string HideNarration = "hidenarration";
    public const string ShowCharacterDialog = "showcharacterdialog";
    public const string HideCharacterDialog = "hidecharacterdialog";
    public const string HideCharacter = "deletecu";
    public const string SetSpeech = "setspeech";
    public const string SetSpeechPosition = "setspeechpos";
    public const string SetSpeechType = "setspeechtype";
    public const string ClearEvent = "clearevent";
    public const string CheckHero = "checkhero";
    public const string MoveBase = "movebase";
    public const string CloseAllPopup = "closeallpopup";
    public const string ClosePanel = "closepanel";
    public const string Set3DCharacter = "set3dcharacter";
    public const string Show3DCharacterDialog = "show3dcharacterdialog";
    public const string Hide3DCharacterDialog = "hide3dcharacterdialog";
    public const string ShowPopupImage = "showpopupimage";
    public const string HidePopupImage = "hidepopupimage";
    public const string ShowNarrationBGImage = "showblackscreen";
    public const string HideNarrationBGImage = "hideblackscreen";
    public const string ShowPlant = "showplant";
    public const string ShowCoreConditionFocus = "showcoreconditionfocus";
    public const string SetTextAnchor = "settextanchor";
    public const string SetDefaultTextAnchor = "setdefaulttextanchor";
    public const string SetFocusText = "setfocustext";
    public const string EndEventAction = "_endeventaction";
}

public class EventParamName
{
    public const string CENTER = "center";
    public const string LEFT = "left";
    public const string RIGHT = "right";
}

// Popup.ShowPopup(string alias) 에서 사용됨. 팝업 아이디와는 별개 임.
public class PopupAlias
{
    /// <summary>
    /// Each alias is the lowercase form of its constant name, e.g. NotEnoughGold is
    /// "notenoughgold".
    /// </summary>
    public const string RemainExplorationCard = "remainexplorationcard";
    public const string NotEnoughGold = "notenoughgold";
    public const string NotEnoughDungeonToken = "notenoughdungeontoken";
    public const string BaseLevelUp = "baselevelup";
    public const string RefinerySubPlantPopup = "refinerysubplantpopup";
    public const string LumbermillSubPlantPopup = "lumbermillsubplantpopup";
    public const string MineSubPlantPopup = "minesubplantpopup";
    public const string BaseWorkRoomMakePopup = "baseworkroommakepopup";
    public const string SuperOverlayPopup = "superoverlaypopup";
    public const string SuperOverlayNetworkPopup = "superoverlaynetworkpopup";
    public const string ArenaBattleStart = "arenabattlestart";
    public const string ArenaBattleEnd = "arenabattleend";
    public const string GamePause = "gamepause";
    public const string AutoExploration = "autoexploration";
}

/// <summary>
/// Each value equals its constant name, case included, and string comparison is case-sensitive, so
/// "ArenaJoin" would match none of them.
/// </summary>
public class ArenaCmd
{
    public const string arenaJoin = "arenaJoin";
    public const string arenaJoined = "arenaJoined";
    public const string arenaUserInfo = "arenaUserInfo";
    public const string arenaReady = "arenaReady";
    public const string arenaStart = "arenaStart";
    public const string arenaBattleInfo = "arenaBattleInfo";
    public const string arenaFinish = "arenaFinish";
    public const string arenaResult = "arenaResult";
    public const string error = "error";
}

/// <summary>
/// Three outcome strings; any other text, including a different case, matches none of them.
/// </summary>
public class ArenaResult
{
    public const string win = "win";
    public const string lose = "lose";
    public const string draw = "draw";
}

public class Constant
{
    /// <summary>
    /// Fixed to "Android", with "iOS" held as the other path; nothing in this class picks between
    /// them by build target.
    /// </summary>
    public const string PlatformPath   = "Android";
    public const string OtherPlatformPath   = "iOS";
    /// <summary>
    /// Written as its own literal, "Android/Splash_Google.mp4", so renaming PlatformPath does not
    /// update this path.
    /// </summary>
    public const string SplashGoogleName = "Android/Splash_Google.mp4";
    /// <summary>
    /// Unity appends this suffix to the name of an object made by Instantiate, so trimming it
    /// recovers the source object's name.
    /// </summary>
    public const string GameObjectCloneName = "(Clone)";

    public const string DefaultFontName = "default";
    public const string FontPathPrefix = "font_";

    public const string ZipDatabase = "ZipDatabase.json";
    public const string AssetBundleDatabase = "AssetBundleDatabase.json";
    public const string FaceAssetBundlePrefix = "face";
    public const string SymbolBuffEffect = "eff_buff_symbol";
    public const string BuffIconSpriteAtlas = "BuffIcon";
    public const string SymbolBuffMaterial = "FX_mat_Symbol";
    public const string CharacterShaderName = "DKyou/ToonBasicOverlay";
    public const string GamePauseAnimID = "GamePauseAnim";

    public const float FaceAspectRatio = 1.3515625f;

    /// <summary>
    /// 2 * 1000 evaluates to 2000 at compile time.
    /// </summary>
    public const long FaceAssetBundleUnloadTime = 2 * 1000;

    public const int MaxStageStar = 3;
    public const int ExFeverCondition = 3;
    public const int GiantRankFrame = 7;

    //아티펙트
    public const int ItemTierMax = 6;

    public const int HeroItemMax = 6;

    // Arena Ban
    public const int HeroBanMax = 3;
    
    // Common Level
    public const int CommonLevel_Small = 35;
    public const int CommonLevel_Medium = 45;
    /// <summary>
    /// The three shared levels rise Small 35, Medium 45, Large 75.
    /// </summary>
    public const int CommonLevel_Large = 75;

    public const int FormattedTimeSize = 35;
    public const int FormattedTimeSize_S = 24;

    public const float AcceptableRadius = 0.1f;
    
    //이동, 스킬
    public const float CheckMoveInterval = 0.1f;
    public const float SkillFailTime = 5.0f;
    public const float GlobalCooltime = 1.0f;

    public const float ProjectileVelocity = 15.0f;

    // 아레나 관련
    public const int ArenaAreaID = -1;
    public const float ArenaNoSkillAnimTime = 0.5f;
    /// <summary>
    /// Declared long like the other millisecond values, so it adds to long timestamps without an
    /// int conversion.
    /// </summary>
    public const long ArenaEndDelayTime = 3000;     //ms
    public const float DeadlyHitHPRate = 0.1f;
    public const float DeadlyHitCheckTime = 5.0f;
    public const float DeadlyHitImmunityTime = 10.0f;

    //스킬 자동
    public const float SkillAutoNormalTime = 1.0f;
    public const float SkillAutoHealHP = 0.7f;
    public const float SkillAutoCancelTime = 3.0f;

    // Buff Icon
    public const int BuffIconLimit = 3;

    // Form
    public const int FormEliteMax = 5;
    public const int FormSupportMax = 5;
    /// <summary>
    /// Equals FormEliteMax + FormSupportMax (5 + 5), but it is a separate literal, not computed
    /// from them, so all three must be changed together.
    /// </summary>
    public const int FormMemberMax = 10;

    // Group Battle
    public const float GroupBattlePenalty = 0.1f;

    public const float FatalSkillPointMax = 100.0f;
    public const float FatalSkillPoint_Skill = 1.0f;
    public const float FatalSkillPoint_Damage = 1.0f;
    /// <summary>
    /// The int literal 55 converts implicitly to the float 55.0f, which lies within
    /// FatalSkillPointMax (100).
    /// </summary>
    public const float FatalSkillPoint_Default = 55;
    public const int PlantTowerSlotMax = 3;
    public const float TouchSkillTimeScale = 0.8f;
    public const float FatalSkillTimeScale = 0.001f;
    /// <summary>
    /// Counted in seconds, unlike the millisecond longs further down; 60L is one minute.
    /// </summary>
    public const long TimeChangeCheckSeconds = 60L;
    public const float ConnectionDelayTime = 0.3f;
    /// <summary>
    /// 60 * 1000 evaluates to 60000, the same number as MinuteMilliseconds.
    /// </summary>
    public const int PurchaseRequestTimeout = 60 * 1000;

    // Chat And Arena Message
    public const int ChatSocketTimeout = 120 * 1000;
    /// <summary>
    /// 1000 against ChatSocketTimeout's 120 * 1000 = 120000, a factor of 120 apart.
    /// </summary>
    public const int ArenaSocketTimeout = 1000;

    public const float LongDownEventTime = 0.5f;

    public const int Marker_Hero_Equip_CoreSlot = 1701;
    public const int Marker_Core_Detail_EquipButton = 1801;
    public const int Marker_Core_Detail_ReleaseButton = 1802;
    public const int Marker_Core_Detail_ChangeButton = 1803;
    public const int Marker_Hero_Quest_Progress = 1241;
    public const int Marker_Exploration_EnterArea = 2200;
    public const int Marker_Exploration_Category = 8900;
    public const int Marker_Exploration_Buff = 24000;
    public const int Marker_Gather_Instantly_Complete_Button = 30001;
    public const int Marker_GoodsBox_Item = 43000;
    public const int Marker_PlantNavigationButtonType = 60000;
    public const int Marker_PlantProductionSlot = 61101;
    public const int Marker_PlantStorageSlot = 61201;
    public const int Marker_PlantCurrentUpgradePlant = 61300;
    public const int Marker_PlantCurrentUpgradeUnit = 61301;
    public const int Marker_TowerPurchaseButton = 62001;
    public const int Marker_ResearchSlot_Upgrade = 63001;
    public const int Marker_ResearchSlot_Complete = 63501;
    public const int Marker_Hero_Quest_Add_Slot = 64000;
    public const int Marker_Hero_Quest_Slot_Item = 64101;
    public const int Marker_NotEquipGiant = 61501;
    public const int Marker_NotEquipTower = 61601;
    public const int Marker_AreaBtnStart = 70000;

    /// <summary>
    /// The ID-slot bases step by 100000 from hero to tower (1100000 to 1400000), and the item base
    /// stands apart at 10000000.
    /// </summary>
    public const int Marker_HeroIDSlot = 1100000;
    public const int Marker_CoreIDSlot = 1200000;
    public const int Marker_GiantIDSlot = 1300000;
    public const int Marker_TowerIDSlot = 1400000;
    public const int Marker_ItemIDSlot = 10000000;

    /// <summary>
    /// The index-slot bases follow the ID-slot bases with a leading 2 in place of 1 and a last
    /// digit of 1 rather than 0, e.g. 2100001 against 1100000 and 20000001 against 10000000.
    /// </summary>
    public const int Marker_HeroIndexSlot = 2100001;
    public const int Marker_CoreIndexSlot = 2200001;
    public const int Marker_GiantIndexSlot = 2300001;
    public const int Marker_TowerIndexSlot = 2400001;
    public const int Marker_ItemIndexSlot = 20000001;

    public const float CheckUIWaitTime = 1f;
    public const long ChatTimeRemoveDelay = 5000L;
    public const string None_Stat = "-"; //스텟이 없을때 출력되는 문자열
    public const string Core_Default_Stat = "?";
    public const int GameStatisticsColumnCount = 6; // 통계에 출력되는 아이템 갯수.
    public const string dungeonBossDefaultName = "???";
    public const int Tracker_Area2_CompleteStage = 29101; // 스테이지 클리어 시 팝업을 띄울 개수
    public const int Tracker_First10CoreSumGotcha = 4002;// 가이드 내 젬버튼이 보이는 회차 ( 10회 뽑기 가속 시작 - 신규유저 한정 )
    public const int Tracker_ChenSpecialBox = 6017; // 첸 스페셜 박스 보는 회차
	public const int Tracker_LaunchSpecialPackage = 6101; // 런칭 진행 중 특별 상품 팝업을 표시하는 스테이지 번호
    public const int ShopCrmPopupID = 1;
    public const int MaxNickNameLength = 16;
    /// <summary>
    /// Nicknames and guild names share the minimum of 4; only the maxima differ, 16 against 24.
    /// </summary>
    public const int MinNickNameLength = 4;
    public const int MaxGuildNameLength = 24;
    public const int MinGuildNameLength = 4;
    public const string NicknameEmptyMark = "--";
    /// <summary>
    /// NoneRanking has the same value, "-", as None_Stat, while NicknameEmptyMark uses two dashes.
    /// </summary>
    public const string NoneRanking = "-";
    public const int RewardItemColumnCount = 7;
    public const int GuildBuildingComingSoonLv = 999;
    /// <summary>
    /// 60 * 1000 = 60000.
    /// </summary>
    public const long MinuteMilliseconds = 60000L;
    /// <summary>
    /// HourMilliseconds is 60 * 60000 = 3600000.
    /// </summary>
    public const long HourMilliseconds = 3600000L;
    /// <summary>
    /// DayMilliseconds is 24 * 3600000 = 86400000. The long type keeps products such as 30 days
    /// (2592000000) from overflowing, although that value exceeds int.MaxValue.
    /// </summary>
    public const long DayMilliseconds = 86400000L;
    public const int IdSmeltStone = 60; // 스톤 제련 아이템 ID
    public const float CharacterMoveDuration = 0.3f; //캐릭터 이동 시간
}

public class Language
{
    public const string KO = "ko";
    public const string EN = "en";
    public const string ZHT = "zht";
    public const string ZHS = "zhs";
    public const string DE = "de";
    public const string FR = "fr";
    public const string JA = "ja";
}

public class CountryCode
{
    public const string KR = "KR";
}

/// <summary>
/// item_info.tsv 에 정의된 고정 아이디입니다. 변경시 서버 확인 필요
/// (코드 쪽에서 서버 응답을 파싱할때는 equip.type의 문자열 값을 이용하는데 아직 파서를 정의하지 못했습니다)
/// 서버에 미리 확인 요청하세요.
/// </summary>
public class SpecialItemID
{
    public const int BaseExp = 1;
    public const int Energy = 2;
    public const int GuildPoint = 9;
    public const int GuildCoin = 10;
    public const int Gold = 11;
    public const int Cash = 12;
    public const int Ether = 13;
    public const int Ethereum = 14;
    public const int DungeonToken = 15;
    public const int WorldBossToken = 16;
    public const int DarkEther = 21;
    public const int Lumber = 22;
    public const int Cubic = 23;
    public const int ArenaCurrency = 93;
    public const int CoreInventory = 99;
    public const int InscriptionEnchantPaper = 101;
    public const int NormalTicket = 201;    // 일반 (영웅스카웃)
    public const int SpecialTicket = 202;   // 스폐셜 (한정영웅스카우트)

    /// <summary>
    /// Maps 14 of the ids above to their player data field. BaseExp, WorldBossToken, CoreInventory,
    /// InscriptionEnchantPaper and any unlisted id fall through to PlayerDataFieldType.None; for
    /// example, 16 gives None.
    /// </summary>
    public static PlayerDataFieldType CovertToDataFieldType(int itemID)
    {
        // The case labels are the const ids, so two constants with the same value would be a
        // duplicate-label compile error.
        switch (itemID)
        {
            case SpecialItemID.Energy:
                return PlayerDataFieldType.Energy;
            case SpecialItemID.GuildPoint:
                return PlayerDataFieldType.GuildPoint;
            case SpecialItemID.GuildCoin:
                return PlayerDataFieldType.GuildCoin;
            case SpecialItemID.Gold:
                return PlayerDataFieldType.Gold;
            case SpecialItemID.Cash:
                return PlayerDataFieldType.Cash;
            case SpecialItemID.Ether:
                return PlayerDataFieldType.Ether;
            case SpecialItemID.Ethereum:
                return PlayerDataFieldType.Ethereum;
            case SpecialItemID.DungeonToken:
                return PlayerDataFieldType.DungeonToken;
            case SpecialItemID.DarkEther:
                return PlayerDataFieldType.DarkEther;
            case SpecialItemID.Lumber:
                return PlayerDataFieldType.Lumber;
            case SpecialItemID.Cubic:
                return PlayerDataFieldType.Cubic;
            case SpecialItemID.ArenaCurrency:
                return PlayerDataFieldType.ArenaCurrency;
            case SpecialItemID.NormalTicket:
                return PlayerDataFieldType.NormalTicket;
            case SpecialItemID.SpecialTicket:
                return PlayerDataFieldType.SpecialTicket;
        }
        return PlayerDataFieldType.None;
    }

    /// <summary>
    /// 아이템 아이디로부터 자원 enum 획득
    /// </summary>
    /// <param name="idItem">아이템 아이디</param>
    /// <returns>자원 enum</returns>
    public static RESOURCE ConvertToResource(int idItem)
    {
        // Only DarkEther, Lumber and Cubic (21, 22, 23) map to a resource. Every other id, such as
        // Gold (11), returns RESOURCE.ENDINDEX, which here stands for no match.
        switch (idItem)
        {
            case DarkEther:
                return RESOURCE.DARKETHER;
            case Lumber:
                return RESOURCE.LUMBER;
            case Cubic:
                return RESOURCE.CUBIC;
        }
        return RESOURCE.ENDINDEX;
    }
}

/// <summary>
/// Each string must equal a scene name exactly, numeric prefix included, for Unity to load that
/// scene by name.
/// </summary>
public class SceneName
{
    public const string Splash = "00_Splash";
    public const string Title = "0_Title";
    public const string Lobby = "1_Lobby";
    public const string Base = "2_Base";
    public const string PreGame = "3_PreGame";
    public const string GuildBase = "4_GuildBase";
}

/// <summary>
/// Codes are strings compared by string equality, so "1006" never equals the integer 1006.
/// NETWORK_ERROR is the only non-numeric value.
/// </summary>
public class ServerError
{
    public const string NETWORK_ERROR = "NETWORK_ERROR";
    public const string INVALID_VERSION = "1006";
    public const string IN_PROGRESS_ERROR = "10005";
    public const string ALREADY_PROCESSED_RECEIPT = "11003"; //이미 승인이 완료된 구매 건을 재요청 했을 경우
    public const string BUFF_EVENT_ERROR = "11009"; // 버프 이벤트 종료 후 조각 구매 막기
    public const string LOGIN_ERROR = "12005"; // 로그인 에러
    public const string OVERLAP_LOGIN = "12007"; // 이중 로그인 에러
    public const string BASE_RAID_TIME_OVER = "27006"; // 기지 난입 가능 시간 초과
    public const string BASE_RAID_BATTLE_ING = "27007"; // 기지 난입 중
    public const string PVP_HERO_SUMMARY = "28000";    // 모험가 요약 관련
    /// <summary>
    /// The entries are not sorted by code (33050 comes before 33028), so check the whole list for a
    /// duplicate before adding one.
    /// </summary>
    public const string NOT_GUILD_BATTLE_PERIOD = "33050"; // 공성전 시간이 아님
    public const string NOT_ENOUGH_GUILD_LEVEL = "33028"; // 길드 레벨이 부족함
    public const string MAX_LEVEL_TARGET_GUILD_BUILDING = "33030"; // 타겟 길드 건물 레벨이 이미 최대레벨임
    public const string ALREADY_GUILD_BATTLE_PLACEMENT_STATUS = "33034"; // 이미 배치 완료 상태
    public const string NOT_GIANT_OWNER_GUILD_MEMBER = "33035"; // 영웅의 주인인 길드원이 아님
    public const string SHORTAGE_GUILD_BATTLE_GIANT_COUNT = "33041"; // 출전 영웅수 미출전
    public const string NOT_YET_GUILD_BATTLE_GIANT_ALL_DESTROY = "33045"; // 아침석상 전체 파괴가 되지 않음
    public const string NOT_ENOUGH_GUILD_COIN = "33059"; // 길드 코인 부족
    public const string NOT_WORLD_BOSS_SEASON = "36003"; // 월드보스 시즌이 아님.
    public const string DUEL_DAILY_INVALID = "38005"; // 듀얼 일일 참가 제한 횟수 초과.
}
