/*
 * Keeps per-device player data as strings under fixed keys in one SecurityPlayerPrefs store, and
 * every write goes through SaveEncryption. Single values are written with ToString and read back
 * by LoadInt, LoadLong or LoadBool. Structured values are written with Util.JsonEncode2 and read
 * back through Util.JsonDecode and Util.GetFields. The static constructor creates the only
 * instance, which callers reach through Inst, and Initialize must run before other use because it
 * loads settings, the revenge-log cache and the three formation dictionaries. Formation saves
 * update those dictionaries in memory and then store each one whole, and SetUID deletes groups of
 * keys through Reset when the stored UID changes.
 */
using AL;
using AL.Security;
using EnumExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DeviceSaveManager
{
    /// <summary>
    /// Assigned once in the static constructor, so Inst is already set the first time the type is
    /// used.
    /// </summary>
    private static DeviceSaveManager _inst = null;
    public static DeviceSaveManager Inst { get { return DeviceSaveManager._inst; } }
	static DeviceSaveManager()
	{
        DeviceSaveManager._inst = new DeviceSaveManager();
    }
    /// <summary>
    /// Every load and save in this class goes through this one instance.
    /// </summary>
    public SecurityPlayerPrefs m_SecurityPlayerPrefs = new SecurityPlayerPrefs();

    // Terms
    private const string KEY_SAVED_TERMS_VERSION = "TermsVersion";

    // 리뷰 관련
    private const string KEY_SAVED_REVIEW_STATE = "IsReviewed";

    // UID 관련
    private const string KEY_SAVED_UID = "UID";

    // Login 관련
    private const string KEY_SAVED_CURRENT_SEARCHID = "CurrentSearchID";

    // Setting - 언어
    private const string KEY_SAVED_GAME_SETTING = "Game_Setting";
	/// <summary>
	/// Holds the game and sound settings together. gameSettingData and soundSettingData are taken
	/// from its gameData and soundData, so they must be taken again whenever this object is
	/// replaced.
	/// </summary>
	private SettingData settingData = new SettingData();
	public GameSettingData gameSettingData;
    public SoundSettingData soundSettingData;

    private const string KEY_SAVED_GAME_FORM_DATA = "Game_FormData";
    private const string KEY_SAVED_GAME_FORM_INDEX = "Game_FormIndex";
    private const string KEY_SAVED_GAME_FORM_AUTO_INDEX = "Game_FormAutoIndex";
    private const string KEY_SAVED_GAME_FORM_MYGROUP = "Game_Form_MyGroup";
    /// <summary>
    /// The outer key is the integer value of a GameFormType and the inner key is a formation slot
    /// index. The whole nested dictionary is stored on every save.
    /// </summary>
    private Dictionary<int, Dictionary<int, GameFormData>> m_GameFormDatas = new Dictionary<int, Dictionary<int, GameFormData>>();
    /// <summary>
    /// Holds the selected slot for each battle type, keyed by the GameFormBattleType value rather
    /// than the form type. Two battle types that map to the same form type can therefore keep
    /// different selections.
    /// </summary>
    private Dictionary<int, int> m_GameFormIndices = new Dictionary<int, int>();
    /// <summary>
    /// Holds the auto slot for each GameFormType. A form type with no entry reads as slot 0 through
    /// TryGetValue.
    /// </summary>
    private Dictionary<int, int> m_GameFormAutoIndices = new Dictionary<int, int>();

    // Setting - 자동,배속
    private const string KEY_SAVED_GAME_AUTOBATTLE_TYPE = "Game_AutoBattleType";
    private const string KEY_SAVED_GAME_BATTLESPEED = "Game_BattleSpeed";

    // InStage Data - 전투 진행상황
    private const string KEY_SAVED_INSTAGE_INFODATA = "InStage_InfoData";

    // 자동화57 - 파견설정
    private const string KEY_SAVED_AUTO_EXPLORATION_SETTING = "Auto_Exploration_Setting";

    // 코어팝업 - 진화확정제 코어 설정
    private const string KEY_SAVED_CORE_POPUP_FILTER_FLAG = "Core_Popup_Filter_Flag";
    private const string KEY_SAVED_CORE_POPUP_SALE_BATCH_FLAG = "Core_Popup_SALE_BATCH_Flag";
    private const string KEY_SAVED_CORE_POPUP_ENCHANT_BATCH_FLAG = "Core_Popup_ENCHANT_BATCH_Flag";
    private const string KEY_SAVED_CORE_POPUP_SORT_TYPE = "Core_Popup_Sort_Type";
    private const string KEY_SAVED_CORE_POPUP_SORT_IS_DESC = "Core_Popup_Sort_Is_DESC";

    private const string KEY_SAVED_CHAT_NOTI_TIMESTAMP = "Chat_Noti_TimeStamp";
    private const string KEY_SAVED_REVENGE_NOTI_TIMESTAMP = "Revenge_Noti_TimeStamp";
    private const string KEY_SAVED_REVENGE_NOTI = "Revenge_Noti";
    /// <summary>
    /// In-memory copy of the stored revenge log ids, read by CheckPvpRevengeLog. It stays null
    /// until Initialize runs.
    /// </summary>
    private List<long> m_pvpRevengeList;

    /// <summary>
    /// Private, so the instance from the static constructor is the only one. The two aliases point
    /// at the default SettingData until LoadGameSetting replaces it.
    /// </summary>
    private DeviceSaveManager()
    {
        this.gameSettingData = this.settingData.gameData;
        this.soundSettingData = this.settingData.soundData;
    }

    /// <summary>
    /// Must run before CheckPvpRevengeLog or Reset, because both of them use m_pvpRevengeList.
    /// </summary>
    public void Initialize()
    {
        this.LoadGameSetting();
        // When nothing is stored, or the stored data has no list, pvpNotiList is null and an empty
        // list is used instead. Otherwise the list is copied into a new List.
        var pvpNotiList = this.LoadPvpRevengeNotiList();
        if (pvpNotiList.pvpNotiList != null)
            this.m_pvpRevengeList = new(pvpNotiList.pvpNotiList);
        else this.m_pvpRevengeList = new();

        this.LoadGameFormInfos();
    }

    public int GetTermsVersion()
    {
        return LoadInt(KEY_SAVED_TERMS_VERSION, 0);
    }

    public void SaveTermsVersion(int version)
    {
        SaveEncryption(KEY_SAVED_TERMS_VERSION, version.ToString());
    }

    public bool IsReviewState()
    {
        return LoadBool(KEY_SAVED_REVIEW_STATE);
    }

    /// <summary>
    /// Always stores the text of true. Neither branch of Reset deletes this key, so the flag
    /// survives UID changes.
    /// </summary>
    public void SaveReviewState()
    {
        var isReview = true;
        SaveEncryption(KEY_SAVED_REVIEW_STATE, isReview.ToString());
    }

    public void SetUID(long uidUser, bool isSignup)
    {
        // Reads 0 when no UID has been saved. Example: stored 0 and uidUser 500 gives isReset
        // false, so keys are deleted only if isSignup is true. Stored 400 and uidUser 500 gives
        // isReset true, so Reset runs, fully when isSignup is true and partially otherwise. When
        // the two UIDs match, nothing is written.
        long currentUid = LoadLong(KEY_SAVED_UID, 0);

        if (currentUid == uidUser)
            return;

        ChangeUID(uidUser, /* Dont Use New UID -> currentUid != 0 */currentUid != 0, isSignup);

    }

    /// <summary>
    /// The new UID is written before any reset, and KEY_SAVED_UID is in neither delete list, so it
    /// is kept. isAllReset alone triggers a full reset even when isReset is false.
    /// </summary>
    private void ChangeUID(long uidUser, bool isReset, bool isAllReset)
    {
        // 이전 데이터 초기화
        SaveEncryption(KEY_SAVED_UID, uidUser.ToString());

        if(isReset || isAllReset)
            Reset(isAllReset);
    }

    private void Reset(bool isAllReset)
    {
        // The language is read before any key is deleted so that the full branch can write it
        // back. GetLanguage falls back to the configured default when no language is set.
        var curLang = Inst.GetLanguage();

        if (isAllReset)
        {
            // The full reset removes game settings, the exploration setting and the core popup
            // choices as well. Terms version, review state, UID and in-stage data are not in this
            // list and remain stored.
            var keys = new string[] {
                KEY_SAVED_CURRENT_SEARCHID,
                KEY_SAVED_GAME_SETTING,
                KEY_SAVED_GAME_FORM_DATA,
                KEY_SAVED_GAME_FORM_INDEX,
                KEY_SAVED_GAME_FORM_AUTO_INDEX,
                KEY_SAVED_GAME_FORM_MYGROUP,
                KEY_SAVED_GAME_AUTOBATTLE_TYPE,
                KEY_SAVED_GAME_BATTLESPEED,
                KEY_SAVED_AUTO_EXPLORATION_SETTING,
                KEY_SAVED_CORE_POPUP_FILTER_FLAG,
                KEY_SAVED_CORE_POPUP_SALE_BATCH_FLAG,
                KEY_SAVED_CORE_POPUP_ENCHANT_BATCH_FLAG,
                KEY_SAVED_CORE_POPUP_SORT_TYPE,
                KEY_SAVED_CORE_POPUP_SORT_IS_DESC,
                KEY_SAVED_CHAT_NOTI_TIMESTAMP,
                KEY_SAVED_REVENGE_NOTI_TIMESTAMP,
                KEY_SAVED_REVENGE_NOTI,
            };
            for(int i = 0; i < keys.Length; i++)
            {
                m_SecurityPlayerPrefs.DeleteKey(keys[i]);
            }

            // The settings key deleted above is written again at once, from reset defaults plus
            // the kept language. The sleep timeout is then applied again to match the reset
            // isPreventSleep value.
            gameSettingData.Reset();
            soundSettingData.Reset();
            gameSettingData.currentLanguage = curLang;
            SaveGameSettingData();
            this.SetSleepTimeout();

            this.m_pvpRevengeList.Clear();
        }
        else
        {
            // The partial reset keeps game settings, the exploration setting and the core popup
            // filter, batch and sort choices. It removes the login, formation, battle control and
            // notification keys.
            var keys = new string[] {
                KEY_SAVED_CURRENT_SEARCHID,
                KEY_SAVED_GAME_FORM_DATA,
                KEY_SAVED_GAME_FORM_INDEX,
                KEY_SAVED_GAME_FORM_AUTO_INDEX,
                KEY_SAVED_GAME_FORM_MYGROUP,
                KEY_SAVED_GAME_AUTOBATTLE_TYPE,
                KEY_SAVED_GAME_BATTLESPEED,
                KEY_SAVED_CHAT_NOTI_TIMESTAMP,
                KEY_SAVED_REVENGE_NOTI_TIMESTAMP,
                KEY_SAVED_REVENGE_NOTI,
            };
            for(int i = 0; i < keys.Length; i++)
            {
                m_SecurityPlayerPrefs.DeleteKey(keys[i]);
            }
        }

        // Both branches clear the formation caches, matching the formation keys they deleted, so
        // lookups find no slots until new ones are saved.
        this.m_GameFormDatas.Clear();
        this.m_GameFormIndices.Clear();
        this.m_GameFormAutoIndices.Clear();
    }

    public int LoadCurrentSearchID()
    {
        return LoadInt(KEY_SAVED_CURRENT_SEARCHID, 0);
    }

    public void SaveCurrentSearchID(int idSearch)
    {
        SaveEncryption(KEY_SAVED_CURRENT_SEARCHID, idSearch.ToString());
    }

    public void LoadGameSetting()
    {
        var json = m_SecurityPlayerPrefs.GetString(KEY_SAVED_GAME_SETTING);
        // When no settings are stored, the current settingData is kept, so defaults from the
        // constructor or the last reset stay in effect.
        if(!string.IsNullOrEmpty(json))
            this.settingData = (SettingData)Util.GetFields(settingData, Util.JsonDecode(json));
        // GetFields may return a different object, so the aliases are taken again. Without this
        // step they would keep pointing at the old data.
        this.gameSettingData = this.settingData.gameData;
        this.soundSettingData = this.settingData.soundData;

        var curLang = this.gameSettingData.currentLanguage;
        // Passes the stored language as it is, without the configured default that GetLanguage
        // applies when it is empty.
        BuiltInTextAdder.inst.AddBuiltInString(curLang);

        // 절전 모드
        this.SetSleepTimeout();
    }

    public void SaveGameSettingData()
    {
        // Serializes the game and sound settings together under one key, so saving after a change
        // to either part writes both.
        this.SaveGameSetting(this.GetGameSettingDataJson());
    }

    public void SaveGameSetting(string _json)
    {
        SaveEncryption(KEY_SAVED_GAME_SETTING, _json);
    }

    public string GetGameSettingDataJson()
    {
        return this.settingData.ToJson();
    }

    /// <summary>
    /// Maps isPreventSleep to Unity's Screen.sleepTimeout: true keeps the screen on, and false
    /// leaves it to the system setting.
    /// </summary>
    private void SetSleepTimeout()
    {
        if (this.gameSettingData.isPreventSleep == true)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    //--- 언어설정 세이브
    public string GetLanguage()
    {
        // Example: an empty currentLanguage returns the config value defaultLanguage, or an empty
        // string if that is also missing. The fallback is not written back to the settings.
        var curLang = this.gameSettingData.currentLanguage;
        if (string.IsNullOrEmpty(curLang))
        {
            curLang = Global.cfg.GetString("defaultLanguage", "");
        }
        return curLang;
    }

    public void SaveLanguage(string language)
    {
        this.gameSettingData.currentLanguage = language;
        this.SaveGameSettingData();
    }

    public bool IsCurrentLanguageEqual(string language)
    {
        // Because this goes through GetLanguage, an unset language matches the configured default.
        var curLang = GetLanguage();
        return curLang == language;
    }

    //--- 진형 세이브
    private void LoadGameFormInfos()
    {
        // Each cache is cleared before decoding, so a key with nothing stored leaves an empty
        // dictionary. Stored entries are filled in through Util.GetDictFields.
        this.m_GameFormDatas.Clear();
        if (IsExistsKey(KEY_SAVED_GAME_FORM_DATA))
        {
            var json = m_SecurityPlayerPrefs.GetString(KEY_SAVED_GAME_FORM_DATA);
            Util.GetDictFields(this.m_GameFormDatas, Util.JsonDecode(json));
        }
        this.m_GameFormIndices.Clear();
        if (IsExistsKey(KEY_SAVED_GAME_FORM_INDEX))
        {
            var json = m_SecurityPlayerPrefs.GetString(KEY_SAVED_GAME_FORM_INDEX);
            Util.GetDictFields(this.m_GameFormIndices, Util.JsonDecode(json));
        }
        this.m_GameFormAutoIndices.Clear();
        if (IsExistsKey(KEY_SAVED_GAME_FORM_AUTO_INDEX))
        {
            var json = m_SecurityPlayerPrefs.GetString(KEY_SAVED_GAME_FORM_AUTO_INDEX);
            Util.GetDictFields(this.m_GameFormAutoIndices, Util.JsonDecode(json));
        }
    }

    private void SaveGameFormInfos()
    {
        SaveEncryption(KEY_SAVED_GAME_FORM_DATA, Util.JsonEncode2(this.m_GameFormDatas));
        SaveEncryption(KEY_SAVED_GAME_FORM_INDEX, Util.JsonEncode2(this.m_GameFormIndices));
        SaveEncryption(KEY_SAVED_GAME_FORM_AUTO_INDEX, Util.JsonEncode2(this.m_GameFormAutoIndices));
    }

    /// <summary>
    /// GameFormData(전체 유저의 battleType별 Data 목록), (유저가 선택한)myGroup, (유저가 선택한)gameFormIndex를 반환
    /// </summary>
    public void LoadGameFormData(GameFormBattleType battleType, int myGroup, out GameFormData gameFormData, out int gameFormIndex, out bool isGameFormAutoIndex)
    {
        this.LoadGameFormData(battleType, out gameFormData, out gameFormIndex);
        // The stored group reads 0 when none was saved. Example: GroupBattle with myGroup 3 while
        // 2 is stored sets every hero id to 0 and every auto-skill flag to true on the returned
        // data. Other battle types, and a matching group, get the data unchanged.
        if (battleType == GameFormBattleType.GroupBattle && myGroup != LoadGameFormMyGroup())
        {
            if (gameFormData != null)
            {
                for (int i = 0; i < gameFormData.idHeroes.Length; ++i)
                {
                    gameFormData.idHeroes[i] = 0;
                }
                for (int i = 0; i < gameFormData.isAutoSkillEnables.Length; ++i)
                {
                    gameFormData.isAutoSkillEnables[i] = true;
                }
            }
        }
        // The auto check is keyed by form type, while gameFormIndex came from the battle-type map.
        // With neither entry saved, both sides are 0, so slot 0 reads as the auto slot.
        isGameFormAutoIndex = IsGameFormAutoIndex(battleType.GetGameFormType(), gameFormIndex);
    }

    /// <summary>
    /// (유저가 선택한) GameFormData(유저의 battleType별 Data), ui에 표시할 gameFormIndex를 반환
    /// </summary>
    public void LoadGameFormData(GameFormBattleType battleType, out GameFormData gameFormData, out int gameFormIndex)
    {
        // The slot comes from the battle-type key and the data from the form-type key. A missing
        // slot entry yields 0, and a missing form type or slot yields null data.
        int gameFormType = (int)battleType.GetGameFormType();

        this.m_GameFormIndices.TryGetValue((int)battleType, out gameFormIndex);
        this.m_GameFormDatas.TryGetValue(gameFormType, out var _gameFormDatas);
        if (_gameFormDatas != null
            && _gameFormDatas.ContainsKey(gameFormIndex))
        {
            gameFormData = _gameFormDatas[gameFormIndex];
        }
        else gameFormData = null;
    }
    public GameFormData LoadGameFormData(GameFormBattleType battleType)
    {
        LoadGameFormData(battleType, out var gameFormData, out var gameFormIndex);
        return gameFormData;
    }

    /// <summary>
    /// gameFormIndex의 GameFormData(유저의 gameFormType별 Data), gameFormIndex가 GameFormAuoIndex인지 체크
    /// </summary>
    public void LoadGameFormData(GameFormType gameFormType, int gameFormIndex, out GameFormData gameFormData, out bool isGameFormAutoIndex)
    {
        int intGameFormType = (int)gameFormType;

        // Unlike the battle-type overloads, this one adds an empty slot map for a form type it has
        // not seen, only in memory. That keeps the indexer below from failing on the outer key,
        // and an unsaved slot yields null.
        if (this.m_GameFormDatas.ContainsKey(intGameFormType) == false)
            this.m_GameFormDatas.Add(intGameFormType, new Dictionary<int, GameFormData>());
         
        this.m_GameFormDatas[intGameFormType].TryGetValue(gameFormIndex, out gameFormData);
        // Only these three form types can report an auto slot, and every other type gets false.
        // Example: PvpGroupBattle with no saved auto index gives true for slot 0 and false for
        // slot 1.
        switch (gameFormType)
        {
            case GameFormType.PvpGroundBattle:
            case GameFormType.PvpGroupBattle:
            case GameFormType.GroupBattle:
                this.m_GameFormAutoIndices.TryGetValue(intGameFormType, out var formAutoIndex);
                isGameFormAutoIndex = formAutoIndex == gameFormIndex;
                break;
            default:
                isGameFormAutoIndex = false;
                break;
        }
    }

    /// <summary>
    /// (유저가 선택한) GameFormData(유저의 gameFormType별 Data)를 반환
    /// </summary>
    public GameFormData LoadGameFormAutoData(GameFormType gameFormType)
    {
        LoadGameFormAutoData(gameFormType, out var gameFormAutoIndex, out var gameFormData);
        return gameFormData;
    }

    /// <summary>
    /// (유저가 선택한) GameFormData(유저의 gameFormType별 Data), ui에 표시할 gameFormIndex를 반환
    /// </summary>
    public void LoadGameFormAutoData(GameFormType gameFormType, out int gameFormIndex, out GameFormData gameFormData)
    {
        int intGameFormType = (int)gameFormType;

        // Both the slot and the data are looked up by form type here, and the slot defaults to 0
        // when no auto index was saved.
        this.m_GameFormAutoIndices.TryGetValue(intGameFormType, out gameFormIndex);
        this.m_GameFormDatas.TryGetValue(intGameFormType, out var _gameFormDatas);
        if (_gameFormDatas != null
            && _gameFormDatas.ContainsKey(gameFormIndex))
        {
            _gameFormDatas.TryGetValue(gameFormIndex, out gameFormData);
        }
        else gameFormData = null;
    }

    public void SaveGameFormData(GameFormBattleType battleType, int myGroup, GameFormData data, int gameFormIndex)
    {
        // battleType이 힘의시험 일때는 myGroup 를 저장한다    
        GameFormType gameFormType = battleType.GetGameFormType();
        // Only the GroupBattle form type stores myGroup, and the group check in LoadGameFormData
        // compares against it later. The data is stored by form type and the selected slot by
        // battle type, and each is written at once.
        if (gameFormType == GameFormType.GroupBattle)
            this.SaveGameFormMyGroup(myGroup);

        this.SaveGameFormData(gameFormType, data, gameFormIndex);
        this.SaveGameFormIndex(battleType, gameFormIndex);
    }

    public void SaveGameFormData(GameFormType gameFormType, GameFormData data, int gameFormIndex, bool isGameFormAutoIndex)
    {
        this.SaveGameFormData(gameFormType, data, gameFormIndex);
        // The auto slot moves only when this flag is true. False leaves any earlier auto slot in
        // place.
        if (isGameFormAutoIndex)
        {
            this.SaveGameFormAutoIndex(gameFormType, gameFormIndex);
        }
    }

    private void SaveGameFormData(GameFormType gameFormType, GameFormData data, int gameFormIndex)
    {
        int intGametFormType = (int)gameFormType;
        if (this.m_GameFormDatas.ContainsKey(intGametFormType) == false)
            this.m_GameFormDatas.Add(intGametFormType, new Dictionary<int, GameFormData>());

        // An existing slot is overwritten, and the nested map for every form type is encoded and
        // stored again.
        this.m_GameFormDatas[intGametFormType][gameFormIndex] = data;
        SaveEncryption(KEY_SAVED_GAME_FORM_DATA, Util.JsonEncode2(this.m_GameFormDatas));
    }

    private void SaveGameFormIndex(GameFormBattleType battleType, int gameFormIndex)
    {
        // The whole index map is stored again, not just the changed entry.
        this.m_GameFormIndices[(int)battleType] = gameFormIndex;
        SaveEncryption(KEY_SAVED_GAME_FORM_INDEX, Util.JsonEncode2(this.m_GameFormIndices));
    }

    private bool IsGameFormAutoIndex(GameFormType gameFormType, int gameFormIndex)
    {
        int intFormAutoIndex;
        // A form type with no auto entry yields 0, so slot 0 counts as auto until another slot is
        // saved.
        this.m_GameFormAutoIndices.TryGetValue((int)gameFormType, out intFormAutoIndex);
        return intFormAutoIndex == gameFormIndex;
    }
    private void SaveGameFormAutoIndex(GameFormType gameFormType, int gameFormIndex)
    {
        this.m_GameFormAutoIndices[(int)gameFormType] = gameFormIndex;
        SaveEncryption(KEY_SAVED_GAME_FORM_AUTO_INDEX, Util.JsonEncode2(this.m_GameFormAutoIndices));
    }

    private int LoadGameFormMyGroup()
    {
        return LoadInt(KEY_SAVED_GAME_FORM_MYGROUP, 0);
    }

    private void SaveGameFormMyGroup(int myGroup)
    {
        SaveEncryption(KEY_SAVED_GAME_FORM_MYGROUP, myGroup.ToString());
    }

    //--- 자동,배속 세이브, 전투중에 변경가능하기 때문에
    public AutoBattleType LoadGameAutoBattleType()
    {
        //AutoBattleType.None : 자동끄기, AutoBattleType.Auto : 자동켜기, AutoBattleType.AutoRepeat : 자동켜기 + 다시하기
        return (AutoBattleType)LoadInt(KEY_SAVED_GAME_AUTOBATTLE_TYPE, (int)AutoBattleType.Auto);
    }
    /// <summary>
    /// Stored as the enum's integer value and cast back on load, which returns Auto when nothing is
    /// stored.
    /// </summary>
    public void SaveGameAutoBattleType(AutoBattleType type)
    {
        SaveEncryption(KEY_SAVED_GAME_AUTOBATTLE_TYPE, ((int)type).ToString());
    }

    /// <summary>
    /// Holds an index rather than a speed value, and reads 0 when nothing is saved.
    /// </summary>
    public int LoadGameBattleSpeed()
    {
        return LoadInt(KEY_SAVED_GAME_BATTLESPEED, 0);
    }
    public void SaveGameBattleSpeed(int index)
    {
        SaveEncryption(KEY_SAVED_GAME_BATTLESPEED, index.ToString());
    }

    // 전투씬 진행 데이터
    public bool IsSavedInStageInfoData()
    {
        // True only while a non-empty string is stored, so an empty json passed to SaveInStageData
        // reads as nothing saved.
        return IsExistsKey(KEY_SAVED_INSTAGE_INFODATA);
    }
    public InStageInfoData LoadInStageInfoData()
    {
        // Returns default(InStageInfoData) when nothing is stored.
        return LoadData<InStageInfoData>(KEY_SAVED_INSTAGE_INFODATA, default);
    }

    public void SaveInStageData(string _json)
    {
        // Stores JSON built by the caller, as given, for LoadInStageInfoData to decode.
        SaveEncryption(KEY_SAVED_INSTAGE_INFODATA, _json);
    }

    // 자동화 57
    public AutoExplorationSettingData LoadAutoExplorationSetting()
    {
        var result = new AutoExplorationSettingData();
        // Reset always runs on the new object, which is returned as is only when nothing is
        // stored. Otherwise it is passed to Util.GetFields together with the decoded JSON.
        return LoadData<AutoExplorationSettingData>(KEY_SAVED_AUTO_EXPLORATION_SETTING, result.Reset());
    }
    public void SaveAutoExplorationSetting(AutoExplorationSettingData data)
    {
        SaveEncryption(KEY_SAVED_AUTO_EXPLORATION_SETTING, Util.JsonEncode2(data));
    }

    public bool LoadCoreListPopupSortIsDESC()
    {
        // Reads back the text written by bool.ToString, and returns false when nothing is stored.
        return LoadBool(KEY_SAVED_CORE_POPUP_SORT_IS_DESC);
    }
    public void SaveCoreListPopupSortIsDESC(bool isDESC)
    {
        SaveEncryption(KEY_SAVED_CORE_POPUP_SORT_IS_DESC, isDESC.ToString());
    }

    // 코어 팝업 필터 세이브
    public CoreFilterFlag LoadCorePopupFilterFlag()
    {
        return LoadData<CoreFilterFlag>(KEY_SAVED_CORE_POPUP_FILTER_FLAG, default);
    }
    public void SaveCorePopupFilterFlag(string _json)
    {
        SaveEncryption(KEY_SAVED_CORE_POPUP_FILTER_FLAG, _json);
    }

    // 코어 판매 일괄선택 저장
    public CoreBatchFilterFlag LoadCoreSaleBatchFilterFlag()
    {
        // Works like LoadData, except that only the empty case gets ResetBatch. Stored JSON is
        // decoded onto a fresh object that has not been through ResetBatch.
        var json = m_SecurityPlayerPrefs.GetString(KEY_SAVED_CORE_POPUP_SALE_BATCH_FLAG);
        var result = new CoreBatchFilterFlag();
        if (string.IsNullOrEmpty(json))
        {
            return result.ResetBatch();
        }

        return (CoreBatchFilterFlag)Util.GetFields(result, Util.JsonDecode(json));
    }
    public void SaveCoreSaleBatchFilterFlag(string _json)
    {
        SaveEncryption(KEY_SAVED_CORE_POPUP_SALE_BATCH_FLAG, _json);
    }

    // 코어 진화 일괄선택 저장
    public CoreBatchFilterFlag LoadCoreEnchantBatchFilterFlag()
    {
        // Same handling as the sale batch loader but under its own key, so the two batch
        // selections stay separate.
        var json = m_SecurityPlayerPrefs.GetString(KEY_SAVED_CORE_POPUP_ENCHANT_BATCH_FLAG);
        var result = new CoreBatchFilterFlag();
        if (string.IsNullOrEmpty(json))
        {
            return result.ResetBatch();
        }

        return (CoreBatchFilterFlag)Util.GetFields(result, Util.JsonDecode(json));
    }
    public void SaveCoreEnchantBatchFilterFlag(string _json)
    {
        SaveEncryption(KEY_SAVED_CORE_POPUP_ENCHANT_BATCH_FLAG, _json);
    }

    // 코어 팝업 정렬 유형 세이브
    public int LoadCorePopupSortType()
    {
        return LoadInt(KEY_SAVED_CORE_POPUP_SORT_TYPE, 0);
    }
    public void SaveCorePopupSortType(int type)
    {
        SaveEncryption(KEY_SAVED_CORE_POPUP_SORT_TYPE, type.ToString());
    }

    public long LoadChatNotiTimeStamp()
    {
        return LoadLong(KEY_SAVED_CHAT_NOTI_TIMESTAMP);
    }

    public void SaveLastGuildChatTimeStamp()
    {
        // Takes the timestamp from ChatManager instead of a parameter. LoadChatNotiTimeStamp later
        // parses it as a long.
        string strGuildChatLast = ChatManager.Inst.GetLatestGuildChatTimeStamp().ToString();
        SaveEncryption(KEY_SAVED_CHAT_NOTI_TIMESTAMP, strGuildChatLast);
    }

    public long LoadPvpRevengeNotiTimeStamp()
    {
        return LoadLong(KEY_SAVED_REVENGE_NOTI_TIMESTAMP);
    }

    public void SavePvpRevengeNotiTimeStamp(string _json)
    {
        // LoadPvpRevengeNotiTimeStamp reads this value back with long.Parse, so anything other
        // than integer text makes that load throw.
        SaveEncryption(KEY_SAVED_REVENGE_NOTI_TIMESTAMP, _json);
    }

    public PvpRevengeNotiData LoadPvpRevengeNotiList()
    {
        return LoadData<PvpRevengeNotiData>(KEY_SAVED_REVENGE_NOTI, new());
    }

    /// <summary>
    /// Upper bound on stored revenge log ids. Once this many are held, the oldest is dropped before
    /// a new one is added.
    /// </summary>
    private const int MaxPvpLogClientData = 20;
    /// <summary>
    /// 보복 버튼 노출 체크용 PVP Info 저장
    /// </summary>
    public void AddPvpRevengeLogList(long idLog)
    {
        // Loads the stored list again instead of using m_pvpRevengeList, then stores it whole.
        // Example: with 20 ids held, a new id removes the entry at index 0 and is appended,
        // leaving 20. An id already present changes nothing, but the list is still written.
        var pvpNotiList = this.LoadPvpRevengeNotiList();
        // 중복 idLog는 제거
        if (!pvpNotiList.pvpNotiList.Contains(idLog))
        {
            // 20개만 기록
            if (pvpNotiList.pvpNotiList.Count >= MaxPvpLogClientData)
                pvpNotiList.pvpNotiList.RemoveAt(0);

            // 추가
            pvpNotiList.pvpNotiList.Add(idLog);

            // The cache is replaced with a copy only when the list changed.
            this.m_pvpRevengeList = pvpNotiList.pvpNotiList.ToList();
        }
        SaveEncryption(KEY_SAVED_REVENGE_NOTI, Util.JsonEncode2(pvpNotiList));
    }

    public bool CheckPvpRevengeLog(long idLog)
    {
        // Checks only the in-memory list, which Initialize and AddPvpRevengeLogList keep in step
        // with storage.
        return this.m_pvpRevengeList.Contains(idLog);
    }

    private bool IsExistsKey(string _key)
    {
        // An empty stored string counts as a missing key.
        return !string.IsNullOrEmpty(m_SecurityPlayerPrefs.GetString(_key));
    }

    private T LoadData<T>(string _key, T result)
    {
        // The caller's result is the fallback when storage is empty, and it is also the object
        // passed to Util.GetFields with the decoded JSON. Whatever GetFields returns is cast to T.
        var json = m_SecurityPlayerPrefs.GetString(_key);
        if (string.IsNullOrEmpty(json))
        {
            return result;
        }

        return (T)Util.GetFields(result, Util.JsonDecode(json));
    }

    private int LoadInt(string _key, int defaultValue = 0)
    {
        var str = m_SecurityPlayerPrefs.GetString(_key);
        if (string.IsNullOrEmpty(str))
        {
            return defaultValue;
        }

        // Only an empty or missing value falls back to the default. int.Parse throws
        // FormatException on text that is not a number and OverflowException outside the Int32
        // range.
        return int.Parse(str);
    }

    private long LoadLong(string _key, long defaultValue = 0)
    {
        var str = m_SecurityPlayerPrefs.GetString(_key);
        if (string.IsNullOrEmpty(str))
        {
            return defaultValue;
        }

        // Same rule as LoadInt, but with the Int64 range.
        return long.Parse(str);
    }

    private bool LoadBool(string _key, bool defaultValue = false)
    {
        var str = m_SecurityPlayerPrefs.GetString(_key);
        if (string.IsNullOrEmpty(str))
        {
            return defaultValue;
        }

        // bool.Parse accepts True or False in any case, as written by bool.ToString, and throws on
        // anything else.
        return bool.Parse(str);
    }

    private void SaveEncryption(string _key, string _value)
    {
        // The single write path for this class. Values reach SecurityPlayerPrefs.SetString exactly
        // as passed.
        m_SecurityPlayerPrefs.SetString(_key, _value);
    }
}
