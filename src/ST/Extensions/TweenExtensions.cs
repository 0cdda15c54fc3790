using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace STDOTweenExtensions
{
	/// <summary>
	/// ST 연출용 DOTween 확장 (알파, 지연 호출, 이동, 흑백 전환, 이벤트 진행 멈춤)
	/// </summary>
	public static class TweenExtensions
	{
		private const string GRAYSCALE_EFFECT_AMOUNT = "_EffectAmount";

		// 살아있는 동안 이벤트(튜토리얼 등) 진행을 멈추게 하는 트윈
		private static HashSet<Tween> m_PauseEventTweens = new HashSet<Tween>();

		public static bool IsPauseEventAction()
		{
			return m_PauseEventTweens.Count > 0;
		}

		public static T SetIsPauseEvent<T>(this T tween, bool isPause = true) where T : Tween
		{
			if (isPause == false) { return tween; }

			m_PauseEventTweens.Add(tween);
			tween.onKill += () => m_PauseEventTweens.Remove(tween);
			return tween;
		}

		/// <summary>
		/// 트윈이 끝나면(완료되든 중간에 죽든) 반드시 한 번 호출한다
		/// </summary>
		public static T OnCheckComplete<T>(this T tween, Action action) where T : Tween
		{
			tween.onKill += () =>
			{
				if (action != null) { action(); }
			};
			return tween;
		}

		public static Tweener DOAlpha(this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.To(() => target.alpha, alpha => target.alpha = alpha, endValue, duration).SetTarget(target);
		}

		public static Tween DOInvoke(this Component target, TweenCallback action, float delay)
		{
			return DOVirtual.DelayedCall(delay, action).SetTarget(target);
		}

		public static Tweener DOMoveXY(this Component target, float x, float y, float duration)
		{
			Transform transform = target.transform;
			return transform.DOMove(new Vector3(x, y, transform.position.z), duration);
		}

		public static Tweener DOLocalMoveXY(this Component target, float x, float y, float duration)
		{
			Transform transform = target.transform;
			return transform.DOLocalMove(new Vector3(x, y, transform.localPosition.z), duration);
		}

		// DG.Tweening 의 DOKill 을 이 네임스페이스만 쓰는 파일에도 내어 준다
		public static int DOKill(this Transform target, bool complete = false)
		{
			return ShortcutExtensions.DOKill(target, complete);
		}

		// 상자가 부풀었다 돌아오고, 다 열리면 onOpen 을 부른다
		public static Sequence DoBoxOpen(this Transform target, TweenCallback onOpen)
		{
			return DOTween.Sequence()
				.Append(target.DOScale(1.2f, 0.15f))
				.Append(target.DOScale(1f, 0.15f))
				.OnComplete(onOpen)
				.SetTarget(target);
		}

		/// <summary>
		/// 흑백 머티리얼로 바꾸고 흑백 정도를 0 에서 1 로 올린다
		/// </summary>
		public static Tweener DOGrayScale(this Graphic target, float duration)
		{
			target.SetGrayScale(true);
			Material material = target.material;
			return DOVirtual.Float(0f, 1f, duration, amount => material.SetFloat(GRAYSCALE_EFFECT_AMOUNT, amount)).SetTarget(target);
		}
	}
}
