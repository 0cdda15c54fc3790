// Stands in for DOTween (DG.Tweening, by Demigiant): the DO* shortcuts on Transform and the
// DOKill of any component. Each tween has the receiver as target.
using UnityEngine;

namespace DG.Tweening
{
	// How a path tween joins its points (only straight lines are used).
	public enum PathType
	{
		Linear
	}

	public static class ShortcutExtensions
	{
		// Kills the tweens whose target is this component; complete: their end first. Returns how many.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.KillAll(target, complete, true);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localScale.x, x =>
			{
				Vector3 v = target.localScale;
				v.x = x;
				target.localScale = v;
			}, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localScale.y, y =>
			{
				Vector3 v = target.localScale;
				v.y = y;
				target.localScale = v;
			}, endValue, duration).SetTarget(target);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.position, v => target.position = Snap(v, snapping), endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.localPosition.x, x =>
			{
				Vector3 v = target.localPosition;
				v.x = Lerps.Snap(x, snapping);
				target.localPosition = v;
			}, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.localPosition.y, y =>
			{
				Vector3 v = target.localPosition;
				v.y = Lerps.Snap(y, snapping);
				target.localPosition = v;
			}, endValue, duration).SetTarget(target);
		}

		// Moves through the path's points in turn, from the local position at the start.
		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
		{
			// pathType is ignored; this stub has only Linear, unlike DOTween, which also draws
			// CatmullRom paths.
			return TweenManager.Add(new PathTweener(() => target.localPosition, v => target.localPosition = v, path, duration)).SetTarget(target);
		}

		private static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3(Lerps.Snap(v.x, true), Lerps.Snap(v.y, true), Lerps.Snap(v.z, true)) : v;
		}
	}
}
