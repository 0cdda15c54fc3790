/*
 * Renders one selectable row for a core stat: the stat name and bonus, an optional equip
 * condition, and selection, gray-out, button and effect states. SetData fills the row from a
 * GiantCoreData entry at an index, and each Set method returns the row so calls can be chained. A
 * click reports the stored index through the callback given to SetOnClickItem, so SetData must run
 * first for the right index to be reported.
 */
using AL;
using UnityEngine;

public class CoreStatChangeListItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_SelectObject;
	[SerializeField]
	private STGrayScaleGroup m_GrayScaleGroup;
	[SerializeField]
	private STImage m_ConditionIcon;
	[SerializeField]
	private STText m_ConditionText;
	[SerializeField]
	private STText m_StatText;
	[SerializeField]
	private STButton m_ThisButton;
	[SerializeField]
	private STEffectGenerator m_EffectItem;

	[SerializeField]
	private SpriteSet m_RoleIconSpriteSet;
	[SerializeField]
	private SpriteSet m_RaceIconSpriteSet;
	[SerializeField]
	private SpriteSet m_ContentIconSpriteSet;

	private System.Action<int> m_OnClickItem;

	private int m_Index;

	public CoreStatChangeListItem SetData(GiantCoreData coreData, int index)
	{
		m_Index = index;
		// The bonus is prefixed with a plus sign and wrapped in a cyan color tag, after the stat
		// name and a space.
		m_StatText.text = Util.StringFormat("{0} <color=cyan>+{1}</color>", coreData.GetStatNameStr(index), coreData.GetStatStr(index));

		SetStatConditionUI(index, coreData);

		return this;
	}

	public CoreStatChangeListItem SetGrayScale(bool isBlock)
	{
		m_GrayScaleGroup.SetActive(isBlock);
		return this;
	}

	public CoreStatChangeListItem SetSelect(bool isSelect)
	{
		m_SelectObject.SetActive(isSelect);
		return this;
	}

	public CoreStatChangeListItem SetEnableButton(bool isEnable)
	{
		m_ThisButton.enabled = isEnable;
		return this;
	}

	public CoreStatChangeListItem SetOnClickItem(System.Action<int> onClickItem)
	{
		m_OnClickItem = onClickItem;
		return this;
	}

	public CoreStatChangeListItem ShowEffect(bool isShow)
	{
		if (isShow)
		{
			m_EffectItem.SetOnCompleteAction(() =>
			{
				m_EffectItem.gameObject.SetActive(false);
			});
			// Turning the effect off before on makes Unity re-enable it, so it restarts even if it
			// was still playing; the completion callback hides it again.
			m_EffectItem.gameObject.SetActive(false);
			m_EffectItem.gameObject.SetActive(true);
		}
		else
		{
			m_EffectItem.gameObject.SetActive(false);
		}

		return this;
	}

	public void OnClickThisItem()
	{
		if (m_OnClickItem != null)
			m_OnClickItem(m_Index);
	}

	private void SetStatConditionUI(int index, GiantCoreData coreData)
	{
		// A role condition takes precedence over a content condition, and 0 means none. For role 2
		// the icon is HudIconRoleDefault + 1, while the label text uses ROLE_TENDENCY_ATTACK + 2.
		int conditionData = coreData.GetStatConditionRole(index);
		if (conditionData != 0)
		{
			m_ConditionIcon.gameObject.SetActive(true);
			m_ConditionIcon.sprite = m_RoleIconSpriteSet.GetSprite((SpriteType)(SpriteType.HudIconRoleDefault + conditionData - 1));

			m_ConditionText.gameObject.SetActive(true);
			m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_EQUIP_CONDITION, Datatable.Inst.GetUIText((UITextEnum.ROLE_TENDENCY_ATTACK + conditionData)));
			return;
		}

		conditionData = coreData.GetStatConditionContent(index);
		if (conditionData != 0)
		{
			m_ConditionIcon.gameObject.SetActive(true);
			m_ConditionIcon.sprite = m_ContentIconSpriteSet.GetSprite((SpriteType)(SpriteType.Content + conditionData));

			m_ConditionText.gameObject.SetActive(true);
			m_ConditionText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_STAT_CONDITION_CONTENT, Datatable.Inst.GetUIText((UITextEnum.CONTENT_NAME_TRIAL + conditionData)));
			return;
		}

		// Neither condition is set, so both condition widgets are hidden.
		m_ConditionIcon.gameObject.SetActive(false);
		m_ConditionText.gameObject.SetActive(false);
	}
}
