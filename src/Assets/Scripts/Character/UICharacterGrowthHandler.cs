/*
 * Displays and drives a character's growth panel for a hero, giant or tower: level, experience
 * gauge, combat point, a short stat summary, a level-up button and an expandable stat popup.
 * SetData stores the item and its type, and UpdateControls reads that item's data into the
 * StatCalculator and sets every text and the button state from the result. Level-up clicks for
 * heroes and giants pass the m_LevelUpCost checks, then send a GiantHandler request whose success
 * runs DoLevelUpResult. The stat popup toggles between two tweened positions. Its stat handler is
 * created on the first expansion and reads the same calculator.
 */
using DG.Tweening;
using Giant;
using STDOTweenExtensions;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterGrowthHandler : UICharacterViewHandler
{
	/// <summary>
	/// Passed to the lazily created stat handler through Init, so each recalculation in
	/// UpdateControls is what that handler shows.
	/// </summary>
	protected StatCalculator m_StatCalculator = new StatCalculator();

	[SerializeField] private STGauge m_ExpGauge;
	[SerializeField] private STText m_ExpPercentText;
	[SerializeField] protected GameObject m_MaxLevelObj;
	[SerializeField] protected GameObject m_LevelUpBtnObj;
	[SerializeField] private UICostButtonLinker m_LevelUpCost;
	[SerializeField] protected STEffectGenerator m_LevelUpEffectGenerator;
	[SerializeField] private GameObject m_MaxLevelToastBoxObject;
	[SerializeField] private STText m_MaxLevelToastBoxText;
	[SerializeField] private Transform m_StatBtnTransform;
	[SerializeField] private STImage m_StatPopupInfoImage;
	[SerializeField] private RectTransform m_StatPopupInfoRectTransform;
	/// <summary>
	/// Indexed by m_StatPopupInfoYIndex: entry 0 is the collapsed anchored y and entry 1 the
	/// expanded one, so at least two entries are needed; m_StatPopupInfoColors follows the same
	/// indexing.
	/// </summary>
	[SerializeField] private float[] m_StatPopupInfoPosYs;
	[SerializeField] private Color[] m_StatPopupInfoColors;
	[SerializeField] private GameObject m_StatPrefab;
	[SerializeField] private STText m_CombatPointText;
	[SerializeField] private STText m_StatText;

	protected HeroListItem m_HeroItem;
	protected GiantListItem m_GiantItem;
	protected TowerListItem m_TowerItem;

	private const float MoveDuration = 0.3f;

	private UICharacterStatHandler m_StatHandler;
	private CHARACTER_TYPE m_CharType;
	/// <summary>
	/// 0 means collapsed and 1 expanded; OnClickBtn_Stat flips it when the tween starts, not when
	/// it ends.
	/// </summary>
	private int m_StatPopupInfoYIndex;
	private float m_StatPopupInfoSizeY;
	/// <summary>
	/// Lets the max-level toast open only once until reset; hero and tower SetData reset it, giant
	/// SetData does not.
	/// </summary>
	private bool m_IsShowMaxLevel;
	//==================================================================================================================
	protected override void Awake()
	{
		base.Awake();
		m_StatPopupInfoYIndex = 0;
		// Records the collapsed height so the expanded height can be derived from it and
		// RestoreStatPopupInfo can snap back to it.
		m_StatPopupInfoSizeY = m_StatPopupInfoRectTransform.sizeDelta.y;
	}

	protected override void OnEnable()
	{
		// Buff changes can alter costs and stats, so each one reruns UpdateControls while the
		// panel is enabled.
		AccountDataStore.instance.updateBuffEventDelegate += UpdateData;
	}

	protected override void OnDisable()
	{
		AccountDataStore.instance.updateBuffEventDelegate -= UpdateData;
		m_LevelUpEffectGenerator.Stop();
		// Collapses the popup instantly and releases any input block, so the panel reopens
		// collapsed and input stays usable.
		RestoreStatPopupInfo();
	}

	public override void SetData(HeroListItem item)
	{
		m_CharType = CHARACTER_TYPE.HERO;
		m_HeroItem = item;
		m_IsShowMaxLevel = false;
		UpdateControls();
	}

	public override void SetData(GiantListItem item)
	{
		m_CharType = CHARACTER_TYPE.GIANT;
		m_GiantItem = item;
		UpdateControls();
	}

	public override void SetData(TowerListItem item)
	{
		m_CharType = CHARACTER_TYPE.TOWER;
		m_TowerItem = item;
		m_IsShowMaxLevel = false;
		UpdateControls();
	}

	public override void UpdateData()
	{
		UpdateControls();
	}

	public void OnClickBtn_MaxLevel()
	{
		GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_LEVELUP_MAXLEVEL);
	}

	public virtual void OnClickBtn_LevelUp()
	{
		// Checks run in order: buff-event state, then whether level-up is enabled, then whether
		// the cost is affordable.
		if (!m_LevelUpCost.IsCheckBuffEvent)
		{
			return;
		}
		if (!m_LevelUpCost.IsEnable)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_LEVELUP_MAXLEVEL_MSG);
			return;
		}

		if (!m_LevelUpCost.IsEnoughCost)
		{
			switch (m_CharType)
			{
				case CHARACTER_TYPE.HERO:
					m_LevelUpCost.DefaultNotEnoughAction();
					break;
				case CHARACTER_TYPE.GIANT:
					// For giants, a missing cost opens a popup listing the required resource.
					// Confirming it sends the level-up with 1 as the third argument, where the
					// affordable path below passes 0.
					List<KeyValuePair<PlayerDataFieldType, int>> list = new List<KeyValuePair<PlayerDataFieldType, int>>();
					list.Add(new KeyValuePair<PlayerDataFieldType, int>(m_LevelUpCost.GetCostType, m_LevelUpCost.GetCostValue));
					SystemPopupManager.Inst.ShowTwobuttonCostRewardPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_NEEDED_RESOURCE), list).SetClickOKButtonAction(delegate
						{
							GiantHandler.Inst.doEtherLevelUpGiant(m_GiantItem.GetID(), 1, 1).SetSuccessAction(DoLevelUpResult);
						});
					break;
			}
		}
		else
		{
			switch (m_CharType)
			{
				case CHARACTER_TYPE.HERO:
					GiantHandler.Inst.doEtherLevelUpHero(m_HeroItem.GetID(), 1).SetSuccessAction(DoLevelUpResult);
					break;
				case CHARACTER_TYPE.GIANT:
					GiantHandler.Inst.doEtherLevelUpGiant(m_GiantItem.GetID(), 1, 0).SetSuccessAction(DoLevelUpResult);
					break;
			}
		}
	}

	public void OnClickBtn_Stat()
	{
		HideMaxLevelToast();
		switch (m_CharType)
		{
			case CHARACTER_TYPE.HERO:
				if (m_HeroItem == null)
				{
					return;
				}
				break;
			case CHARACTER_TYPE.GIANT:
				if (m_GiantItem == null)
				{
					return;
				}
				break;
			case CHARACTER_TYPE.TOWER:
				if (m_TowerItem == null)
				{
					return;
				}
				break;
			default:
				return;
		}
		// Stops running size, position and color tweens on this transform, so rapid clicks restart
		// from the current values instead of stacking.
		DOTween.Kill(m_StatPopupInfoRectTransform);
		var targetSizeDelta = m_StatPopupInfoRectTransform.sizeDelta;
		if (m_StatPopupInfoYIndex == 0)
		{
			m_StatPopupInfoYIndex = 1;
			// Grows the height by the distance between the two positions, e.g. a height of 200
			// with positions -100 and 300 gives a target of 200 + 400 = 600.
			targetSizeDelta.y = m_StatPopupInfoSizeY + (m_StatPopupInfoPosYs[1] - m_StatPopupInfoPosYs[0]);
		}
		else
		{
			m_StatPopupInfoYIndex = 0;
			targetSizeDelta.y = m_StatPopupInfoSizeY;
			m_StatHandler.gameObject.SetActive(false);
		}
		// Input stays blocked until the position tween completes, where the completion callback
		// releases it.
		InputBlocker.inst.SetBlock(this);
		m_StatPopupInfoImage.DOColor(m_StatPopupInfoColors[m_StatPopupInfoYIndex], MoveDuration);
		m_StatPopupInfoRectTransform.DOSizeDelta(targetSizeDelta, MoveDuration).SetEase(Ease.Linear);
		m_StatPopupInfoRectTransform.DOAnchorPosY(m_StatPopupInfoPosYs[m_StatPopupInfoYIndex], MoveDuration).SetEase(Ease.Linear).OnCompleteAppend(delegate
		{
			InputBlocker.inst.ResetBlock(this);
			// The stat handler is instantiated on the first completed expansion and then reused,
			// so it reads the shared calculator.
			if (m_StatHandler == null)
			{
				m_StatHandler = Util.MakeItem<UICharacterStatHandler>(m_StatPrefab, m_StatPopupInfoRectTransform, false);
				m_StatHandler.Init(m_StatCalculator);
				m_StatHandler.UpdateData();
				if (m_CharType == CHARACTER_TYPE.TOWER)
				{
					(m_StatHandler.transform as RectTransform).anchoredPosition = new Vector3(0, -260, 0);
				}
			}
			// When expanded, the button is flipped 180 degrees and the back button is routed to
			// this same toggle, so back collapses the popup.
			if (m_StatPopupInfoYIndex == 1)
			{
				m_StatBtnTransform.localEulerAngles = new Vector3(0, 0, 180);
				m_StatHandler.gameObject.SetActive(true);
				BackButtonManager.Inst.SetBackButtonCB(OnClickBtn_Stat);
			}
			else
			{
				m_StatBtnTransform.localEulerAngles = Vector3.zero;
				BackButtonManager.Inst.SetBackButtonCB(null);
			}
		}).SetIsBlockInputEvent(true);
	}

	public void OnClickMaxLevelToastBox()
	{
		m_MaxLevelToastBoxObject.gameObject.SetActive(false);
	}
	//==================================================================================================================
	protected void DoLevelUpResult()
	{
		PlayWinAnimation();
		SoundManager.instance.PlayEffect(SoundEffect.HeroLevelup);
		m_LevelUpEffectGenerator.Play();
	}

	private IEnumerator WaitHideMaxLevelToast()
	{
		// The coroutine is started and stopped by its string name, which lets
		// StopCoroutine("WaitHideMaxLevelToast") cancel a pending hide.
		yield return new WaitForSeconds(TooltipManager.Inst.HideWaitTime);
		m_MaxLevelToastBoxObject.SetActive(false);
	}

	protected virtual void UpdateControls()
	{
		// Defaults for giants, which set none of these flags: unlocked, level-up allowed, not
		// capped.
		bool isLocked = false;
		bool isEnableLevelUp = true;
		bool isMaxLevel = false;
		bool isLimitLevel = false;
		int currentLevel, currentExp;
		float expRate;
		switch (m_CharType)
		{
			case CHARACTER_TYPE.HERO:
				GiantHeroData heroData = m_HeroItem.GetHeroData();
				UpdateControls(heroData.idCostumeCharData, heroData.level, heroData.name);
				currentLevel = heroData.level;
				currentExp = heroData.exp;
				isLocked = heroData.isLocked;
				isEnableLevelUp = Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.LV_UP_BY_ETHER);
				// Only below the global hero cap: isMaxLevel is true when the hero reaches its own
				// maxLevel, and isLimitLevel when evolution can still raise it. For example, level
				// 30 with maxLevel 30 and evo below HeroMaxEvo sets both flags.
				if (heroData.level < Datatable.Inst.settingData.HeroMaxLevel)
				{
					isMaxLevel = heroData.level >= heroData.maxLevel;
					if (isMaxLevel && heroData.evo < Datatable.Inst.settingData.HeroMaxEvo)
					{
						isLimitLevel = true;
					}
				}
				m_StatCalculator.SetData(heroData, null, AccountDataStore.instance.core.inventory, AccountDataStore.instance.researchSkill,
					heroData.GetEquipCostumeID(), 1, null, null, null);
				break;
			case CHARACTER_TYPE.GIANT:
				GiantGiantData giantData = m_GiantItem.GetGiantData();
				UpdateControls(giantData.idCharData, giantData.level, giantData.name);
				currentLevel = giantData.level;
				currentExp = giantData.exp;
				m_StatCalculator.SetData(giantData, AccountDataStore.instance.researchSkill, null, null);
				break;
			case CHARACTER_TYPE.TOWER:
				GiantTowerData towerData = m_TowerItem.GetTowerData();
				UpdateControls(towerData.idCharData, towerData.level, towerData.name);
				currentLevel = towerData.level;
				currentExp = 0;
				isLocked = towerData.isLocked;
				// Checks the next tower level. If its hall-level requirement is unmet, the toast
				// text names the required hall level.
				int towerLevel = currentLevel + 1;
				if (!isLocked && Datatable.Inst.IsPossibleLevelUp(m_CharType, towerLevel))
				{
					var towerLevelInfo = Datatable.Inst.dtTowerUpCost[towerLevel];
					if (!towerLevelInfo.CheckEnableHallLevel())
					{
						isLimitLevel = true;
						m_MaxLevelToastBoxText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_NEXT_ENABLE_HALL_LEVEL_TEXT, towerLevelInfo.EnableHallLevel);
					}
				}
				m_StatCalculator.SetData(towerData, null);
				break;
			default:
				return;
		}
		// Must run after the switch filled the calculator, because the combat point, stat string
		// and stat handler all read its results.
		m_StatCalculator.CalculateStat();
		if (m_CombatPointText != null)
		{
			m_CombatPointText.text = Datatable.Inst.GetCombatPointString((int)m_StatCalculator.GetCombatPoint());
		}
		m_StatText.text = GetStatString();
		if (m_StatHandler != null)
		{
			m_StatHandler.UpdateData();
		}
		// The percentage truncates, e.g. a rate of 0.456 shows as "45%" while the gauge fills to
		// 0.456.
		expRate = Datatable.Inst.GetCharExpRate(m_CharType, currentExp, currentLevel);
		if (m_ExpPercentText != null)
		{
			m_ExpPercentText.text = AL.Util.StringFormat("{0}%", (int)(100 * expRate));
		}
		if (m_ExpGauge != null)
		{
			m_ExpGauge.fillAmount = expRate;
		}
		// The toast is considered only when the stat popup is not showing. It stays shown for
		// TooltipManager's wait time when isLimitLevel is true and is hidden otherwise.
		if (m_MaxLevelToastBoxObject != null && !m_IsShowMaxLevel)
		{
			if (m_StatHandler == null || !m_StatHandler.gameObject.activeInHierarchy)
			{
				StopCoroutine("WaitHideMaxLevelToast");
				m_IsShowMaxLevel = true;
				m_MaxLevelToastBoxObject.SetActive(isLimitLevel);
				if (isLimitLevel)
				{
					StartCoroutine("WaitHideMaxLevelToast");
				}
			}
		}
		// A locked character, or a hero whose ether level-up content is still locked, hides both
		// the button and the max-level marker.
		if (!isLocked && isEnableLevelUp)
		{
			int levelUpTargetLevel = currentLevel + 1;
			if (Datatable.Inst.IsPossibleLevelUp(m_CharType, levelUpTargetLevel))
			{
				m_MaxLevelObj.SetActive(false);
				m_LevelUpBtnObj.SetActive(true);
				switch (m_CharType)
				{
					case CHARACTER_TYPE.HERO:
						// Heroes at their own cap keep the button but get it disabled through
						// !isMaxLevel, which OnClickBtn_LevelUp reports as a max-level message.
						m_LevelUpCost.SetEnableAndEnoughCostType(PlayerDataFieldType.Ether, !isMaxLevel, m_HeroItem.GetHeroData().levelUpCost, BUFF_EVENT.HERO_LEVEL_COST);
						break;
					case CHARACTER_TYPE.GIANT:
						// Giants pay the missing experience in DarkEther, e.g. 500 required and
						// 120 held gives a cost of 380.
						m_LevelUpCost.SetEnoughCostType(PlayerDataFieldType.DarkEther, Datatable.Inst.GetRequireExp(m_CharType, levelUpTargetLevel) - currentExp);
						break;
				}
				return;
			}
			else
			{
				m_MaxLevelObj.SetActive(true);
				m_LevelUpBtnObj.SetActive(false);
				return;
			}
		}
		m_MaxLevelObj.SetActive(false);
		m_LevelUpBtnObj.SetActive(false);
	}

	/// <summary>
	/// Chooses two or three stats by character type and, for heroes, by role, then formats each as
	/// a name and a colored value. Lines are joined by newlines with none at the end. A role
	/// outside the listed cases yields an empty string.
	/// </summary>
	private string GetStatString()
	{
		List<CHILD_STAT> childStatList = new List<CHILD_STAT>();
		switch (m_CharType)
		{
			case CHARACTER_TYPE.HERO:
				switch ((ROLE)m_HeroItem.GetHeroData().role)
				{
					case ROLE.TANK:
						childStatList.Add(CHILD_STAT.PHYSICAL_DEF);
						childStatList.Add(CHILD_STAT.MAGICAL_DEF);
						childStatList.Add(CHILD_STAT.MAX_HP);
						break;
					case ROLE.MELEE_DEAL:
					{
						childStatList.Add(CHILD_STAT.PHYSICAL);
						childStatList.Add(CHILD_STAT.PHYSICAL_DEF);
						childStatList.Add(CHILD_STAT.MAX_HP);
						break;
					}
					case ROLE.RANGE_DEAL:
						childStatList.Add(CHILD_STAT.PHYSICAL);
						childStatList.Add(CHILD_STAT.PHYSICAL_CRITICAL_CHANCE);
						childStatList.Add(CHILD_STAT.MAX_HP);
						break;
					case ROLE.MAGIC_DEAL:
					case ROLE.HEAL:
						childStatList.Add(CHILD_STAT.MAGICAL);
						childStatList.Add(CHILD_STAT.MAGICAL_CRITICAL_CHANCE);
						childStatList.Add(CHILD_STAT.MAX_HP);
						break;
				}
				break;
			case CHARACTER_TYPE.GIANT:
				if (m_GiantItem != null)
				{
					childStatList.Add(CHILD_STAT.PHYSICAL);
					childStatList.Add(CHILD_STAT.MAGICAL);
					childStatList.Add(CHILD_STAT.MAX_HP);
				}
				break;
			case CHARACTER_TYPE.TOWER:
				childStatList.Add(CHILD_STAT.PHYSICAL);
				childStatList.Add(CHILD_STAT.MAGICAL);
				break;
		}
		StringBuilder sb = Util.GetStringBuilder();
		for (int i = 0; i < childStatList.Count; ++i)
		{
			int childStat = (int)childStatList[i];
			ColorType colorType = Util.GetStatColorType(childStatList[i]);
			sb.AppendFormat("{0} <color=#{1}>{2}</color>", Datatable.GetStatNameString(STAT_TYPE.CHILD_STAT, childStat), GlobalDataStore.Inst.GetGameColorString(colorType), m_StatCalculator.GetStatValueString(STAT_TYPE.CHILD_STAT, childStat));
			if (i < childStatList.Count - 1)
			{
				sb.AppendLine();
			}
		}
		return sb.ToString();
	}

	private void HideMaxLevelToast()
	{
		// The toast object is optional in the layout, so this does nothing when it is unassigned.
		if (m_MaxLevelToastBoxObject == null)
		{
			return;
		}
		StopCoroutine("WaitHideMaxLevelToast");
		m_MaxLevelToastBoxObject.SetActive(false);
	}

	private void RestoreStatPopupInfo()
	{
		// The back-button callback is cleared only if the popup was expanded, because expansion is
		// what registered it.
		if (m_StatPopupInfoYIndex != 0)
		{
			BackButtonManager.Inst.SetBackButtonCB(null);
		}
		m_StatPopupInfoYIndex = 0;
		m_StatBtnTransform.localEulerAngles = Vector3.zero;
		DOTween.Kill(m_StatPopupInfoRectTransform);
		InputBlocker.inst.ResetBlock(this);
		m_StatPopupInfoImage.color = m_StatPopupInfoColors[0];
		var sizeDelta = m_StatPopupInfoRectTransform.sizeDelta;
		sizeDelta.y = m_StatPopupInfoSizeY;
		m_StatPopupInfoRectTransform.sizeDelta = sizeDelta;
		var anchoredPosition = m_StatPopupInfoRectTransform.anchoredPosition;
		anchoredPosition.y = m_StatPopupInfoPosYs[0];
		m_StatPopupInfoRectTransform.anchoredPosition = anchoredPosition;
		if (m_StatHandler != null)
		{
			m_StatHandler.gameObject.SetActive(false);
		}
	}
}
