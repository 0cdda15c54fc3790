/*
 * Runs arena matchmaking. It shows a seconds counter and the player's deck, shows the opponent
 * once one is found, and then loads the pre-game scene. Show subscribes to socket message and
 * disconnect delegates, and Hide unsubscribes them and clears pending work. Socket callbacks and
 * the timer coroutine do not change the UI directly; they append actions to m_TaskList, and Update
 * runs the first entry each frame. A real opponent arrives as an "arenaUserInfo" message. If the
 * time limit passes first, the socket is closed and a bot opponent is requested and loaded from
 * the dummy arena table instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AL;

public class ArenaMatchingPopup : PopupUI
{
	// Variables
	[SerializeField]
	private STText m_MatchingTimeText; // 매칭 시간 텍스트
	[SerializeField]
	private GameObject m_ProgressObject; // 매칭 중 상태 오브젝트
	[SerializeField]
	private GameObject m_CompleteObject; // 매칭 완료 상태 오브젝트
	[SerializeField]
	private STAnimationItem m_AnimationItem; // 애니메이션 아이템
	[SerializeField]
	private STText m_MyName; // 내 이름
	[SerializeField]
	private STText m_MyLevel; // 내 레벨
	[SerializeField]
	private ArenaHeroInfoItem[] m_MyElites; // 내 엘리트 영웅 정보
	[SerializeField]
	private ArenaSupportItem[] m_MySupports; // 내 서포트 영웅 정보
	[SerializeField]
	private GameObject m_BotObject; // 봇 상태 오브젝트
	[SerializeField]
	private GameObject m_NormalObject; // 일반 상태 오브젝트
	[SerializeField]
	private STText m_EnemyName; // 상대방 이름
	[SerializeField]
	private STText m_EnemyLevel; // 상대방 레벨
	[SerializeField]
	private STText m_BotName; // 봇 이름
	[SerializeField]
	private ArenaHeroInfoItem[] m_EnemyElites; // 상대방의 엘리트 영웅 정보
	[SerializeField]
	private ArenaSupportItem[] m_EnemySupports; // 상대방의 서포트 영웅 정보

	private List<Action> m_TaskList = new List<Action>(); // 작동 중인 태스크 리스트
	private long m_MatchingStartTime; // 매칭 시작 시간
	private bool m_IsMatchingComplete; // 매칭 완료 여부
	private Action m_OnDisconnectMatchingSuccess; // 매칭 끊기 성공 시 액션


	#region <Override Methods>
	/// <summary>
	/// Only index 0 runs. Every queued action clears the list as its first step, so it runs once
	/// and any entries queued behind it are dropped.
	/// </summary>
	private void Update()
	{
		if (m_TaskList.Count <= 0)
			return;

		m_TaskList[0]();
	}

	/// <summary>
	/// The back button cancels an unfinished match. The method returns false in every case, so the
	/// back-button manager never hides the popup itself.
	/// </summary>
	public override bool WillHidePopupByBackButtonManager()
	{
		if (m_IsMatchingComplete == false)
		{
			OnClickCancelMatching();
			return false;
		}

		return false;
	}

	public override void Show(params object[] values)
	{
		// These handlers are added on every Show and removed on every Hide, so they must stay
		// paired to avoid duplicate callbacks.
		GiantHandler.Inst.onReceiveSocketMessageDelegate += OnMatchingArena;
		GiantHandler.Inst.onDisconnectedSocketDelegate += OnDisconnectedSocket;

		base.Show(values);

		ShowPopup();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		GiantHandler.Inst.onReceiveSocketMessageDelegate -= OnMatchingArena;
		GiantHandler.Inst.onDisconnectedSocketDelegate -= OnDisconnectedSocket;

		base.Hide(values);

		// Clearing the list keeps a queued match or bot action from running after the popup is
		// hidden.
		m_TaskList.Clear();
		CompleteHideAnimation();
	}
	#endregion




	#region <Public Methods>
	public ArenaMatchingPopup SetOnDisconnectMatchingSuccess(Action onDisconnectMatchingSuccess)
	{
		m_OnDisconnectMatchingSuccess = onDisconnectMatchingSuccess;

		return this;
	}

	public void OnClickCancelMatching()
	{
		// Hide runs before CloseArenaSocket, so OnDisconnectedSocket is already unsubscribed when
		// the socket is closed here.
		Hide();
		GiantHandler.Inst.CloseArenaSocket();
	}
	#endregion




	#region <Private Methods>
	private void ShowPopup()
	{
		m_MatchingStartTime = GiantHandler.Inst.serverTime;
		SetTimeText(0);
		// The coroutine is started by name so that StopCoroutine can stop it by the same string.
		// The start time is in server milliseconds.
		StartCoroutine("ShowMatchingTime");
		m_IsMatchingComplete = false;
		m_TaskList.Clear();
		SetMyDeck();
		m_AnimationItem.gameObject.SetActive(true);
		UpdateObjects();
	}

	private void OnMatchingArena(string cmd, IDictionary dic)
	{
		switch (cmd)
		{
			case "arenaUserInfo":
				// The match result is applied later, from Update, through the task list rather
				// than inside the socket callback.
				m_TaskList.Add(() =>
				{
					m_TaskList.Clear();
					m_IsMatchingComplete = true;
					AccountDataStore.instance.arena.isBot = false;
					StopCoroutine("ShowMatchingTime");
					// dic is replaced by its nested userInfo dictionary. uidUser is parsed from
					// that dictionary's string form.
					dic = (IDictionary)dic["userInfo"];
					AccountDataStore.instance.arena.uidUser = long.Parse(dic["uidUser"].ToString());
					AccountDataStore.instance.arena.epData.pvp.UpdateValues(dic, true);
					MovePreGame();
				});
				break;

			case "error":
				OnClickCancelMatching();
				break;
		}
	}

	private void OnDisconnectedSocket(bool isCalledByCloseSocket)
	{
		// After a match, the message depends on whether recvArenaResult is empty; before a match,
		// it depends on whether the close was requested locally. Both popups call
		// OnDisconnectedMatching when dismissed.
		if (m_IsMatchingComplete)
		{
			SystemPopupManager.Inst.ShowOneButtonPopup(string.IsNullOrEmpty(GiantHandler.Inst.recvArenaResult) ? UITextEnum.COMMON_ALERT_INFO : UITextEnum.ARENA_DISCONNECTED_BEFORE_ARENA,
				UITextEnum.COMMON_OK).SetHidePopupAction(OnDisconnectedMatching);
		}
		else
		{
			SystemPopupManager.Inst.ShowOneButtonPopup(isCalledByCloseSocket ? UITextEnum.COMMON_ALERT_INFO : UITextEnum.ARENA_DISCONNECTED_BEFORE_MATCHING,
				UITextEnum.COMMON_OK).SetHidePopupAction(OnDisconnectedMatching);
		}

		m_AnimationItem.Stop();
		Hide();
	}

	private void OnDisconnectedMatching()
	{
		if (m_OnDisconnectMatchingSuccess != null)
		{
			m_OnDisconnectMatchingSuccess();
		}
	}

	private void SetMyDeck()
	{
		m_MyName.text = AccountDataStore.instance.user.GetNickname();
		m_MyLevel.text = AccountDataStore.instance.user.level.ToString();

		// The saved arena formation stores elites first and supports after them, with 0 marking an
		// empty slot. With MaxEliteHeroNum 3, support i reads idHeroes[i + 3].
		int[] idHeroes = DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Arena).idHeroes;
		int idHeroCount = idHeroes.Length;

		for (int i = 0; i < m_MyElites.Length; ++i)
		{
			if (idHeroCount > i && idHeroes[i] != 0)
			{
				m_MyElites[i].SetData(AccountDataStore.instance.GetHeroData(idHeroes[i]));
			}
			else
			{
				m_MyElites[i].SetData(null);
			}
		}

		int maxElites = Datatable.Inst.settingData.MaxEliteHeroNum;

		for (int i = 0; i < m_MySupports.Length; ++i)
		{
			var support = m_MySupports[i];

			// A support slot holding a hero is filled. An empty slot within MaxArenaSupportHeroNum
			// is shown blank, and any slot beyond that limit is hidden.
			if (idHeroCount > i+maxElites && idHeroes[i + maxElites] != 0)
			{
				support.gameObject.SetActive(true);
				support.SetData(AccountDataStore.instance.GetHeroData(idHeroes[i + maxElites]));
			}
			else if (i < Datatable.Inst.settingData.MaxArenaSupportHeroNum)
			{
				support.gameObject.SetActive(true);
				support.SetData(null);
			}
			else
			{
				support.gameObject.SetActive(false);
			}
		}
	}

	private void SetEnemyDeck()
	{
		var pvpData = AccountDataStore.instance.arena.epData.pvp;
		bool isBot = AccountDataStore.instance.arena.isBot;

		m_BotObject.SetActive(isBot);
		m_NormalObject.SetActive(!isBot);
		if (isBot)
		{
			m_BotName.text = pvpData.GetNickname();
		}
		else
		{
			m_EnemyName.text = pvpData.GetNickname();
			m_EnemyLevel.text = pvpData.level.ToString();
		}

		List<int> heroIndices = new List<int>();
		var heroDatas = pvpData.hero.Values.GetEnumerator();
		int heroIndex = 0;
		int maxElites = Datatable.Inst.settingData.MaxEliteHeroNum;

		while (heroDatas.MoveNext())
		{
			var data = heroDatas.Current;

			// Each enemy hero's index picks its slot: below maxElites it is an elite slot,
			// otherwise support slot index - maxElites. With maxElites 3, index 4 fills support
			// slot 1.
			heroIndex = data.index;
			heroIndices.Add(heroIndex);
			if(heroIndex < maxElites)
			{
				m_EnemyElites[data.index].SetData(data);
			}
			else
			{
				m_EnemySupports[data.index- maxElites].SetData(data);
			}
		}

		// Elite slots that no enemy hero claimed are cleared to empty.
		for (int i = 0; i < m_EnemyElites.Length; ++i)
		{
			if (heroIndices.Contains(i) == false)
			{
				m_EnemyElites[i].SetData(null);
			}
		}

		for (int i = 0; i < m_EnemySupports.Length; ++i)
		{
			// Support slots past the limit are hidden. Slots already holding a hero keep the data
			// set in the loop above.
			if (i >= Datatable.Inst.settingData.MaxArenaSupportHeroNum)
			{
				m_EnemySupports[i].gameObject.SetActive(false);
			}
			else if (heroIndices.Contains(i + maxElites) == false)
			{
				m_EnemySupports[i].gameObject.SetActive(true);
				m_EnemySupports[i].SetData(null);
			}
		}
	}

	private IEnumerator ShowMatchingTime()
	{
		STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();
		while (true)
		{
			yield return waitTime.SetWaitTime(1);

			// The server time difference in milliseconds is scaled to whole seconds, so 12500 ms
			// becomes 12.
			int matchingTime = (int)((GiantHandler.Inst.serverTime - m_MatchingStartTime) * 0.001f);

			SetTimeText(matchingTime);

			// The bot path starts only once elapsed seconds are strictly greater than the limit,
			// and only while no match has arrived.
			if (Datatable.Inst.settingData.ArenaMatchingLimitTime < matchingTime)
			{
				if (m_IsMatchingComplete == false)
				{
					m_TaskList.Add(() =>
					{
						m_TaskList.Clear();
						StopCoroutine("ShowMatchingTime");
						// Unsubscribing before closing the socket keeps the close from reaching
						// this popup's disconnect handler, which would show an alert and hide the
						// popup.
						GiantHandler.Inst.onReceiveSocketMessageDelegate -= OnMatchingArena;
						GiantHandler.Inst.onDisconnectedSocketDelegate -= OnDisconnectedSocket;
						GiantHandler.Inst.CloseArenaSocket();

						// arenaBot must exist because the success callback reads its dummyKey.
						if (AccountDataStore.instance.user.arenaBot == null)
						{
							AccountDataStore.instance.user.arenaBot = new ArenaBot();
						}

						GiantHandler.Inst.doRequestArenaBot().SetSuccessAction(() =>
						{
							Datatable.DummyArena dummyArena;
							// For an unknown dummy key the callback returns early. The popup is
							// then left open with matching incomplete and its timer stopped.
							if (Datatable.Inst.dtDummyArena.TryGetValue(AccountDataStore.instance.user.arenaBot.dummyKey, out dummyArena) == false)
								return;

							// isBot is set while m_IsMatchingComplete stays false. UpdateObjects
							// therefore draws the enemy deck through the isBot check while the
							// progress object stays active.
							AccountDataStore.instance.arena.isBot = true;
							if (AccountDataStore.instance.arena.epData.pvp == null)
							{
								AccountDataStore.instance.arena.epData.pvp = new GiantEPPVPData();
							}

							AccountDataStore.instance.arena.epData.pvp.UpdateValues(AL.Util.JsonDecode(dummyArena.Data) as IDictionary, true);
							MovePreGame();
						});
					});
				}
			}
		}
	}

	private void MovePreGame()
	{
		UpdateObjects();

		// The first-play flag is set once, and the client data is marked for update before
		// DoClientData runs.
		if (AccountDataStore.instance.clientData.arenaPlayedOnce == false)
		{
			AccountDataStore.instance.clientData.arenaPlayedOnce = true;
			AccountDataStore.instance.SetIsUpdateClientData(true);
		}

		AccountDataStore.instance.DoClientData(() =>
		{
			m_TaskList.Clear();
			// The popup hides and the pre-game scene loads only after the matching animation
			// finishes.
			m_AnimationItem.Play("Popup_ArenaMaching").SetOnCompleteAction(item =>
			{
				Hide();
				SoundManager.instance.StopBGM();
				BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.PreGame);
			});
		});
	}

	private void SetTimeText(int matchingTime)
	{
		m_MatchingTimeText.text = matchingTime.ToString();
	}

	private void UpdateObjects()
	{
		m_ProgressObject.SetActive(!m_IsMatchingComplete);
		m_CompleteObject.SetActive(m_IsMatchingComplete);
		// The enemy deck is drawn for a real match, or for a bot even before matching is marked
		// complete.
		if (m_IsMatchingComplete || AccountDataStore.instance.arena.isBot)
		{
			SetEnemyDeck();
		}
	}
	#endregion
}
