// Stands in for DOTween's UI module (DG.Tweening, by Demigiant): the DO* shortcuts on
// RectTransform and on uGUI graphics. Each tween has the receiver as target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTweenModuleUI
	{
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration).SetTarget(target);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.anchoredPosition.x, x =>
			{
				Vector2 v = target.anchoredPosition;
				v.x = Lerps.Snap(x, snapping);
				target.anchoredPosition = v;
			}, endValue, duration).SetTarget(target);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.anchoredPosition.y, y =>
			{
				Vector2 v = target.anchoredPosition;
				v.y = Lerps.Snap(y, snapping);
				target.anchoredPosition = v;
			}, endValue, duration).SetTarget(target);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration).SetTarget(target);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return DOTween.To(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
		}

		private static Vector2 Snap(Vector2 v, bool snapping)
		{
			return snapping ? new Vector2(Lerps.Snap(v.x, true), Lerps.Snap(v.y, true)) : v;
		}
	}
}
