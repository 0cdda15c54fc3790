using DG.Tweening;
using UnityEngine;

/// <summary>
/// DOTween 에 더한 ST 연출 함수 (축소/확대, 펀치, 완료 콜백 덧붙이기, 입력 막기)
/// </summary>
public static class STTweenExtensions
{
	public static T OnCompleteAppend<T>(this T tween, TweenCallback action) where T : Tween
	{
		tween.onComplete += action;
		return tween;
	}

	/// <summary>
	/// 트윈이 살아있는 동안 입력을 막는다
	/// </summary>
	public static T SetIsBlockInputEvent<T>(this T tween, bool isBlock = true) where T : Tween
	{
		if (isBlock == false) { return tween; }

		InputBlocker.inst.SetBlock(tween);
		tween.onKill += () => InputBlocker.inst.ResetBlock(tween);
		return tween;
	}

	public static bool IsDOAnimation(this Component target)
	{
		return DOTween.IsTweening(target);
	}

	public static Tweener DOScaleXY(this Transform target, float scale, float duration)
	{
		return target.DOScaleXY(scale, scale, duration);
	}

	public static Tweener DOScaleXY(this Transform target, float scaleX, float scaleY, float duration)
	{
		return target.DOScale(new Vector3(scaleX, scaleY, target.localScale.z), duration);
	}

	/// <summary>
	/// 크기를 punch 만큼 키웠다가 원래대로 돌린다
	/// </summary>
	public static Tweener DOSTPunchScale(this Transform target, Vector3 punch, float duration)
	{
		Vector3 origin = target.localScale;
		return DOVirtual.Float(0f, 1f, duration, rate => target.localScale = origin + punch * Mathf.Sin(rate * Mathf.PI))
			.SetTarget(target);
	}

	public static Tweener DOSTPunchScaleXY(this Transform target, float punchX, float punchY, float duration)
	{
		return target.DOSTPunchScale(new Vector3(punchX, punchY, 0f), duration);
	}

	/// <summary>
	/// 회전을 punch 만큼 돌렸다가 원래대로 돌린다
	/// </summary>
	public static Tweener DOSTPunchRotation(this Transform target, Vector3 punch, float duration)
	{
		Vector3 origin = target.localEulerAngles;
		return DOVirtual.Float(0f, 1f, duration, rate => target.localEulerAngles = origin + punch * Mathf.Sin(rate * Mathf.PI))
			.SetTarget(target);
	}
}
