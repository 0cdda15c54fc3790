/*
 * Talks to the login and billing server over HTTP: guest and Google login, alarm settings, in-app
 * purchase receipt checks and purchase finishing, plus handlers for events the server sends back.
 * Each request is a JSON envelope with type "req", a cmd name and a param table, sent through the
 * HTTPClient that setURL creates, so setURL must run before any request. The evt methods update
 * state the request methods depend on: the pending purchase list, the account data stored in
 * GiantHandler, notices and maintenance text. Purchase flows block input and show the connecting
 * indicator while each store or server call is under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using AL;
using System.Text;
using SA.Android.Vending.Billing;

public class SingPlatformHandler
{
	//C#에서 정상적인 싱가폴로 접속하기 위한 헨들러

	private static SingPlatformHandler _inst = new SingPlatformHandler();
	public static SingPlatformHandler Inst
	{
		get { return _inst; }
	}

	/// <summary>
	/// Purchases the server reports as not yet finished; filled by evtIapList and evtIapPurchase,
	/// trimmed by evtIapFinish and doIapFinish, and matched by bypassInfo.
	/// </summary>
	List<SingPurchase> m_singPurchaseList = new List<SingPurchase>();
	public List<SingPurchase> SingPurchaseList
	{
		get { return m_singPurchaseList; }
	}

	/// <summary>
	/// Only these two exact server messages count as final failures; any other error text leads to
	/// a retry popup in SingIapPurchase.
	/// </summary>
	private bool IsSingIapError(string errorMsg)
	{
		if (errorMsg == "Error: Invalid Receipt" ||
			errorMsg == "Error: Server Error")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Holds the callback from the latest login call; evtBlock passes the block message to it.
	/// </summary>
	private Action<string> m_BlockUserCB;

	#region In-App
	/// <summary>
	/// SetBlock and ReleaseBlock are used in pairs around each store and server call, with this as
	/// the InputBlocker owner.
	/// </summary>
	private void SetBlock()
	{
		LoadingManager.inst.Connecting(true, true);
		InputBlocker.inst.SetBlock(this);
	}

	private void ReleaseBlock()
	{
		LoadingManager.inst.Connecting(false, true);
		InputBlocker.inst.ResetBlock(this);
	}

	/// <summary>
	/// Runs the store purchase, then sends its receipt to the server; the store purchase is
	/// completed and SucCB called only after the server accepts the receipt.
	/// </summary>
	public void DoIapPurchase(string productID, Action<SingPurchase> SucCB, Action<object> FailCB)
	{
		SetBlock();
		InappManager.Inst.Purchase(productID, (suc, result) =>
		{
			ReleaseBlock();

			if (suc)
			{
				SingIapPurchase(result.Purchase,
				() =>
				{
					InappManager.Inst.PurchaseComplete(productID);
					// Takes the newest pending purchase, relying on evtIapPurchase having appended
					// the server's entry before this callback runs; the list must not be empty
					// here.
					SingPurchase purchase = m_singPurchaseList[m_singPurchaseList.Count - 1];
					SucCB(purchase);
				},
				(error) =>
				{
					FailCB(error);
				});
			}
			else
			{
				FailCB(result.Error);
			}
		});
	}

	private void DisplayRetryPopup(object error, Action retryCB)
	{
		string msg = Util.StringFormat("error : {0} \n{1}", error, Datatable.Inst.GetUIText(UITextEnum.SERVER_NETWORK_FAIL_RETRY));
		SuperOverlayPopupManager.Inst.ShowOneButtonPopup(msg).
			SetClickButtonAction(retryCB).
			SetAlias("superoverlaynetworkpopup");
	}

	private void SingIapPurchase(AN_Purchase purchase, Action sucessCB, Action<object> errorCB)
	{
		// Retry resends the same purchase with the same callbacks, and repeats each time the popup
		// button is pressed.
		Action retry = () => { SingIapPurchase(purchase, sucessCB, errorCB); };

		SetBlock();
		doIapPurchase(purchase, (error) =>
		{
			ReleaseBlock();

			if (error == null)
			{
				sucessCB();
			}
			else
			{
				// Final errors show the message and report to errorCB; other errors report nothing
				// yet and only offer a retry.
				if (IsSingIapError(error.ToString()))
				{
					SuperOverlayPopupManager.Inst.ShowOneButtonPopup(error.ToString());
					errorCB(error);
				}
				else
				{
					DisplayRetryPopup(error, retry);
				}
			}
		});
	}

	private void doIapPurchase(AN_Purchase purchase, Action<object> resultCB)
	{
		var param = new SingIapPurchaseParam();
		param.gameCode = Global.cfg.GetString("gameCode", "");
		param.type = SingLoginType.google.ToString();
		param.uidSing = GiantHandler.Inst.privateData.uidSing;
		param.info = new SingIapInfo();
		param.info.country = PlatformManager.Inst.ConnectCountry;
		param.info.currency = InappManager.Inst.GetInappCurrency(purchase.ProductId);
		param.receipt = purchase.OriginalJson;
		param.signature = purchase.Signature;

		// Encoding the struct and decoding it again puts param into the envelope as decoded JSON
		// data instead of the struct itself.
		var pk = requestJsonStringObject("iapPurchase", Util.JsonDecode(Util.JsonEncode2(param)));
		_httpClient.ALERequest(pk, resultCB);
	}

	public void doIapList(Action<object> cb)
	{
		// Arguments alternate key and value, as requestJsonString expects.
		var pk = requestJsonString("iapList",
			"gameCode", Global.cfg.GetString("gameCode", ""),
			"uidSing", GiantHandler.Inst.privateData.uidSing);
		_httpClient.ALERequest(pk, cb);
	}

	//외부 프로세서 대체로 자동 호출
	public void DoIapFinish(SingPurchase purchase)
	{
		// The server's reply is ignored.
		doIapFinish(purchase, (object error) => { });
	}

	private void doIapFinish(SingPurchase purchase, Action<object> cb)
	{
		// The local entry is removed before the request is sent, so it is gone whatever the reply.
		removeSingPurchase(purchase.bypassInfo);

		var pk = requestJsonString("iapFinish",
			"gameCode", Global.cfg.GetString("gameCode", ""),
			"uidSing", GiantHandler.Inst.privateData.uidSing,
			"bypassInfo", purchase.bypassInfo);
		_httpClient.ALERequest(pk, cb);
	}

	private void removeSingPurchase(string bypassInfo)
	{
		// Removes only the first entry with a matching bypassInfo; no match leaves the list
		// unchanged.
		int index = m_singPurchaseList.FindIndex((purchase) => { return purchase.bypassInfo == bypassInfo; });
		if (index != -1)
		{
			m_singPurchaseList.RemoveAt(index);
		}
	}

	public struct SingIapPurchaseParam
	{
		public string gameCode;
		public string type;
		public object uidSing;
		public SingIapInfo info;
		public string receipt;
		public string signature;
	}

	public class SingIapInfo
	{
		public string currency;
		public float price;
		public string title;
		public string country;
	}

	public struct SingPurchase
	{
		public string type;
		public string idProduct;
		public string bypassInfo;
	}

	public void evtIapFinish(IDictionary dic)
	{
		var bypassInfo = Util.StringFormat("{0}", dic["bypassInfo"]);
		removeSingPurchase(bypassInfo);
	}

	public void evtIapPurchase(IDictionary dic)
	{
		SingPurchase purchase = new SingPurchase();
		// The result is cast and assigned back because SingPurchase is a struct.
		purchase = (SingPurchase)Util.GetFields(purchase, dic);
		m_singPurchaseList.Add(purchase);
	}

	public void evtIapList(IDictionary dic)
	{
		// Replaces rather than merges: the server's list becomes the whole pending set.
		m_singPurchaseList.Clear();
		var list = dic["list"];
		Util.GetListFields(m_singPurchaseList, list);
	}
	#endregion

	#region login
	public enum SingLoginType
	{
		guest,
		google,
		apple
	}

	public struct SingLoginParam
	{
		public string gameCode;
		public string type;
		public object uidSing;
		public string code;
		public string version;
		public string email; //for google login
		public string passCode; //for guest login
		public PushToken token;
	}

	public class PushToken
	{
		public string type;
		public string value;
	}

	public void doSingLogin_guest(GiantHandler.PrivateData privateData,
		 Action<string> blockUserCB, Action loginSucess, Action<object> loginFail)
	{
		// Stored before the type check below, so even an early return replaces the block callback.
		m_BlockUserCB = blockUserCB;

		// A null or empty error counts as success; anything else goes to loginFail.
		Action<object> cb = (error) =>
		{
			if (error == null || string.IsNullOrEmpty(error.ToString()))
				loginSucess();
			else
				loginFail(error);
		};

		// An account stored with another login type skips the guest request, and neither callback
		// is called.
		if (!string.IsNullOrEmpty(privateData.singLoginType) &&
			!privateData.singLoginType.Equals(SingLoginType.guest.ToString()))
			return;

		var param = new SingLoginParam();
		param.gameCode = Global.cfg.GetString("gameCode", "");
		param.type = SingLoginType.guest.ToString();
		// A uidSing of zero or less is sent as null.
		param.uidSing = privateData.uidSing > 0 ? (object)privateData.uidSing : null;
		param.passCode = privateData.passCode;
		param.version = Application.version;

		var pk = requestJsonStringObject("singLogin", Util.JsonDecode(Util.JsonEncode2(param)));
		_httpClient.ALERequest(pk, cb);
	}

	public void doSingLogin_google(string pushToken,
		Action<string> blockUserCB, Action loginSucess, Action<object> loginFail)
	{
		m_BlockUserCB = blockUserCB;

		Action<object> cb = (error) =>
		{
			if (error == null || string.IsNullOrEmpty(error.ToString()))
				loginSucess();
			else
				loginFail(error);
		};

		var param = new SingLoginParam();
		string code = PlatformManager.Inst.GetServerAuthCode();

		PushToken token = new PushToken();
		token.type = "google";
		token.value = pushToken;

		param.gameCode = Global.cfg.GetString("gameCode", "");
		param.type = SingLoginType.google.ToString();
		// Google login always sends uidSing as null and identifies the user by the server auth
		// code and email.
		param.uidSing = null;
		param.code = PlatformManager.Inst.GetServerAuthCode();
		param.email = PlatformManager.Inst.GetEmail();
		param.token = token;
		param.version = Application.version;

		var pk = requestJsonStringObject("singLogin", Util.JsonDecode(Util.JsonEncode2(param)));
		_httpClient.ALERequest(pk, cb);
	}

	public struct SingSetAlarmParam
	{
		public string gameCode;
		public long uidSing;
		public int alarm;
		public int alarmNight;
	}

	public void doSingSetAlarm(GiantHandler.PrivateData privateData, int alarm, int alarmNight, Action<object> resultCB)
	{
		var param = new SingSetAlarmParam();
		param.gameCode = Global.cfg.GetString("gameCode", "");
		param.uidSing = privateData.uidSing;
		param.alarm = alarm;
		param.alarmNight = alarmNight;

		var pk = requestJsonStringObject("setAlarm", Util.JsonDecode(Util.JsonEncode2(param)));
		_httpClient.ALERequest(pk, resultCB);
	}

	public void evtSingLogin(IDictionary dic)
	{
		string loginType = dic["type"].ToString();
		// Clears the stored account data before filling uidSing, passCode, type and token from the
		// reply, then saves it.
		GiantHandler.Inst.privateData.Clear();
		GiantHandler.Inst.privateData.uidSing = Convert.ToInt64(dic["uidSing"]);
		GiantHandler.Inst.privateData.passCode = dic["passCode"].ToString();
		GiantHandler.Inst.privateData.singLoginType = loginType;
		GiantHandler.Inst.privateData.SingToken = dic["token"].ToString();

		GiantHandler.Inst.SaveAccountConfig();
	}

	public void evtAlarm(IDictionary dic)
	{
		AccountDataStore.instance.sing.UpdateValues(dic, false);
	}

	public void evtBlock(IDictionary dic)
	{
		// The block message goes to the callback from the latest login call; with none set it is
		// dropped.
		string body = dic["body"].ToString();
		if (m_BlockUserCB != null)
			m_BlockUserCB(body);
	}

	#endregion

	#region system
	public void evtNoticeList(IDictionary dic)
	{
		// Notices are rebuilt from scratch on each event.
		NoticeList.Clear();

		foreach (object o1 in dic["list"] as IList)
		{
			// Each list item is itself a JSON string keyed by language; each language's value
			// becomes one NoticeData appended under that key, so two items that both have "en"
			// give two English notices.
			var itemDic = (IDictionary)Util.JsonDecode((string)o1);
			foreach (var o2 in itemDic.Keys)
			{
				var key = o2.ToString();
				var data = new NoticeData();
				Util.GetFields(data, itemDic[key]);

				if (!NoticeList.ContainsKey(key))
					NoticeList.Add(key, new List<NoticeData>());

				NoticeList[key].Add(data);
			}
		}
	}

	public void evtMaintenance(IDictionary dic)
	{
		Maintaenance = new MaintaenanceData();
		// The body arrives as a JSON string and is decoded into the per-language table that
		// GetBody reads.
		Maintaenance.body = (IDictionary)Util.JsonDecode(dic["body"].ToString());
	}

	public MaintaenanceData Maintaenance;

	public class MaintaenanceData
	{
		public long startTime;
		public long finishTime;
		public IDictionary body = new Dictionary<string, string>();

		public string GetBody(string lang)
		{
			// Falls back to the "default" entry when the language has none.
			if (body.Contains(lang))
				return body[lang].ToString();
			else
				return body["default"].ToString();
		}

	}

	public class NoticeData : NetElement
	{
		public string title;
		public string body;
		public string url;
	}

	public Dictionary<string, List<NoticeData>> NoticeList = new Dictionary<string, List<NoticeData>>();	// < lang, List<NoticeData> >
	#endregion

	#region helper

	public string serverURL { get { return _serverURL; } }
	string _serverURL = "";

	public void setURL(string url)
	{
		// Creates a new client on each call, replacing any earlier one; every request method sends
		// through it.
		_httpClient = new HTTPClient(this, url);
		_httpClient.SetUseCustomTimeout(true);

	}


	string requestJsonStringObject(string cmd, object param)
	{
		// Envelope shared by all object-param requests: type "req", the command name, and the
		// param object as given.
		var rootHashtable = new Hashtable { { "type", "req" }, { "cmd", cmd }, { "param", param } };
		return Util.JsonEncode2(rootHashtable);
	}

	/// <param name="param">key-value 형태로 전달, type은 string, int, long, bool로 한정</param>
	string requestJsonString(string cmd, params object[] param)
	{
		// A null or odd-length list returns "{}" without even the cmd; ("a", 1, "b") has length 3
		// and gets "{}".
		if (param == null || param.Length % 2 != 0)
		{
			return "{}";
		}

		var rootHashtable = new Hashtable { { "type", "req" }, { "cmd", cmd } };
		// With no pairs the envelope has no param key at all.
		if (param.Length > 0)
		{
			var paramTable = new Hashtable();
			// Even indexes are keys and the next odd index is the value; a repeated key keeps its
			// last value.
			for (int i = 0; i < param.Length; i += 2)
			{
				paramTable[param[i]] = param[i + 1];
			}
			rootHashtable["param"] = paramTable;
		}
		return Util.JsonEncode2(rootHashtable);
	}

	HTTPClient _httpClient;
	#endregion
}
