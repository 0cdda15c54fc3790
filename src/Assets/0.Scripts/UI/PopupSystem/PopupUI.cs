using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 팝업 베이스 클래스
/// Show → (서브클래스 준비) → CompleteShowAnimation → 보여주기 연출 → 보여주기 완료 액션
/// Hide → (서브클래스 정리) → CompleteHideAnimation → 숨기기 연출 → 비활성화 → 숨기기 완료 액션
/// </summary>
public class PopupUI : MonoBehaviour
{
	[SerializeField] private STEffectItem m_ShowAnimationItem;
	[SerializeField] private STEffectItem m_HideAnimationItem;

	private Action m_ShowPopupAction;
	// PopupUIExtensions.SetHidePopupAction
	internal Action hidePopupAction;
	private bool m_IsInitOnce;

	public RectTransform rectTransformRef { get; private set; }
	public bool isShow { get; private set; }
	public string alias { get; private set; }

	protected virtual void Awake()
	{
		rectTransformRef = transform as RectTransform;
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
		// 연출 도중 꺼지면 이벤트 대기를 풀어준다.
		PopupManager.SetPauseEventAction(this, false);
	}

	public virtual void Show(params object[] values)
	{
		isShow = true;
		alias = null;
		m_ShowPopupAction = null;

		gameObject.SetActive(true);
		transform.SetAsLastSibling();

		if (m_HideAnimationItem != null)
			m_HideAnimationItem.Stop();

		PopupManager.SetPauseEventAction(this, true);
	}

	public virtual void Hide(params object[] values)
	{
		isShow = false;

		if (m_ShowAnimationItem != null)
			m_ShowAnimationItem.Stop();

		PopupManager.SetPauseEventAction(this, true);
	}

	protected void CompleteShowAnimation()
	{
		if (m_ShowAnimationItem != null)
		{
			m_ShowAnimationItem.Play().SetOnCompleteAction(OnCompleteShowAnimationItem);
		}
		else
		{
			// 연출이 없어도 호출한 쪽이 보여주기 액션을 붙일 수 있도록 다음 프레임에 완료한다.
			StartCoroutine(CompleteShowAnimationNextFrame());
		}
	}

	private IEnumerator CompleteShowAnimationNextFrame()
	{
		yield return null;
		OnCompleteShowAnimationItem(null);
	}

	protected virtual void OnCompleteShowAnimationItem(STEffectItem item)
	{
		PopupManager.SetPauseEventAction(this, false);

		if (isShow == false)
			return;

		var showPopupAction = m_ShowPopupAction;
		m_ShowPopupAction = null;
		if (showPopupAction != null)
			showPopupAction();
	}

	protected void CompleteHideAnimation()
	{
		if (m_HideAnimationItem != null)
			m_HideAnimationItem.Play().SetOnCompleteAction(OnCompleteHideAnimationItem);
		else
			OnCompleteHideAnimationItem(null);
	}

	private void OnCompleteHideAnimationItem(STEffectItem item)
	{
		PopupManager.SetPauseEventAction(this, false);

		// 숨기는 도중 다시 보여진 경우
		if (isShow)
			return;

		gameObject.SetActive(false);

		var action = hidePopupAction;
		hidePopupAction = null;
		if (action != null)
			action();
	}

	public PopupUI SetShowPopupAction(Action showPopupAction)
	{
		m_ShowPopupAction = showPopupAction;
		return this;
	}

	public PopupUI SetAlias(string alias)
	{
		this.alias = alias;
		return this;
	}

	/// <summary>
	/// 팝업 인스턴스마다 한 번만 호출된다.
	/// </summary>
	public PopupUI SetInitOnceAction(Action<PopupUI> initOnceAction)
	{
		if (m_IsInitOnce == false && initOnceAction != null)
		{
			m_IsInitOnce = true;
			initOnceAction(this);
		}
		return this;
	}

	public IEnumerator WaitForHide()
	{
		while (this != null && gameObject.activeSelf)
			yield return null;
	}

	/// <summary>
	/// 백버튼으로 닫힐 때 먼저 호출된다. false면 팝업이 직접 처리한다.
	/// </summary>
	public virtual bool WillHidePopupByBackButtonManager()
	{
		return true;
	}

	public virtual void HidePopupByBackButtonManager()
	{
		Hide();
	}
}
