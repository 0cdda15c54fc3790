using System;

/// <summary>
/// 콜백 등록 : null 이 오면 등록된 콜백을 모두 지우고, 아니면 뒤에 덧붙인다.
/// </summary>
public static class DelegateExtensions
{
	public static T AppendOrClear<T>(this T action, T appendAction) where T : Delegate
	{
		if (appendAction == null) { return null; }
		return (T)Delegate.Combine(action, appendAction);
	}
}
