/*
 * Flies a chosen craft entry from the list to the info area. ShowInfoAnimation fills the extract
 * item for ALCHEMY_EXTRACT and the mix item for anything else, puts it at startTransform's world
 * position, and tweens it to m_TargetTransform over m_MoveDuration. Hide kills the tweens on both
 * items before it deactivates.
 */
using System;
using DG.Tweening;
using UnityEngine;

// 제작 목록에서 고른 항목이 목록 자리에서 정보 자리로 날아가는 연출
public class NPCCraftInfoAnimationLinker : MonoBehaviour
{
	[SerializeField]
	private NPCCraftMixListItem m_MixItem = null;
	[SerializeField]
	private NPCCraftExtractListItem m_ExtractItem = null;
	[SerializeField]
	private Transform m_TargetTransform = null;
	[SerializeField]
	private float m_MoveDuration = 0.3f;

	private Action<int, int> m_OnClickExtractInfo = null;

	public NPCCraftInfoAnimationLinker SetOnClickExtractInfo(Action<int, int> onClickExtractInfo)
	{
		m_OnClickExtractInfo = onClickExtractInfo;
		return this;
	}

	// 고른 항목을 startTransform 자리에서 보이고 정보 자리로 옮긴다
	public Tween ShowInfoAnimation(CRAFT_TYPE craftType, int idCraft, int npcLike, Transform startTransform)
	{
		gameObject.SetActive(true);

		bool isExtract = craftType == CRAFT_TYPE.ALCHEMY_EXTRACT;
		m_MixItem.gameObject.SetActive(!isExtract);
		m_ExtractItem.gameObject.SetActive(isExtract);

		Transform moveTransform;
		if (isExtract)
		{
			// The callback from SetOnClickExtractInfo must already be set, because it is handed to
			// the extract item here on each call.
			m_ExtractItem.SetData(idCraft, npcLike).SetTouchExtractInfoCB(m_OnClickExtractInfo);
			moveTransform = m_ExtractItem.transform;
		}
		else
		{
			m_MixItem.SetData(idCraft, npcLike);
			moveTransform = m_MixItem.transform;
		}

		// Kills first so that a previous flight does not keep moving the item after it is snapped
		// to the start.
		moveTransform.DOKill();
		moveTransform.position = startTransform.position;
		return moveTransform.DOMove(m_TargetTransform.position, m_MoveDuration).SetTarget(moveTransform);
	}

	public void Hide()
	{
		m_MixItem.transform.DOKill();
		m_ExtractItem.transform.DOKill();
		gameObject.SetActive(false);
	}
}
