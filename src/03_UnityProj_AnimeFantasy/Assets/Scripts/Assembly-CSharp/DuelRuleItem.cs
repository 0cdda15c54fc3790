/*
 * Shows a duel season's rules: its group buff label, icon and timed tooltip, and its banned
 * heroes. Awake creates one HeroBanListItem per prefab generator. SetData then fills one item for
 * each banned ID in order, so it relies on Awake having run.
 */
using UnityEngine;

public class DuelRuleItem : MonoBehaviour
{
	[SerializeField]
	private STText m_GroupBuffText;
	[SerializeField]
	private STImage m_GroupBuffIcon;
	[SerializeField]
	private SpriteSet m_GroupSpriteSet;

	[SerializeField]
	private GameObject m_GroupBuffTooltipObject;
	[SerializeField]
	private STText m_GroupBuffDescText;

	[SerializeField]
	private STPrefabGenerator[] m_HeroBanItemPrefabGenerator;

	private HeroBanListItem[] m_HeroBanListItems;

	private void Awake()
	{
		m_HeroBanListItems = new HeroBanListItem[m_HeroBanItemPrefabGenerator.Length];
		for (int i = 0; i < m_HeroBanItemPrefabGenerator.Length; i++)
		{
			m_HeroBanListItems[i] = m_HeroBanItemPrefabGenerator[i].Get<HeroBanListItem>();
		}
	}

	public void SetData(DuelSeasonInfo seasonInfo)
	{
		int groupBuffIndex = seasonInfo.GetGroupBuff();
		// The buff index is an offset both for the label from ROLE_TENDENCY_ATTACK and for the
		// icon from BtnIconTendency.
		m_GroupBuffText.text = Datatable.Inst.GetUIText(UITextEnum.ROLE_TENDENCY_ATTACK + groupBuffIndex);
		m_GroupBuffIcon.sprite = m_GroupSpriteSet.GetSprite(SpriteType.BtnIconTendency + groupBuffIndex);
		ShowGroupBuffTooltip(false);
		m_GroupBuffDescText.text = Datatable.Inst.GetUIText(UITextEnum.DUEL_GROUP_BUFF_TOOLTIP, m_GroupBuffText.text);


		int[] banddIDs = seasonInfo.GetBannedHeroIDs();
		for (int i = 0; i < banddIDs.Length; i++)
		{
			m_HeroBanListItems[i].SetData(banddIDs[i]);
		}
	}

	public void OnClickGroupBuff()
	{
		ShowGroupBuffTooltip(true);
	}

	System.Collections.IEnumerator WaitHideGroupBuffTooltip()
	{
		yield return new WaitForSeconds(TooltipManager.Inst.HideWaitTime);
		m_GroupBuffTooltipObject.SetActive(false);
	}

	private void ShowGroupBuffTooltip(bool isShow)
	{
		m_GroupBuffTooltipObject.SetActive(isShow);
		// A pending hide is stopped before a new one starts, so repeated clicks restart the timer.
		// The tooltip hides after TooltipManager's HideWaitTime seconds.
		StopCoroutine("WaitHideGroupBuffTooltip");
		if (isShow)
		{
			StartCoroutine("WaitHideGroupBuffTooltip");
		}

	}
}
