/*
 * Runs the in-battle overlay UI. Each LateUpdate it projects 3D character positions from the main
 * camera into the UI camera, so HP gauges, buff icon groups, floating damage and buff texts, the
 * aggro arrow and the touch-skill effect follow their characters. It also turns taps on formation
 * slots, the ground, skill buttons, auto-battle, speed and quit controls into calls on the
 * serialized PreGameHandler. One shared slot-index space spans elites, then supports, then arena
 * enemy slots, and it depends on myEliteCount, mySupportCount and myFormCount, so
 * SetMyGameFormCount must run before SetMyGameForm and ShowGamePlay. Overlay objects come from
 * GameObjectPool and are pushed back when hidden or when ClearGame restarts a battle.
 */
using DG.Tweening;
using Giant;
using STExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreGameUIHandler : MonoBehaviour
{
	/// <summary>
	/// Height above the capsule top; the same 0.05 is passed as a literal when the aggro arrow is
	/// placed.
	/// </summary>
	private const float pos3DDefaultOffset = 0.05f;

	/// <summary>
	/// Height above the capsule top for HP gauges; the same 0.2 is passed as a literal in
	/// LateUpdate and ShowHPGauge.
	/// </summary>
	private const float pos3DGameHPOffset = 0.2f;

	/// <summary>
	/// Fraction of capsule height for damage texts; ShowDamageNumber and ShowDamageMsgText use the
	/// literal 0.5.
	/// </summary>
	private const float pos3DDamageRate = 0.5f;

	private const float pos3DBuffTextRate = 0.0f;

	private const float pos3DTrisectionOffset = 0.0f;

	/// <summary>
	/// Spacing between buff icons; ShowBuffIcon and UpdateBuffIconGroup use the literal 15.
	/// </summary>
	private const float buffIconGapX = 15f;

	/// <summary>
	/// Start x of the buff row, written as the literal -20 in the buff icon code.
	/// </summary>
	private const float buffIconOffsetX = -20f;

	private const float buffIconOffsetY = -20f;

	/// <summary>
	/// Set in Awake and read through Inst.
	/// </summary>
	private static PreGameUIHandler _inst;

	/// <summary>
	/// characterIndexSelf values for which ShowHPGauge never creates a gauge; ClearGame empties it.
	/// </summary>
	private List<int> dontShowHPCharacters = new List<int>();

	/// <summary>
	/// One pooled HP gauge per character. LateUpdate repositions each one, and HideHPGauge or a
	/// restarting ClearGame pushes it back to the pool.
	/// </summary>
	private Dictionary<CharacterBase, UIGameCharHP> dicGameCharHPGauges = new Dictionary<CharacterBase, UIGameCharHP>();

	/// <summary>
	/// One pooled floating icon group per character. UpdateBuffIconGroup removes the entry once
	/// both its buff and debuff counts reach zero.
	/// </summary>
	private Dictionary<CharacterBase, UIGameBuffIconGroup> dicGameCharBuffIconGroups = new Dictionary<CharacterBase, UIGameBuffIconGroup>();

	/// <summary>
	/// Buff text spawned for a character since the last LateUpdate. Later ShowBuffText calls for
	/// the same character append to it instead of spawning a new text. LateUpdate clears this map.
	/// </summary>
	private Dictionary<CharacterBase, UIDamageText> newDamageTexts = new Dictionary<CharacterBase, UIDamageText>();

	/// <summary>
	/// Read by characterIndex in ShowAggro, LateUpdate and StartFocusSkill. RemoveCharacter writes
	/// null into an entry instead of removing it, so the other positions do not shift.
	/// </summary>
	private List<CharacterBase> myCharacterObjs = new List<CharacterBase>();

	/// <summary>
	/// Live floating texts. LateUpdate returns a text to the pool once its UpdatePos reports false.
	/// </summary>
	private List<UIDamageText> damageTexts = new List<UIDamageText>();

	/// <summary>
	/// Arena support buttons built by SetMyGameForm; OnDestroy unsubscribes their select handlers.
	/// </summary>
	private List<GameCharListItem> arenaSupportSlots = new List<GameCharListItem>();

	/// <summary>
	/// Enemy elite and support slot lists grow lazily in SetArenaEnemySlots and are reused on later
	/// calls.
	/// </summary>
	private List<GameCharListItem> arenaEnemyEliteSlots = new List<GameCharListItem>();

	private List<GameCharListItem> arenaEnemySupportSlots = new List<GameCharListItem>();

	/// <summary>
	/// -1 means no elite slot is selected; OnClickSelect sets it and ResetSelectSlot clears it.
	/// </summary>
	private int selectedSlotIndex = -1;

	private int arrow3DImageCharacterIndex = -1;

	private int touchSkillCharacterIndex = -1;

	/// <summary>
	/// Last whole second written to remainTimeText; the initial -1 forces the first write.
	/// </summary>
	private int lastRemainTime = -1;

	[SerializeField]
	private PreGameHandler handler;

	[SerializeField]
	private Camera uiCamera;

	[SerializeField]
	private Canvas worldSpaceCanvas;

	[SerializeField]
	private CanvasScaler canvasScaler;

	[SerializeField]
	private Text remainTimeText;

	[SerializeField]
	private STEffectItem touchSkillEffectItem;

	[SerializeField]
	private GameObject bossParentObject;

	[SerializeField]
	private Text bossNameText;

	[SerializeField]
	private STGauge bossHPGauge;

	[SerializeField]
	private Image bossWinHP;

	/// <summary>
	/// Index 0 is shown while the boss is above the win threshold and index 1 once it is at or
	/// below it.
	/// </summary>
	[SerializeField]
	private Sprite[] bossWinHPSprites;

	[SerializeField]
	private GameObject[] bossSkillObjects;

	[SerializeField]
	private STRawImage bossSkillIconImage;

	[SerializeField]
	private STGauge bossSkillGauge;

	[SerializeField]
	private STEffectGenerator dangerSkillEffectGenerator;

	[SerializeField]
	private GameObject bossSkillInformObj;

	[SerializeField]
	private STRawImage bossSkillInformIconImage;

	[SerializeField]
	private Text bossSkillInformNameText;

	[SerializeField]
	private GameFormEliteList[] formEliteSlots;

	[SerializeField]
	private GameFormSupportList[] formSupportSlots;

	[SerializeField]
	private Animator formSupportPanelAnimator;

	[SerializeField]
	private STGauge fatalSkillGauge;

	/// <summary>
	/// Indexed by (int)AutoBattleType; UpdateAutoBattle shows only the entry for the current type.
	/// </summary>
	[SerializeField]
	private GameObject[] autoBattleObjects;

	[SerializeField]
	private GameObject autoInputBtnObj;

	[SerializeField]
	private GameObject arrow3DImage;

	[SerializeField]
	private Transform damageTextParent;

	[SerializeField]
	private UnityEngine.Object damageNumberTextPrefab;

	[SerializeField]
	private UnityEngine.Object damageMsgTextPrefab;

	[SerializeField]
	private UnityEngine.Object buffIconGroupPrefab;

	[SerializeField]
	private UnityEngine.Object buffIconPrefab;

	[SerializeField]
	private UnityEngine.Object debuffIconPrefab;

	[SerializeField]
	private UnityEngine.Object buffTextPrefab;

	[SerializeField]
	private Transform gameCharHPParent;

	[SerializeField]
	private UnityEngine.Object myCharHPPrefab;

	[SerializeField]
	private UnityEngine.Object enemyCharHPPrefab;

	[SerializeField]
	private GameObject trisectionsObject;

	[SerializeField]
	private RectTransform trisectionTouchRectTransform;

	[SerializeField]
	private GameObject trisectionTextObject;

	[SerializeField]
	private RectTransform supportIndicatorRectTransform;

	/// <summary>
	/// Offset in the indicator's local space from its pivot to the point that is sampled on the
	/// ground.
	/// </summary>
	[SerializeField]
	private Vector2 supportIndicatorOffset;

	[SerializeField]
	private Animator supportIndicatorAnimator;

	[SerializeField]
	private GameObject groupPointObject;

	[SerializeField]
	private STText groupPointText;

	[SerializeField]
	private BattleSpeedButtonItem battleSpeedButtonItem;

	[SerializeField]
	private GameObject cheatBtnObj;

	[SerializeField]
	private GameObject inGamePanel;

	[SerializeField]
	private ArenaBattleStartPopup arenaBattleStartPopupPrefab;

	[SerializeField]
	private ArenaBattleEndPopup arenaBattleEndPopupPrefab;

	[SerializeField]
	private WorldBossStartPopup worldBossStartPopupPrefab;

	[SerializeField]
	private UIEffectPopup worldBossWarningPopupPrefab;

	[SerializeField]
	private GameRemainTimePopup gameRemainTimePopupPrefab;

	[SerializeField]
	private GameResultPopup gameResultPopupPrefab;

	[SerializeField]
	private CommunityPopup communityUIPrefab;

	[SerializeField]
	private Transform searchBuffParent;

	[SerializeField]
	private SearchBuffMainItem searchBuffMainItemPrefab;

	[SerializeField]
	private GameObject arenaBotObj;

	[SerializeField]
	private RectTransform arenaSupportRectTransform;

	[SerializeField]
	private GameCharListItem arenaSupportSlotPrefab;

	/// <summary>
	/// Extra horizontal space added between arena slots on top of the slot size.
	/// </summary>
	[SerializeField]
	private float arenaSupportSlotGap;

	[SerializeField]
	private Transform arenaEnemyEliteTransform;

	[SerializeField]
	private Transform arenaEnemySupportTransform;

	[SerializeField]
	private GameObject arenaTouchObject;

	/// <summary>
	/// Deactivated when an arena battle starts.
	/// </summary>
	[SerializeField]
	private GameObject[] arenaHideObjects;

	[SerializeField]
	private GameObject worldBossObj;

	[SerializeField]
	private STText worldBossBestText;

	[SerializeField]
	private STText worldBossTotalText;

	[SerializeField]
	private GameObject worldBossNewRecordObj;

	[SerializeField]
	private GameObject guildBattleObj;

	[SerializeField]
	private STText guildBattleTotalText;

	[SerializeField]
	private STText maxHPMultiplierText;

	/// <summary>
	/// Set by SetupWorldCamera; Update3DPos reads it only when a nonzero cameraOffset is passed.
	/// </summary>
	private Transform cameraTransform;

	/// <summary>
	/// May be null when there is no boss. Selection, deploy targeting and trisection placement all
	/// read it.
	/// </summary>
	private CharacterBase bossCharacter;

	private int myEliteCount;

	private int mySupportCount;

	/// <summary>
	/// Always myEliteCount + mySupportCount; the slot-index routing uses it to tell own slots from
	/// arena enemy slots.
	/// </summary>
	private int myFormCount;

	private bool isShowWinHP;

	/// <summary>
	/// Boss HP fraction at or below which the win marker switches sprites.
	/// </summary>
	private float winHPPercent;

	private bool isSatisfiedWinHP;

	private int worldBossMinDamage;

	private long worldBossBestDamage;

	/// <summary>
	/// False until the first UpdateGuildBattleTotalDamage call, which only initializes the counter.
	/// </summary>
	private bool isInitGuildBattleTotalText;

	/// <summary>
	/// World position the support indicator follows until a drag begins.
	/// </summary>
	private Vector3 supportIndicatorInitialPos;

	/// <summary>
	/// Created on the first ShowSearchBuff call and reused after that.
	/// </summary>
	private SearchBuffMainItem searchBuffMainItem;

	public static PreGameUIHandler Inst => _inst;

	/// <summary>
	/// Awake runs before any Start, so Inst is set before other objects' Start methods can read it.
	/// </summary>
	private void Awake()
	{
		_inst = this;
	}

	private void Start()
	{
		// Slot callbacks are wired once here; later calls only refill the slots with data.
		ReadyGame();
	}

	private void OnDestroy()
	{
		// Unsubscribes so the arena slot items no longer call back into this handler.
		for (int i = 0; i < arenaSupportSlots.Count; i++)
		{
			arenaSupportSlots[i].onSelectAction -= OnClickSelectArenaSupport;
		}
		damageNumberTextPrefab = null;
		damageMsgTextPrefab = null;
		buffIconGroupPrefab = null;
		buffIconPrefab = null;
		debuffIconPrefab = null;
		buffTextPrefab = null;
		myCharHPPrefab = null;
		enemyCharHPPrefab = null;
	}

	/// <summary>
	/// Runs after the Update methods move characters, so overlays line up with this frame's
	/// positions. Nothing runs while the in-game panel is hidden.
	/// </summary>
	private void LateUpdate()
	{
		if (!inGamePanel.activeSelf)
		{
			return;
		}
		if (handler.gameState == GameState.Play)
		{
			UpdateRemainTime();
		}
		if (arrow3DImage.activeSelf)
		{
			// Unity's overloaded == on Object treats destroyed objects as null, which also catches
			// entries nulled by RemoveCharacter.
			if ((UnityEngine.Object)myCharacterObjs[arrow3DImageCharacterIndex] != (UnityEngine.Object)null)
			{
				Update3DPos(isToWorldPos: false, arrow3DImage, myCharacterObjs[arrow3DImageCharacterIndex], isCheckHeight: true, 0.05f);
			}
			else
			{
				arrow3DImage.SetActive(value: false);
			}
		}
		Dictionary<CharacterBase, UIGameCharHP>.Enumerator enumerator = dicGameCharHPGauges.GetEnumerator();
		while (enumerator.MoveNext())
		{
			UIGameCharHP value = enumerator.Current.Value;
			// Gauges sit 0.2 above the capsule top.
			Update3DPos(isToWorldPos: false, value.gameObject, enumerator.Current.Key, isCheckHeight: true, 0.2f);
		}
		Dictionary<CharacterBase, UIGameBuffIconGroup>.Enumerator enumerator2 = dicGameCharBuffIconGroups.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			// Buff groups are placed at the character's feet, with no height check or offset.
			Update3DPos(isToWorldPos: false, enumerator2.Current.Value.gameObject, enumerator2.Current.Key, isCheckHeight: false, 0f);
		}
		// Clearing here scopes the buff-text merging in ShowBuffText to the span between two
		// LateUpdates.
		newDamageTexts.Clear();
		for (int i = 0; i < damageTexts.Count; i++)
		{
			if (!damageTexts[i].UpdatePos())
			{
				GameObjectPool.Push(damageTexts[i].gameObject);
				// Decrementing i after RemoveAt re-checks the element that shifted into this
				// index.
				damageTexts.RemoveAt(i--);
			}
		}
		if (trisectionsObject.activeSelf)
		{
			UpdateTrisectionsObject();
		}
		if (touchSkillEffectItem.CheckCompleteItem() == STEffectItem.State.Active)
		{
			// The effect follows the focused character's capsule top while it is active.
			Update3DPos(isToWorldPos: false, touchSkillEffectItem.gameObject, myCharacterObjs[touchSkillCharacterIndex], isCheckHeight: true, 0f);
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// If the app goes to the background during unpaused play, this opens the quit
		// confirmation, which also pauses the game. Real arena battles are excluded.
		if (pauseStatus && inGamePanel.activeSelf && handler.gameState == GameState.Play && !handler.isPause && !handler.isArenaRealBattle)
		{
			OnClickQuitBattle();
		}
	}

	private void ReadyGame()
	{
		arrow3DImage.SetActive(value: false);
		for (int i = 0; i < formEliteSlots.Length; i++)
		{
			// Passes each slot its own index, which it reports back through the touch-skill,
			// fatal-skill and select callbacks.
			formEliteSlots[i].Init(i, OnClickTouchSkill, OnClickFatalSkill, OnClickSelect);
		}
	}

	public void SetupWorldCamera(Camera camera)
	{
		worldSpaceCanvas.worldCamera = camera;
		// Cached for the cameraOffset push in Update3DPos.
		cameraTransform = camera.transform;
	}

	public void ShowGameResult(GameResultArguments args)
	{
		inGamePanel.SetActive(value: false);
		if (handler.isArenaBattle)
		{
			HideArenaBattleStartPopup();
			HideArenaBattleEndPopup();
		}
		// When the result popup closes, its restart-battle flag is forwarded to ClearGame through
		// OnClickResultPanel.
		GlobalPopupManager.Inst.ShowPopup(gameResultPopupPrefab, args).SetOnHidePopupWithRestartBattleAction(OnClickResultPanel);
		int slotIndex;
		for (slotIndex = 0; slotIndex < formEliteSlots.Length; slotIndex++)
		{
			formEliteSlots[slotIndex].ResetControls();
			formEliteSlots[slotIndex].gameObject.SetActive(value: false);
		}
		for (slotIndex = 0; slotIndex < formSupportSlots.Length; slotIndex++)
		{
			formSupportSlots[slotIndex].ResetControls();
			formSupportSlots[slotIndex].gameObject.SetActive(value: false);
		}
		formSupportPanelAnimator.gameObject.SetActive(value: false);
		bossParentObject.SetActive(value: false);
		HideSearchBuff();
		// Removing the back-button callback stops the back key from opening the quit prompt over
		// the result screen.
		BackButtonManager.Inst.SetBackButtonCB(null);
	}

	private void ShowSearchBuff()
	{
		if (searchBuffMainItem == null)
		{
			searchBuffMainItem = Util.MakeItem(searchBuffMainItemPrefab, searchBuffParent);
		}
		// Only the scroll-type search buff is requested.
		searchBuffMainItem.ShowSearchBuff(new SEARCH_BUFF_TYPE[1]
		{
			SEARCH_BUFF_TYPE.SB_SCROLL_TYPE
		});
	}

	private void HideSearchBuff()
	{
		if (searchBuffMainItem != null)
		{
			searchBuffMainItem.gameObject.SetActive(value: false);
		}
	}

	private void OnClickResultPanel(bool restartBattle)
	{
		ClearGame(restartBattle);
	}

	/// <summary>
	/// The character lists are always cleared. Pooled overlays, the boss skill UI and effects are
	/// released only when restartBattle is true. The handler is told last.
	/// </summary>
	private void ClearGame(bool restartBattle)
	{
		dontShowHPCharacters.Clear();
		myCharacterObjs.Clear();
		if (restartBattle)
		{
			// Hides the boss skill icons if a danger skill was still showing.
			EndDangerSkill(bossCharacter);
			bossSkillInformObj.SetActive(value: false);
			Dictionary<CharacterBase, UIGameCharHP>.Enumerator enumerator = dicGameCharHPGauges.GetEnumerator();
			while (enumerator.MoveNext())
			{
				GameObjectPool.Push(enumerator.Current.Value.gameObject);
			}
			dicGameCharHPGauges.Clear();
			Dictionary<CharacterBase, UIGameBuffIconGroup>.Enumerator enumerator2 = dicGameCharBuffIconGroups.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				UIGameBuffIconGroup value = enumerator2.Current.Value;
				value.Clear();
				GameObjectPool.Push(value.gameObject);
			}
			dicGameCharBuffIconGroups.Clear();
			for (int i = 0; i < damageTexts.Count; i++)
			{
				GameObjectPool.Push(damageTexts[i].gameObject);
			}
			damageTexts.Clear();
			arrow3DImage.SetActive(value: false);
			touchSkillEffectItem.Stop();
		}
		handler.ClearGame(restartBattle);
	}

	/// <summary>
	/// Applies the per-category settings in a fixed order. The local flags shadow the fields of the
	/// same name until they are copied into them further down.
	/// </summary>
	public void ShowGamePlay(EP_CATEGORY epCategory, float fatalSkillPoint, GiantWorldBossData worldBossData)
	{
		inGamePanel.SetActive(value: true);
		bool isShowWinHP = false;
		bool isGroupBattle = false;
		bool isArenaBattle = false;
		bool isWorldBossBattle = false;
		bool isGuildBattle = false;
		float winHPPercent = 0f;
		switch (epCategory)
		{
		case EP_CATEGORY.PVP_BASE_BATTLE:
		case EP_CATEGORY.PVP_BASE_REVENGE:
			isShowWinHP = true;
			// The marker sits at the remaining-HP fraction. For example, RaidWinHP 0.3 gives
			// winHPPercent 0.7, which puts the marker 70% along the gauge.
			winHPPercent = 1f - Datatable.Inst.settingData.RaidWinHP;
			break;
		case EP_CATEGORY.GROUP_BATTLE:
			isGroupBattle = true;
			break;
		case EP_CATEGORY.PVP_ARENA_BATTLE:
			isArenaBattle = true;
			// Writes the arena timer immediately instead of waiting for the first LateUpdate in
			// Play state.
			UpdateRemainTime();
			break;
		case EP_CATEGORY.STAGE_WORLDBOSS:
			isWorldBossBattle = true;
			break;
		case EP_CATEGORY.GUILD_BATTLE:
			isGuildBattle = true;
			break;
		}
		supportIndicatorRectTransform.gameObject.SetActive(value: false);
		UpdateAutoBattle();
		UpdateBattleSpeed();
		int num = Mathf.Min(myEliteCount, formEliteSlots.Length);
		// Manual placement needs a boss to aim at and is turned off for world boss battles.
		bool isSelectable = bossCharacter != null && !isWorldBossBattle;
		for (int i = 0; i < num; i++)
		{
			formEliteSlots[i].SetSelectable(isSelectable, isAnimation: true);
		}
		// Auto-input needs selectable slots and at least one elite.
		autoInputBtnObj.SetActive(isSelectable && num > 0);
		SetFatalSkillPoint(fatalSkillPoint);
		// 100 fatal-skill points count as full.
		SetFatalSkillFull(fatalSkillPoint >= 100f);
		this.isShowWinHP = isShowWinHP;
		this.winHPPercent = winHPPercent;
		bossWinHP.gameObject.SetActive(isShowWinHP);
		if (isShowWinHP)
		{
			isSatisfiedWinHP = false;
			bossWinHP.sprite = bossWinHPSprites[0];
			Transform transform = bossWinHP.transform;
			Vector3 localPosition = transform.localPosition;
			// The marker's x is the gauge's x plus winHPPercent times the gauge width.
			localPosition.x = bossHPGauge.transform.localPosition.x + bossHPGauge.GetGaugeRectTransform().sizeDelta.x * winHPPercent;
			transform.localPosition = localPosition;
		}
		if (isGroupBattle)
		{
			SetGroupPoint(0);
		}
		if (isArenaBattle)
		{
			for (int i = 0; i < arenaHideObjects.Length; i++)
			{
				arenaHideObjects[i].SetActive(value: false);
			}
			arenaBotObj.SetActive(!handler.isArenaRealBattle);
			// The popup is stored under an alias so SetArenaBattleStartTime,
			// ShowArenaBattleStartOnce and HideArenaBattleStartPopup can look it up later.
			PopupUI popupUI = GlobalPopupManager.Inst.ShowPopup(arenaBattleStartPopupPrefab, !handler.isArenaRealBattle, handler.battleSpeed).SetAlias("arenabattlestart");
			if (!handler.isArenaRealBattle)
			{
				// In a bot arena battle, closing the start popup starts play.
				popupUI.SetHidePopupAction(handler.SetPlayGame);
			}
		}
		else
		{
			arenaBotObj.SetActive(value: false);
			ShowSearchBuff();
			// Outside arenas, the device back button opens the quit confirmation.
			BackButtonManager.Inst.SetBackButtonCB(OnClickQuitBattle);
		}
		if (isWorldBossBattle)
		{
			worldBossObj.SetActive(value: true);
			worldBossMinDamage = worldBossData.minDamage;
			worldBossBestDamage = AccountDataStore.instance.worldBossSeasonInfo.damageMax;
			worldBossBestText.text = worldBossBestDamage.ToString("N0");
			// The total counter starts at zero in the disabled colour; UpdateWorldBossTotalDamage
			// recolours it later.
			worldBossTotalText.ChangeNumberInit(0.0, "{0:N0}");
			worldBossTotalText.colorType = ColorType.Disable;
			worldBossNewRecordObj.SetActive(value: false);
		}
		else
		{
			worldBossObj.SetActive(value: false);
		}
		if (isGuildBattle)
		{
			guildBattleObj.SetActive(value: true);
			bossNameText.gameObject.SetActive(value: false);
		}
		else
		{
			guildBattleObj.SetActive(value: false);
		}
		cheatBtnObj.SetActive(value: false);
	}

	private void UpdateRemainTime()
	{
		// Truncates to whole seconds and redraws only when the second changes. For example, 125.7
		// gives 125, shown as "02 : 05".
		int num = (int)handler.remainTime;
		if (num != lastRemainTime)
		{
			string text = AL.Util.StringFormat("{0:00} : {1:00}", num / 60, num % 60);
			remainTimeText.text = text;
			lastRemainTime = num;
		}
	}

	/// <summary>
	/// Clears any manual selection and locks every elite slot, switching them to fatal mode if the
	/// gauge is full. The handler then deploys all elites.
	/// </summary>
	public void OnClickAutoInputBtn()
	{
		ResetSelectSlot();
		bool flag = handler.IsFatalSkillFull();
		for (int i = 0; i < myEliteCount; i++)
		{
			formEliteSlots[i].SetSelectable(isSelectable: false, isAnimation: false);
			if (flag)
			{
				formEliteSlots[i].CheckAndChangeMode(GameFormEliteList.Mode.Fatal);
			}
		}
		handler.PlayGameMyEliteCharactersByAutoInput();
	}

	public void HideAutoInputButton()
	{
		autoInputBtnObj.SetActive(value: false);
	}

	public WorldBossStartPopup ShowWorldBossStartPopup(int idWorldBossSeason)
	{
		return GlobalPopupManager.Inst.ShowPopup(worldBossStartPopupPrefab, idWorldBossSeason);
	}

	public void ShowWorldBossWarningPopup()
	{
		GlobalPopupManager.Inst.ShowPopup(worldBossWarningPopupPrefab);
	}

	public void SetArenaBattleStartTime(long serverStartTime)
	{
		ArenaBattleStartPopup arenaBattleStartPopup = GlobalPopupManager.Inst.GetPopup("arenabattlestart") as ArenaBattleStartPopup;
		// Does nothing if the start popup is not open.
		if (!(arenaBattleStartPopup == null))
		{
			arenaBattleStartPopup.SetStartTime(serverStartTime);
		}
	}

	public void ShowArenaBattleStartOnce()
	{
		ArenaBattleStartPopup arenaBattleStartPopup = GlobalPopupManager.Inst.GetPopup("arenabattlestart") as ArenaBattleStartPopup;
		if (!(arenaBattleStartPopup == null))
		{
			arenaBattleStartPopup.ShowOnceObject();
		}
	}

	public void HideArenaBattleStartPopup()
	{
		GlobalPopupManager.Inst.HidePopup("arenabattlestart");
	}

	public void ShowArenaBattleEndPopup(float delay)
	{
		// When the end popup completes, the handler deploys a random support character.
		ArenaBattleEndPopup arenaBattleEndPopup = GlobalPopupManager.Inst.ShowPopup(arenaBattleEndPopupPrefab).SetOnCompleteAction(handler.PlayGameMyArenaRandomSupportCharacter).SetAlias("arenabattleend") as ArenaBattleEndPopup;
		if (!(arenaBattleEndPopup == null))
		{
			arenaBattleEndPopup.SetDelay(delay);
		}
	}

	public void HideArenaBattleEndPopup()
	{
		GlobalPopupManager.Inst.HidePopup("arenabattleend");
	}

	public void SetUserAndBossInfo(bool isWorldBossBattle, bool isRaidBattle, string userNickname, CharacterBase character)
	{
		bossCharacter = character;
		if ((UnityEngine.Object)character != (UnityEngine.Object)null && !isWorldBossBattle)
		{
			bossParentObject.SetActive(value: true);
			// In raid battles the shown name combines the user's nickname with the character name
			// through the COMMON_FORMAT_OF text.
			bossNameText.text = (isRaidBattle ? Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_OF, userNickname, character.GetName()) : character.GetName());
		}
		else
		{
			bossParentObject.SetActive(value: false);
		}
	}

	public void StartBossSkill(Datatable.ActiveSkill activeSkill)
	{
		// Turning the object off and then on makes it go through activation again even if it was
		// already visible.
		bossSkillInformObj.SetActive(value: false);
		bossSkillInformObj.SetActive(value: true);
		bossSkillInformIconImage.AsyncLoadTexture(activeSkill.Icon);
		bossSkillInformNameText.text = activeSkill.Name;
	}

	public void StartDangerSkill(CharacterBase character, int idSkill, float duration)
	{
		// Only the tracked boss updates the boss skill widgets; the danger effect plays for any
		// character.
		if ((UnityEngine.Object)bossCharacter != (UnityEngine.Object)null && bossCharacter.Equals(character))
		{
			for (int i = 0; i < bossSkillObjects.Length; i++)
			{
				bossSkillObjects[i].SetActive(value: true);
			}
			Datatable.ActiveSkill activeSkill = Datatable.Inst.dtActiveSkill[idSkill];
			bossSkillIconImage.AsyncLoadTexture(activeSkill.Icon);
		}
		dangerSkillEffectGenerator.Play();
	}

	public void UpdateDangerSkill(CharacterBase character, float rate)
	{
		if ((UnityEngine.Object)bossCharacter != (UnityEngine.Object)null && bossCharacter.Equals(character))
		{
			bossSkillGauge.fillAmount = rate;
		}
	}

	public void EndDangerSkill(CharacterBase character)
	{
		if ((UnityEngine.Object)bossCharacter != (UnityEngine.Object)null && bossCharacter.Equals(character))
		{
			for (int i = 0; i < bossSkillObjects.Length; i++)
			{
				bossSkillObjects[i].SetActive(value: false);
			}
		}
		// The danger effect is stopped whatever character is passed.
		dangerSkillEffectGenerator.Stop();
	}

	public void StartFocusSkill(CharacterBase character)
	{
		// LateUpdate uses this index to keep the effect over the character while the effect is
		// active.
		touchSkillCharacterIndex = character.characterIndex;
		// The completion callback is set to null before EndFocusSkill is attached.
		touchSkillEffectItem.Play().SetOnCompleteAction(null).SetOnCompleteAction(EndFocusSkill);
	}

	private void EndFocusSkill(STEffectItem item)
	{
		touchSkillEffectItem.Stop();
	}

	/// <summary>
	/// Centres up to formEliteSlots.Length slots with equal gaps and requires at least one slot in
	/// the array. With width W=1000, slot width w=200 and n=3: gap = (1000-600)/4 = 100, first x =
	/// 100 - (1000-200)/2 = -300, step = 100 + 200 = 300, so the slots land at -300, 0 and 300.
	/// </summary>
	public void SetMyGameFormCount(int myEliteCount, int mySupportCount)
	{
		this.myEliteCount = myEliteCount;
		this.mySupportCount = mySupportCount;
		myFormCount = myEliteCount + mySupportCount;
		int num = Mathf.Min(myEliteCount, formEliteSlots.Length);
		// Available width is the reference width plus the sizeDelta of the slots' parent rect.
		float num2 = canvasScaler.referenceResolution.x + formEliteSlots[0].transform.parent.GetComponent<RectTransform>().sizeDelta.x;
		float num3 = formEliteSlots[0].GetComponent<RectTransform>().sizeDelta.x;
		float num4 = (num2 - num3 * (float)num) / (float)(num + 1);
		float num5 = num4 - (num2 - num3) * 0.5f;
		Vector3 localPosition = formEliteSlots[0].transform.localPosition;
		num4 += num3;
		for (int i = 0; i < num; i++)
		{
			localPosition.x = num5 + num4 * (float)i;
			formEliteSlots[i].transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// heroDatas lists the elites first and then the supports; gameCharInfos is read only for the
	/// elites. Elite slots past the count are hidden.
	/// </summary>
	public void SetMyGameForm(ref GiantHeroData[] heroDatas, ref GameCharInfo[] gameCharInfos)
	{
		int num = Mathf.Min(myEliteCount, formEliteSlots.Length);
		for (int i = 0; i < num; i++)
		{
			formEliteSlots[i].gameObject.SetActive(value: true);
			formEliteSlots[i].SetData(heroDatas[i], gameCharInfos[i].fatalSkillData, gameCharInfos[i].touchSkillData);
		}
		for (int j = num; j < formEliteSlots.Length; j++)
		{
			formEliteSlots[j].gameObject.SetActive(value: false);
		}
		if (mySupportCount <= 0)
		{
			arenaSupportRectTransform.gameObject.SetActive(value: false);
			formSupportPanelAnimator.gameObject.SetActive(value: false);
			return;
		}
		if (handler.isArenaBattle)
		{
			arenaSupportRectTransform.gameObject.SetActive(value: true);
			formSupportPanelAnimator.gameObject.SetActive(value: false);
			RectTransform rectTransform = (RectTransform)arenaSupportSlotPrefab.transform;
			Vector3 localPosition = rectTransform.localPosition;
			float num2 = rectTransform.sizeDelta.x + arenaSupportSlotGap;
			// Arena support slots start left of the parent's origin and step right. For example,
			// slot width 100, gap 10 and 3 supports give x = -330, -220 and -110.
			localPosition.x = (0f - num2) * (float)mySupportCount;
			for (int k = 0; k < mySupportCount; k++)
			{
				// Each call creates new slot items and adds them to arenaSupportSlots.
				GameCharListItem item = Util.MakeItem(arenaSupportSlotPrefab, arenaSupportRectTransform);
				item.onSelectAction += OnClickSelectArenaSupport;
				item.transform.localPosition = localPosition;
				item.SetHeroData(heroDatas[myEliteCount + k]);
				arenaSupportSlots.Add(item);
				localPosition.x += num2;
			}
		}
		else
		{
			arenaSupportRectTransform.gameObject.SetActive(value: false);
			formSupportPanelAnimator.gameObject.SetActive(value: true);
			// Outside arenas the fixed support panel is used and its extra slots are hidden.
			num = Mathf.Min(mySupportCount, formSupportSlots.Length);
			for (int l = 0; l < num; l++)
			{
				formSupportSlots[l].gameObject.SetActive(value: true);
				formSupportSlots[l].SetData(heroDatas[myEliteCount + l]);
			}
			for (int m = num; m < formSupportSlots.Length; m++)
			{
				formSupportSlots[m].gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Adds one elite and recomputes the same centred layout as SetMyGameFormCount. Existing slots
	/// slide to their new x over 0.2 s. The last slot in range receives the new hero and grows from
	/// zero scale to its previous scale.
	/// </summary>
	public void ExtendMyEliteSlot(ref GiantHeroData heroData, ref GameCharInfo gameCharInfo)
	{
		myEliteCount++;
		int num = Mathf.Min(myEliteCount, formEliteSlots.Length);
		float num2 = canvasScaler.referenceResolution.x + formEliteSlots[0].transform.parent.GetComponent<RectTransform>().sizeDelta.x;
		float num3 = formEliteSlots[0].GetComponent<RectTransform>().sizeDelta.x;
		float num4 = (num2 - num3 * (float)num) / (float)(num + 1);
		float num5 = num4 - (num2 - num3) * 0.5f;
		Vector3 localPosition = formEliteSlots[0].transform.localPosition;
		num4 += num3;
		for (int i = 0; i < num; i++)
		{
			localPosition.x = num5 + num4 * (float)i;
			Transform slotTransform = formEliteSlots[i].transform;
			if (i == num - 1)
			{
				formEliteSlots[i].gameObject.SetActive(value: true);
				formEliteSlots[i].SetData(heroData, gameCharInfo.fatalSkillData, gameCharInfo.touchSkillData);
				// Matches the mode the other slots already show when the fatal gauge is full.
				if (handler.IsFatalSkillFull())
				{
					formEliteSlots[i].CheckAndChangeMode(GameFormEliteList.Mode.Fatal);
				}
				slotTransform.localPosition = localPosition;
				Vector3 localScale = slotTransform.localScale;
				slotTransform.localScale = Vector3.zero;
				slotTransform.DOScale(localScale, 0.2f);
			}
			else
			{
				slotTransform.DOLocalMoveX(localPosition.x, 0.2f);
			}
		}
	}

	/// <summary>
	/// Shrinks the slot to zero, swaps its data at the hidden moment in OnComplete, then grows it
	/// back to the scale captured before the tween.
	/// </summary>
	public void ChangeMyEliteSlot(int slotIndex, GiantHeroData heroData, GameCharInfo gameCharInfo)
	{
		Transform slotTransform = formEliteSlots[slotIndex].transform;
		Vector3 scale = slotTransform.localScale;
		slotTransform.DOScale(Vector3.zero, 0.2f).OnComplete(delegate
		{
			formEliteSlots[slotIndex].ResetControls();
			formEliteSlots[slotIndex].SetData(heroData, gameCharInfo.fatalSkillData, gameCharInfo.touchSkillData);
			if (handler.IsFatalSkillFull())
			{
				formEliteSlots[slotIndex].CheckAndChangeMode(GameFormEliteList.Mode.Fatal);
			}
			slotTransform.DOScale(scale, 0.2f);
		});
	}

	/// <summary>
	/// Reorders the arena support slots to the given hero indices. At least one slot must already
	/// exist, and indices must not outnumber the slots. The spacing step uses the first slot's rect
	/// height plus the gap.
	/// </summary>
	public void ChangeArenaSupportSlots(List<int> indices, ref GiantHeroData[] heroDatas)
	{
		mySupportCount = indices.Count;
		Vector3 localPosition = arenaSupportSlots[0].transform.localPosition;
		float num = arenaSupportSlots[0].rectTransformRef.sizeDelta.y + arenaSupportSlotGap;
		localPosition.x = (0f - num) * (float)mySupportCount;
		for (int i = 0; i < indices.Count; i++)
		{
			arenaSupportSlots[i].gameObject.SetActive(value: true);
			arenaSupportSlots[i].transform.DOLocalMoveX(localPosition.x, 0.2f);
			arenaSupportSlots[i].SetHeroData(heroDatas[indices[i]]);
			localPosition.x += num;
		}
		// Slots beyond the new count are hidden but kept for later reuse.
		for (int j = indices.Count; j < arenaSupportSlots.Count; j++)
		{
			arenaSupportSlots[j].gameObject.SetActive(value: false);
		}
	}

	public void ShowArenaSupportNoti(bool isShow)
	{
		for (int i = 0; i < arenaSupportSlots.Count; i++)
		{
			// Hidden slots are skipped.
			if (arenaSupportSlots[i].gameObject.activeSelf)
			{
				arenaSupportSlots[i].ShowSelectNotiObject(isShow);
			}
		}
	}

	public void SetArenaEnemySlots(int uiSlotIndex, int enemyEliteCount, List<int> indices, ref GiantHeroData[] heroDatas)
	{
		// An existing enemy elite slot is refreshed and un-grayed only when it matches
		// uiSlotIndex. Missing slots are created and filled. Enemy elites use the same prefab as
		// the arena support slots.
		for (int i = 0; i < enemyEliteCount; i++)
		{
			if (i < arenaEnemyEliteSlots.Count)
			{
				if (i == uiSlotIndex)
				{
					GameCharListItem item2 = arenaEnemyEliteSlots[i];
					item2.SetHeroData(heroDatas[indices[i]]);
					item2.SetGrayScale(isGrayScale: false);
				}
			}
			else
			{
				GameCharListItem item3 = Util.MakeItem(arenaSupportSlotPrefab, arenaEnemyEliteTransform);
				arenaEnemyEliteSlots.Add(item3);
				item3.SetHeroData(heroDatas[indices[i]]);
			}
		}
		// Enemy supports are the entries of indices after the first enemyEliteCount; slots are
		// reused or created as needed.
		for (int j = 0; j < indices.Count - enemyEliteCount; j++)
		{
			GameCharListItem item;
			if (j < arenaEnemySupportSlots.Count)
			{
				item = arenaEnemySupportSlots[j];
			}
			else
			{
				item = Util.MakeItem(arenaSupportSlotPrefab, arenaEnemySupportTransform);
				arenaEnemySupportSlots.Add(item);
			}
			item.SetHeroData(heroDatas[indices[j + enemyEliteCount]]);
		}
		// Hides enemy support slots left over from an earlier, larger call.
		for (int k = indices.Count - enemyEliteCount; k < arenaEnemySupportSlots.Count; k++)
		{
			arenaEnemySupportSlots[k].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Maps one slot index space onto the widgets. For example, with 3 elites, 2 supports and 3
	/// enemy elites: 0-2 are elite slots, 3-4 support slots, 5-7 enemy elites, and 8 is enemy
	/// support 0. The enemy ranges apply only in arena battles.
	/// </summary>
	public void SetGameFormGrayScale(int slotIndex, bool isGrayScale)
	{
		if (slotIndex < 0)
		{
			return;
		}
		if (slotIndex < myEliteCount)
		{
			formEliteSlots[slotIndex].SetGrayScale(isGrayScale);
		}
		else if (slotIndex < myFormCount)
		{
			int num = slotIndex - myEliteCount;
			if (num < formSupportSlots.Length)
			{
				formSupportSlots[num].SetGrayScale(isGrayScale);
			}
		}
		else
		{
			if (!handler.isArenaBattle)
			{
				return;
			}
			GameCharListItem item = null;
			if (slotIndex < myFormCount + arenaEnemyEliteSlots.Count)
			{
				item = arenaEnemyEliteSlots[slotIndex - myFormCount];
			}
			else if (slotIndex < myFormCount + arenaEnemyEliteSlots.Count + arenaEnemySupportSlots.Count)
			{
				item = arenaEnemySupportSlots[slotIndex - myFormCount - arenaEnemyEliteSlots.Count];
			}
			if (item != null)
			{
				item.SetGrayScale(isGrayScale);
			}
		}
	}

	public void SetSelectable(int slotIndex, bool isSelectable)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			// Slots animate their change only while nothing is selected.
			formEliteSlots[slotIndex].SetSelectable(isSelectable, selectedSlotIndex < 0);
		}
	}

	/// <summary>
	/// Tapping the selected slot again, passing a negative index or tapping outside Play clears the
	/// selection. Otherwise the selection moves, every slot's select animation stops, and the
	/// targeting surface for the mode is shown.
	/// </summary>
	public void OnClickSelect(int slotIndex)
	{
		if (handler.gameState != GameState.Play || slotIndex == selectedSlotIndex || slotIndex < 0)
		{
			ResetSelectSlot();
			return;
		}
		if (selectedSlotIndex != -1)
		{
			formEliteSlots[selectedSlotIndex].SetSelected(isSelected: false);
		}
		formEliteSlots[slotIndex].SetSelected(isSelected: true);
		for (int i = 0; i < myEliteCount; i++)
		{
			formEliteSlots[i].SetSelectAnimation(isAnimation: false);
		}
		selectedSlotIndex = slotIndex;
		if (handler.isArenaBattle)
		{
			ShowArenaTouch(isShow: true);
		}
		else
		{
			ShowTrisections(isShow: true);
		}
	}

	private void ResetSelectSlot()
	{
		if (selectedSlotIndex >= 0)
		{
			formEliteSlots[selectedSlotIndex].SetSelected(isSelected: false);
			for (int i = 0; i < myEliteCount; i++)
			{
				formEliteSlots[i].SetSelectAnimation(isAnimation: true);
			}
			selectedSlotIndex = -1;
			if (handler.isArenaBattle)
			{
				ShowArenaTouch(isShow: false);
			}
			else
			{
				ShowTrisections(isShow: false);
			}
		}
	}

	/// <summary>
	/// Finds the clicked item by reference and deploys the support at that list position.
	/// </summary>
	private void OnClickSelectArenaSupport(CharListItem item)
	{
		if (handler.gameState != GameState.Play)
		{
			return;
		}
		for (int i = 0; i < arenaSupportSlots.Count; i++)
		{
			if ((UnityEngine.Object)arenaSupportSlots[i] == (UnityEngine.Object)item)
			{
				handler.PlayGameMyArenaSupportCharacter(i);
				break;
			}
		}
	}

	/// <summary>
	/// Deploys the selected elite at the ground point under the pointer. The point is checked
	/// against the NavMesh from the boss, or from the first enemy if there is no boss.
	/// </summary>
	private void Click3DTouchObject()
	{
		if (!handler.cameraController.GetGroundPosition(Input.mousePosition, isScreenPos: true, isCheckOnly: false, out var position))
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_PLAY_CANNOT_DEPLOY);
			return;
		}
		CharacterBase character = (!((UnityEngine.Object)bossCharacter != (UnityEngine.Object)null)) ? handler.GetCharacter(isMyCharacter: false, 0) : bossCharacter;
		if ((UnityEngine.Object)character != (UnityEngine.Object)null)
		{
			NavMeshPath navMeshPath = new NavMeshPath();
			// NavMesh.Raycast returns true when the straight line hits a mesh edge; the deploy
			// point is then pulled back to the hit position.
			if (NavMesh.Raycast(character.transformRef.position, position, out var hit, -1))
			{
				position = hit.position;
			}
			else if (!NavMesh.CalculatePath(character.transformRef.position, position, -1, navMeshPath))
			{
				GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_PLAY_CANNOT_DEPLOY);
				return;
			}
		}
		handler.PlayGameMyEliteCharacter(selectedSlotIndex, position);
		// A deployed slot can no longer be selected.
		formEliteSlots[selectedSlotIndex].SetSelectable(isSelectable: false, isAnimation: false);
		if (handler.IsFatalSkillFull())
		{
			formEliteSlots[selectedSlotIndex].CheckAndChangeMode(GameFormEliteList.Mode.Fatal);
		}
		ResetSelectSlot();
	}

	public void OnClickArenaTouchObject()
	{
		Click3DTouchObject();
	}

	private void ShowArenaTouch(bool isShow)
	{
		arenaTouchObject.SetActive(isShow);
	}

	public void OnClickTrisection()
	{
		Click3DTouchObject();
	}

	private void ShowTrisections(bool isShow)
	{
		if (isShow)
		{
			// The object is positioned before it is shown, so it never appears for a frame at a
			// stale position.
			UpdateTrisectionsObject();
		}
		trisectionsObject.SetActive(isShow);
		trisectionTextObject.SetActive(isShow);
	}

	/// <summary>
	/// Places the trisection object at the boss in world space and gives it the boss's initial yaw.
	/// bossCharacter must be non-null because initialRot is read directly.
	/// </summary>
	private void UpdateTrisectionsObject()
	{
		Update3DPos(isToWorldPos: true, trisectionsObject, bossCharacter, isCheckHeight: false, 0f);
		Transform transform = trisectionsObject.transform;
		Vector3 eulerAngles = transform.eulerAngles;
		eulerAngles.y = bossCharacter.initialRot.eulerAngles.y;
		transform.eulerAngles = eulerAngles;
	}

	public void SetTouchSkillCount(int slotIndex, int count, bool isAnim)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].SetTouchSkillCount(count, isAnim);
		}
	}

	public void ShowTouchSkillChargeTime(int slotIndex, bool isShowTime, bool isShowLine)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].ShowTouchSkillChargeTime(isShowTime, isShowLine);
		}
	}

	public void SetTouchSkillChargeTimeRate(int slotIndex, float rate)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].SetTouchSkillChargeTimeRate(rate);
		}
	}

	public void ShowTouchSkillReuseTime(int slotIndex, bool isShow)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].ShowTouchSkillReuseTime(isShow);
		}
	}

	public void SetTouchSkillReuseTimeRate(int slotIndex, float rate)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].SetTouchSkillReuseTimeRate(rate);
		}
	}

	/// <summary>
	/// Ignored outside Play; duel battles block skills and show a message instead.
	/// </summary>
	public void OnClickTouchSkill(int slotIndex)
	{
		if (handler.gameState != GameState.Play)
		{
			return;
		}
		if (handler.isDuelBattle)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.DUEL_CANNOT_USE_SKILL);
		}
		else
		{
			handler.gameHandler.UseTouchSkillByUI(slotIndex);
		}
	}

	public void OnClickFatalSkill(int slotIndex)
	{
		if (handler.gameState != GameState.Play)
		{
			return;
		}
		if (handler.isDuelBattle)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.DUEL_CANNOT_USE_SKILL);
		}
		else
		{
			handler.gameHandler.UseFatalSkill(slotIndex);
		}
	}

	public void OnClickSupportPanel()
	{
		formSupportPanelAnimator.SetTrigger(AnimParam.IsTrigger);
	}

	/// <summary>
	/// Started by name so that StopCoroutine with the same string in OnBeginDragSupportIndicator
	/// can stop it.
	/// </summary>
	public void ShowSupportIndicator(Vector3 worldPos)
	{
		supportIndicatorInitialPos = worldPos;
		StartCoroutine("UpdateSupportIndicator");
	}

	public void HideSupportIndicator()
	{
		supportIndicatorRectTransform.gameObject.SetActive(value: false);
		// Trisections stay visible while a slot is selected, because selection uses them too.
		if (selectedSlotIndex < 0)
		{
			trisectionsObject.SetActive(value: false);
		}
	}

	public void OnBeginDragSupportIndicator(BaseEventData data)
	{
		// The indicator stops following the world point once the user drags it.
		StopCoroutine("UpdateSupportIndicator");
		UpdateTrisectionsObject();
		trisectionsObject.SetActive(value: true);
	}

	public void OnDragSupportIndicator(BaseEventData data)
	{
		PointerEventData pointerEventData = data as PointerEventData;
		Camera main = Camera.main;
		float num = SceneRoot.inst.canvas.scaleFactor;
		Vector3 position = pointerEventData.position;
		// Rotates and scales the sample offset around the pointer the same way the indicator is
		// placed. The indicator moves only while that offset point stays inside the trisection
		// touch rect.
		Matrix4x4 matrix4x = Matrix4x4.TRS(position, supportIndicatorRectTransform.rotation, Vector3.one);
		Vector2 vector = supportIndicatorOffset * num;
		Vector3 point = matrix4x.MultiplyPoint3x4(new Vector3(vector.x, vector.y));
		if (RectTransformUtility.RectangleContainsScreenPoint(trisectionTouchRectTransform, point, main))
		{
			supportIndicatorRectTransform.anchoredPosition = uiCamera.ScreenToWorldPoint(position);
		}
	}

	public void OnEndDragSupportIndicator(BaseEventData data)
	{
		if (selectedSlotIndex < 0)
		{
			trisectionsObject.SetActive(value: false);
		}
		supportIndicatorAnimator.SetTrigger(AnimParam.IsDragEnd);
	}

	/// <summary>
	/// Converts the indicator's offset point to world space, then to a UI-camera viewport point,
	/// and asks the camera controller for the ground position at that viewport point.
	/// </summary>
	public Vector3 GetSupportIndicatorPosition()
	{
		Matrix4x4 localToWorldMatrix = supportIndicatorRectTransform.localToWorldMatrix;
		Vector3 point = localToWorldMatrix.MultiplyPoint3x4(new Vector3(supportIndicatorOffset.x, supportIndicatorOffset.y));
		handler.cameraController.GetGroundPosition(uiCamera.WorldToViewportPoint(point), isScreenPos: false, isCheckOnly: false, out var position);
		return position;
	}

	/// <summary>
	/// Each frame it projects the stored world position into UI space, flattens z, and shifts back
	/// by the offset so the sampled point sits over that world position. The loop ends once the
	/// indicator becomes inactive.
	/// </summary>
	private IEnumerator UpdateSupportIndicator()
	{
		GameObject obj = supportIndicatorRectTransform.gameObject;
		obj.SetActive(value: true);
		Camera worldCamera = Camera.main;
		while (obj.activeInHierarchy)
		{
			Vector3 localPosition = worldCamera.WorldToWorldPoint(uiCamera, supportIndicatorInitialPos);
			localPosition.z = 0f;
			supportIndicatorRectTransform.localPosition = localPosition;
			supportIndicatorRectTransform.Translate(0f - supportIndicatorOffset.x, 0f - supportIndicatorOffset.y, 0f);
			yield return null;
		}
	}

	public void OnClickQuitBattle()
	{
		// Clearing the callback while the prompt is open stops repeated back presses from stacking
		// prompts; the popup's hide action restores it.
		BackButtonManager.Inst.SetBackButtonCB(null);
		if (handler.gameState != GameState.Play)
		{
			return;
		}
		// Play is paused while the prompt is open. OK unpauses and quits, Cancel only unpauses.
		handler.PauseGame(value: true);
		SystemPopupManager.Inst.ShowTwoButtonPopup((!handler.isDuelBattle) ? UITextEnum.GAME_STOP_BATTLE_MSG : UITextEnum.GAME_STOP_DUEL_MSG).SetClickOKButtonAction(QuitBattle).SetClickCancelButtonAction(DontQuitBattle)
			.SetHidePopupAction(delegate
			{
				SystemPopupManager.Inst.HidePopup<GameRemainTimePopup>(gameRemainTimePopupPrefab);
				BackButtonManager.Inst.SetBackButtonCB(OnClickQuitBattle);
			})
			.SetAlias("gamepause");
		long num = handler.serverEndTime;
		// A remaining-time popup is shown only when the server end time is positive, and it is
		// hidden together with the pause prompt.
		if (num > 0)
		{
			SystemPopupManager.Inst.ShowPopup(gameRemainTimePopupPrefab, num);
		}
	}

	private void QuitBattle()
	{
		handler.PauseGame(value: false);
		handler.QuitGame();
	}

	private void DontQuitBattle()
	{
		handler.PauseGame(value: false);
	}

	/// <summary>
	/// Switches every elite slot between fatal and touch mode.
	/// </summary>
	public void SetFatalSkillFull(bool isFull)
	{
		GameFormEliteList.Mode mode = (isFull ? GameFormEliteList.Mode.Fatal : GameFormEliteList.Mode.Touch);
		for (int i = 0; i < myEliteCount; i++)
		{
			formEliteSlots[i].CheckAndChangeMode(mode);
		}
	}

	public void SetFatalSkillPoint(float point)
	{
		// Points run from 0 to 100; for example, 45 fills the gauge to 0.45.
		fatalSkillGauge.fillAmount = point / 100f;
	}

	public void UsedFatalSkill()
	{
		SetFatalSkillPoint(0f);
		SetFatalSkillFull(isFull: false);
	}

	public void SetGroupPoint(int point)
	{
		// Toggling off and on makes the object go through activation again on each update.
		groupPointObject.SetActive(value: false);
		groupPointObject.SetActive(value: true);
		groupPointText.text = point.ToString();
	}

	public void OnClickAutoBattle()
	{
		if (handler.gameState != GameState.Play)
		{
			return;
		}
		// Cycles Off, then Touch, then All, then back to Off. The choice is saved to the device
		// and the indicator icons are refreshed.
		switch (handler.autoBattleType)
		{
		case AutoBattleType.Off:
			handler.autoBattleType = AutoBattleType.Touch;
			break;
		case AutoBattleType.Touch:
			handler.autoBattleType = AutoBattleType.All;
			break;
		case AutoBattleType.All:
			handler.autoBattleType = AutoBattleType.Off;
			break;
		}
		handler.gameHandler.ChangeAutoBattle();
		DeviceSaveManager.Inst.SaveGameAutoBattleType(handler.autoBattleType);
		UpdateAutoBattle();
	}

	private void UpdateAutoBattle()
	{
		bool flag = handler.isDuelBattle;
		for (int i = 0; i < autoBattleObjects.Length; i++)
		{
			// Duel battles hide every auto-battle icon.
			autoBattleObjects[i].SetActive(i == (int)handler.autoBattleType && !flag);
		}
	}

	public void OnClickBattleSpeed()
	{
		if (handler.gameState != GameState.Play)
		{
			return;
		}
		// Advances the speed index and wraps to 0 after the last entry. With 4 entries the order
		// is 0, 1, 2, 3, 0. Without the MAXIMUM_BATTLE_SPEED unlock, stepping onto index 3 wraps
		// to 0 and shows the unlock message instead. The index is saved to the device.
		int num = handler.battleSpeedIndex;
		if (num >= Datatable.Inst.dtBattleSpeed.Count - 1)
		{
			num = 0;
		}
		else
		{
			num++;
			if (!Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.MAXIMUM_BATTLE_SPEED) && num == Datatable.Inst.dtBattleSpeed.Count - 1)
			{
				num = 0;
				GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUnlockContentsLevelString(UNLOCK_CONTENTS.MAXIMUM_BATTLE_SPEED));
			}
		}
		handler.battleSpeedIndex = num;
		handler.gameHandler.ChangeBattleSpeed();
		DeviceSaveManager.Inst.SaveGameBattleSpeed(num);
		UpdateBattleSpeed();
	}

	private void UpdateBattleSpeed()
	{
		battleSpeedButtonItem.SetData(handler.battleSpeedIndex);
	}

	public void AddDontShowHPCharacter(CharacterBase character)
	{
		dontShowHPCharacters.Add(character.characterIndexSelf);
	}

	public void AddCharacter(CharacterBase character)
	{
		// ShowAggro and StartFocusSkill read this list by characterIndex, so each list position is
		// expected to match the character's index.
		myCharacterObjs.Add(character);
	}

	public void RemoveCharacter(CharacterBase character)
	{
		// Writes null instead of removing, so the positions of later characters stay the same.
		int num = myCharacterObjs.FindIndex((CharacterBase obj) => obj != null && obj.Equals(character));
		if (num >= 0)
		{
			myCharacterObjs[num] = null;
		}
	}

	public void ShowAggro(int characterIndex)
	{
		// A negative index hides the arrow, and so does an index past the list. Otherwise the
		// arrow is placed before it is shown.
		if (characterIndex >= 0)
		{
			if (characterIndex < myCharacterObjs.Count)
			{
				arrow3DImageCharacterIndex = characterIndex;
				Update3DPos(isToWorldPos: false, arrow3DImage, myCharacterObjs[characterIndex], isCheckHeight: true, 0.05f);
				arrow3DImage.gameObject.SetActive(value: true);
			}
			else
			{
				arrow3DImage.gameObject.SetActive(value: false);
			}
		}
		else
		{
			HideAggro();
		}
	}

	public void HideAggro()
	{
		arrow3DImage.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Does nothing for a null character. The anchor is at the capsule top plus characterOffset
	/// when isCheckHeight is true, otherwise characterOffset alone; for example, capsule 1.8 and
	/// offset 0.2 give y + 2.0. World-space targets take the point directly. UI targets get it
	/// converted from the main camera to the UI camera, and only x and y are set.
	/// </summary>
	private void Update3DPos(bool isToWorldPos, GameObject obj, CharacterBase character, bool isCheckHeight = true, float characterOffset = 0.05f, float cameraOffset = 0f)
	{
		if (!(character == null))
		{
			Vector3 vector = character.transformRef.position + new Vector3(0f, (!isCheckHeight) ? characterOffset : (character.capsuleHeight + characterOffset), 0f);
			if (cameraOffset != 0f)
			{
				// Pushes the anchor along the world camera's forward axis.
				vector += cameraTransform.forward * cameraOffset;
			}
			if (isToWorldPos)
			{
				obj.transform.position = vector;
				return;
			}
			Vector3 worldPos = Camera.main.WorldToWorldPoint(uiCamera, vector);
			obj.transform.SetPositionXY(worldPos);
		}
	}

	/// <summary>
	/// Covers both elite and support slots; indices outside the player's own formation are ignored.
	/// </summary>
	public void UpdateEnableTouch(int slotIndex, bool isEnable, bool isByReuseTime)
	{
		if (slotIndex < 0 || slotIndex >= myEliteCount + mySupportCount)
		{
			return;
		}
		if (slotIndex < myEliteCount)
		{
			if (slotIndex < formEliteSlots.Length)
			{
				formEliteSlots[slotIndex].SetEnableTouch(isEnable, isByReuseTime);
			}
		}
		else
		{
			int num = slotIndex - myEliteCount;
			if (num < formSupportSlots.Length)
			{
				formSupportSlots[num].SetEnableTouch(isEnable, isByReuseTime);
			}
		}
	}

	public void UpdateEnableFatal(int slotIndex, bool isEnable)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].SetEnableFatal(isEnable);
		}
	}

	public void UpdateHPGauge(int slotIndex, float percent)
	{
		if (slotIndex < 0)
		{
			return;
		}
		// Indices inside the player's formation go to the slot gauges; any other index drives the
		// boss gauge.
		if (slotIndex < myEliteCount + mySupportCount)
		{
			if (slotIndex < myEliteCount)
			{
				if (slotIndex < formEliteSlots.Length)
				{
					formEliteSlots[slotIndex].SetHPGauge(percent);
				}
			}
			else
			{
				int num = slotIndex - myEliteCount;
				if (num < formSupportSlots.Length)
				{
					formSupportSlots[num].SetHPGauge(percent);
				}
			}
			return;
		}
		bossHPGauge.fillAmount = percent;
		// Swaps the marker sprite only when the threshold is crossed. With winHPPercent 0.7, 0.75
		// keeps sprite 0, 0.69 switches to sprite 1, and healing back above 0.7 switches it back.
		if (isShowWinHP && isSatisfiedWinHP != percent <= winHPPercent)
		{
			isSatisfiedWinHP = !isSatisfiedWinHP;
			bossWinHP.sprite = bossWinHPSprites[isSatisfiedWinHP ? 1 : 0];
		}
	}

	public void UpdateWorldBossTotalDamage(long totalDamage)
	{
		// The colour and new-record badge are updated when the 0.4 s count animation ends: one
		// colour at or above worldBossMinDamage, another below it. The badge shows only when the
		// total beats the season best.
		worldBossTotalText.ChangeNumberAnimation(totalDamage, 0.4f, delegate
		{
			worldBossTotalText.colorType = (ColorType)((totalDamage >= worldBossMinDamage) ? 11 : 9);
			worldBossNewRecordObj.SetActive(totalDamage > worldBossBestDamage);
		});
	}

	public void UpdateGuildBattleTotalDamage(long totalDamage, int multiplier, float percent)
	{
		bossHPGauge.fillAmount = percent;
		// The first call only sets the counter to zero and writes the multiplier; later calls
		// animate to the total and update the multiplier when the animation ends.
		if (isInitGuildBattleTotalText)
		{
			guildBattleTotalText.ChangeNumberAnimation(totalDamage, 0.4f, delegate
			{
				SetGBMaxHPMultiplier(multiplier);
			});
			return;
		}
		isInitGuildBattleTotalText = true;
		guildBattleTotalText.ChangeNumberInit(0.0, "{0:N0}");
		SetGBMaxHPMultiplier(multiplier);
	}

	private void SetGBMaxHPMultiplier(int multiplier)
	{
		// For example, 3 gives "x3"; 1 or less gives an empty label.
		maxHPMultiplierText.text = ((multiplier > 1) ? AL.Util.StringFormat("x{0}", multiplier) : string.Empty);
	}

	public void ShowDamageNumber(CharacterBase character, DamageFontType fontType, DamageFontColorType colorType, long number)
	{
		// Zero damage and a hidden panel produce no text.
		if (number == 0L || !inGamePanel.activeSelf)
		{
			return;
		}
		float capsuleHeight = character.capsuleHeight;
		Vector3 worldPos = character.transformRef.position + new Vector3(0f, capsuleHeight * 0.5f, 0f);
		// Taking damage also brings up the target's HP gauge.
		ShowHPGauge(character);
		GameObject gameObject = GameObjectPool.Pop(damageNumberTextPrefab, autoDisable: false, damageTextParent);
		// The newest text is drawn on top of older ones.
		gameObject.transform.SetAsLastSibling();
		UIDamageText component = gameObject.GetComponent<UIDamageText>();
		component.SetWorldPos(Camera.main, uiCamera, worldPos);
		component.SetNumber(fontType, colorType, number);
		damageTexts.Add(component);
	}

	public void ShowDamageMsgText(CharacterBase character, UITextEnum textEnum)
	{
		if (inGamePanel.activeSelf)
		{
			float capsuleHeight = character.capsuleHeight;
			Vector3 worldPos = character.transformRef.position + new Vector3(0f, capsuleHeight * 0.5f, 0f);
			GameObject gameObject = GameObjectPool.Pop(damageMsgTextPrefab, autoDisable: false, damageTextParent);
			gameObject.transform.SetAsLastSibling();
			UIDamageText component = gameObject.GetComponent<UIDamageText>();
			component.SetWorldPos(Camera.main, uiCamera, worldPos);
			component.SetText(textEnum);
			damageTexts.Add(component);
		}
	}

	public void ShowBuffText(CharacterBase character, BuffTextColorType colorType, string buffText)
	{
		if (!inGamePanel.activeSelf)
		{
			return;
		}
		// Several buffs on one character between two LateUpdates stack into one text.
		if (newDamageTexts.ContainsKey(character))
		{
			newDamageTexts[character].AppendText(colorType, buffText);
			return;
		}
		float capsuleHeight = character.capsuleHeight;
		// Buff texts start at the character's feet, because the height rate is zero.
		Vector3 worldPos = character.transformRef.position + new Vector3(0f, capsuleHeight * 0.0f, 0f);
		GameObject gameObject = GameObjectPool.Pop(buffTextPrefab, autoDisable: false, damageTextParent);
		gameObject.transform.SetAsLastSibling();
		UIDamageText component = gameObject.GetComponent<UIDamageText>();
		component.SetWorldPos(Camera.main, uiCamera, worldPos);
		component.SetText(colorType, buffText);
		damageTexts.Add(component);
		newDamageTexts.Add(character, component);
	}

	public void ShowBuffIcon(int slotIndex, bool isBuff, bool isLast, string icon, int number)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].ShowBuffIcon(isBuff, isLast, icon, number);
		}
	}

	public void HideBuffIcon(int slotIndex, bool isBuff, int buffIndex, bool isShowLast)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].HideBuffIcon(isBuff, buffIndex, isShowLast);
		}
	}

	public void ChangeBuffIconNumber(int slotIndex, bool isBuff, int buffIndex, int number)
	{
		if (slotIndex >= 0 && slotIndex < myEliteCount && slotIndex < formEliteSlots.Length)
		{
			formEliteSlots[slotIndex].ChangeBuffIconNumber(isBuff, buffIndex, number);
		}
	}

	/// <summary>
	/// Adds one icon to the character's floating group and creates the group from the pool on first
	/// use. Buff icons grow left from -20 in steps of 15 and debuffs grow right from 0; for
	/// example, a third buff (count 2) sits at -50 and a third debuff at 30.
	/// </summary>
	public void ShowBuffIcon(CharacterBase character, bool isBuff)
	{
		UIGameBuffIconGroup value;
		if (!dicGameCharBuffIconGroups.ContainsKey(character))
		{
			GameObject gameObject = GameObjectPool.Pop(buffIconGroupPrefab, autoDisable: false, damageTextParent);
			gameObject.transform.SetAsLastSibling();
			value = gameObject.GetComponent<UIGameBuffIconGroup>();
			dicGameCharBuffIconGroups.Add(character, value);
			Update3DPos(isToWorldPos: false, gameObject, character, isCheckHeight: false, 0f);
		}
		else
		{
			value = dicGameCharBuffIconGroups[character];
		}
		int count = value.GetCount(isBuff);
		Transform root = value.GetRoot();
		GameObject gameObject2 = GameObjectPool.Pop(isBuff ? buffIconPrefab : debuffIconPrefab, autoDisable: false, root);
		Transform transform = gameObject2.transform;
		if (isBuff)
		{
			// Buff icons are inserted first in the sibling order.
			transform.SetAsFirstSibling();
		}
		transform.localPosition = new Vector3(isBuff ? (-20f - 15f * (float)count) : (15f * (float)count), 0f, 0f);
		transform.localScale = new Vector3(0.2f, 0.35f, 1f);
		value.ShowIcon(isBuff, gameObject2);
		UpdateBuffIconGroup(character, value);
	}

	public void HideBuffIcon(CharacterBase character, bool isBuff)
	{
		if (dicGameCharBuffIconGroups.ContainsKey(character))
		{
			dicGameCharBuffIconGroups[character].HideIcon(isBuff);
			UpdateBuffIconGroup(character, dicGameCharBuffIconGroups[character]);
		}
	}

	/// <summary>
	/// Returns an empty group to the pool. Otherwise it centres the row by shifting the root by
	/// minus half the sum of the outermost buff and debuff x values. For example, 2 buffs and 1
	/// debuff give -35 and 0, so the root moves to 17.5; a single buff gives -20 and -20, so the
	/// root moves to 20 and the icon lands on 0.
	/// </summary>
	private void UpdateBuffIconGroup(CharacterBase character, UIGameBuffIconGroup buffIconGroup)
	{
		int count = buffIconGroup.GetCount(isBuff: true);
		int count2 = buffIconGroup.GetCount(isBuff: false);
		if (count + count2 == 0)
		{
			GameObjectPool.Push(buffIconGroup.gameObject);
			dicGameCharBuffIconGroups.Remove(character);
			return;
		}
		float num = ((count > 0) ? (-20f - 15f * (float)(count - 1)) : 0f);
		float num2 = ((count2 > 0) ? (15f * (float)(count2 - 1)) : (-20f));
		buffIconGroup.GetRoot().localPosition = new Vector3((0f - (num + num2)) * 0.5f, -20f, 0f);
	}

	public void ShowHPGauge(CharacterBase character)
	{
		if (!inGamePanel.activeSelf)
		{
			return;
		}
		int characterIndex = character.characterIndexSelf;
		// Characters registered through AddDontShowHPCharacter never get a gauge.
		if (dontShowHPCharacters.FindIndex((int index) => index == characterIndex) >= 0)
		{
			return;
		}
		UIGameCharHP value;
		if (!dicGameCharHPGauges.ContainsKey(character))
		{
			// A non-negative characterIndexSelf uses the own-character prefab and a negative one
			// the enemy prefab. Indices at or above myEliteCount are drawn at 0.2 maximum alpha;
			// all others, including negative ones, at full alpha.
			GameObject gameObject = GameObjectPool.Pop((characterIndex >= 0) ? myCharHPPrefab : enemyCharHPPrefab, autoDisable: false, gameCharHPParent);
			gameObject.transform.SetAsLastSibling();
			value = gameObject.GetComponent<UIGameCharHP>();
			value.SetHandler(this);
			value.SetMaxAlpha((characterIndex >= myEliteCount) ? 0.2f : 1f);
			dicGameCharHPGauges.Add(character, value);
		}
		else
		{
			value = dicGameCharHPGauges[character];
		}
		// Placed at once, so a new gauge does not wait for the next LateUpdate.
		Update3DPos(isToWorldPos: false, value.gameObject, character, isCheckHeight: true, 0.2f);
		value.ShowHP(character);
	}

	public void HideHPGauge(CharacterBase character)
	{
		if (dicGameCharHPGauges.ContainsKey(character))
		{
			GameObjectPool.Push(dicGameCharHPGauges[character].gameObject);
			dicGameCharHPGauges.Remove(character);
		}
	}

	public void ShowChatUI()
	{
	}

	/// <summary>
	/// Clears any slot selection and hides the aggro arrow.
	/// </summary>
	public void StopGame()
	{
		ResetSelectSlot();
		HideAggro();
	}
}
