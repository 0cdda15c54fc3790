/*
 * Configures and animates one button in the base building's navigation bar. SetItem resets the
 * lock, picks label, icon, background and grey state by button type, refreshes the notice icon and
 * activates the object, while clicks are forwarded with the button type to the handler from
 * SetOnClickButton. ShowItem and HideItem return a fresh sequence so the caller can chain or wait
 * on several buttons, and UpdateUI repaints only the save state.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BaseNavigationButtonItem : MonoBehaviour
{
	[SerializeField] private STButton m_ItemButtom = null;
	[SerializeField] private STImage m_BGImage = null;
	[SerializeField] private STImage m_IconImage = null;
	[SerializeField] private STImage m_NotiIconImage = null;
	[SerializeField] private STText m_NameText = null;
	[SerializeField] private TimeTextLinker m_TimeTextLinker = null;
	[SerializeField] private STGrayScaleGroup m_GrayScale = null;
	[SerializeField] private GameObject m_LockObject = null;
	[SerializeField] private SpriteSet m_BaseDetailInfoButtonSpriteSet = null;

	private Action<BaseNavigationButtonType> m_OnClickThisItem = null;
	private BaseNavigationButtonType m_Type = default;
	/// <summary>
	/// Holds the name text's authored color, captured in Awake, so branches can restore it after
	/// the Full save state paints the text in the warning color.
	/// </summary>
	private Color m_TempTextColor = default;
	private Sequence m_CurrentSequence = null;

	/// <summary>
	/// Nonzero means the button is locked behind that building; only the Defense branch of SetItem
	/// sets it.
	/// </summary>
	private int m_IDLockContentBuilding = 0;
	private bool m_IsLockButton => m_IDLockContentBuilding != 0;
	public bool isSaveButtonItem => m_Type == BaseNavigationButtonType.Save;

	private void Awake()
	{
		m_TempTextColor = m_NameText.color;
	}

	public BaseNavigationButtonItem SetItem(BUILDING idBuilding, BaseNavigationButtonType navigationButtonType, string nameText, Sprite saveSprite, SaveBtnState state)
	{
		// Cleared on every call so a reused button does not stay locked from a previous type.
		m_IDLockContentBuilding = 0;
		m_Type = navigationButtonType;
		m_ItemButtom.SetMarker(Marker.BASE_BUILDING_CONTENTS+(int)m_Type);
		// Label text id is the type value plus 200200, so type 3 reads text 200203; the same
		// offset restores the label when the donation countdown ends.
		m_NameText.text = Datatable.Inst.GetUIText((UITextEnum)(200200 + (int)m_Type));
		m_TimeTextLinker.gameObject.SetActive(false);
		
		// A Save button with a null sprite falls through to the final else branch and gets the
		// ordinary icon and background.
		if (m_Type == BaseNavigationButtonType.Save && saveSprite != null)
		{
			m_IconImage.sprite = saveSprite;
			UpdateSaveBtnState(state);
		}
		else if(m_Type == BaseNavigationButtonType.Defense)
		{
			// 방어덱 설정 버튼 만 따로 동작 시킴
			if(!Datatable.Inst.IsUnlockBuilding((int)BUILDING.ARENA))
			{
				m_IDLockContentBuilding = (int)BUILDING.ARENA;
			}
			m_BGImage.sprite = m_BaseDetailInfoButtonSpriteSet.GetSprite(SpriteType.Base_Navigation_Button_BG_Normal);
			m_IconImage.sprite = m_BaseDetailInfoButtonSpriteSet.GetSprite((SpriteType)(2110 + (int)m_Type));
			m_NameText.color = m_TempTextColor;
			m_GrayScale.SetActive(m_IsLockButton);
		}
		else if(m_Type == BaseNavigationButtonType.GuildDonation)
		{
			m_BGImage.sprite = m_BaseDetailInfoButtonSpriteSet.GetSprite(SpriteType.Base_Navigation_Button_BG_Normal);
			m_IconImage.sprite = m_BaseDetailInfoButtonSpriteSet.GetSprite((SpriteType)(2110 + (int)m_Type));
			m_NameText.color = m_TempTextColor;

			// While the member's donation reset time lies in the future, the button is greyed and
			// the label is replaced by a countdown; timeEndAction puts back the label and clears
			// the grey when it runs out.
			if (AccountDataStore.instance.IsOnGuildMembership() && GiantHandler.Inst.serverTime < AccountDataStore.instance.guildData.GetGuildMyMemberData().donateReset)
			{
				m_GrayScale.SetActive(true);
				m_TimeTextLinker.gameObject.SetActive(true);
				m_TimeTextLinker.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));
				var restTime = AccountDataStore.instance.guildData.GetGuildMyMemberData().donateReset;
				m_TimeTextLinker.SetServerEndTime(restTime);
				m_NameText.text = string.Empty;
				m_TimeTextLinker.timeEndAction = () =>
				{
					m_NameText.text = Datatable.Inst.GetUIText((UITextEnum)(200200 + (int)m_Type));
					m_GrayScale.SetActive(false);
					m_TimeTextLinker.gameObject.SetActive(false);
				};
			}
			else
			{
				m_GrayScale.SetActive(false);
				m_TimeTextLinker.gameObject.SetActive(false);
			}
		}
		else
		{
			m_BGImage.sprite = navigationButtonType == BaseNavigationButtonType.Info ? m_BaseDetailInfoButtonSpriteSet.GetSprite(SpriteType.Base_Navigation_Button_BG_Help) : m_BaseDetailInfoButtonSpriteSet.GetSprite(SpriteType.Base_Navigation_Button_BG_Normal);
			m_IconImage.sprite = m_BaseDetailInfoButtonSpriteSet.GetSprite((SpriteType)(2110 + (int)m_Type));
			m_NameText.color = m_TempTextColor;
			m_GrayScale.SetActive(false);
		}

		m_LockObject.SetActive(m_IsLockButton);
		m_NotiIconImage.gameObject.SetActive(AccountDataStore.instance.CheckNavigationNoti(idBuilding, navigationButtonType));
		gameObject.SetActive(true);
		return this;
	}

	public BaseNavigationButtonItem UpdateUI(SaveBtnState state)
	{
		UpdateSaveBtnState(state);
		return this;
	}

	public BaseNavigationButtonItem SetOnClickButton(Action<BaseNavigationButtonType> onClickThisItem)
	{
		m_OnClickThisItem = onClickThisItem;
		return this;
	}

	/// <summary>
	/// Starts 200 below and at 0.8 scale, rises to 20 while scaling to 1 over 0.05 s after
	/// delayTime, then settles to 0 over 0.056 s.
	/// </summary>
	public Tween ShowItem(float delayTime)
	{
		// Killing both the direct tweens and the stored sequence first keeps an earlier show or
		// hide from moving the background at the same time.
		m_BGImage.transform.DOKill(false);
		if (m_CurrentSequence != null)
		{
			m_CurrentSequence.Kill(false);
		}

		m_BGImage.transform.localPosition = new Vector3(0, -200, 0);
		m_BGImage.transform.localScale = Vector3.one * 0.8f;
		m_BGImage.gameObject.SetActive(true);

		m_CurrentSequence = DOTween.Sequence();
		m_CurrentSequence.Append(m_BGImage.transform.DOLocalMoveY(20f, 0.05f).SetDelay(delayTime));
		m_CurrentSequence.Join(m_BGImage.transform.DOScaleXY(1f, 0.05f).SetDelay(delayTime));
		m_CurrentSequence.Append(m_BGImage.transform.DOLocalMoveY(0f, 0.056f));

		return m_CurrentSequence;
	}

	public Tween HideItem(float delayTime)
	{
		m_BGImage.transform.DOKill(false);
		if (m_CurrentSequence != null)
		{
			m_CurrentSequence.Kill(false);
		}

		m_CurrentSequence = DOTween.Sequence();
		// Drops back to -200 and 0.8 scale over 0.1 s after delayTime; the callback below then
		// deactivates the background, which ShowItem reactivates.
		m_CurrentSequence.Append(m_BGImage.transform.DOLocalMoveY(-200f, 0.1f).SetDelay(delayTime));
		m_CurrentSequence.Join(m_BGImage.transform.DOScaleXY(0.8f, 0.1f).SetDelay(delayTime));

		m_CurrentSequence.OnCompleteAppend(() => 
		{
			m_BGImage.gameObject.SetActive(false);
		});

		return m_CurrentSequence;
	}

	public void KillAnimation()
	{
		m_BGImage.transform.DOKill(false);
		if (m_CurrentSequence != null)
		{
			m_CurrentSequence.Kill(false);
		}
	}

	public void OnClickThisButton()
	{
		// A locked button swallows the click and only shows the unlock requirement message for the
		// locking building.
		if (m_IsLockButton)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUnlockBuildingLevelTouchString(m_IDLockContentBuilding));
			return;
		}

		if (m_OnClickThisItem != null)
		{
			m_OnClickThisItem.Invoke(m_Type);
		}
	}
	
	private void UpdateSaveBtnState(SaveBtnState state)
	{
		// Empty greys the button; Full uses the Full background and warning text color; every
		// other state uses the Save background and the stored text color.
		m_GrayScale.SetActive(state == SaveBtnState.Empty);
		if (state == SaveBtnState.Full)
		{
			m_BGImage.sprite = m_BaseDetailInfoButtonSpriteSet.GetSprite(SpriteType.Base_Navigation_Button_BG_Full);
			m_NameText.color =  GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
		}
		else
		{
			m_BGImage.sprite = m_BaseDetailInfoButtonSpriteSet.GetSprite(SpriteType.Base_Navigation_Button_BG_Save);
			m_NameText.color = m_TempTextColor;
		}
	}
}
