using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using STDOTweenExtensions;

public class BaseNavigatior : MonoBehaviour
{
	private const		float ITEM_ANIMATION_DELAY_TIME		= 0.02f;				// 버튼 아이템 애니메이션 딜레이 시간
	private const		float SHADOW_IMAGE_ALPHA			= 0.3f;					// 그림자 이미지 알파값
	private const		float ALPHA_ANIMATION_DURATION_TIME	= 0.4f;					// 알파 애니메이션 시간
	
	[SerializeField]
	private Transform					m_ButtonItemParentTransform;		// 버튼 아이템 부모 트랜스폼
	[SerializeField]
	private BaseNavigationButtonItem	m_ButtonItemPrefab;					// 버튼 아이템 프리팹
	[SerializeField]
	private STImage						m_ShadowImage;						// 배경 그림자 이미지
	[SerializeField]
	private STText						m_NameText;							// 건물 이름 텍스트

	private List<BaseNavigationButtonItem>	m_Items = new List<BaseNavigationButtonItem>();		// 버튼 아이템 리스트
	private Tweener						m_Tweener;				// 트위닝 객체
	private Action<BaseNavigationButtonType> m_OnClickButton;	// 클릭 버튼 등록 액션
	private	int							m_CompleteCount;		// 알파값 애니메이션과 아이템 연출 숫자 체크
	private bool						m_IsWaiting;			// 대기 플래그
	private	BasePlantItem				m_SelectItem;			// 선택 아이템

	private void OnDestroy()
	{
		if (m_Tweener != null)
		{
			m_Tweener.Kill();
		}
	}
	
	public BaseNavigatior Show(BUILDING idBuilding, BaseNavigationButtonType[] navigationButtonTypes, Sprite sprite = null, SaveBtnState saveBtnState = SaveBtnState.None)
	{
		gameObject.SetActive(true);
		
		// NOTE: 생성됐던 아이템들 제거
		for (int i=0; i<m_Items.Count; ++i)
		{
			m_Items[i].KillAnimation();
			GameObjectPool.Push(m_Items[i].gameObject);
		}
		m_Items.Clear();
		
		// NOTE: 기존 트위닝 제거
		if (m_Tweener != null)
		{
			m_Tweener.Kill();
		}
		
		m_CompleteCount = 0;
		
		// NOTE: 네이게이션 아이템 생성
		for (int i=0; i<navigationButtonTypes.Length; ++i)
		{
			BaseNavigationButtonItem item = GameObjectPool.Pop(m_ButtonItemPrefab.gameObject, false, m_ButtonItemParentTransform).GetComponent<BaseNavigationButtonItem>();
			item.SetItem(idBuilding, navigationButtonTypes[i], navigationButtonTypes[i].ToString(), sprite, saveBtnState).SetOnClickButton(OnClickButtonItem);
			item.ShowItem(i * ITEM_ANIMATION_DELAY_TIME);
			m_Items.Add(item);
		}
		
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_ButtonItemParentTransform as RectTransform);
		
		// NOTE: 이름 텍스트 수정
		m_NameText.text = Datatable.Inst.GetBuildingName((int)idBuilding);
		
		// NOTE: 네비게이션 배경 트위닝 시작
		DOVirtual.Float(0, 1, ALPHA_ANIMATION_DURATION_TIME, value => 
		{
			m_ShadowImage.color = new Color(m_ShadowImage.color.r, m_ShadowImage.color.g, m_ShadowImage.color.b, value * SHADOW_IMAGE_ALPHA);
			m_NameText.color = new Color(m_NameText.color.r, m_NameText.color.g, m_NameText.color.b, value);
		});

		return this;
	}

	/// <summary>
	/// 네비게이션 버튼 동시에 갱신
	/// </summary>
	public BaseNavigatior UpdateUI(SaveBtnState saveBtnState)
	{
		for (int i = 0; i < m_Items.Count; ++i)
		{
			if (!m_Items[i].isSaveButtonItem)
				continue;

			m_Items[i].UpdateUI(saveBtnState);
		}

		return this;
	}
	
	/// <summary>
	/// 현재 네비게이션의 건물의 식물 아이템을 선택 아이템으로 등록
	/// </summary>
	public BaseNavigatior SetSelectItem(BasePlantItem selectItem)
	{
		m_SelectItem = selectItem;
		return this;
	}

	public void Hide(params object[] values)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		// NOTE: 기존 트위닝 제거
		if (m_Tweener != null)
		{
			m_Tweener.Kill();
		}
		
		m_CompleteCount = 0;
		
		// NOTE: 선택 아이템 초기화
		if (m_SelectItem != null)
		{
			m_SelectItem.SetOnEnableGetProduct(null);
			m_SelectItem = null;
		}
		
		// NOTE: 네비게이션 배경 트위닝 시작
		m_Tweener = DOVirtual.Float(1, 0, ALPHA_ANIMATION_DURATION_TIME, value => 
		{
			m_ShadowImage.color = new Color(m_ShadowImage.color.r, m_ShadowImage.color.g, m_ShadowImage.color.b, value * SHADOW_IMAGE_ALPHA);
			m_NameText.color = new Color(m_NameText.color.r, m_NameText.color.g, m_NameText.color.b, value);
		})
		.OnComplete(CheckHideAnimationEnd);
		
		for (int i=0; i<m_Items.Count; ++i)
		{
			m_Items[i].HideItem(i * ITEM_ANIMATION_DELAY_TIME).OnCompleteAppend(CheckHideAnimationEnd);
		}
	}
	
	public BaseNavigatior SetOnClickButton(System.Action<BaseNavigationButtonType> onClickButton)
	{
		m_OnClickButton = onClickButton;
		return this;
	}

	public void OnClickHide()
	{
		Hide();
	}
	
	private void CheckHideAnimationEnd()
	{
		++m_CompleteCount;
		if (m_CompleteCount < m_Items.Count + 1)
		{
			return;
		}

		for (int i = 0; i < m_Items.Count; i++)
			GameObjectPool.Push(m_Items[i].gameObject);

		m_NameText.text = "";
		m_ShadowImage.color = new Color(m_ShadowImage.color.r, m_ShadowImage.color.g, m_ShadowImage.color.b, 0);
		m_NameText.color = new Color(m_NameText.color.r, m_NameText.color.g, m_NameText.color.b, 0);
		
		m_Items.Clear();
		
		InputBlocker.inst.ResetBlock(this);

		if (!m_IsWaiting)
		{
			gameObject.SetActive(false);
		}
	}
	
	private void OnClickButtonItem(BaseNavigationButtonType type)
	{
		if (m_OnClickButton != null)
		{
			m_OnClickButton(type);
		}
		
		Hide();
	}
}
