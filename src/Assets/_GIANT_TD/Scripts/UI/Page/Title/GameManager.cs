using System;
using UnityEngine;
using AL;

/// <summary>
/// 타이틀에서의 게임 시작 흐름과 구매
/// Global 초기화(데이터 테이블) → 에셋 초기화 → 플랫폼 로그인(게스트, Sing) → 터치 대기 → 게임 서버 로그인
/// </summary>
public class GameManager : MonoBehaviour
{
	private static GameManager m_Inst;
	public static GameManager Inst { get { return m_Inst; } }

	// 리소스 다운로드 (다운로드할 패치가 있을 때)
	public Action evtDownloadStart;
	public Action<int, int> evtDownloadProgress;
	public Action evtDownloadCompleted;

	public Action evtAssetInitCompleted;
	public Action<bool, Action> evtReadyTouchToStart;
	public Action evtGameLoginCompleted;

	private void Awake()
	{
		m_Inst = this;
	}

	private void Start()
	{
		Global.Inst.evtGlobalInitialized += OnGlobalInitialized;
	}

	private void OnDestroy()
	{
		if (Global.Inst != null)
			Global.Inst.evtGlobalInitialized -= OnGlobalInitialized;
	}

	private void OnGlobalInitialized()
	{
		// 에셋은 게임과 함께 배포된 로컬 데이터를 그대로 쓴다. (받을 패치 없음)
		if (evtAssetInitCompleted != null)
			evtAssetInitCompleted();
	}

	#region Login
	public void OnStartHiveLogin()
	{
		LoginManager.Inst.isLogined = false;

		if (Global.Inst.evtLoadingStart != null)
			Global.Inst.evtLoadingStart();

		PlatformManager.Inst.SignIn(() =>
		{
			SingPlatformHandler.Inst.setURL(Global.cfg.GetString("singServerURL", ""));
			SingPlatformHandler.Inst.doSingLogin_guest(GiantHandler.Inst.privateData, OnBlockUser, OnSingLoginSuccess, OnSingLoginFailure);
		});
	}

	private void OnSingLoginSuccess()
	{
		if (Global.Inst.evtLoadingEnd != null)
			Global.Inst.evtLoadingEnd();

		if (evtReadyTouchToStart != null)
			evtReadyTouchToStart(false, OnTouchToStart);
	}

	private void OnSingLoginFailure(object error)
	{
		if (Global.Inst.evtLoadingEnd != null)
			Global.Inst.evtLoadingEnd();

		OnLoginFailure(error, OnStartHiveLogin);
	}

	private void OnBlockUser(string body)
	{
		SuperOverlayPopupManager.Inst.ShowOneButtonPopup(body);
	}

	private void OnTouchToStart()
	{
		if (Global.Inst.evtLoadingStart != null)
			Global.Inst.evtLoadingStart();

		GiantHandler.Inst.doLogin()
			.SetSuccessAction(() =>
			{
				LoginManager.Inst.isLogined = true;

				// 로그인 할 때마다 시즌 정보 갱신 (결전, 대결, 월드보스)
				AccountDataStore.instance.pvpSeasonInfo.UpdateLogin(() => { });
				AccountDataStore.instance.duelSeasonInfo.UpdateLogin(() => { });
				AccountDataStore.instance.worldBossSeasonInfo.UpdateLogin(() => { });

				if (Global.Inst.evtLoadingEnd != null)
					Global.Inst.evtLoadingEnd();

				if (evtGameLoginCompleted != null)
					evtGameLoginCompleted();
			})
			.SetFailureAction((error) =>
			{
				if (Global.Inst.evtLoadingEnd != null)
					Global.Inst.evtLoadingEnd();

				OnLoginFailure(error, OnTouchToStart);
			});
	}

	// 다시 해도 낫지 않는 에러는 서버 에러 문구를 보이고, 새 버전이면 받는 곳을 열고 끝내며, 로그인 실패와 이중 로그인은 처음부터 다시 한다
	private void OnLoginFailure(object error, Action retryCB)
	{
		switch (error == null ? string.Empty : error.ToString())
		{
			case ServerError.INVALID_VERSION:
				GiantHandler.DefaultRequestFailure(error, () =>
				{
					Giant.Util.OpenDownloadLinkURL();
					BaseOperatorUnit.instance.ExitGame(false);
				});
				break;
			case ServerError.LOGIN_ERROR:
			case ServerError.OVERLAP_LOGIN:
				GiantHandler.DefaultRequestFailure(error, BaseOperatorUnit.instance.RestartApp);
				break;
			default:
				DisplayRetryPopup(error, retryCB);
				break;
		}
	}

	private void DisplayRetryPopup(object error, Action retryCB)
	{
		string msg = Util.StringFormat("error : {0} \n{1}", error, Datatable.Inst.GetUIText(UITextEnum.SERVER_NETWORK_FAIL_RETRY));
		SuperOverlayPopupManager.Inst.ShowOneButtonPopup(msg).
			SetClickButtonAction(retryCB).
			SetAlias("superoverlaynetworkpopup");
	}
	#endregion

	#region Purchase
	/// <summary>
	/// 상품 구매 : 인앱 상품은 마켓 결제와 Sing 검증을 거친 뒤, 나머지는 바로 게임 서버에 구매를 요청한다.
	/// </summary>
	public void Purchase(int idGoods, bool isBuff = false, int index = -1, Action<bool> successCB = null)
	{
		Datatable.Goods goodsData = Datatable.Inst.dtGoods[idGoods];

		Action<bool> resultCB = (success) =>
		{
			if (successCB != null)
				successCB(success);
		};

		Action requestPurchase = () =>
		{
			GiantHandler.Inst.doPurchaseGoods(idGoods, isBuff, index)
				.SetSuccessAction(() => { resultCB(true); })
				.SetFailureAction((error) =>
				{
					GiantHandler.DefaultRequestFailure(error);
					resultCB(false);
				});
		};

		if (goodsData.InappID <= 0)
		{
			requestPurchase();
			return;
		}

		string productID = Datatable.Inst.dtInapp[goodsData.InappID].ItemIDGoogle;
		SingPlatformHandler.Inst.DoIapPurchase(productID,
			(purchase) => { requestPurchase(); },
			(error) => { resultCB(false); });
	}

	/// <summary>
	/// 결제는 되었지만 지급되지 않은 인앱 구매를 마저 처리한다.
	/// </summary>
	public void RestoreInappPurchase(Action cb)
	{
		if (PlatformManager.Inst.IsIAPInit() == false)
		{
			cb();
			return;
		}

		SingPlatformHandler.Inst.doIapList((error) =>
		{
			foreach (var purchase in SingPlatformHandler.Inst.SingPurchaseList.ToArray())
			{
				SingPlatformHandler.Inst.DoIapFinish(purchase);
			}
			cb();
		});
	}
	#endregion
}
