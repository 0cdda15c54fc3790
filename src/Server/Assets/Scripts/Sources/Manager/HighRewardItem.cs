/*
 * Fills one highlighted reward. The title comes from the UI text table and is hidden when the enum
 * is NONE. The reward slot is told whether the reward is a system resource.
 */
using UnityEngine;

// 전투 결과의 눈에 띄는 보상 : 제목(없으면 숨김)과 보상 슬롯
public class HighRewardItem : MonoBehaviour
{
	[SerializeField]
	private STText m_TitleText = null;
	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlotItem = null;

	public void SetData(UITextEnum titleTextEnum, GiantRewardData reward)
	{
		bool isShowTitle = titleTextEnum != UITextEnum.NONE;
		m_TitleText.gameObject.SetActive(isShowTitle);
		if (isShowTitle)
		{
			m_TitleText.text = Datatable.Inst.GetUIText(titleTextEnum);
		}

		m_RewardItemSlotItem.SetReward(reward, reward.isSystemResource);
	}
}
