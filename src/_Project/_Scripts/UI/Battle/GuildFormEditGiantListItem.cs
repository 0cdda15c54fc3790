/*
 * Draws one giant card for guild battle formation screens. The card comes either from the player's
 * own giant by id (SetMyData) or from a GiantSlot snapshot (SetData) in Normal, Defense or Clear
 * mode. Both paths run the owned StatCalculator first and then fill the face, level and info or HP
 * widgets from it, so stat calculation must come before any text that reads it. Setters return the
 * item so calls chain, and click and long-press callbacks are stored by their setters and fired by
 * the UI event methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GuildFormEditGiantListItem : MonoBehaviour
{
	[SerializeField] private GameObject m_ActiveObject;
	[SerializeField] private GameObject m_EmptyObject;
	[SerializeField] private GameObject m_SelectObject;
	[SerializeField] private STRawImage m_FaceRawImage;
	[SerializeField] private STText m_IndexText;
	[SerializeField] private STText m_LevelText;
	[SerializeField] private STText m_InfoText;

	[SerializeField] private GameObject m_BattleBeforeObject;
	[SerializeField] private GameObject m_BattleDefenseObject;
	[SerializeField] private GameObject m_BattleClearObject;

	[SerializeField] private STGrayScaleGroup m_GrayScale;
	[SerializeField] private STGauge m_HpGauge;
	[SerializeField] private STText m_HpPctText;
	[SerializeField] private STText m_ValueCountText;
	[SerializeField] private STText m_DefenseCountText;

	/// <summary>
	/// Set only by SetMyData; SetData resets it to 0, so slot-based cards never fire the long-press
	/// callback.
	/// </summary>
	[NonSerialized]
	public int idGiant;

	private StatCalculator m_StatCalculator = new StatCalculator();
	private Action<GuildFormEditGiantListItem> m_OnClickItem;
	private Action<GuildFormEditGiantListItem> m_OnLongClickItem;

	/// <summary>
	/// An idGiant of 0 shows the empty state and returns before any data lookup; any other id is
	/// read from AccountDataStore and shown in the pre-battle state.
	/// </summary>
	public GuildFormEditGiantListItem SetMyData(int idGiant)
	{
		this.idGiant = idGiant;

		// Despite its name, existEmpty is true when a giant is present.
		var existEmpty = idGiant != 0;
		m_ActiveObject.SetActive(existEmpty);
		m_EmptyObject.SetActive(!existEmpty);
		m_SelectObject.SetActive(false);
		m_GrayScale.SetActive(false);

		if (!existEmpty)
		{
			return this;
		}

		var data = AccountDataStore.instance.GetGiantData(idGiant);

		// Stats are calculated before SetInfoText because the info text reads its values from
		// m_StatCalculator.
		CalculateStat(data);
		SetFace(data.faceImage);
		SetInfoText(data.idCharData, data.skillLevel);
		SetLevelText(data.level);

		m_BattleBeforeObject.SetActive(true);
		m_BattleClearObject.SetActive(false);
		m_BattleDefenseObject.SetActive(false);

		return this;
	}

	/// <summary>
	/// Stats come from the slot's own research skill plus the given guild research skill. An empty
	/// slot (idGiant 0) returns after toggling the active, empty and select objects, leaving the
	/// grayscale and battle objects as they were.
	/// </summary>
	public GuildFormEditGiantListItem SetData(GiantSlot giantSlot, GiantDictionary<int, int> guildResearchSkill, GianSlotUIMode uiMode = GianSlotUIMode.Normal)
	{
		idGiant = 0;
		var existGiant = giantSlot.idGiant != 0;
		m_ActiveObject.SetActive(existGiant);
		m_EmptyObject.SetActive(!existGiant);
		m_SelectObject.SetActive(false);

		if (!existGiant)
		{
			return this;
		}

		CalculateStat(giantSlot, guildResearchSkill);
		SetFace(giantSlot.faceImage);
		SetLevelText(giantSlot.level);

		switch (uiMode)
		{
			case GianSlotUIMode.Normal:
				m_GrayScale.SetActive(false);
				m_BattleBeforeObject.SetActive(true);
				m_BattleClearObject.SetActive(false);
				m_BattleDefenseObject.SetActive(false);
				SetInfoText(giantSlot.idCharData, giantSlot.skillLevel);
				break;
			case GianSlotUIMode.Defense:
				m_GrayScale.SetActive(false);
				m_BattleBeforeObject.SetActive(false);
				m_BattleClearObject.SetActive(false);
				m_BattleDefenseObject.SetActive(true);

				int valueAmount;
				float pct;
				// GetHPInfo relies on the stats calculated above, including any stored max HP
				// applied in CalculateStat.
				m_StatCalculator.GetHPInfo(giantSlot.hp, out valueAmount, out pct);

				// pct is used directly as the gauge fill and times 100 as text; 0.4567 shows as
				// 45.7%.
				m_HpPctText.text = AL.Util.StringFormat("{0}%", (100 * pct).ToString("0.#"));
				m_HpGauge.fillAmount = pct;
				// The xN label appears only for amounts above 1; 1 or less leaves it blank.
				m_ValueCountText.text = valueAmount > 1 ? AL.Util.StringFormat("x{0}", valueAmount) : string.Empty;

				// A positive defense count shows the count text; zero or less shows the
				// BATTLE_TOWER_DEFENSE_ING text.
				if (giantSlot.defense > 0)
				{
					m_DefenseCountText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_DEFENSE_COUNT, giantSlot.defense);
				}
				else
				{
					m_DefenseCountText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_DEFENSE_ING);
				}

				break;
			// Clear mode grays the card and shows the clear marker; the info and HP texts are not
			// touched.
			case GianSlotUIMode.Clear:
				m_BattleBeforeObject.SetActive(false);
				m_BattleClearObject.SetActive(true);
				m_BattleDefenseObject.SetActive(false);
				m_GrayScale.SetActive(true);
				break;
		}

		return this;
	}

	/// <summary>
	/// Only toggles the active and empty objects; idGiant and the shown data stay as they were.
	/// </summary>
	public GuildFormEditGiantListItem SetActive(bool isActive)
	{
		m_ActiveObject.SetActive(isActive);
		m_EmptyObject.SetActive(!isActive);
		return this;
	}

	public GuildFormEditGiantListItem SetIndex(int index)
	{
		m_IndexText.text = index.ToString();
		return this;
	}

	public GuildFormEditGiantListItem SetSelect(bool isSelect)
	{
		m_SelectObject.SetActive(isSelect);
		return this;
	}

	public GuildFormEditGiantListItem SetOnClickItem(Action<GuildFormEditGiantListItem> onClickItem)
	{
		m_OnClickItem = onClickItem;
		return this;
	}

	public GuildFormEditGiantListItem SetOnLongClickItem(Action<GuildFormEditGiantListItem> onLongClickItem)
	{
		m_OnLongClickItem = onLongClickItem;
		return this;
	}

	/// <summary>
	/// Fires for empty cards too, unlike the long press.
	/// </summary>
	public void OnClickItem()
	{
		if (m_OnClickItem != null)
		{
			m_OnClickItem.Invoke(this);
		}
	}

	public void OnLongDownItem()
	{
		if (idGiant == 0)
		{
			return;
		}

		if (m_OnLongClickItem != null)
		{
			m_OnLongClickItem.Invoke(this);
		}
	}

	public void OnLongUpItem()
	{
	}

	/// <summary>
	/// Own giants use the account's research skill and the player's own guild research skill.
	/// </summary>
	private void CalculateStat(GiantGiantData giantData)
	{
		m_StatCalculator.SetData(giantData,
				AccountDataStore.instance.researchSkill,
				AccountDataStore.instance.GetMyGuildResearchSkill(),
				null);

		m_StatCalculator.CalculateStat(true);
	}

	private void CalculateStat(GiantSlot giantSlot, GiantDictionary<int, int> guildResearchSkill)
	{
		m_StatCalculator.SetData(giantSlot,
				giantSlot.researchSkill,
				guildResearchSkill,
				null);

		m_StatCalculator.CalculateStat(true);

		// A stored maxHp above zero is applied after the calculation; 0 or less keeps the
		// calculated value.
		if (giantSlot.maxHp > 0)
		{
			m_StatCalculator.SetMaxHP(giantSlot.maxHp);
		}
	}

	private void SetFace(string faceImage)
	{
		AssetBundleManager.Inst.ChangeFaceTexture(faceImage, m_FaceRawImage);
	}

	private void SetLevelText(int level)
	{
		m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, level);
	}

	/// <summary>
	/// Builds the combat point at size 40, then physical, magical and max HP lines, each in its
	/// stat color and separated by line breaks, then the max HP multiplier.
	/// </summary>
	private void SetInfoText(int idCharData, int skillLevel)
	{
		string desc;
		string name;
		Datatable.Inst.GetSkillNameAndDesc(idCharData, skillLevel, true, out desc, out name);

		var childStatList = new List<CHILD_STAT>();
		childStatList.Add(CHILD_STAT.PHYSICAL);
		childStatList.Add(CHILD_STAT.MAGICAL);
		childStatList.Add(CHILD_STAT.MAX_HP);

		var builder = Giant.Util.GetStringBuilder();
		for (int i = 0; i < childStatList.Count; i++)
		{
			var type = (int)childStatList[i];
			var colorType = Giant.Util.GetStatColorType(childStatList[i]);
			builder.AppendFormat("{0} <color=#{1}>{2}</color>",
				Datatable.GetStatNameString(STAT_TYPE.CHILD_STAT, type),
				GlobalDataStore.Inst.GetGameColorString(colorType),
				m_StatCalculator.GetStatValueString(STAT_TYPE.CHILD_STAT, type));

			if (i < childStatList.Count - 1)
			{
				builder.AppendLine();
			}
		}

		var combatValue = (long)m_StatCalculator.GetCombatPoint();

		m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n{1} <color=#ffffff> x {2}</color>", 
			Datatable.Inst.GetCombatPointString(combatValue), 
			builder.ToString(),
			m_StatCalculator.GetGBMaxHPMultiplier());
	}

	/// <summary>
	/// Chooses which battle-state objects SetData shows; Normal is the default.
	/// </summary>
	public enum GianSlotUIMode
	{
		Normal,
		Defense,
		Clear,
	}

}
