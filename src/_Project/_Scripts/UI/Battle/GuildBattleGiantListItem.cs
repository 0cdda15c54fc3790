/*
 * Draws one defending giant slot in a guild battle. SetData writes the index and calls
 * ShowGiantSlot, which shows either the empty placeholder or the face, level, owner nickname, HP
 * ratio and defeat mark. GuildBattleGiantSlotListItem reuses ShowGiantSlot and m_IndexText.
 */
using UnityEngine;

// 상대 길드의 방어 자이언트 한 칸 : 순서, 자이언트, 주인, 남은 체력
public class GuildBattleGiantListItem : STScrollRectItem
{
	[SerializeField]
	protected STText m_IndexText = null;
	[SerializeField]
	private GameObject m_EmptyObj = null;
	[SerializeField]
	private GameObject m_GiantObj = null;
	[SerializeField]
	private STRawImage m_FaceRawImage = null;
	[SerializeField]
	private STText m_LevelText = null;
	[SerializeField]
	private STText m_NicknameText = null;
	[SerializeField]
	private STGauge m_HpGauge = null;
	[SerializeField]
	private GameObject m_DefeatObj = null;

	public void SetData(GiantSlot giantSlot, int index)
	{
		m_IndexText.text = index.ToString();
		ShowGiantSlot(giantSlot);
	}

	// 빈 슬롯이면 false
	protected bool ShowGiantSlot(GiantSlot giantSlot)
	{
		GiantSlotStatus status = giantSlot.GetSlotStatus();
		bool isEmpty = status == GiantSlotStatus.Empty;
		m_EmptyObj.SetActive(isEmpty);
		m_GiantObj.SetActive(!isEmpty);
		if (isEmpty)
		{
			return false;
		}

		AssetBundleManager.Inst.SetFaceTexture(giantSlot.faceImage, m_FaceRawImage);
		Giant.Util.SetCommonLevel(m_LevelText, giantSlot.level);
		m_NicknameText.text = giantSlot.GetNickname();
		// A maxHp of 0 shows a full bar instead of dividing by zero. For example, 300 of 1200
		// fills 0.25.
		m_HpGauge.SetImmediateValue(giantSlot.maxHp > 0 ? (float)giantSlot.hp / giantSlot.maxHp : 1f);
		m_DefeatObj.SetActive(status == GiantSlotStatus.Defeat);
		return true;
	}
}
