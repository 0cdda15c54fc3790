// Stands in for DOTween (DG.Tweening, by Demigiant): the static entry points.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Sequence Sequence()
		{
			return TweenManager.Add(new Sequence());
		}

		// Kills the tweens whose id or target is targetOrId; complete: their end first. Returns how many.
		public static int Kill(object targetOrId, bool complete = false)
		{
			return KillAll(targetOrId, complete, false);
		}

		// Pauses the playing tweens whose id or target is targetOrId, plays the paused ones.
		public static int TogglePause(object targetOrId)
		{
			var tweens = TweenManager.Find(targetOrId, false);
			foreach (Tween t in tweens)
			{
				t.isPlaying = !t.isPlaying;
				if (t.isPlaying && t.startupDone && t.onPlay != null)
					t.onPlay();
			}
			return tweens.Count;
		}

		// Whether a tween whose id or target is targetOrId is alive (and playing, if asked).
		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
		{
			foreach (Tween t in TweenManager.Find(targetOrId, false))
			{
				if (!alsoCheckIfIsPlaying || t.isPlaying)
					return true;
			}
			return false;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<float>(getter, setter, endValue, duration, Lerps.Float));
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<Vector2>(getter, setter, endValue, duration, Lerps.Vector2));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Lerps.Vector3));
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<Color>(getter, setter, endValue, duration, Lerps.Color));
		}

		internal static int KillAll(object targetOrId, bool complete, bool byTarget)
		{
			var tweens = TweenManager.Find(targetOrId, byTarget);
			foreach (Tween t in tweens)
				t.Kill(complete);
			return tweens.Count;
		}
	}

	public static class DOVirtual
	{
		// Calls onVirtualUpdate each frame with a value eased from "from" to "to".
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			float value = from;
			return DOTween.To(() => value, x =>
			{
				value = x;
				onVirtualUpdate(value);
			}, to, duration);
		}

		// Calls callback after delay seconds (real time if ignoreTimeScale).
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Sequence s = DOTween.Sequence();
			s.duration = delay;
			s.isIndependentUpdate = ignoreTimeScale;
			s.onStepComplete = callback;
			return s;
		}

		public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
		{
			return Lerps.Float(from, to, EaseManager.Evaluate(easeType, lifetimePercentage));
		}
	}
}
