/*
 * Ignores back-screen taps and back-button closing until its animation raises the "Enable_Touch"
 * event; closing it from the base scene also starts an async load of the lobby.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseLootingPopup : PopupUI
{
	[SerializeField]
	private STAnimationItem m_AnimationItem;
	
	protected bool		isEnableTouch;
	
	protected override void Awake()
	{
		base.Awake();

		m_AnimationItem.SetOnAnimationEventAction(OnAnimationEvent);
	}

	public override void Show(params object[] values)
	{
		base.Show(values);
		
		// Each show disables touch again, so the animation event must fire anew before the popup
		// can be closed.
		isEnableTouch = false;
		CompleteShowAnimation();
	}
	
	public override void Hide(params object[] values)
	{
		base.Hide(values);
		
		CompleteHideAnimation();
	}
	
	public void OnClickBackScreen()
	{
		if (isEnableTouch == false)
		{
			return;
		}
		
		if (BaseOperatorUnit.instance.sceneType == PlaySceneType.Base)
		{
			// NOTE: 로비로 이동
			BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby, false);
		}

		Hide();
	}
	
	public void EnableTouch()
	{
		isEnableTouch = true;
	}
	
	private void OnAnimationEvent(string eventName)
	{
		if (eventName == "Enable_Touch")
		{
			EnableTouch();
		}
	}

	public override void HidePopupByBackButtonManager()
	{
		// 팝업이 터치 불가일 경우
		if (isEnableTouch == false)
		{
			return;
		}
		
		base.HidePopupByBackButtonManager();
	}
}
