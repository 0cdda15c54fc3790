/*
 * A defense slot for one position in the guild battle lineup. SetData stores the index and the
 * callbacks. UpdateUI then finds which user the saved order puts at this index and draws that
 * user's giant through the base ShowGiantSlot. Clicks report the index to the owner, and SetSelect
 * and ShowChangeAnimation give feedback with punch-scale tweens.
 */
using System;
using DG.Tweening;
using UnityEngine;

// 길드전 방어 슬롯 : 등록한 자이언트와 주인, 체력 (편집 모드에서는 순서 바꾸기)
public class GuildBattleGiantSlotListItem : GuildBattleGiantListItem
{
	[SerializeField]
	private GameObject m_MySlotObj = null;
	[SerializeField]
	private GameObject m_RemoveButtonObj = null;
	[SerializeField]
	private GameObject m_SelectObj = null;
	[SerializeField]
	private Transform m_ContentTransform = null;

	private int m_Index = 0;
	private Action<int> m_OnSelectSlot = null;
	private Action<int> m_OnRemoveSlot = null;

	public void SetData(int index, bool isModifyMode, Action<int> onSelectSlot, Action<int> onRemoveSlot)
	{
		m_Index = index;
		m_OnSelectSlot = onSelectSlot;
		m_OnRemoveSlot = onRemoveSlot;

		m_IndexText.text = index.ToString();
		SetSelect(false);
		UpdateUI(isModifyMode);
	}

	// 저장해 둔 슬롯 순서(saveGiantSlotDic)대로 이 자리의 자이언트를 보인다
	public void UpdateUI(bool isModifyMode)
	{
		GuildBattleData guildBattleData = AccountDataStore.instance.guildBattleData;
		// An index missing from saveGiantSlotDic falls back to user id 0, which is passed to
		// GetGiantSlotByUidUser as it is.
		long uidUser = guildBattleData.saveGiantSlotDic.ContainsKey(m_Index) ? guildBattleData.saveGiantSlotDic[m_Index] : 0;
		GiantSlot giantSlot = guildBattleData.GetGiantSlotByUidUser(uidUser);

		bool isEmpty = !ShowGiantSlot(giantSlot);
		if (!isEmpty)
		{
			m_MySlotObj.SetActive(giantSlot.IsMySlot());
		}

		// 편집 중에는 어느 슬롯이든 비울 수 있고, 아니면 배치 전의 내 슬롯만
		bool isEnableRemove = isModifyMode ? !isEmpty : (!isEmpty && giantSlot.IsMySlot() && guildBattleData.placement == 0);
		m_RemoveButtonObj.SetActive(isEnableRemove);
	}

	public void SetSelect(bool isSelect, bool isAnimation = false)
	{
		m_SelectObj.SetActive(isSelect);

		if (isSelect && isAnimation)
		{
			// DOKill(true) completes the running punch first, so the scale is back at rest before
			// the new punch starts.
			m_ContentTransform.DOKill(true);
			m_ContentTransform.DOSTPunchScaleXY(0.1f, 0.1f, 0.3f);
		}
	}

	// 다른 슬롯과 자리를 바꿨을 때
	public void ShowChangeAnimation()
	{
		m_ContentTransform.DOKill(true);
		m_ContentTransform.DOSTPunchScaleXY(-0.2f, -0.2f, 0.4f);
	}

	public void OnClickSlot()
	{
		if (m_OnSelectSlot != null)
		{
			m_OnSelectSlot(m_Index);
		}
	}

	public void OnClickRemoveButton()
	{
		if (m_OnRemoveSlot != null)
		{
			m_OnRemoveSlot(m_Index);
		}
	}
}
