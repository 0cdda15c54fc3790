/*
 * Fills one achievement row in a scroll list from its Datatable.Achieve row and the account's
 * saved achievement progress. SetData looks up the row and keeps the click callback, then InitUI
 * sets the fixed name, description, thumbnail and reward slots once, and UpdateUI sets progress,
 * lock state and the reward button. UpdateUI is public, so it can be called again after the saved
 * data changes. OnClickButtonComplete passes the ID to the callback only when AccountDataStore
 * allows the reward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchieveListItem : STScrollRectItem, INeedCheckItems
{
	[SerializeField] Item_AchieveReward m_RewardItemPrefab = null;
	[SerializeField] STRawImage m_AchieveInitialImage = null;
	[SerializeField] GameObject m_ClearFlag = null;
	[SerializeField] GameObject m_LockObject = null;
	[SerializeField] GameObject m_UnLockObject = null;
    [SerializeField] STButton m_BtnReward = null;
	[SerializeField] STText m_TextBtnReward = null;
	[SerializeField] STText m_TextName = null;
	[SerializeField] STText m_TextDesc = null;
	[SerializeField] STText m_TextLockMessage = null;
	[SerializeField] STImage m_ImageBG = null;
	[SerializeField] SpriteSet m_HeroSkillListSpriteSet = null;
	[SerializeField] Transform m_RewardListRoot = null;
	[SerializeField] Slider m_ProgressSlider;
	[SerializeField] Text m_ProgressText;
	[SerializeField] Item_AchieveReward[] m_RewardsItems = null;

    Action<int> _clickButtonAction;
	int m_AchievementID = 0;
	Datatable.Achieve m_dtAchieve;
	bool m_RewardAvailable = false;

	public int AchievementID { get { return m_AchievementID; } }

	public void SetData(int idAchievement, Action<int> action)
	{
		// An unknown ID returns before anything is stored, so the item keeps whatever it showed
		// before and neither UI method runs.
		if (!Datatable.Inst.dtAchieve.ContainsKey(idAchievement)) return;

		m_AchievementID = idAchievement;
		m_dtAchieve = Datatable.Inst.dtAchieve[idAchievement];
		_clickButtonAction = action;

		InitUI();
		UpdateUI();
	}

	public bool IsRewardBtnOn()
	{
		// True only when the last UpdateUI found the achievement cleared but not yet marked
		// complete.
		return m_RewardAvailable;
	}

    public void OnClickButtonComplete()
	{
		// This asks the store at click time rather than relying on m_RewardAvailable.
		if (!AccountDataStore.instance.CanGetAchieveReward(m_AchievementID)) return;

        if (_clickButtonAction != null)
            _clickButtonAction(m_AchievementID);
    }

	void InitUI()//고정되는 데이터만 초기화하기
	{
		m_AchieveInitialImage.AsyncLoadTexture(m_dtAchieve.AchievementThumb);
		m_TextName.text = m_dtAchieve.Name;
		m_TextDesc.text = AL.Util.StringFormat(m_dtAchieve.Desc, m_dtAchieve.ClearVal);

		// Rewards fill slots from index 0 with no gaps; e.g. RwdItemValue_0 = 0 and RwdItemValue_1
		// = 5 puts reward 1 in slot 0 and hides slot 1 onward.
		int count = 0;
		if (m_dtAchieve.RwdItemValue_0 > 0)
		{
			m_RewardsItems[count].gameObject.SetActive(true);
			m_RewardsItems[count].SetReward(m_dtAchieve.RwdItemID_0, m_dtAchieve.RwdItemValue_0);
			count++;
		}
		if (m_dtAchieve.RwdItemValue_1 > 0)
		{
			m_RewardsItems[count].gameObject.SetActive(true);
			m_RewardsItems[count].SetReward(m_dtAchieve.RwdItemID_1, m_dtAchieve.RwdItemValue_1);
			count++;
		}

		for (int i = count; i < m_RewardsItems.Length; i++)
		{
			m_RewardsItems[i].gameObject.SetActive(false);
		}
	}

	public void UpdateUI()//데이터 변경되는 부분 업데이트하기
	{
		#region 0 PROGRESS READY
		int currentValue = 0;
		if(AccountDataStore.instance.achieve.ContainsKey(m_AchievementID))
		{
			currentValue = AccountDataStore.instance.achieve[m_AchievementID].value;
		}
		// The float cast avoids integer division; e.g. 3 of 10 gives 0.3 rather than 0.
		m_ProgressSlider.value = currentValue / (float)m_dtAchieve.ClearVal;
		m_ProgressText.text = AL.Util.StringFormat("{0} / {1}", currentValue, m_dtAchieve.ClearVal);
		#endregion 0 PROGRESS READY

		#region 1 BUTTON READY
		// Every call first resets the button, the flag and the clear mark, so a reused row never
		// keeps the previous state.
		m_BtnReward.gameObject.SetActive(true);
		m_BtnReward.interactable = false;
		m_RewardAvailable = false;
        #endregion 1 BUTTON READY

        #region 2 IMAGE READY
        m_ClearFlag.SetActive(false);
		#endregion 2 IMAGE READY

		#region 3 DATA INFO
		// No save entry means locked; the message names the achievement whose ID is
		// AchieveIDForUnlock.
		if (!AccountDataStore.instance.achieve.ContainsKey(m_AchievementID))//아직 해금안된 자물쇠 상태
		{
			m_LockObject.SetActive(true);
			m_UnLockObject.SetActive(false);

			Datatable.Achieve achieveCondition = null;
			Datatable.Inst.dtAchieve.TryGetValue(m_dtAchieve.AchieveIDForUnlock, out achieveCondition);
			m_TextLockMessage.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_ACHIEVEMENT_LOCK_MESSAGE, Datatable.Inst.dtAchieve[m_dtAchieve.AchieveIDForUnlock].Name);
			m_ImageBG.sprite = m_HeroSkillListSpriteSet.GetSprite(SpriteType.Hero_SkillListItem_BG_0);
			return;
		}

		Achieve saveData = AccountDataStore.instance.achieve[m_AchievementID];
		m_UnLockObject.SetActive(true);
		m_LockObject.SetActive(false);
		m_ClearFlag.SetActive(saveData.isComplete);

		// isComplete is checked before isClear, so a completed entry never shows as claimable.
		if (saveData.isComplete)//클리어 완료
		{
			m_BtnReward.interactable = false;
			m_TextBtnReward.text = Datatable.Inst.GetUIText(UITextEnum.ACHIEVE_CLEAR);
		}
		else if (saveData.isClear(m_dtAchieve))//보상 받기 가능한 상태
		{
			m_BtnReward.interactable = true;
			m_RewardAvailable = true;
			m_TextBtnReward.text = Datatable.Inst.GetUIText(UITextEnum.ACHIEVE_REWARD_GET);
		}
		else//완료 못한 상태
		{
			m_BtnReward.interactable = false;
			m_TextBtnReward.text = Datatable.Inst.GetUIText(UITextEnum.ACHIEVE_DOING);
		}
		#endregion 3 DATA INFO
	}

	/// <summary>
	/// Both methods report no items to check and always return true.
	/// </summary>
	public bool OnNeedCheckItem(out int idItem, out int count)
	{
		idItem = 0;
		count = 0;
		return true;
	}

    public bool OnNeedCheckItems(out int[] idItems, out int[] count)
    {
        idItems = new int[0];
        count = new int[0];
        return true;
    }
}
