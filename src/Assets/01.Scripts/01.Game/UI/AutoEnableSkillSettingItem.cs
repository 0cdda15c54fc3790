/*
 * Drives one on/off toggle cell: SetData and SetOnClick return the item so they can be chained,
 * and a click flips isOn, redraws and only then runs the callback, which therefore sees the new
 * value.
 */
using System;
using STExtensions;
using UnityEngine;

public class AutoEnableSkillSettingItem : MonoBehaviour
{
	[SerializeField] private STText m_OnOffText = null;
	[SerializeField] private STImage m_FrameImage = null;
	[SerializeField] private GameObject m_DisableObject = null;
	[SerializeField] private STGrayScaleGroup m_GrayScaleGroup = null;

	[HideInInspector] public bool isOn = false;

	private Action m_OnClick = null;
	private bool m_IsElite = false;
	private int m_IDHero = 0;

	public AutoEnableSkillSettingItem SetData(bool isOn, bool isElite, int idHero = 0)
	{
		this.isOn = isOn;
		m_IsElite = isElite;
		m_IDHero = idHero;
		UpdateUI();

		return this;
	}

	public AutoEnableSkillSettingItem SetOnClick(Action onClick)
	{
		m_OnClick = onClick;
		return this;
	}

	public void ShowItem(bool isShow)
	{
		gameObject.SetActive(isShow);
	}

	public void SetIDHero(int idHero)
	{
		m_IDHero = idHero;
		UpdateUI();
	}

	public void OnClickItem()
	{
		isOn = !isOn;
		UpdateUI();

		if (m_OnClick != null)
		{
			m_OnClick.Invoke();
		}
	}

	private void UpdateUI()
	{
		// With hero id 0 the text, frame and disable overlay are all hidden; elite cells with a
		// hero show the on/off parts, other cells with a hero show only the disable overlay.
		m_OnOffText.gameObject.SetActive(m_IsElite && m_IDHero != 0);
		m_FrameImage.gameObject.SetActive(m_IsElite && m_IDHero != 0);
		m_DisableObject.SetActive(!m_IsElite && m_IDHero != 0);

		if (m_IsElite)
		{
			m_GrayScaleGroup.SetActive(!isOn);
			m_OnOffText.text = Datatable.Inst.GetUIText(isOn ? UITextEnum.COMMON_ON : UITextEnum.COMMON_OFF);
		}
	}
}
