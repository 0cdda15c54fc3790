/*
 * Drives the evolution page for one hero. SetData passes the hero to Init, which caches its ids,
 * its lock and max-evolution flags and the next evolution's table row. Init then fills the stat
 * comparison and calls UpdateUI, which draws the hero-piece count, the gauge and the currency
 * button. OnClickEvoBtn runs its checks in order and then sends the evolve request. On success it
 * may post a chat message and opens the result popup, whose callback runs Init again with the new
 * data. While the page is enabled, buff-event updates from AccountDataStore redraw the costs
 * through UpdateData.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHeroEvoSubPageHandler : UIHeroSubPageHandler
{
	[SerializeField] private GameObject m_EnableObject;
	[SerializeField] private UICostButtonLinker m_CostButtonLinker;
	[SerializeField] private StatChangeInfoItem m_StatChangeInfoItem;
	[SerializeField] private RewardItemSlotItem m_HeroPieceItem;
	[SerializeField] private STText m_HeroPieceCountText;
	[SerializeField] private STGauge m_HeroPieceGauge;
	[SerializeField] private EvolutionResultPopup m_EvolutionResultPopupPrefab;

	private int m_IdHero;
	private int m_IdHeroPiece;

	private bool m_IsMaxEvo;
	private bool m_IsLockedHero;

	/// <summary>
	/// Row for heroData.nextEvo; Init only refreshes it when the hero is below max evolution, and
	/// UpdateUI switches to its fallback layout when it is null.
	/// </summary>
	private Datatable.HeroEvoUp m_HeroEvoUpData;

	private StatCalculator m_StatCalculator = new StatCalculator();

    //======================================================================

    protected override void OnEnable()
    {
        // Paired with the removal in OnDisable, so buff-event changes redraw costs only while this
        // page is active.
        AccountDataStore.instance.updateBuffEventDelegate += UpdateData;
    }

    protected override void OnDisable()
    {
        AccountDataStore.instance.updateBuffEventDelegate -= UpdateData;
    }

    //======================================================================

    public override void SetData(HeroListItem item)
	{
		base.SetData(item);

		// True here so opening a max-evolution hero shows the max message; the popup callback
		// passes false so it is not repeated after an evolution.
		Init(item.GetHeroData(), true);
	}

	public override void UpdateData()
	{
		UpdateUI();
	}

	//======================================================================
	// e_vt : Callbacks from UGUI components

	public void OnClickEvoBtn()
	{
		// A hero the account does not own cannot evolve, even if pieces and currency would
		// suffice.
		if (m_IsLockedHero)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_HAVE_HERO);
			return;
		}

		// 재료 체크
		if (m_CostButtonLinker.IsCheckBuffEvent == false)
			return;

		if (m_HeroEvoUpData == null)
			return;

		// Hero pieces must cover EvoCostHeroPiece; the currency is checked separately by the cost
		// button right after.
		if (AccountDataStore.instance.CheckEnoughCostType(m_IdHeroPiece, m_HeroEvoUpData.EvoCostHeroPiece) == false)
			return;

		// 재화 체크
		if (m_CostButtonLinker.IsEnoughCost == false)
		{
			m_CostButtonLinker.DefaultNotEnoughAction();
			return;
		}

		// Hero data is read again inside the success callback, so evo and name reflect the state
		// after evolution.
		GiantHandler.Inst.doEvoHero(m_IdHero)
			.SetSuccessAction(()=> 
			{
				GiantHeroData heroData = AccountDataStore.instance.GetHeroData(m_IdHero);

				// 진화 이후 성급이 특정 값 이상일 경우 채팅에 노출
				if (Datatable.Inst.settingData.AllChatHeroEvo <= heroData.evo)
				{
					string message = Datatable.Inst.GetUIText(UITextEnum.CHAT_EVO_SUCCESS_MSG, AccountDataStore.instance.user.GetNickname(), heroData.name, heroData.evo);
					ChatManager.Inst.SendMessageChat(CHAT_TYPE.ALL, message, ChatMsgType.HeroEvo);
				}

				// The popup is handed the stat item and a callback that rebuilds the page from the
				// updated hero without the max message.
				GlobalPopupManager.Inst.ShowPopup<EvolutionResultPopup>(m_EvolutionResultPopupPrefab, EvolutionResultPopupType.Hero, heroData, m_StatChangeInfoItem, (System.Action)(() => Init(heroData, false)));
			});
	}

	//======================================================================

	private void Init(GiantHeroData heroData, bool isShowMaxMsg)
	{
		m_IdHero = heroData.idHero;
		m_IdHeroPiece = heroData.idHeroPiece;

		m_IsLockedHero = heroData.isLocked;
		m_IsMaxEvo = heroData.isMaxEvo;

		// At max evolution there is no next level to look up.
		if (!m_IsMaxEvo)
			Datatable.Inst.dtHeroEvoUp.TryGetValue(heroData.nextEvo, out m_HeroEvoUpData);

		if (m_IsMaxEvo && isShowMaxMsg)
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_HERO_EVOLUTION_MAX_MSG);

		// SetStatInfo shows m_EnableObject unconditionally, so UpdateUI must come after it to hide
		// that object again at max evolution or when no row exists.
		SetStatInfo();
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (m_HeroEvoUpData != null)
		{
			m_EnableObject.SetActive(!m_IsMaxEvo);

			m_HeroPieceItem.SetItem(m_IdHeroPiece);

			int pieceCount = AccountDataStore.instance.GetItemCount(m_IdHeroPiece);
			// A locked hero shows the summon cost instead. Example: 7 pieces against a need of 10
			// gives "7 / 10" with the 7 colored, and a gauge of 0.7.
			int needCount = m_IsLockedHero ? m_HeroEvoUpData.SummonCostHeroPiece : m_HeroEvoUpData.EvoCostHeroPiece;
			bool isEnoughHeroPiece = pieceCount >= needCount;

			m_HeroPieceCountText.text = (isEnoughHeroPiece) ? $"{pieceCount} / {needCount}" : $"<color=#ff0054>{pieceCount}</color> / {needCount}";
			m_HeroPieceGauge.fillAmount = ((float)pieceCount) / ((float)needCount);

			// 재료 체크
			AccountDataStore.instance.CheckEnoughCostType(m_IdHeroPiece, m_IsLockedHero ? m_HeroEvoUpData.SummonCostHeroPiece : m_HeroEvoUpData.EvoCostHeroPiece, false);

			// Currency cost after the HERO_EVO_COST buff; the button is enabled only for an owned
			// hero with enough pieces.
			int needCost = AccountDataStore.instance.GetCostValueByBuff(m_HeroEvoUpData.EvoCostItemVal, BUFF_EVENT.HERO_EVO_COST);
			m_CostButtonLinker.SetEnableAndEnoughCostType(m_HeroEvoUpData.EvoCostItemID, !m_IsLockedHero && isEnoughHeroPiece, needCost, BUFF_EVENT.HERO_EVO_COST);
		}
		else
		{
			m_EnableObject.SetActive(false);

			// With no evolution row, the button is disabled with a zero Ether cost.
			m_CostButtonLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Ether, false, 0, BUFF_EVENT.NONE);
		}
	}

	private void SetStatInfo()
	{
		m_EnableObject.SetActive(true);

        GiantHeroData heroData = AccountDataStore.instance.GetHeroData(m_IdHero);

        m_StatCalculator.SetData(heroData, null, AccountDataStore.instance.core.inventory, AccountDataStore.instance.researchSkill, heroData.GetEquipCostumeID());

		// The last argument is 0 for a locked hero and 1 otherwise; the lists return current, next
		// and enhance stat lines.
		m_StatCalculator.GetHeroEvoStatTexts(heroData.idHero, true, heroData.isLocked, heroData.isMaxEvo, heroData.isLocked ? 0 : 1, out List<string> curList, out List<string> nextList, out List<string> enhanceList);
		int count = Datatable.Inst.GetEvoStatCount(heroData.idHero, heroData.nextEvo);

		m_StatChangeInfoItem.SetData(curList, nextList, enhanceList, count);
	}
}
