/*
 * Shows how many group battle chests are held compared with the total, and switches between an
 * empty, normal and complete look. SetData counts chests with grade 1 or higher, marks the item
 * complete if any of them is complete, and tracks the earliest nonzero end time. When nothing is
 * complete yet and an end time exists, a coroutine checks the server time once a second and
 * switches to the complete look after that time.
 */
using System.Collections;
using UnityEngine;

public class GameFormEditRaceBoxItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_EmptyObject;

	[SerializeField]
	private GameObject m_NormalObject;

	[SerializeField]
	private GameObject m_CompleteObject;

	[SerializeField]
	private STText m_BoxCountText;

	private long m_ClosestEndTime;

	private Color m_OriginalCounTextColor;

	private void Awake()
	{
		m_OriginalCounTextColor = m_BoxCountText.color;
	}

	public void SetData()
	{
		base.gameObject.SetActive(true);
		int num = 0;
		int num2 = AccountDataStore.instance.groupBattleChest.Count;
		bool flag = false;
		// long.MaxValue means no end time was found, and in that case no timer starts.
		m_ClosestEndTime = long.MaxValue;
		using (var enumerator = AccountDataStore.instance.groupBattleChest.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GiantGroupBattleChestData value = enumerator.Current.Value;
				if (value.grade < 1)
				{
					continue;
				}
				num++;
				if (enumerator.Current.Value.isComplete)
				{
					flag = true;
				}
				if (value.endTime != 0L && m_ClosestEndTime > value.endTime)
				{
					m_ClosestEndTime = value.endTime;
				}
			}
		}
		m_BoxCountText.text = AL.Util.StringFormat("{0} / {1}", num, num2);
		if (num > 0)
		{
			// A full count, such as 3 of 3, uses the Caution color; a partial count keeps the
			// color saved in Awake.
			m_BoxCountText.color = ((num >= num2) ? GlobalDataStore.Inst.GetGameColor(ColorType.Caution) : m_OriginalCounTextColor);
		}
		else
		{
			m_BoxCountText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Empty);
		}
		m_EmptyObject.SetActive(num < 1);
		m_CompleteObject.SetActive(flag);
		m_NormalObject.SetActive(!m_EmptyObject.activeSelf && !m_CompleteObject.activeSelf);
		// Stops any earlier wait before starting a new one, so repeated SetData calls do not stack
		// coroutines. The name matches the string-based StartCoroutine.
		StopCoroutine("WaitForBoxOpenTime");
		if (!flag && m_ClosestEndTime < long.MaxValue)
		{
			StartCoroutine("WaitForBoxOpenTime");
		}
	}

	public void OnClickBtn()
	{
		PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.SPECIAL, Datatable.Inst.settingData.PurchaseSubCategoryGroupBattle);
	}

	private IEnumerator WaitForBoxOpenTime()
	{
		STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();
		// The loop ends once the server time is greater than the end time.
		while (m_ClosestEndTime >= GiantHandler.Inst.serverTime)
		{
			yield return waitTime.SetWaitTime(1f);
		}
		OnTimeEnd();
	}

	private void OnTimeEnd()
	{
		m_EmptyObject.SetActive(false);
		m_CompleteObject.SetActive(true);
		m_NormalObject.SetActive(false);
	}
}
