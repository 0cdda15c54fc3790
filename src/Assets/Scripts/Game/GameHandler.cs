using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game slots follow one layout: my elites in [0, m_MyEliteCount), my supports in [m_MyEliteCount,
/// m_MyFormCount), enemies in [m_MyFormCount, m_GameCharInfos.Length). The index lists map UI
/// positions to these game slots.
/// </summary>
public class GameHandler : MonoBehaviour
{
	private class SkillAutoInfo
	{
		public bool isBlocked;
		public float usedTime;
		public bool isReserved;
		public float reservedTime;
		public int reservedGameSlotIndex;
	}

	[SerializeField]
	Transform m_CharacterParent;

	[SerializeField]
	StageHelperHandler m_StageHelperHandler;

	PreGameHandler m_Handler;
	PreGameUIHandler m_UIHandler;

	int m_MyEliteCount;
	int m_MyFormCount;
	int m_EnemyEliteCount;

	GiantHeroData[] m_HeroDatas;
	GameCharInfo[] m_GameCharInfos;

	Coroutine m_FatalSkillCoroutine;
	bool m_IsFatalSkillBlocked;
	bool m_IsFatalTimeScale;
	bool m_IsPlayingFatalSkill;

	int m_EnemyFirstSlotIndexForFatalSkill = -1;

	List<CharacterBase> m_FocusTouchSkillCharacters = new List<CharacterBase>();
	int m_FocusTouchSkillTimeCount;
	bool m_IsPlacementBlock;

	SkillAutoInfo[] m_SkillAutoInfos;
	bool[] m_IsAutoSkillEnables;
	int m_AutoSkillEnablesLength;

	List<int> m_MyEliteIndices = new List<int>();
	List<int> m_MySupportIndices = new List<int>();
	List<int> m_EnemyIndices = new List<int>();

	void Awake()
	{
        characterParent = m_CharacterParent;
        stageHelperHandler = m_StageHelperHandler;

		// 3D 캐릭터 오토 스킬 정보
		m_SkillAutoInfos = new SkillAutoInfo[2];
		// Two entries, indexed by character type minus one, one per side.
		for (int i = 0; i < m_SkillAutoInfos.Length; ++i)
		{
			m_SkillAutoInfos[i] = new SkillAutoInfo();
		}

		if (PreGameHandler.Inst != null)
		{
			PreGameHandler.Inst.transform.SetParent(transform.parent, true);
		}
	}

	void OnDestroy()
	{
		// Time.timeScale is global, so it is restored here or it would persist after this object
		// is gone.
		Time.timeScale = 1f;
	}

	public void SetHandler(PreGameHandler handler, PreGameUIHandler uiHandler)
	{
		m_Handler = handler;
		m_UIHandler = uiHandler;
	}

	public void Initialize(int[] gameFormationIds, bool[] isAutoSkillEnables, List<CharacterBase> myCharacterObjs, int enemyEliteCount, List<CharacterBase> enemyCharacterObjs, int bossIndex, int leaderIndex, bool isRaidBattle, string userNickname, GiantDictionary<int, GiantHeroData> pvpHeroes)
	{
		isInited = false;
		m_EnemyFirstSlotIndexForFatalSkill = -1;
		m_IsFatalSkillBlocked = false;
		m_IsFatalTimeScale = false;
		m_IsPlayingFatalSkill = false;
		m_FocusTouchSkillCharacters.Clear();
		m_FocusTouchSkillTimeCount = 0;

		m_IsAutoSkillEnables = isAutoSkillEnables;
		// A null array means no per-slot auto flags, so every slot is treated as auto-enabled.
		m_AutoSkillEnablesLength = isAutoSkillEnables == null ? 0 : isAutoSkillEnables.Length;

		m_EnemyEliteCount = enemyEliteCount;

		var supportCount = 0;

		m_MyEliteCount = 0;

		// 내 게임 캐릭터는 ID로 오브젝트를 생성(= 영웅 데이터 찾기)
		for (var i = 0; i < gameFormationIds.Length; ++i)
		{
			if (gameFormationIds[i] > 0)
			{
				// The first five formation entries are elites and the rest are supports. Ids of
				// zero or less are empty and are compacted out. Example: ids {3,0,7,0,0,9,4} give
				// 2 elites and 2 supports, in slots 0,1 and 2,3.
				if (i < 5) m_MyEliteCount++;
				else supportCount++;
			}
		}
		m_MyFormCount = m_MyEliteCount + supportCount;

		// UI 생성
		m_UIHandler.SetMyGameFormCount(m_MyEliteCount, supportCount);
		
		// 정보 생성
		var heroCount = m_MyFormCount + (pvpHeroes == null ? 0 : pvpHeroes.Count);
		var charInfoCount = m_MyFormCount + enemyCharacterObjs.Count;
		// Arrays are reused when their size matches, and every used entry is overwritten below.
		if ((m_HeroDatas == null) || (m_HeroDatas.Length != heroCount))
		{
			m_HeroDatas = new GiantHeroData[heroCount];
		}

		if ((m_GameCharInfos == null) || (m_GameCharInfos.Length != charInfoCount))
		{
			m_GameCharInfos = new GameCharInfo[charInfoCount];
		}

		var slotIndex = 0;
		// 내 게임 캐릭터 처리
		for (var i = 0; i < gameFormationIds.Length; ++i)
		{
			if (gameFormationIds[i] > 0)
			{
				m_HeroDatas[slotIndex] = AccountDataStore.instance.GetHeroData(gameFormationIds[i]);
				// myCharacterObjs is indexed by the compacted slot, so it must hold one object per
				// non-empty id, in formation order.
				m_GameCharInfos[slotIndex] = MakeGameCharInfo(myCharacterObjs[slotIndex], slotIndex);
				myCharacterObjs[slotIndex].updateHPGaugeAction = m_UIHandler.UpdateHPGauge;

				myCharacterObjs[slotIndex].InitializeSlot(slotIndex);
				++slotIndex;
			}
		}

		// 적 게임 캐릭터 처리
		CharacterBase bossCharacter = null;
		for (var i = 0; i < enemyCharacterObjs.Count; ++i)
		{
			if (pvpHeroes != null)
			{
				// Enemy hero data fills slots after my formation, so pvpHeroes must hold an entry
				// for every enemy idData and at least as many entries as enemies.
				m_HeroDatas[slotIndex] = pvpHeroes[enemyCharacterObjs[i].idData];
			}
			m_GameCharInfos[slotIndex] = MakeGameCharInfo(enemyCharacterObjs[i], slotIndex);

			// bossIndex and leaderIndex are positions in enemyCharacterObjs, not game slots. A
			// value matching no position means none.
			if (i == bossIndex)
			{
				bossCharacter = enemyCharacterObjs[i];
				if (m_Handler.isWorldBossBattle)
				{
					enemyCharacterObjs[i].updateHPTotalDamageAction = m_UIHandler.UpdateWorldBossTotalDamage;
				}
				else if (m_Handler.isGuildBattle)
				{
					enemyCharacterObjs[i].updateHPMultiplierAction = m_UIHandler.UpdateGuildBattleTotalDamage;
				}
				else
				{
					enemyCharacterObjs[i].updateHPGaugeAction = m_UIHandler.UpdateHPGauge;
				}
			}

			if (i == leaderIndex)
			{
				// The leader is only preferred for fatal skills when it has one.
				if (m_GameCharInfos[slotIndex].fatalSkillData != null)
				{
					m_EnemyFirstSlotIndexForFatalSkill = slotIndex;
				}
			}

			enemyCharacterObjs[i].InitializeSlot(m_MyFormCount + i);

			++slotIndex;
		}

		// 인덱스 정보 초기화
		m_MyEliteIndices.Clear();
		for (var i = 0; i < m_MyEliteCount; ++i)
		{
			m_MyEliteIndices.Add(i);
		}

		m_MySupportIndices.Clear();
		for (var i = m_MyEliteCount; i < m_MyFormCount; ++i)
		{
			m_MySupportIndices.Add(i);
		}

		m_EnemyIndices.Clear();
		for (var i = m_MyFormCount; i < charInfoCount; ++i)
		{
			m_EnemyIndices.Add(i);
		}

		InitForm(bossCharacter, isRaidBattle, userNickname);
	}

	/// <summary>
	/// True when there are no elites at all.
	/// </summary>
	public bool IsAllDeadEliteSlots()
	{
		for (var i = 0; i < m_MyEliteIndices.Count; ++i)
		{
			if (m_GameCharInfos[m_MyEliteIndices[i]].character.isDead == false)
			{
				return false;
			}
		}
		return true;
	}

	// 아레나에서 빈 혹은 죽은 슬롯 인덱스
	public int GetEmptyOrDeadEliteSlotIndex()
	{
		// 아레나에서 슬롯이 꽉 차 있지 않으면 다음으로 추가되는 슬롯에 배치
		if (m_MyEliteIndices.Count < 5)
		{
			return m_MyEliteIndices.Count;
		}

		// 아레나에서 슬롯이 꽉 차있으면, 마지막 슬롯에서 부터 죽어있는 게임 캐릭터 슬롯 인덱스를 반환
		var count = m_MyEliteIndices.Count;
		// Returns the UI position in m_MyEliteIndices, not a game slot. It is passed as
		// uiSlotIndex for placement.
		for (var i = count - 1; i >= 0; --i)
		{
			var gameCharInfo = GetGameCharInfo(m_MyEliteIndices[i]);
			if (gameCharInfo != null)
			{
				var character = gameCharInfo.character;

				if ((character != null) && character.isDead)
				{
					return i;
				}
			}
		}

		// 빈 슬롯이 없다
		return -1;
	}

	// 아레나에서 빈 혹은 죽은 슬롯 인덱스
	public int GetEnemyEmptyOrDeadEliteSlotIndex()
	{
		// 아레나에서 슬롯이 꽉 차 있지 않으면 다음으로 추가되는 슬롯에 배치
		if (m_EnemyEliteCount < 5)
		{
			return m_EnemyEliteCount;
		}

		// 아레나에서 슬롯이 꽉 차있으면, 마지막 슬롯에서 부터 죽어있는 게임 캐릭터 슬롯 인덱스를 반환
		for (var i = m_EnemyEliteCount - 1; i >= 0; --i)
		{
			// The first m_EnemyEliteCount entries of m_EnemyIndices are enemy elites, and the rest
			// are supports.
			var gameCharInfo = GetGameCharInfo(m_EnemyIndices[i]);
			if (gameCharInfo != null)
			{
				var character = gameCharInfo.character;

				if ((character != null) && character.isDead)
				{
					return i;
				}
			}
		}

		// 빈 슬롯이 없다
		return -1;
	}

	// 아레나에서 슬롯에 배치
	public void StartMyArenaPlacement(int uiSlotIndex, int gameSlotIndex)
	{
		// 새로 배치할 UI 슬롯 인덱스가 현재 엘리트 총 갯수 범위 안이면 AddLast가 필요, 아닐 경우 ChangeSlot만 필요
		if (uiSlotIndex < m_MyEliteIndices.Count)
		{
			// 슬롯에 배치되어있던 캐릭터는 게임에서 제외
			ExceptCharacter(m_MyEliteIndices[uiSlotIndex]);

			// UI의 HP 게이지 갱신 액션은 바로 변경
			m_UIHandler.ChangeMyEliteSlot(uiSlotIndex, m_HeroDatas[gameSlotIndex], m_GameCharInfos[gameSlotIndex]);
			// The old occupant is excluded first, then its UI position is reused for the new game
			// slot.
			m_MyEliteIndices[uiSlotIndex] = gameSlotIndex;
		}
		else
		{
			// 들어갈 슬롯 갯수가 늘어나면 UI 슬롯 늘려주고 액션으로 액션도 넣어주면 됨
			m_UIHandler.ExtendMyEliteSlot(ref m_HeroDatas[gameSlotIndex], ref m_GameCharInfos[gameSlotIndex]);
			m_MyEliteIndices.Add(gameSlotIndex);
			// Raising the elite count widens the elite range used by the touch-skill loop.
			m_MyEliteCount++;
		}

		m_GameCharInfos[gameSlotIndex].uiSlotIndex = uiSlotIndex;
		m_GameCharInfos[gameSlotIndex].character.SetMyElite();
		m_GameCharInfos[gameSlotIndex].character.ChangeUISlot(uiSlotIndex);

		// 아레나에서는 엘리트 순환시 즉시 사용 스킬이 이어지지 않아야 함
		m_GameCharInfos[gameSlotIndex].character.SetInstantlyUseFatal(true);

		// Remove does nothing if the slot was not a support.
		m_MySupportIndices.Remove(gameSlotIndex);
		m_UIHandler.ChangeArenaSupportSlots(m_MySupportIndices, ref m_HeroDatas);
	}

	// 아레나에서 슬롯에 배치
	public void StartEnemyArenaPlacement(int uiSlotIndex, int gameSlotIndex, bool isInstantlyUseFatal)
	{
		// 새로 배치할 UI 슬롯 인덱스가 현재 엘리트 총 갯수 범위 안이면 ChangeSlot만 필요, 아닐 경우 InsertAfter 필요
		if (uiSlotIndex < m_EnemyEliteCount)
		{
			// 슬롯에 배치되어있던 캐릭터는 게임에서 제외
			ExceptCharacter(m_EnemyIndices[uiSlotIndex]);

			// UI의 HP 게이지 갱신 액션은 바로 변경
			m_EnemyIndices.Remove(gameSlotIndex);
			// Removing first drops the incoming slot from the support part. The excluded elite's
			// slot leaves the list.
			m_EnemyIndices[uiSlotIndex] = gameSlotIndex;
		}
		else
		{
			m_EnemyIndices.Remove(gameSlotIndex);
			// Inserting at the elite boundary keeps elites as a prefix ahead of supports.
			m_EnemyIndices.Insert(uiSlotIndex, gameSlotIndex);

			m_EnemyEliteCount++;
		}

		// Enemy UI slots are offset by m_MyFormCount, matching InitializeSlot numbering.
		m_GameCharInfos[gameSlotIndex].uiSlotIndex = m_MyFormCount + uiSlotIndex;
		m_GameCharInfos[gameSlotIndex].character.ChangeUISlot(m_MyFormCount + uiSlotIndex);

		if (isInstantlyUseFatal)
		{
			m_GameCharInfos[gameSlotIndex].character.SetInstantlyUseFatal(true);
		}

		m_UIHandler.SetArenaEnemySlots(uiSlotIndex, m_EnemyEliteCount, m_EnemyIndices, ref m_HeroDatas);
	}

	// 아레나에서 슬롯을 뺌
	void ExceptCharacter(int gameSlotIndex)
	{
		// -1 takes the character out of every elite range check and UI slot.
		m_GameCharInfos[gameSlotIndex].uiSlotIndex = -1;
		m_GameCharInfos[gameSlotIndex].character.ChangeUISlot(-1);
		m_GameCharInfos[gameSlotIndex].character.ExceptGame();
	}

	public int GetCharacterIndexByArenaSupport(int index)
	{
		if ((index < 0) || (index >= m_MySupportIndices.Count))
		{
			return -1;
		}

		return m_MySupportIndices[index];
	}

	public int GetByArenaRandomSupportSlotIndex()
	{
		// 아레나 에일리언 스타트 특성시에는 지원 캐릭터가 전혀 없을 수 있음
		if (m_MySupportIndices.Count <= 0)
		{
			return -1;
		}

		// Returns a position in the support list. GetCharacterIndexByArenaSupport turns it into a
		// game slot.
		return Random.Range(0, m_MySupportIndices.Count);
	}

	public CharacterBase GetEnemyCharacterByArenaSupport(int index)
	{
		// index counts from the first enemy support after the elites.
		if ((index < 0) || ((m_EnemyEliteCount + index) >= m_EnemyIndices.Count))
		{
			return null;
		}

		return GetGameCharInfo(m_EnemyIndices[m_EnemyEliteCount + index]).character;
	}

	GameCharInfo MakeGameCharInfo(CharacterBase character, int uiSlotIndex)
	{
		var gameCharInfo = new GameCharInfo();
		gameCharInfo.uiSlotIndex = uiSlotIndex;
		gameCharInfo.character = character;

		if (character != null)
		{
			gameCharInfo.touchSkillData = character.GetSkillData(SKILL_TYPE.TOUCH_SKILL, SKILL_USE.NONE);
			gameCharInfo.fatalSkillData = character.GetSkillData(SKILL_TYPE.FATAL_SKILL, SKILL_USE.FATAL);
			// Level 0 when there is no fatal skill. This feeds the ranking in
			// FindSlotIndexByFatalSkill.
			gameCharInfo.fatalSkillLv = gameCharInfo.fatalSkillData != null ? character.GetSkillLv(SKILL_TYPE.FATAL_SKILL) : 0;
		}

		gameCharInfo.touchSkillTimeType = TouchSkillTimeType.None;
		gameCharInfo.isCanControl = true;
		gameCharInfo.isEnableTouch = true;
		gameCharInfo.chargedTouchSkillCount = 0;
		gameCharInfo.usedTouchSkillCount = 0;
		gameCharInfo.chargeTime = 0f;
		gameCharInfo.reuseTime = 0f;

		return gameCharInfo;
	}

	void InitForm(CharacterBase bossCharacter, bool isRaidBattle, string userNickname)
	{
		m_UIHandler.SetUserAndBossInfo(m_Handler.isWorldBossBattle, isRaidBattle, userNickname, bossCharacter);

		// 내 게임 포메이션
		m_UIHandler.SetMyGameForm(ref m_HeroDatas, ref m_GameCharInfos);

		// 아레나인 경우 적 엘리트/준비 세팅
		if (m_Handler.isArenaBattle)
		{
			m_UIHandler.SetArenaEnemySlots(-1, m_EnemyEliteCount, m_EnemyIndices, ref m_HeroDatas);
		}

		for (var i = 0; i < m_SkillAutoInfos.Length; ++i)
		{
			m_SkillAutoInfos[i].isBlocked = false;
			m_SkillAutoInfos[i].usedTime = 0f;

			m_SkillAutoInfos[i].isReserved = false;
		}

		isInited = true;

		// Started by name so StopGame can stop it with the same string. Both calls must keep the
		// string form.
		StartCoroutine("CheckTouchSkillCoolTimes");
	}

	public void PlayGame(int slotIndex)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (gameCharInfo == null)
		{
			return;
		}

		// 수련과 다르게 터치 스킬은 초기 충전 상태로 시작. 리듬 게임이니까.
		if (gameCharInfo.touchSkillData != null)
		{
			// The initial charge is given only when touch is enabled for this slot.
			if (m_Handler.IsEnableTouch(slotIndex))
			{
				++gameCharInfo.chargedTouchSkillCount;
			}

			// 최초 충전은 1개를 미리 충전해서 시작.
			var touchSkillCount = gameCharInfo.chargedTouchSkillCount;
			var uiSlotIndex = gameCharInfo.uiSlotIndex;
			m_UIHandler.SetTouchSkillCount(uiSlotIndex, touchSkillCount, false);

			if (touchSkillCount > 0)
			{
				gameCharInfo.touchSkillTimeType = TouchSkillTimeType.Reuse;
				m_UIHandler.SetTouchSkillReuseTimeRate(uiSlotIndex, 0f);
				m_UIHandler.ShowTouchSkillReuseTime(uiSlotIndex, true);
			}
			else if (touchSkillCount >= Datatable.Inst.settingData.TouchMaxCharge)
			{
				gameCharInfo.touchSkillTimeType = TouchSkillTimeType.None;
			}
			else
			{
				m_UIHandler.SetTouchSkillChargeTimeRate(uiSlotIndex, 0f);
				m_UIHandler.ShowTouchSkillChargeTime(uiSlotIndex, true, true);
				gameCharInfo.touchSkillTimeType = TouchSkillTimeType.Charge;
			}

			CheckEnableTouch(slotIndex);
		}
		else
		{
			gameCharInfo.touchSkillTimeType = TouchSkillTimeType.None;
		}
	}

	public void StopGame()
	{
		StopCoroutine("CheckTouchSkillCoolTimes");
	}

	IEnumerator CheckTouchSkillCoolTimes()
	{
		// 아레나는 엘리트 정보에 따라 처리가 달라짐
		var isArenaBattle = m_Handler.isArenaBattle;
		var isArenaRealBattle = m_Handler.isArenaRealBattle;

		while (m_Handler.gameState != GameState.Play)
		{
			yield return null;
		}

		while (m_Handler.gameState == GameState.Play)
		{
			// Yields before each pass, so every pass uses the frame's scaled Time.deltaTime.
			yield return null;

			GameCharInfo gameCharInfo;
			CharacterBase character;
			var isAutoBattle = m_Handler.autoBattleType != AutoBattleType.None;
            var isFatalSkillFull = m_Handler.IsFatalSkillFull();
			for (var i = 0; i < m_GameCharInfos.Length; ++i)
			{
				gameCharInfo = m_GameCharInfos[i];
				character = gameCharInfo.character;
				if ((character == null) || (character.isPlayingGame == false))
				{
					continue;
				}

				// 지금 아레나는 적도 명시적인 슬롯이 없고 엘리트, 지원 전부 동일하게 취급하고 있음

				// 아레나에서 적은 처리할 필요가 없음(실제 1:1 파이트 모드이기 때문)
				if (isArenaRealBattle && (i >= m_MyFormCount))
				{
					continue;
				}

				var uiSlotIndex = gameCharInfo.uiSlotIndex;
				// Elite status comes from the UI slot, so it follows arena placement changes.
				// Enemy UI slots start at m_MyFormCount and never count as elite.
				var isMyElite = (uiSlotIndex >= 0) && (uiSlotIndex < m_MyEliteCount);
				var isMySupport = isMyElite == false && i < m_MyFormCount;

				if (isMyElite && isFatalSkillFull && gameCharInfo.fatalSkillData != null)
				{
					// 평타, 거점 점령 스킬 사용시 즉시 사용 스킬 버튼 비활성화 체크
					m_UIHandler.UpdateEnableFatal(uiSlotIndex, character.IsCanControlForFatalSkill(false) && m_FocusTouchSkillCharacters.IndexOf(gameCharInfo.character) < 0);
				}

				if ((isMyElite) || (isMySupport))
				{
					CheckEnableTouch(i);
				}

				// Block lasts from UseTouchSkill until the animation starts or is cancelled.
				if (gameCharInfo.touchSkillTimeType == TouchSkillTimeType.Block)
				{
					continue;
				}

				switch (gameCharInfo.touchSkillTimeType)
				{
					case TouchSkillTimeType.None:
						// 아레나 엘리트면 다른 엘리트의 액션도 처리해줘야 하므로 지나감
						if (isAutoBattle == false)
						{                        
							if (isMyElite) continue;
						}

						// 각 캐릭터가 충전 스킬을 사용하도록 함. 이는 1종류의 힐러가 액티브 스킬 처럼 활용되도록 하기 위함.
						CheckAndUseTouchSkill(i);
						break;
					case TouchSkillTimeType.Charge:
						{
							// Time.deltaTime follows Time.timeScale, so charging slows during
							// focus and nearly stops during a fatal skill.
							gameCharInfo.chargeTime += Time.deltaTime * character.touchChargeTimeRate;

							if (gameCharInfo.chargeTime >= gameCharInfo.touchSkillData.CoolTime)
							{
								// 차징 중일 때 충전한 횟수가 1 더 많이 더해질 수 있음
								++gameCharInfo.chargedTouchSkillCount;
								if (isMyElite)
								{
									m_UIHandler.SetTouchSkillCount(uiSlotIndex, gameCharInfo.chargedTouchSkillCount, true);
									m_UIHandler.UpdateEnableTouch(uiSlotIndex, gameCharInfo.isCanControl && gameCharInfo.isEnableTouch, gameCharInfo.isEnableTouch);
								}
								// At the charge cap charging stops, and the state returns to None
								// until a charge is spent.
								if (gameCharInfo.chargedTouchSkillCount >= Datatable.Inst.settingData.TouchMaxCharge)
								{
									gameCharInfo.touchSkillTimeType = TouchSkillTimeType.None;
									gameCharInfo.chargeTime = 0f;
									m_UIHandler.ShowTouchSkillChargeTime(uiSlotIndex, false, false);
								}
								else
								{
									// Carries the overshoot into the next charge. Example:
									// CoolTime 5 and chargeTime 5.3 leave 0.3.
									gameCharInfo.chargeTime = gameCharInfo.chargeTime - gameCharInfo.touchSkillData.CoolTime;
								}
							}

							if (isMyElite)
							{
								m_UIHandler.SetTouchSkillChargeTimeRate(uiSlotIndex, gameCharInfo.chargeTime / gameCharInfo.touchSkillData.CoolTime);
							}

							if (isAutoBattle == false)
							{
								if (isMyElite) continue;
							}
							CheckAndUseTouchSkill(i);
						}
						break;
					case TouchSkillTimeType.Reuse:
						{
							gameCharInfo.reuseTime += Time.deltaTime;

							if (gameCharInfo.reuseTime >= gameCharInfo.touchSkillData.ReuseTime)
							{
								gameCharInfo.touchSkillTimeType = TouchSkillTimeType.Charge;
								if (isMyElite)
								{
									m_UIHandler.ShowTouchSkillChargeTime(uiSlotIndex, true, true);
									m_UIHandler.ShowTouchSkillReuseTime(uiSlotIndex, false);

                                    UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ACTIVATE_SKILL);
								}
							}
							else
							{
								if (isMyElite)
								{
									m_UIHandler.SetTouchSkillReuseTimeRate(uiSlotIndex, gameCharInfo.reuseTime / gameCharInfo.touchSkillData.ReuseTime);
								}
							}
						}
						break;
				}
			}

			// Auto battle considers all my slots. Manual outside arena considers only supports,
			// because elites wait for taps. Manual arena considers none of mine.
			if (isAutoBattle)
			{
				CheckAndUseTouchSkillNormal(GameCharacterType.MyCharacter, 0, m_MyFormCount);
			}
			else
			{
				if (isArenaBattle == false)
				{
					CheckAndUseTouchSkillNormal(GameCharacterType.MyCharacter, m_MyEliteCount, m_MyFormCount);
				}
			}

			if (isArenaBattle == false)
			{
				CheckAndUseTouchSkillNormal(GameCharacterType.EnemyCharacter, m_MyFormCount, m_GameCharInfos.Length);
			}
		}
	}

	/// <summary>
	/// 연속된 배치 작업 방지. 캐릭터가 스테이지에 1:1 배치될 때까지 다른 캐릭터가 배치되지 않도록.
	/// </summary>
	public bool SetPlacementBlock()
	{
		// Only the first caller gets true until ResetPlacementBlock.
		if (m_IsPlacementBlock == false)
		{
			m_IsPlacementBlock = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// 캐릭터가 스테이지에 1:1 배치 끝
	/// </summary>
	public void ResetPlacementBlock()
	{
		m_IsPlacementBlock = false;
	}

	void CheckEnableTouch(int slotIndex)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);

		if (gameCharInfo == null)
		{
			return;
		}

		var character = gameCharInfo.character;
		var isFocusTouch = m_FocusTouchSkillCharacters.IndexOf(character) >= 0;
		var prevIsCanControl = gameCharInfo.isCanControl;
		var prevIsEnableTouch = gameCharInfo.isEnableTouch;

		gameCharInfo.isCanControl = character.IsCanControlForTouchSkill(false);

		// 게임은 행동개시 버튼이 별도로 존재하기 때문에, 충전중이지 않아도 버튼 활성 상태로 표시해 주어야 함
		gameCharInfo.isEnableTouch = !isFocusTouch && !m_IsPlayingFatalSkill &&
			((gameCharInfo.touchSkillTimeType == TouchSkillTimeType.Charge) || (gameCharInfo.touchSkillTimeType == TouchSkillTimeType.None));

		// UI is only refreshed when either flag changes, which avoids per-frame UI calls.
		if ((prevIsCanControl != gameCharInfo.isCanControl) || (prevIsEnableTouch != gameCharInfo.isEnableTouch))
		{
			var uiSlotIndex = gameCharInfo.uiSlotIndex;
			if (gameCharInfo.touchSkillTimeType == TouchSkillTimeType.Reuse)
			{
				m_UIHandler.UpdateEnableTouch(uiSlotIndex, gameCharInfo.isCanControl && gameCharInfo.isEnableTouch, (gameCharInfo.isCanControl == true && gameCharInfo.isEnableTouch == false));
			}
			else
			{
				var on = gameCharInfo.isCanControl && (gameCharInfo.isEnableTouch == false);
				m_UIHandler.ShowTouchSkillReuseTime(uiSlotIndex, on);
				if (on)
				{
					m_UIHandler.SetTouchSkillReuseTimeRate(uiSlotIndex, 0f);
				}
				m_UIHandler.UpdateEnableTouch(uiSlotIndex, gameCharInfo.isCanControl && gameCharInfo.isEnableTouch, on);
			}
		}
	}

	/// <summary>
	/// 평타 사용이 가능한 상태면 오토일 때 오토 설정 검사 후 평타를 사용. 사용한 경우 캐릭터 한 명 만 사용하도록 한다.
	/// </summary>
	void CheckAndUseTouchSkill(int slotIndex)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (IsSatisfyTouchSkillCondition(gameCharInfo) == false)
		{
			return;
		}

		// 특별 전장은 유저의 설정을 별도로 지원하고 있지 않으므로 오토 설정 검사 무시
		if ((slotIndex < m_AutoSkillEnablesLength) && (m_IsAutoSkillEnables[slotIndex] == false))
		{
			return;
		}

		var character = gameCharInfo.character;

		var skillAuto = (SKILL_AUTO)gameCharInfo.touchSkillData.Auto;
		if (character.IsCanControlForTouchSkill(true) && CheckSkillAuto(character, skillAuto))
		{
			UseTouchSkill(slotIndex, false);
		}
	}

	bool IsSatisfyTouchSkillCondition(GameCharInfo gameCharInfo)
	{
		if ((gameCharInfo == null) || (gameCharInfo.touchSkillData == null) || (gameCharInfo.chargedTouchSkillCount <= 0))
		{
			return false;
		}

		var touchSkillTimeType = gameCharInfo.touchSkillTimeType;
		if (touchSkillTimeType == TouchSkillTimeType.Reuse)
		{
			return false;
		}
		
		if (touchSkillTimeType == TouchSkillTimeType.Block)
		{
			return false;
		}

		// 오토의 경우 평타하는 캐릭터가 도발 대상이 아닐 때만 평타 사용 가능
		if (m_FocusTouchSkillCharacters.IndexOf(gameCharInfo.character) >= 0)
		{
			return false;
		}

		return true;
	}

	bool CheckSkillAuto(CharacterBase character, SKILL_AUTO skillAuto)
	{
		switch (skillAuto)
		{
			// 전장에서 (내 영웅의) 소속 진영(나팀)의 캐릭터가 다른 영웅을 지목하고 있으면 발동. 둘다 챔피언인 경우는 무시해도 됨.
			case SKILL_AUTO.PROVOKE:
				{
					CharacterBase target;

					// Fires if any opponent has aggro on this character or targets a teammate
					// other than itself.
					var list = m_Handler.GetCharacterList(character.enemyType);
					for (int i = 0; i < list.Count; i++)
					{
                        if (list[i] == null) continue;

						if (list[i].GetAggroRank(character) > 0)
						{
							return true;
						}

						// 실제 데미지 준 상대가 아니라 설정된 타깃이면 적용하도록 함. 인게임에서 공속이 낮은 경우 타격을 입을 동안에만 어그로/타깃이 지정되던 문제.
						target = list[i].skillObjective;
						if ((target != null) && (target.gameCharType == character.gameCharType) && (target != character))
						{
							return true;
						}
					}
				}
				break;

			// 아군(나팀) 중 체력이 70% 이하인 캐릭터가 있으면 발동
			case SKILL_AUTO.HEAL:
				{
					var list = m_Handler.GetCharacterList(character.colleagueType);
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] == null)
						{
							continue;
						}

						// Strictly below 0.7 of full HP.
						if (list[i].hpPercent < 0.7f)
						{
							return true;
						}
					}
				}
				break;

			// 전장이 끝난 상황이 아닐 때, 아군(나팀, 자신 제외)이 죽은 캐릭터에게 부활이 가능한 상태면 발동
			case SKILL_AUTO.RESURRECT:
				{
					var list = m_Handler.GetCharacterList(character.colleagueType);
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] == null)
						{
							continue;
						}

						if (list[i].isCanResurrect)
						{
							return true;
						}
					}
				}
				break;
		}

		return false;
	}

	public void UseTouchSkillByUI(int uiSlotIndex)
	{
		// uiSlotIndex must be within the elite list, which has no bounds check here.
		UseTouchSkill(m_MyEliteIndices[uiSlotIndex], true);
	}

	public void UseTouchSkill(int slotIndex, bool isUserAction)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (IsSatisfyTouchSkillCondition(gameCharInfo) == false)
		{
			return;
		}

		var character = gameCharInfo.character;

		// 하나가 사용할 수 있으면 어차피 떄리는 놈들은 전부 사용할 수 있어서(쿨타임이 다 차있어서 한 명이 때리면 전부 때림) 같은 속성은 전부 블록
		m_SkillAutoInfos[(int)character.colleagueType - 1].isBlocked = true;

		gameCharInfo.touchSkillTimeType = TouchSkillTimeType.Block;

		m_UIHandler.UpdateEnableTouch(gameCharInfo.uiSlotIndex, false, gameCharInfo.isEnableTouch);

		character.UseUserSkill(SKILL_TYPE.TOUCH_SKILL, isUserAction);
	}

	public void ChangeAutoBattle()
	{
		var autoBattleType = m_Handler.autoBattleType;

		// 엘리트만 오토이고, 그 엘리트가 스킬 타이밍을 놓친 상태라면 일단 스킬 예약 취소
		var info = m_SkillAutoInfos[0];
		// Only a reservation held by an elite is cancelled when auto turns off. Supports still
		// fire on their own in manual mode.
		if ((autoBattleType == AutoBattleType.None) && info.isReserved)
		{
			var uiSlotIndex = m_GameCharInfos[info.reservedGameSlotIndex].uiSlotIndex;
			if ((uiSlotIndex >= 0) && (uiSlotIndex < m_MyEliteCount))
			{
				CancelReserveTouchSkill(info);
			}
		}

		// 자동 전투가 활성화되면 즉시 사용 프로세스 진행
		if (m_Handler.IsFatalSkillFull())
		{
			if (autoBattleType == AutoBattleType.All)
			{
				NotifyMyFatalSkillFull();
			}
			else
			{
				// Only my side's coroutine is tracked here. Enemy fatal coroutines run until their
				// own exit checks.
				if (m_FatalSkillCoroutine != null)
				{
					StopCoroutine(m_FatalSkillCoroutine);
					m_FatalSkillCoroutine = null;
				}
			}
		}
	}

	public void ChangeBattleSpeed()
	{
		UpdateTimeScale();
	}

	void CheckAndUseTouchSkillNormal(GameCharacterType gameCharType, int startSlotIndex, int endSlotIndex)
	{
		var time = Time.time;

		var autoInfo = m_SkillAutoInfos[(int)gameCharType - 1];

		// 예약 대기 중이면 예약 시간 동안 기다려줌
		if (autoInfo.isReserved)
		{
			// 예약 대기 시간 내 또는 스킬 사용 금지 상태가 아니면 리턴
			if ((autoInfo.isBlocked == false) && (time <= autoInfo.reservedTime + 3f))
			{
				return;
			}

			CancelReserveTouchSkill(autoInfo);
		}

		// 데미지 표기 애니메이션이 끝날 때 까지 기다림
		if (autoInfo.isBlocked || (time < (autoInfo.usedTime + 1f)))
		{
			return;
		}

		var targetIndex = -1;
		var maxCharge = 0;
		var minUsedCount = int.MaxValue;

		for (var i = startSlotIndex; i < endSlotIndex; ++i)
		{
            var isAutoSkillEnables = ((i < m_AutoSkillEnablesLength) ? m_IsAutoSkillEnables[i] : true);
			var gameCharInfo = m_GameCharInfos[i];

			// Only skills with Auto NONE are chosen here. Conditional skills fire through
			// CheckSkillAuto in CheckAndUseTouchSkill.
			if(isAutoSkillEnables && IsSatisfyTouchSkillCondition(m_GameCharInfos[i]) &&
				(gameCharInfo.touchSkillData.Auto == (int)SKILL_AUTO.NONE) &&
				gameCharInfo.character.IsCanControlForTouchSkill(false))
			{
				// Picks the most stored charges, then the fewest uses, then the lowest slot,
				// because both comparisons are strict. Example: A with 2 charges and 3 uses
				// against B with 2 charges and 1 use selects B.
				if (gameCharInfo.chargedTouchSkillCount > maxCharge || (gameCharInfo.chargedTouchSkillCount == maxCharge && gameCharInfo.usedTouchSkillCount < minUsedCount))
				{
					targetIndex = i;
					maxCharge = gameCharInfo.chargedTouchSkillCount;
					minUsedCount = gameCharInfo.usedTouchSkillCount;
				}
			}
		}

		// 조건에 맞는 캐릭터가 한 명이라도 있으면 예약
		if (targetIndex >= 0)
		{
			ReserveTouchSkill(autoInfo, targetIndex);
		}
	}

	void ReserveTouchSkill(SkillAutoInfo skillAutoInfo, int slotIndex)
	{
		skillAutoInfo.isReserved = true;
		skillAutoInfo.reservedTime = Time.time;
		skillAutoInfo.reservedGameSlotIndex = slotIndex;

		// If the character refuses, the reservation is dropped and a new pick can happen next
		// frame.
		if (m_GameCharInfos[slotIndex].character.ReserveTouchSkill() == false)
		{
			skillAutoInfo.isReserved = false;
		}
	}

	void CancelReserveTouchSkill(SkillAutoInfo skillAutoInfo)
	{
		skillAutoInfo.isReserved = false;

		// reservedGameSlotIndex is only meaningful while a reservation exists.
		var character = m_GameCharInfos[skillAutoInfo.reservedGameSlotIndex].character;
		if (character != null)
		{
			// 캐릭터의 상태를 정리해줌
			character.CancelReserveTouchSkill();
		}
	}

	// 유닛 AI 사용구현의 flexible update 구간에서 예약했던 캐릭터의 터치스킬을 사용한다.
	public void UseReservedTouchSkill(int slotIndex)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);
		// slotIndex must be a valid game slot, because the result is dereferenced without a check.
		var autoInfo = m_SkillAutoInfos[(int)gameCharInfo.character.colleagueType - 1];
		if (autoInfo.isBlocked)
		{
			return;
		}

		if (autoInfo.isReserved)
		{
			// The reservation is consumed even if UseTouchSkill then rejects the character.
			autoInfo.isReserved = false;

			UseTouchSkill(slotIndex, false);
		}
	}

	public void NotifyMyFatalSkillFull()
	{
        if (m_Handler.gameState != GameState.Play || m_Handler.autoBattleType != AutoBattleType.All || m_IsFatalSkillBlocked == true)
		{
			return;
		}

		var slotIndex = FindSlotIndexByFatalSkill(m_MyEliteIndices);
		if (slotIndex < 0)
		{
			// No usable candidate yet, so this retries through a pushed task. Retrying stops once
			// play ends, auto is off or a fatal skill is blocked.
			Global.Inst.PushTask(NotifyMyFatalSkillFull);
			return;
		}

		m_FatalSkillCoroutine = StartCoroutine(CheckAndUseFatalSkill(slotIndex));
	}

	public void NotifyEnemyFatalSkillFull()
	{
		if (m_Handler.gameState != GameState.Play)
		{
			return;
		}

		var slotIndex = -1;
		// The enemy leader is preferred while it is still playing. Otherwise any enemy with a
		// ready fatal skill is used.
		if ((m_EnemyFirstSlotIndexForFatalSkill >= 0) && m_GameCharInfos[m_EnemyFirstSlotIndexForFatalSkill].character.isPlayingGame)
		{
			slotIndex = m_EnemyFirstSlotIndexForFatalSkill;
		}

		if (slotIndex < 0)
		{
			slotIndex = FindSlotIndexByFatalSkill(m_MyFormCount, m_GameCharInfos.Length);
			if (slotIndex < 0)
			{
				Global.Inst.PushTask(NotifyEnemyFatalSkillFull);
				return;
			}
		}

		StartCoroutine(CheckAndUseFatalSkill(slotIndex));
	}

	/// <summary>
	/// 즉시 발동 스킬이 준비된 영웅 중 레벨이 제일 높은 한 명을 선택한다. 같은 레벨이 있으면 무작위로 선택한다.
	/// 단, 초월/승급에 의해 스킬 레벨이 강제된 경우는 스킬 레벨이 아니라 바로 즉시 발동 스킬이 준비된 상태 중 무작위로 선택 되어야 한다.
	/// </summary>
	int FindSlotIndexByFatalSkill(List<int> slotIndices)
	{
		// Keeps only candidates at the highest level seen so far. Example: levels 3, 5, 5 give a
		// random pick between the two 5s. Level 0 candidates count while nothing higher exists.
		var maxFatalSkillLv = 0;
		var indices = new List<int>();
		for (var n = 0; n < slotIndices.Count; ++n)
		{
			var i = slotIndices[n];
			var character = m_GameCharInfos[i].character;

			if ((m_GameCharInfos[i].fatalSkillData == null) || (character.isPlayingGame == false))
			{
				continue;
			}

			var fatalSkillLv = m_GameCharInfos[i].fatalSkillLv;
			if (fatalSkillLv < maxFatalSkillLv || !character.IsCanUseSkill((int)SKILL_TYPE.FATAL_SKILL, false))
			{
				continue;
			}

			if (fatalSkillLv > maxFatalSkillLv)
			{
				maxFatalSkillLv = fatalSkillLv;

				indices.Clear();
			}

			indices.Add(i);
		}

		if (indices.Count <= 0)
		{
			return -1;
		}

		return indices[Random.Range(0, indices.Count)];
	}

	int FindSlotIndexByFatalSkill(int startSlotIndex, int endSlotIndex)
	{
		var slotIndices = new List<int>();
		for (var i = startSlotIndex; i < endSlotIndex; ++i)
		{
			slotIndices.Add(i);
		}

		return FindSlotIndexByFatalSkill(slotIndices);
	}

	IEnumerator CheckAndUseFatalSkill(int slotIndex)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (gameCharInfo == null)
		{
			yield break;
		}

		// True for every one of my slots, supports included, not only elites.
		var isMyElite = (slotIndex < m_MyFormCount);

		var character = gameCharInfo.character;

		while (character != null)
		{
			// 전투 종료
			if (m_Handler.gameState != GameState.Play)
			{
				yield break;
			}

			if (isMyElite)
			{
				// 자동 전투가 아님, 이미 즉시 사용 스킬을 사용하고 있음, 즉시 사용 상태가 아님 중 하나라도 만족하면 리턴
				if (m_Handler.autoBattleType != AutoBattleType.All || m_IsFatalSkillBlocked || !m_Handler.IsFatalSkillFull())
				{
					yield break;
				}
			}

			// 캐릭터가 더이상 플레이 중이 아니면 리턴
			if (character.isPlayingGame == false)
			{
				if (isMyElite)
				{
					Global.Inst.PushTask(NotifyMyFatalSkillFull);
				}
				else
				{
					Global.Inst.PushTask(NotifyEnemyFatalSkillFull);
				}

				yield break;
			}

			if ((gameCharInfo.fatalSkillData != null) && character.IsCanControlForFatalSkill(true))
			{
				// 사용 스킬을 내 엘리트 캐릭터가 하는 경우에만 다른 캐릭터가 한 번에 스킬을 사용하지 못하도록 함
				if (isMyElite)
				{
					// Set before use. StartFatalSkillAnim or CancelFatalSkillAnim clears it, and
					// both ignore my callbacks while it is clear.
					m_IsFatalSkillBlocked = true;
				}
				character.UseUserSkill(SKILL_TYPE.FATAL_SKILL, isMyElite);
				yield break;
			}

			yield return null;
		}
	}

	public void UseFatalSkill(int uiSlotIndex)
	{
		// Manual use also needs a full gauge and no fatal skill already in progress.
		if (m_IsFatalSkillBlocked || m_Handler.IsFatalSkillFull() == false)
		{
			return;
		}

		var gameCharInfo = GetGameCharInfo(m_MyEliteIndices[uiSlotIndex]);
		if ((gameCharInfo == null) || (m_FocusTouchSkillCharacters.IndexOf(gameCharInfo.character) >= 0))
		{
			return;
		}

		m_IsFatalSkillBlocked = true;

		gameCharInfo.character.UseUserSkill(SKILL_TYPE.FATAL_SKILL, true);
	}

	public void StartTouchSkillAnim(int slotIndex)
	{
		// In real arena battles enemy callbacks are ignored, matching the skip in the touch-skill
		// loop.
		if (m_Handler.isArenaRealBattle && (slotIndex >= m_MyFormCount))
		{
			return;
		}

		var gameCharInfo = GetGameCharInfo(slotIndex);
		if ((gameCharInfo == null) || (gameCharInfo.chargedTouchSkillCount <= 0))
		{
			return;
		}

		// The charge is spent when the animation starts, not in UseTouchSkill. A cancelled skill
		// therefore needs no refund.
		--gameCharInfo.chargedTouchSkillCount;
		++gameCharInfo.usedTouchSkillCount;

		var uiSlotIndex = gameCharInfo.uiSlotIndex;
		// My elites go straight back to charging. Every other slot waits out ReuseTime first.
		if ((uiSlotIndex >= 0) && (uiSlotIndex < m_MyEliteCount))
		{
			gameCharInfo.touchSkillTimeType = TouchSkillTimeType.Charge;
			m_UIHandler.ShowTouchSkillChargeTime(uiSlotIndex, true, true);
			m_UIHandler.SetTouchSkillCount(uiSlotIndex, gameCharInfo.chargedTouchSkillCount, true);

			m_UIHandler.StartFocusSkill(gameCharInfo.character);
		}
		else
		{
			gameCharInfo.touchSkillTimeType = TouchSkillTimeType.Reuse;
			gameCharInfo.reuseTime = 0f;
		}

		var autoInfo = m_SkillAutoInfos[(int)gameCharInfo.character.colleagueType - 1];
		autoInfo.isBlocked = false;
		autoInfo.usedTime = Time.time;
	}

	public void StartFatalSkillAnim(int slotIndex)
	{
		if (m_Handler.isArenaRealBattle && (slotIndex >= m_MyFormCount))
		{
			return;
		}

		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (gameCharInfo == null)
		{
			return;
		}

		if (slotIndex < m_MyFormCount)
		{
			// 즉시 발동 스킬을 사용할 수 없는 상태
			if (m_IsFatalSkillBlocked == false)
			{
				return;
			}

			m_IsFatalSkillBlocked = false;
			m_UIHandler.StartFocusSkill(gameCharInfo.character);

			SoundManagerAudioSource audioSource;
			GameSoundHelper.Play_Voice_Skill(gameCharInfo.fatalSkillData, out audioSource, 0f);
		}

		m_Handler.UsedFatalSkillPoint(gameCharInfo.character.gameCharType);
	}

	public void CancelTouchSkillAnim(int slotIndex)
	{
		if (m_Handler.isArenaRealBattle && (slotIndex >= m_MyFormCount))
		{
			return;
		}

		var gameCharInfo = GetGameCharInfo(slotIndex);
		if ((gameCharInfo == null) || (gameCharInfo.touchSkillTimeType != TouchSkillTimeType.Block))
		{
			return;
		}

		// Returns to None when at the cap, otherwise resumes charging.
		gameCharInfo.touchSkillTimeType = gameCharInfo.chargedTouchSkillCount >= Datatable.Inst.settingData.TouchMaxCharge ? TouchSkillTimeType.None : TouchSkillTimeType.Charge;
		m_UIHandler.UpdateEnableTouch(gameCharInfo.uiSlotIndex, gameCharInfo.isEnableTouch, false);

		var autoInfo = m_SkillAutoInfos[(int)gameCharInfo.character.colleagueType - 1];
		autoInfo.isBlocked = false;
	}

	public void CancelFatalSkillAnim(int slotIndex)
	{
		if (m_Handler.isArenaRealBattle && (slotIndex >= m_MyFormCount))
		{
			return;
		}

		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (gameCharInfo == null)
		{
			return;
		}

		if (slotIndex < m_MyFormCount)
		{
			// 즉시 발동 스킬을 사용할 수 없는 상태
			if (m_IsFatalSkillBlocked == false)
			{
				return;
			}
			m_IsFatalSkillBlocked = false;
		}
		else
		{
			// 적이 즉시 사용 스킬을 취소했다면 하나가 취소하면 전체 즉시 스킬이 멈추는 것을 방지하기 위해 곧바로 스킬 사용 체크를 다시
			Global.Inst.PushTask(NotifyEnemyFatalSkillFull);
		}
	}

	public void EnterFocusTouchSkill(CharacterBase focusCharacter, bool isFatalSkill)
	{
		// A list, not a set, so every Add needs a matching ExitFocusTouchSkillAction. The time
		// counter is released separately by ExitFocusTouchSkillTime.
		m_FocusTouchSkillCharacters.Add(focusCharacter);

		if (isFatalSkill)
		{
			m_IsFatalTimeScale = true;
			m_IsPlayingFatalSkill = true;
		}

		++m_FocusTouchSkillTimeCount;

		UpdateTimeScale();
	}

	public void ExitFocusTouchSkillTime(CharacterBase focusCharacter, bool isFatalSkill)
	{
		if (isFatalSkill)
		{
			m_IsFatalTimeScale = false;
		}

		--m_FocusTouchSkillTimeCount;

		UpdateTimeScale();
	}

	public void ExitFocusTouchSkillAction(CharacterBase focusCharacter, bool isFatalSkill)
	{
		m_FocusTouchSkillCharacters.Remove(focusCharacter);

		if (isFatalSkill)
		{
			m_IsPlayingFatalSkill = false;
		}
	}

	public void UpdateTimeScale()
	{
		if (m_Handler.isPause)
		{
			// Pause overrides everything else, and the result screen always runs at normal speed.
			Time.timeScale = 0f;
			return;
		}

        if (m_Handler.gameState == GameState.Result)
        {
            Time.timeScale = 1f;
            return;
        }

		var timeScale = m_Handler.battleSpeed;

		if (m_Handler.isArenaBattle == false)
		{
			if (m_IsFatalTimeScale)
			{
				// A fatal skill nearly freezes time: speed 2 gives 0.002. Focus alone gives speed
				// 2 × 0.8 = 1.6. The arena ignores both.
				timeScale = timeScale * 0.001f;
			}
			else if (m_FocusTouchSkillTimeCount > 0)
			{
				timeScale = timeScale * 0.8f;
			}
		}

		Time.timeScale = timeScale;
	}

	public void DieCharacter(int slotIndex)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (gameCharInfo == null)
		{
			return;
		}

		var uiSlotIndex = gameCharInfo.uiSlotIndex;
		m_UIHandler.SetTouchSkillCount(uiSlotIndex, 0, false);
		m_UIHandler.ShowTouchSkillChargeTime(uiSlotIndex, false, false);
		m_UIHandler.ShowTouchSkillReuseTime(uiSlotIndex, false);
		m_UIHandler.SetGameFormGrayScale(uiSlotIndex, true);
		m_UIHandler.UpdateEnableFatal(uiSlotIndex, false);
	}

	public void ResurrectCharacter(int slotIndex)
	{
		var gameCharInfo = GetGameCharInfo(slotIndex);
		if (gameCharInfo == null)
		{
			return;
		}

		// 여력이 없더라도 ResetGameCharInfo에서 사용 횟수를 초기화하지 않음.
		ResetGameCharInfo(gameCharInfo);
		PlayGame(slotIndex);

		m_UIHandler.SetGameFormGrayScale(gameCharInfo.uiSlotIndex, false);
	}

	void ResetGameCharInfo(GameCharInfo gameCharInfo)
	{
		// 플레이 게임과 충전/리유즈/충전 횟수는 초기화
		gameCharInfo.isEnableTouch = false;
		gameCharInfo.chargeTime = 0f;
		gameCharInfo.reuseTime = 0f;
		gameCharInfo.chargedTouchSkillCount = 0;

		// 사용 횟수는 하나의 게임 종류에서 초기화 하지 않음(챔피언 타임 종료시 초기화.AI에서 담당)
	}

	public GameCharInfo[] GetGameCharInfos()
	{
		// Returns the live array, so callers see and change the same entries.
		return m_GameCharInfos;
	}

	GameCharInfo GetGameCharInfo(int slotIndex)
	{
		if ((slotIndex < 0) || (slotIndex >= m_GameCharInfos.Length))
		{
			return null;
		}

		return m_GameCharInfos[slotIndex];
	}

	public bool isInited { get; private set; }
	public Transform characterParent { get; private set; }
	public StageHelperHandler stageHelperHandler { get; private set; }
	public GiantHeroData[] heroDatas
	{
		get
		{
			return m_HeroDatas;
		}
	}
}
