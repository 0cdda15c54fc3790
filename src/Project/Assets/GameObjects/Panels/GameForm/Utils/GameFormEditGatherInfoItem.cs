/*
 * One gather dispatch entry: a hero slot, the time the gather costs and the XP it gains. SetHero
 * and SetData each update their own part.
 */
using UnityEngine;

public class GameFormEditGatherInfoItem : MonoBehaviour
{
	[SerializeField]
	private GameFormEditCharListItem m_CharListItem;

	[SerializeField]
	private STText m_CostTimeText;

	[SerializeField]
	private STText m_GainXPText;

	[SerializeField]
	private STText m_EmptyText;

	[SerializeField]
	private GameObject m_IncludeGameFormation;

	public System.Action<int> clickCharaterSlotDelegate;

	private GiantHeroData m_data;

	public GiantHeroData data
	{
		get
		{
			return m_data;
		}
	}

	private void Awake()
	{
		// The empty label is set once in Awake, so it does not change with later data.
		m_EmptyText.text = Datatable.Inst.GetUIText(UITextEnum.GATHER_DISPATCH);
		m_EmptyText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Supporter);
	}

	public void SetHero(GiantHeroData data)
	{
		m_data = data;
		if (m_data == null)
		{
			// A null hero empties the slot and hides the formation marker.
			m_CharListItem.ResetData();
			m_IncludeGameFormation.SetActive(false);
		}
		else
		{
			m_CharListItem.SetData(m_data);
			// Shows a marker when the hero is also in the battle formation.
			m_IncludeGameFormation.SetActive(m_data.isIncludeGameFormation);
		}
	}

	public void SetData(GiantEPData data)
	{
		SetCostTime(data.gatherCostTime);
		SetGainXP(data.gatherGainXP);
	}

	private void SetCostTime(int second)
	{
		m_CostTimeText.text = Giant.Util.GetFormattedTime(second);
	}

	private void SetGainXP(int xp)
	{
		m_GainXPText.text = xp.ToString();
	}
}
