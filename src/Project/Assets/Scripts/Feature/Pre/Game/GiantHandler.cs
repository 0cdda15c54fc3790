/*
 * Game-server client kept as one static instance. Each doXxx call goes through Request, which
 * clears pending rewards, counts the call as in flight, and encodes cmd and param pairs with
 * requestJsonString before posting them over HTTPClient. Its callback uncounts the call and runs
 * OnResponse. UpdateAccount writes AccountDataStore fields by reflection and collects UserDataFlag
 * bits, which OnResponse hands to updateUserDelegate once, before completing the request.
 * privateData is loaded from SecurityPlayerPrefs at construction and saved by SaveAccountConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using AL.Security;

// 게임 서버 핸들러
// doXxx() : {"type":"req","cmd":"xxx","param":{..}} 패킷을 게임 서버(Global.cfg "serverURL")에 보내고 요청 객체(GiantWebRequest)를 돌려준다.
// 응답의 evt는 evt<Cmd>(IDictionary)로 전달되어 AccountDataStore에 반영되고, 그 뒤 요청의 성공/실패 액션이 불린다.
public partial class GiantHandler
{
	private static GiantHandler _inst = new GiantHandler();
	public static GiantHandler Inst
	{
		get { return _inst; }
	}

	/// <summary>
	/// Login credentials persisted as JSON; Clear resets all four fields, and the stored copy
	/// changes only when SaveAccountConfig runs.
	/// </summary>
	public class PrivateData
	{
		public long uidSing;
		public string passCode;
		public string singLoginType;
		public string SingToken;

		public void Clear()
		{
			uidSing = 0;
			passCode = string.Empty;
			singLoginType = string.Empty;
			SingToken = string.Empty;
		}
	}

	private const string KEY_ACCOUNT_CONFIG = "AccountConfig";

	public PrivateData privateData = new PrivateData();
	public bool m_IsGuest;

	public Action<UserDataFlag> updateUserDelegate;
	public Action<DeckInfo> deckInfoDelegate;
	public Action extraBossResetTimeDelegate;
	public Action<List<GiantCoreEnchantResult>> onCoreEnchantEndDelegate;
	public Action<bool> onInscriptionEnchantEndDelegate;

	/// <summary>
	/// Starts from the device clock so serverTime has a value before evtTime rebases it.
	/// </summary>
	private long m_ServerTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	private Stopwatch m_ServerTimeWatch = Stopwatch.StartNew();

	private long m_UidUser;
	private string m_CSCode = string.Empty;

	/// <summary>
	/// Incremented for each sent request and decremented in its callback; isRequesting reads it.
	/// </summary>
	private int m_RequestCount;
	/// <summary>
	/// m_IsUpdated and m_UpdateFlag build up changes from UpdateAccount until the next OnResponse
	/// takes them.
	/// </summary>
	private bool m_IsUpdated;
	private UserDataFlag m_UpdateFlag;

	private SecurityPlayerPrefs m_SecurityPlayerPrefs = new SecurityPlayerPrefs();

	private GiantHandler()
	{
		// Runs once, when the static instance is created; with nothing stored, privateData keeps
		// its defaults.
		string json = m_SecurityPlayerPrefs.GetString(KEY_ACCOUNT_CONFIG);
		if (!string.IsNullOrEmpty(json))
			AL.Util.GetFields(privateData, AL.Util.JsonDecode(json));
	}

	// 서버 시간 (epoch ms) : 마지막 응답의 서버 시간 + 그 뒤 흐른 시간
	public long serverTime
	{
		// e.g. a last server time of 5,000,000 with 2,500 ms elapsed since evtTime gives
		// 5,002,500.
		get { return m_ServerTime + m_ServerTimeWatch.ElapsedMilliseconds; }
	}

	public bool isRequesting
	{
		get { return m_RequestCount > 0; }
	}

	public long GetUidUser()
	{
		return m_UidUser;
	}

	public string GetCSCode()
	{
		return m_CSCode;
	}

	public void SaveAccountConfig()
	{
		m_SecurityPlayerPrefs.SetString(KEY_ACCOUNT_CONFIG, AL.Util.JsonEncode2(privateData));
	}

	public void DoSetAlarm(int isAlarm, int isAlarmNight, Action success, Action<object> failure)
	{
		SingPlatformHandler.Inst.doSingSetAlarm(privateData, isAlarm, isAlarmNight, (error) =>
		{
			// success runs on a null error and failure otherwise; either callback may be null.
			if (error == null)
			{
				if (success != null)
					success();
			}
			else if (failure != null)
			{
				failure(error);
			}
		});
	}

	public static void DefaultRequestFailure(object error, Action onClose = null)
	{
		// A null error becomes an empty code, which is still looked up for its message text.
		string code = error == null ? string.Empty : error.ToString();
		// 기지가 약탈 당하는 중이면 약탈 팝업 (기지에서는 누르면 로비로 간다)
		if (code == ServerError.BASE_RAID_BATTLE_ING)
		{
			SystemPopupManager.Inst.ShowBaseLootingPopup().SetHidePopupAction(onClose);
			return;
		}
		SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetServerErrorText(code))
			.SetClickButtonAction(onClose);
	}

	#region Login
	// 플랫폼(Sing) 로그인 후 게임 서버 로그인 : 응답(evtLogin)으로 계정 전체가 AccountDataStore에 채워진다.
	public GiantWebRequest doLogin()
	{
		return Request("login",
			"gameCode", Global.cfg.GetString("gameCode", ""),
			"uidSing", privateData.uidSing,
			"token", privateData.SingToken,
			"version", Application.version);
	}

	public void evtLogin(IDictionary dic)
	{
		m_UidUser = Convert.ToInt64(dic["uidUser"]);
		m_CSCode = dic["csCode"].ToString();
		// m_IsGuest comes from the saved login type, not from the server reply.
		m_IsGuest = privateData.singLoginType == SingPlatformHandler.SingLoginType.guest.ToString();

		DeviceSaveManager.Inst.SetUID(m_UidUser, Convert.ToBoolean(dic["isSignup"]));

		// Passed with isClear true, unlike evtUpdate, which passes false.
		UpdateAccount((IDictionary)dic["account"], true);
		AccountDataStore.instance.InitAchievementEffect();
	}
	#endregion

	#region Request
	private GiantWebRequest Request(string cmd, params object[] param)
	{
		var req = new GiantWebRequest();

		// Each new request empties the store's reward list before any reply arrives; reward events
		// from the reply then add to it.
		AccountDataStore.instance.ClearReward();

		++m_RequestCount;
		new HTTPClient(this, Global.cfg.GetString("serverURL", "")).ALERequest(requestJsonString(cmd, param), (error) =>
		{
			--m_RequestCount;
			OnResponse(req, error);
		});

		return req;
	}

	private void OnResponse(GiantWebRequest req, object error)
	{
		if (m_IsUpdated)
		{
			// The flags are taken and cleared before the delegate runs, so it gets just the
			// changes since the last response, and anything set during it starts a new batch.
			UserDataFlag flag = m_UpdateFlag;
			m_IsUpdated = false;
			m_UpdateFlag = 0;

			if (updateUserDelegate != null)
				updateUserDelegate(flag);
		}

		// The request is completed only after updateUserDelegate has run.
		req.OnResponse(error);
	}

	/// <param name="param">key-value 형태로 전달</param>
	private string requestJsonString(string cmd, params object[] param)
	{
		var rootHashtable = new Hashtable { { "type", "req" }, { "cmd", cmd } };
		var paramTable = new Hashtable();
		// param holds alternating keys and values, so an odd count reads past the end and throws,
		// and a repeated key keeps its last value; e.g. (succEp, idSearch, 3, epNum, 2) gives type
		// req, cmd succEp, param {idSearch:3, epNum:2}.
		for (int i = 0; i < param.Length; i += 2)
		{
			paramTable[param[i]] = param[i + 1];
		}
		rootHashtable["param"] = paramTable;
		return AL.Util.JsonEncode2(rootHashtable);
	}

	// 덱 정보 : 저장된 덱과 다를 때만 saveDeck을 보낸다
	private Hashtable DeckParam(DECK_TYPE deckType, int[] deck, int deckCount)
	{
		return new Hashtable {
			{ "deckType", (int)deckType },
			{ "saveDeck", AccountDataStore.instance.ChangeSaveDeck(deckType, deck, deckCount) } };
	}
	#endregion

	#region Apply
	// 응답의 계정 데이터 : key = AccountDataStore의 필드 이름
	private void UpdateAccount(IDictionary dic, bool isClear)
	{
		var store = AccountDataStore.instance;

		foreach (DictionaryEntry entry in dic)
		{
			string key = entry.Key.ToString();
			switch (key)
			{
				case "guildBattleAttackLogs":
					// Attack and defense logs share one store method, told apart by the bool.
					store.UpdateGuildBattleLogList((IList)entry.Value, true);
					break;
				case "guildBattleDefenseLogs":
					store.UpdateGuildBattleLogList((IList)entry.Value, false);
					break;
				default:
					// GetField without binding flags finds only public fields; other keys are
					// skipped by continue and so set no update flag.
					FieldInfo field = typeof(AccountDataStore).GetField(key);
					if (field == null)
						continue;
					// The current value and isClear both go to UpdateValue, whose result replaces
					// the field.
					field.SetValue(store, AL.Util.UpdateValue(field.FieldType, field.GetValue(store), entry.Value, isClear));
					break;
			}

			m_IsUpdated = true;
			m_UpdateFlag |= GetUpdateFlag(key);

			if (key == "user")
				store.UpdateAccountInfo();
			// 기지 자원은 PlayerDataValues 가 baseData 에서 바로 읽는다: 등록자에게 알린다
			else if (key == "baseData")
			{
				PlayerDataStore.Notify(PlayerDataFieldType.DarkEther, store.baseData.darkether.ToString());
				PlayerDataStore.Notify(PlayerDataFieldType.Lumber, store.baseData.lumber.ToString());
				PlayerDataStore.Notify(PlayerDataFieldType.Cubic, store.baseData.cubic.ToString());
			}
		}
	}

	private static UserDataFlag GetUpdateFlag(string key)
	{
		switch (key)
		{
			case "achieve":
				return UserDataFlag.Achieve;
			case "giantStorage":
			case "resourceStorage":
				return UserDataFlag.BaseStorage;
		}
		// Keys without a mapped flag return 0, which adds nothing, but m_IsUpdated is still set,
		// so updateUserDelegate can run with flag 0.
		return 0;
	}
	#endregion
}
