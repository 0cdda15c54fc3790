/*
 * Shows one NPC's character model, name and title, and slides its RectTransform with DOTween.
 * SetData fills and activates the view. ShowMoveUp and InstantlyMoveUp bring it to m_UpPosY, and
 * ShowSide shifts it to m_LeftPosX or m_RightPosX. Every move first kills the tweens on the
 * RectTransform, so a new move cuts off the one in flight.
 */
using DG.Tweening;
using UnityEngine;

// NPC 캐릭터와 이름 : 화면 아래에서 올라오고, 말할 때 왼쪽/오른쪽으로 비켜 선다
public class NPCCharacterInfoLinker : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_MoveRectTransform = null;
	[SerializeField]
	private CharacterDetailViewItem m_CharacterDetailViewItem = null;
	[SerializeField]
	private STText m_NameText = null;
	[SerializeField]
	private STText m_TitleText = null;
	[SerializeField]
	private float m_DownPosY = -600f;
	[SerializeField]
	private float m_UpPosY = 0f;
	[SerializeField]
	private float m_LeftPosX = -300f;
	[SerializeField]
	private float m_RightPosX = 300f;
	[SerializeField]
	private float m_MoveDuration = 0.3f;

	public void SetData(Datatable.NPCData npcData)
	{
		gameObject.SetActive(true);

		m_NameText.text = npcData.Name;
		m_TitleText.text = npcData.Title;
		m_CharacterDetailViewItem.Show(npcData.CharID);
	}

	// 가운데로 올라온다 (처음이면 화면 아래에서부터)
	public Tween ShowMoveUp(bool isFromBottom)
	{
		m_MoveRectTransform.DOKill();

		if (isFromBottom)
		{
			m_MoveRectTransform.anchoredPosition = new Vector2(0f, m_DownPosY);
		}

		// Unlike InstantlyMoveUp, this also returns x to 0, which undoes any ShowSide offset.
		// SetTarget keys the tween to the RectTransform that DOKill clears.
		return m_MoveRectTransform.DOAnchorPos(new Vector2(0f, m_UpPosY), m_MoveDuration).SetTarget(m_MoveRectTransform);
	}

	public void InstantlyMoveUp()
	{
		m_MoveRectTransform.DOKill();
		// Keeps the current x, so an offset from ShowSide stays and only y snaps to m_UpPosY.
		m_MoveRectTransform.anchoredPosition = new Vector2(m_MoveRectTransform.anchoredPosition.x, m_UpPosY);
	}

	public Tween ShowSide(NPCCharacterSideType sideType)
	{
		m_MoveRectTransform.DOKill();

		float posX = sideType == NPCCharacterSideType.Left ? m_LeftPosX : m_RightPosX;
		return m_MoveRectTransform.DOAnchorPosX(posX, m_MoveDuration).SetTarget(m_MoveRectTransform);
	}

	public void Hide()
	{
		m_MoveRectTransform.DOKill();
		m_CharacterDetailViewItem.HideAndRelease();
		gameObject.SetActive(false);
	}
}
