/*
 * Shows one NPC slot from account data. It is locked when there is no slot data, shows the empty
 * marker when the slot allows assignment, and shows the assigned hero when the hero id is nonzero.
 * For an assigned hero, a timer counts down to completion, and the timer's end refreshes the
 * completion marker. Clicking a completed slot sends a completion request and calls the change
 * callback on success. Show and SetOnChangeAssign return this so calls can chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// NPC 배치 슬롯 하나 : 잠김, 비어 있음, 배치된 영웅과 남은 작업 시간, 완료 받기
public class NPCAssignHeroInfoLinker : MonoBehaviour
{
	[SerializeField]
	private GameObject m_LockObj = null;
	[SerializeField]
	private GameObject m_EmptyObj = null;
	[SerializeField]
	private GameObject m_AssignObj = null;
	[SerializeField]
	private STRawImage m_HeroFaceRawImage = null;
	[SerializeField]
	private TimeTextLinker m_RemainTimeTextLinker = null;
	[SerializeField]
	private GameObject m_CompleteObj = null;

	private int m_IDHero = 0;
	private Action m_OnChangeAssign = null;

	public NPCAssignHeroInfoLinker Show(int idNPC, int slotIndex)
	{
		gameObject.SetActive(true);

		GiantNPCSlotData slotData = null;
		// When the NPC is missing, slotData stays null and the slot shows as locked.
		if (AccountDataStore.instance.npc.ContainsKey(idNPC))
		{
			AccountDataStore.instance.npc[idNPC].slot.TryGetValue(slotIndex, out slotData);
		}

		m_IDHero = slotData != null ? slotData.idHero : 0;

		m_LockObj.SetActive(slotData == null);
		m_EmptyObj.SetActive(slotData != null && slotData.isEnableAssign);
		m_AssignObj.SetActive(m_IDHero != 0);

		if (m_IDHero != 0)
		{
			GiantHeroData heroData = AccountDataStore.instance.GetHeroData(m_IDHero);
			AssetBundleManager.Inst.SetFaceTexture(heroData.faceImage, m_HeroFaceRawImage);

			// Set before SetServerEndTime; the timer notices the end in a later Update and then
			// calls UpdateComplete.
			m_RemainTimeTextLinker.timeEndAction = UpdateComplete;
			m_RemainTimeTextLinker.SetServerEndTime(heroData.assign.completeTime);
			// Also covers a hero that is already complete when the slot is shown.
			UpdateComplete();
		}

		return this;
	}

	public NPCAssignHeroInfoLinker SetOnChangeAssign(Action onChangeAssign)
	{
		m_OnChangeAssign = onChangeAssign;
		return this;
	}

	// 작업이 끝난 슬롯을 누르면 결과를 받는다
	public void OnClickAssignSlot()
	{
		// Ignores the click unless a hero is assigned and gathering is complete.
		if (m_IDHero == 0 || AccountDataStore.instance.GetHeroData(m_IDHero).isGatherComplete == false)
		{
			return;
		}

		// Sends a request for this single hero; the callback runs only on success.
		GiantHandler.Inst.doCompleteAssign(new List<int> { m_IDHero }).SetSuccessAction(OnChangeAssign);
	}

	private void UpdateComplete()
	{
		// Called only after m_IDHero has been checked as nonzero.
		bool isComplete = AccountDataStore.instance.GetHeroData(m_IDHero).isGatherComplete;

		m_CompleteObj.SetActive(isComplete);
		m_RemainTimeTextLinker.gameObject.SetActive(!isComplete);
	}

	private void OnChangeAssign()
	{
		if (m_OnChangeAssign != null)
		{
			m_OnChangeAssign();
		}
	}
}
