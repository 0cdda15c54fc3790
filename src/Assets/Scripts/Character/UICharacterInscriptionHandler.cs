/*
 * Shows a hero's inscription slots as a row of items and tracks which slot is selected. InitUI
 * binds every item to the hero data and its index and routes item clicks to
 * OnClickInscriptionItem. In NPC craft mode a click copies the slot's ids into the public fields
 * and notifies the caller's callback. Otherwise, an empty slot shows a message and a tooltip, and
 * an active slot opens an info popup. Any enchant change made in that popup rebuilds the slots.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterInscriptionHandler : UICharacterSubPageHandler
{
	[SerializeField] private NPCCraftInscriptionItem[] m_InscriptionItems;
	[SerializeField] private InscriptionInfoPopup m_InscriptionInfoPopupPrefab;
	[SerializeField] private NPCCraftInscriptionEmptyTooltipItem m_EmptyTooltipItem;

	[HideInInspector] public int cost;
	[HideInInspector] public int idHero;
	[HideInInspector] public int idInscriptionData;
	[HideInInspector] public int idInscriptionSlot;
	[HideInInspector] public int targetLevel;
	[HideInInspector] public int enchant;

	private int m_SlotIndex;
	private bool m_IsNPCCraft;
	private NPCCraftInscriptionItem m_SelectInscriptionItem;
	private Action<UICharacterInscriptionHandler> m_OnClickSlot;

	public override void SetData(HeroListItem item)
	{
		InitUI(item.GetHeroData(), false);
	}

	/// <summary>
	/// Returns itself so the caller can chain SetOnClickSlot; the auto-select inside InitUI runs
	/// before any slot callback has been stored.
	/// </summary>
	public UICharacterInscriptionHandler ShowNpcInscription(int idHero)
	{
		InitUI(AccountDataStore.instance.GetHeroData(idHero), true);
		return this;
	}

	public UICharacterInscriptionHandler SetOnClickSlot(Action<UICharacterInscriptionHandler> onClickSlot)
	{
		m_OnClickSlot = onClickSlot;
		// InitUI clears the selection reference after its own auto-select, so this click is not
		// dropped by the same-slot check and reaches the new callback.
		SelectFirstSlot();
		return this;
	}
	//==================================================================================================================
	private void InitUI(GiantHeroData heroData, bool isNPCCraft_)
	{
		m_EmptyTooltipItem.Hide();
		m_IsNPCCraft = isNPCCraft_;
		idHero = heroData.idHero;
		for (int i = 0; i < m_InscriptionItems.Length; ++i)
		{
			m_InscriptionItems[i].SetData(heroData, i, isNPCCraft_).SetOnClickThisButton(OnClickInscriptionItem);
		}
		if (isNPCCraft_)
		{
			SelectFirstSlot();
		}
		m_SelectInscriptionItem = null;
	}

	private void SelectFirstSlot()
	{
		for (int i = 0; i < m_InscriptionItems.Length; ++i)
		{
			if (m_InscriptionItems[i].inscriptionType != InscriptionType.Empty)
			{
				m_InscriptionItems[i].OnClickThisButton();
				return;
			}
		}
	}

	private void OnClickInscriptionItem(NPCCraftInscriptionItem item)
	{
		if (m_SelectInscriptionItem != null)
		{
			// In NPC mode, clicking the already selected slot again does nothing; outside that
			// mode the same slot reopens its tooltip or popup.
			if (m_IsNPCCraft && m_SelectInscriptionItem.slotIndex == item.slotIndex)
			{
				return;
			}
			m_SelectInscriptionItem.SetSelect(false);
		}
		m_SelectInscriptionItem = item;
		m_SelectInscriptionItem.SetSelect(true);
		// These public fields pass the chosen slot to the m_OnClickSlot callback, which receives
		// this handler rather than the item.
		idInscriptionData = item.idInscriptionData;
		idInscriptionSlot = item.idInscriptionSlot;
		targetLevel = m_SelectInscriptionItem.targetLevel;
		enchant = m_SelectInscriptionItem.enchant;
		m_SlotIndex = item.slotIndex;
		if (m_IsNPCCraft)
		{
			if (m_OnClickSlot != null)
			{
				m_OnClickSlot(this);
			}
		}
		else
		{
			switch (item.inscriptionType)
			{
				case InscriptionType.Empty:
					GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_INSCRIPTION_EMPTY_FIND_NPC_NOTI_MESSAGE);
					m_EmptyTooltipItem.ShowTooltip(item.idInscriptionData, item.slotIndex);
					break;
				case InscriptionType.Active:
					// The popup opens only when the hero's inscription map has an entry for this
					// slot index.
					if (AccountDataStore.instance.heroes[idHero].inscription.ContainsKey(m_SlotIndex))
					{
						GlobalPopupManager.Inst.ShowPopup(m_InscriptionInfoPopupPrefab, idHero, m_SlotIndex)
							.SetOnChangeEnchant(OnChangeEnchant);
					}
					break;
			}
		}
	}

	private void OnChangeEnchant()
	{
		// Rebuilds every slot from freshly fetched hero data so the enchant change shows; in NPC
		// mode this also reselects the first filled slot.
		InitUI(AccountDataStore.instance.GetHeroData(idHero), m_IsNPCCraft);
	}
}
