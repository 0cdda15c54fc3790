using System.Collections.Generic;
using UnityEngine;

// 탐험 보물 상자 보상 연출 : 열린 상자 자리에서 보상 아이템들이 튀어나와 HUD 로 날아간다
public class TreasureBoxRewardPanelLinker : MonoBehaviour
{
	// 보물 상자 보상 연출에 넘기는 값: 상자 등급, 상자의 화면 위치, 보상
	public class TreasureBoxRewardData
	{
		public int grade;
		public Vector3 position;
		public List<GiantRewardData> rewards;

		public TreasureBoxRewardData(int grade, Vector3 position, List<GiantRewardData> rewards)
		{
			this.grade = grade;
			this.position = position;
			this.rewards = rewards;
		}
	}

	[SerializeField]
	private STImage m_BoxImage = null;
	[SerializeField]
	private SpriteSet m_BoxSpriteSet = null;

	private static TreasureBoxRewardPanelLinker m_Inst;
	public static TreasureBoxRewardPanelLinker inst { get { return m_Inst; } }

	private void Awake()
	{
		m_Inst = this;
	}

	public void Show(TreasureBoxRewardData data)
	{
		gameObject.SetActive(true);

		m_BoxImage.transform.position = data.position;
		m_BoxImage.sprite = m_BoxSpriteSet.GetSprite(SpriteType.IconCard_Treasure_Opened_1 + (data.grade - 1));

		for (int i = 0; i < data.rewards.Count; i++)
		{
			RewardBoxManager.Inst.OpenTreasureNormal(data.rewards[i].id, data.rewards[i].value, data.position);
		}
	}
}
