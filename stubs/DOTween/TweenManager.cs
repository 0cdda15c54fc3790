// Stands in for DOTween (DG.Tweening, by Demigiant): the list of playing tweens, run each frame
// by a component on a hidden object that survives scene loads, made on first use.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
		}
	}
}

namespace DG.Tweening
{
	internal static class TweenManager
	{
		private static readonly List<Tween> s_Tweens = new List<Tween>();
		private static readonly List<Tween> s_Buffer = new List<Tween>();
		private static Core.DOTweenComponent s_Component;

		internal static T Add<T>(T t) where T : Tween
		{
			if (s_Component == null)
			{
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				s_Component = go.AddComponent<Core.DOTweenComponent>();
			}
			s_Tweens.Add(t);
			return t;
		}

		internal static void Remove(Tween t)
		{
			s_Tweens.Remove(t);
		}

		internal static bool IsTargetDestroyed(object target)
		{
			Object unityObject = target as Object;
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}

		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			List<Tween> tweens = s_Buffer;
			tweens.AddRange(s_Tweens);
			for (int i = 0; i < tweens.Count; ++i)
			{
				Tween t = tweens[i];
				if (!t.active || !t.isPlaying)
					continue;

				if (IsTargetDestroyed(t.target))
				{
					t.Kill();
					continue;
				}
				// A setter that throws stops this loop here, while DOTween's safe mode would catch
				// it and kill that tween.
				t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
			}
			tweens.Clear();
		}

		// The playing tweens whose id or target is targetOrId (target only if byTarget).
		internal static List<Tween> Find(object targetOrId, bool byTarget)
		{
			List<Tween> found = new List<Tween>();
			for (int i = 0; i < s_Tweens.Count; ++i)
			{
				Tween t = s_Tweens[i];
				if (ReferenceEquals(t.target, targetOrId) || (!byTarget && t.id != null && t.id.Equals(targetOrId)))
					found.Add(t);
			}
			return found;
		}
	}
}
