// Stands in for DOTween (DG.Tweening, by Demigiant): the chained settings and callbacks of a tween.
// Settings made once a tween is in a sequence are ignored, as the sequence rules it.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.easeType = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t.sequenceParent == null)
				t.delay = delay;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		// loops: -1 repeats forever (each loop restarts from the start values).
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (t.sequenceParent == null)
				t.loops = loops;
			return t;
		}

		// isIndependentUpdate: runs on unscaled time, ignoring Time.timeScale.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		// Fired once, when the tween first plays (after its delay).
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		// Fired when the tween starts playing (after its delay) and when it plays again after a pause.
		public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onPlay = action;
			return t;
		}

		// Fired at the end of each loop.
		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStepComplete = action;
			return t;
		}

		// Fired when the tween reaches its end.
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
