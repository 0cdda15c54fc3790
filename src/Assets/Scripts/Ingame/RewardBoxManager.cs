using DG.Tweening;
using UnityEngine;

/// <summary>
/// 보물 획득 연출 : 아이템이 보물 위치에서 HUD(피벗)로 날아간다.
/// </summary>
public class RewardBoxManager : MonoBehaviour
{
	[SerializeField] private TreasureRewardBoxItem m_TreasureRewardBoxItemPrefab;
	[SerializeField] private RewardItemPivotLinker m_Pivot;

	// 상자에서 튀어나오는 위치 (보물 위치 기준)
	static readonly Vector3 SPREAD_POSITION = new Vector3(0f, 150f, 0f);
	const float GOAL_DELAY = 0.2f;

	private static RewardBoxManager m_Inst;
	public static RewardBoxManager Inst { get { return m_Inst; } }

	private void Awake()
	{
		m_Inst = this;
	}

	/// <summary>
	/// 보물 상자 : 아이템이 튀어나온 뒤 피벗으로 날아간다.
	/// </summary>
	public void OpenTreasureNormal(int idItem, int value, Vector3 position)
	{
		MakeItem()
			.SetItem(RewardItemAnimationType.TreasureBox, position, idItem, value)
			.SetAnimationEndCB(OnEndTreasureBoxItem)
			.ShowBoxOpenRewardItemAnimation(
				new TreasureBoxItemAnimationInfo(SPREAD_POSITION, Ease.OutQuad, true, 1f, 0f),
				new TreasureBoxItemAnimationInfo(m_Pivot, Ease.InSine, false, 1f, GOAL_DELAY));
	}

	/// <summary>
	/// 보물 카드 하나 : 아이템이 바로 피벗으로 날아간다.
	/// </summary>
	public void OpenTreasureSingle(int idItem, int quantity, Vector3 position)
	{
		MakeItem()
			.SetItem(RewardItemAnimationType.Single, position, idItem, quantity)
			.MoveSingleItemToPivot(m_Pivot, Ease.InSine, false);
	}

	private TreasureRewardBoxItem MakeItem()
	{
		return GameObjectPool.Pop(m_TreasureRewardBoxItemPrefab.gameObject, false, Vector3.zero, Quaternion.identity, true, transform).GetComponent<TreasureRewardBoxItem>();
	}

	private void OnEndTreasureBoxItem(TreasureRewardBoxItem item)
	{
		m_Pivot.OnEffect();
		GameObjectPool.Push(item.gameObject);
	}
}
