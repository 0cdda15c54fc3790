/*
 * Fills one preview row for a group battle reward id: the chest sprite from base 940 plus id minus
 * 1, the gold as a "+" amount, and either a min-max point range or, when Max is negative, the
 * minimum only.
 */
using UnityEngine;

public class RaceRewardPreviewItem : MonoBehaviour
{
	[SerializeField]
	private STImage m_BoxImage;

	[SerializeField]
	private STText m_GoldText;

	[SerializeField]
	private STText m_PointText;

	[SerializeField]
	private SpriteSet m_BoxSpriteSet;

	public void SetData(int id)
	{
		Datatable.GroupBattleReward groupBattleReward = Datatable.Inst.dtGroupBattleReward[id];
		m_BoxImage.sprite = m_BoxSpriteSet.GetSprite((SpriteType)(940 + (id - 1)));
		m_GoldText.text = AL.Util.StringFormat("+{0}", groupBattleReward.Gold);
		if (groupBattleReward.Max < 0)
		{
			m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_GROUP_POINT_MIN, groupBattleReward.Min);
		}
		else
		{
			m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_GROUP_POINT_MINMAX, groupBattleReward.Min, groupBattleReward.Max);
		}
	}
}
