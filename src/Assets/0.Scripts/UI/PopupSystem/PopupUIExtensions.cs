using System;

public static class PopupUIExtensions
{
	/// <summary>
	/// 팝업이 다 닫혔을 때(숨기기 연출이 끝나고 꺼진 뒤) 한 번 불린다. 팝업 자신의 타입을 돌려준다.
	/// </summary>
	public static T SetHidePopupAction<T>(this T popup, Action hidePopupAction) where T : PopupUI
	{
		popup.hidePopupAction = hidePopupAction;
		return popup;
	}
}
