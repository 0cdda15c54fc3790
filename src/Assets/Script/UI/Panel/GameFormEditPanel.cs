/*
 * Show takes the card from its first argument and builds one of two layouts. A gather card gets a
 * pooled hero list whose clicks pick the gather hero; any other card gets pooled slot items filled
 * from the saved form, or a new one. Hide returns both to the pool. The form, its index and its
 * auto flag are held in fields, reloaded after a pick in the select popup, and edited in the deck
 * setting panel. Starting checks the elite slots and each hero, then StartBattle sends the card's
 * start request and, once that succeeds, saves the form and the card and loads the pre-game scene.
 */
using System;
using System.Collections.Generic;
using EnumExtensions;
using UnityEngine;

// The hero form of a battle card (exploration, base raid or PvP revenge, guild battle attack) and its
// start, or the hero a gather card dispatches. Pushed with (GiantEPData epData, Vector3 cardPosition).
public class GameFormEditPanel : Panel
{
	[SerializeField]
	private GameFormEditTabInfoItem m_TabInfoItem;

	[SerializeField]
	private GameFormEditRaceBoxItem m_RaceBoxItem;

	[SerializeField]
	private GameFormEditGatherInfoItem m_GatherInfoItem;

	// The form's slots and its select button (not shown for a gather card).
	[SerializeField]
	private GameObject m_GameFormObject;

	[SerializeField]
	private Transform m_EliteParent;

	[SerializeField]
	private Transform m_SupportParent;

	[SerializeField]
	private GameObject m_GameFormEditCharListItemPrefab;

	[SerializeField]
	private Transform m_HeroListParent;

	[SerializeField]
	private GameObject m_HeroListPrefab;

	[SerializeField]
	private GameFormSelectPopup m_GameFormSelectPopupPrefab;

	// The elite slots, then the support slots.
	private List<GameFormEditCharListItem> m_SlotItems = new List<GameFormEditCharListItem>();

	private HeroList m_HeroList;

	private GiantEPData m_EpData;

	private GameFormBattleType m_GameFormBattleType;

	private GameFormData m_GameFormData;

	private int m_GameFormIndex;

	private bool m_isGameFormAutoIndex;

	protected override void Show(params object[] values)
	{
		// The first argument must be a GiantEPData, or the cast throws.
		m_EpData = (GiantEPData)values[0];
		m_GameFormBattleType = m_EpData.gameFormBattleType;
		ShowTabInfo();
		m_GatherInfoItem.gameObject.SetActive(m_EpData.isGather);
		m_GameFormObject.SetActive(!m_EpData.isGather);
		if (m_EpData.isGather)
		{
			m_GatherInfoItem.SetData(m_EpData);
			m_GatherInfoItem.SetHero(null);
			// The list comes from the pool; Hide unsubscribes the click handler and pushes the
			// list back.
			m_HeroList = GameObjectPool.Pop(m_HeroListPrefab, false, m_HeroListParent).GetComponent<HeroList>();
			m_HeroList.onClickHeroID += OnClickGatherHero;
			m_HeroList.OpenHeroList(HeroSelectMode.Gather, 0, 1);
		}
		else
		{
			// Slots must exist before LoadGameForm, because UpdateFormationUI walks m_SlotItems.
			MakeListItem();
			LoadGameForm();
		}
		CompleteShowAnimation();
		UITutorialEventManager.instance.CheckTrigger(m_EpData.isGather ? EVENT_TRIGGER.JOIN_ASSIGN_HERO_SELECT : EVENT_TRIGGER.JOIN_FORM_EDIT);
	}

	protected override void Hide(params object[] values)
	{
		if (m_HeroList != null)
		{
			m_HeroList.onClickHeroID -= OnClickGatherHero;
			m_HeroList.Close();
			GameObjectPool.Push(m_HeroList.gameObject);
			// Cleared so that the next Hide for a battle card, which builds no list, skips this
			// block and does not push the list twice.
			m_HeroList = null;
		}
		ReleaseListItem();
		CompleteHideAnimation();
	}

	private void ShowTabInfo()
	{
		// Hidden on every show because the panel is reused; only a group battle card fills the
		// race box.
		m_RaceBoxItem.gameObject.SetActive(false);
		switch ((EP_CATEGORY)m_EpData.category)
		{
		case EP_CATEGORY.STAGE_MONSTER:
		case EP_CATEGORY.STAGE_BOSS:
		case EP_CATEGORY.STAGE_EXTRABOSS:
		case EP_CATEGORY.STAGE_DUNGEON_TARGET:
			m_TabInfoItem.SetStageEPData(m_EpData);
			break;
		case EP_CATEGORY.PVP_BASE_BATTLE:
		case EP_CATEGORY.PVP_BASE_REVENGE:
			m_TabInfoItem.SetRaidEPData(m_EpData);
			break;
		case EP_CATEGORY.STAGE_WORLDBOSS:
			m_TabInfoItem.SetWorldBossEPData(m_EpData);
			break;
		case EP_CATEGORY.GROUP_BATTLE:
			m_TabInfoItem.SetGroupEPData(m_EpData);
			m_RaceBoxItem.SetData();
			break;
		case EP_CATEGORY.GUILD_BATTLE:
			m_TabInfoItem.SetGuildBattleEPData(m_EpData);
			break;
		default:
			m_TabInfoItem.HideChangeMode();
			break;
		}
	}

	// The form chosen for the card's kind of battle, else a new one.
	private void LoadGameForm()
	{
		// Fills the form, its index and its auto flag for this battle type and the card's group;
		// the form is null when none is stored.
		DeviceSaveManager.Inst.LoadGameFormData(m_GameFormBattleType, m_EpData.myGroup, out m_GameFormData, out m_GameFormIndex, out m_isGameFormAutoIndex);
		if (m_GameFormData == null)
		{
			m_GameFormData = m_GameFormBattleType.GetNewGameFormData();
		}
		UpdateFormationUI();
	}

	private void MakeListItem()
	{
		int eliteCount = m_EpData.maximumEliteHeroCount;
		for (int i = 0; i < m_EpData.maximumHeroCount; i++)
		{
			bool isElite = i < eliteCount;
			GameFormEditCharListItem item = GameObjectPool.Pop(m_GameFormEditCharListItemPrefab, false, isElite ? m_EliteParent : m_SupportParent).GetComponent<GameFormEditCharListItem>();
			// Support slots are numbered after the form's elite range. For example, with
			// maximumEliteHeroCount 3 and MaxEliteHeroNum 5, slots 3 and 4 map to form indices 5
			// and 6.
			item.Init(isElite, isElite ? i : (i - eliteCount + Datatable.Inst.settingData.MaxEliteHeroNum), OnClickSlot);
			m_SlotItems.Add(item);
		}
	}

	private void ReleaseListItem()
	{
		for (int i = 0; i < m_SlotItems.Count; i++)
		{
			// Gray is reset before pooling so that a reused item does not stay gray.
			m_SlotItems[i].SetGrayScale(isGrayScale: false);
			GameObjectPool.Push(m_SlotItems[i].gameObject);
		}
		m_SlotItems.Clear();
	}

	// Elite slot i shows the form's hero i; the supporters follow at the form's MaxEliteHeroNum, as the deck setting saves them.
	private void UpdateFormationUI()
	{
		int eliteCount = m_EpData.maximumEliteHeroCount;
		for (int i = 0; i < m_SlotItems.Count; i++)
		{
			GameFormEditCharListItem item = m_SlotItems[i];
			// Same mapping as MakeListItem, so each slot reads the hero it was numbered for.
			int idHero = m_GameFormData.idHeroes[i < eliteCount ? i : (i - eliteCount + Datatable.Inst.settingData.MaxEliteHeroNum)];
			if (idHero != 0)
			{
				GiantHeroData heroData = AccountDataStore.instance.GetHeroData(idHero);
				item.SetData(heroData);
				// Heroes out on a gather dispatch are drawn gray.
				item.SetGrayScale(heroData.isGatherDispatch);
				// A penalty applies only in a group battle, for a hero whose group differs from
				// the card's group.
				bool isPenalty = m_GameFormBattleType == GameFormBattleType.GroupBattle && heroData.group != m_EpData.myGroup;
				item.CheckUsableData(heroData, isPenalty, m_EpData.worldBossData, m_EpData.isGuildBattle ? Datatable.Inst.settingData.GBMinHeroRank : 0);
			}
			else
			{
				item.ResetData();
				item.SetGrayScale(isGrayScale: false);
			}
		}
	}

	private void OnClickSlot(int slotIndex)
	{
		// The clicked slot index is not used; the deck setting panel receives the whole form
		// context and the card.
		PanelManager.inst.PushPanel(PanelType.DeckSetting, false, m_GameFormBattleType, m_GameFormBattleType.GetGameFormType(), m_GameFormIndex, m_GameFormData, m_isGameFormAutoIndex, m_EpData);
	}

	public void OnClickGameFormSelectButton()
	{
		GlobalPopupManager.Inst.ShowPopup(m_GameFormSelectPopupPrefab, m_GameFormBattleType, m_GameFormIndex, (Action<int>)OnSelectGameForm);
	}

	private void OnSelectGameForm(int index)
	{
		// Reads the chosen form from the list for this form type, saves it (or a new one if that
		// index is empty) as the choice for this battle type and group, then reloads the slots.
		DeviceSaveManager.Inst.LoadGameFormData(m_GameFormBattleType.GetGameFormType(), index, out GameFormData data, out _);
		DeviceSaveManager.Inst.SaveGameFormData(m_GameFormBattleType, m_EpData.myGroup, data ?? m_GameFormBattleType.GetNewGameFormData(), index);
		LoadGameForm();
	}

	private void OnClickGatherHero(int idHero)
	{
		m_GatherInfoItem.SetHero(AccountDataStore.instance.GetHeroData(idHero));
	}

	public void OnClickCloseButton()
	{
		PanelManager.inst.PopPanel();
	}

	public void OnClickStartButton()
	{
		if (m_EpData.isGather)
		{
			DispatchGatherHero();
			return;
		}
		// Searches only the first maximumEliteHeroCount ids. With 3 elites, idHeroes starting
		// {0,0,7} passes, but {0,0,0,7} fails because the support ids are not searched.
		if (Array.FindIndex(m_GameFormData.idHeroes, 0, m_EpData.maximumEliteHeroCount, (id) => id != 0) < 0)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.ARENA_SELECT_ELITE_HERO_MSG);
			return;
		}
		// Every nonzero id, elite or support, must pass IsUsableHero.
		if (Array.Exists(m_GameFormData.idHeroes, (id) => id != 0 && IsUsableHero(AccountDataStore.instance.GetHeroData(id)) == false))
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_INCLUDE_DISABLE_HERO);
			return;
		}
		// The form is saved inside onStart, so it is stored only after any start request succeeds.
		StartBattle(m_EpData, () => DeviceSaveManager.Inst.SaveGameFormData(m_GameFormBattleType, m_EpData.myGroup, m_GameFormData, m_GameFormIndex));
	}

	// The rule of AccountDataStore.GetEnableBattleHeroCount: not out gathering, not banned by the world boss, and
	// for a guild battle not broken nor under GBMinHeroRank (what the slots mark, CheckUsableData).
	private bool IsUsableHero(GiantHeroData heroData)
	{
		if (heroData.isEnableBattle == false || (m_EpData.worldBossData != null && m_EpData.worldBossData.IsHeroBan(heroData)))
			return false;
		return m_EpData.isGuildBattle == false || (heroData.isBroken == false && heroData.rank >= Datatable.Inst.settingData.GBMinHeroRank);
	}

	private void DispatchGatherHero()
	{
		if (m_GatherInfoItem.data == null)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.ARENA_SELECT_ELITE_HERO_MSG);
			return;
		}
		// The panel closes only on success; the tutorial gather trigger fires first.
		GiantHandler.Inst.doGatherAssign(m_EpData.idSearch, m_EpData.epNum, m_GatherInfoItem.data.idHero).SetSuccessAction(() =>
		{
			UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.GATHERING);
			PanelManager.inst.PopPanel();
		});
	}

	// The card's start request where its kind has one (as GameResultPopup.RestartBattle sends them); once
	// started, the form is saved (onStart), the card to play is saved for PreGameHandler and the battle loads.
	// Auto exploration starts its battle cards here too.
	public static void StartBattle(GiantEPData epData, Action onStart)
	{
		// onStart runs first, then the card is saved for PreGameHandler, then the pre-game scene
		// loads.
		Action start = () =>
		{
			onStart();
			DeviceSaveManager.Inst.SaveInStageData(AL.Util.JsonEncode2(GetInStageInfoData(epData)));
			BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.PreGame);
		};
		// Only the four stage categories and the two PvP hero categories wait for a server start;
		// every other category starts at once.
		switch ((EP_CATEGORY)epData.category)
		{
		case EP_CATEGORY.STAGE_MONSTER:
		case EP_CATEGORY.STAGE_BOSS:
		case EP_CATEGORY.STAGE_DUNGEON_TARGET:
		case EP_CATEGORY.STAGE_EXTRABOSS:
			GiantHandler.Inst.doStartBattle(epData.idSearch, epData.epNum).SetSuccessAction(start);
			break;
		case EP_CATEGORY.PVP_HERO_BATTLE:
			GiantHandler.Inst.doStartPvpHero(epData.idSearch, epData.epNum).SetSuccessAction(start);
			break;
		case EP_CATEGORY.PVP_HERO_REVENGE:
			GiantHandler.Inst.doStartRevengePvpHero(epData.pvp.uidPvpHeroLog).SetSuccessAction(start);
			break;
		default:
			start();
			break;
		}
	}

	// Where PreGameHandler.CheckStageInfoData finds the card again.
	private static InStageInfoData GetInStageInfoData(GiantEPData epData)
	{
		switch ((EP_CATEGORY)epData.category)
		{
		case EP_CATEGORY.PVP_BASE_REVENGE:
			// Revenge cards are found again by their log uid, a guild battle by its type alone,
			// and any other card by its search id and card number.
			return new InStageInfoData { Type = (int)InStageInfoType.BaseRevenge, UID = epData.baseRaid.uidBaseRaid };
		case EP_CATEGORY.PVP_HERO_REVENGE:
			return new InStageInfoData { Type = (int)InStageInfoType.HeroRevenge, UID = epData.pvp.uidPvpHeroLog };
		case EP_CATEGORY.GUILD_BATTLE:
			return new InStageInfoData { Type = (int)InStageInfoType.GuildBattle };
		default:
			return new InStageInfoData { Type = (int)InStageInfoType.Default, SearchID = epData.idSearch, epNum = epData.epNum };
		}
	}
}
