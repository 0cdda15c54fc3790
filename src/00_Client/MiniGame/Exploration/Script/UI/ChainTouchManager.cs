using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 골드/보물 카드 연속 터치 : 터치한 카드를 차례대로 획득 요청한다. (응답을 기다리는 동안 터치한 카드는 대기열로)
/// </summary>
public class ChainTouchManager : MonoBehaviour
{
	private static ChainTouchManager m_Inst;
	public static ChainTouchManager inst { get { return m_Inst; } }

	private Queue<ExplorationCardItem> m_TouchedItems = new Queue<ExplorationCardItem>();
	private bool m_IsRequesting;
	private Action m_OnUpdateSubQuest;

	private void Awake()
	{
		m_Inst = this;
	}

	/// <summary>
	/// 카드를 획득할 때마다 불린다. (서브 퀘스트 진행 갱신)
	/// </summary>
	public void SetOnUpdateSubQuest(Action onUpdateSubQuest)
	{
		m_OnUpdateSubQuest = onUpdateSubQuest;
	}

	public void CheckChainTouch(ExplorationCardItem item)
	{
		if (item.isClear || m_TouchedItems.Contains(item))
			return;

		m_TouchedItems.Enqueue(item);

		if (m_IsRequesting == false)
			RequestNext();
	}

	private void RequestNext()
	{
		if (m_TouchedItems.Count == 0)
		{
			m_IsRequesting = false;
			return;
		}

		m_IsRequesting = true;

		var item = m_TouchedItems.Peek();
		GiantHandler.Inst.doSuccEp(item.epData.idSearch, item.epData.epNum)
			.SetSuccessAction(() =>
			{
				m_TouchedItems.Dequeue();

				var itemCardItem = item as ExplorationItemCardItem;
				if (itemCardItem != null)
					itemCardItem.PlayReleaseAnimation();

				if (m_OnUpdateSubQuest != null)
					m_OnUpdateSubQuest();

				RequestNext();
			})
			.SetFailureAction((error) =>
			{
				m_TouchedItems.Clear();
				m_IsRequesting = false;
				GiantHandler.DefaultRequestFailure(error);

				// 자동 탐색이 연 카드면 (같은 카드를 다시 열지 않도록) 서버 오류로 멈춘다.
				if (AutoExplorationManager.Inst.isPlaying)
					AutoExplorationManager.Inst.StopPlay(AutoExplorationStopReason.ServerError);
			});
	}
}
