// Stands in for DOTween (DG.Tweening, by Demigiant): a tweener that eases a value from the one
// read at its start to its end value, through a getter and a setter.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
	internal sealed class TweenerCore<T> : Tweener
	{
		private readonly DOGetter<T> m_Getter;
		private readonly DOSetter<T> m_Setter;
		private readonly T m_EndValue;
		private readonly Func<T, T, float, T> m_Lerp;
		private T m_StartValue;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			m_Getter = getter;
			m_Setter = setter;
			m_EndValue = endValue;
			m_Lerp = lerp;
			this.duration = duration;
		}

		internal override void Startup()
		{
			m_StartValue = m_Getter();
		}

		internal override void ApplyAt(float loopPosition)
		{
			if (loopPosition >= duration)
				m_Setter(m_EndValue);
			else
				m_Setter(m_Lerp(m_StartValue, m_EndValue, EaseManager.Evaluate(easeType, loopPosition / duration)));
		}
	}

	// A linear path through waypoints, starting from the value read at the start, at constant speed.
	internal sealed class PathTweener : Tweener
	{
		private readonly DOGetter<UnityEngine.Vector3> m_Getter;
		private readonly DOSetter<UnityEngine.Vector3> m_Setter;
		private readonly UnityEngine.Vector3[] m_Path;
		private UnityEngine.Vector3[] m_Points;
		private float[] m_Lengths;
		private float m_TotalLength;

		internal PathTweener(DOGetter<UnityEngine.Vector3> getter, DOSetter<UnityEngine.Vector3> setter, UnityEngine.Vector3[] path, float duration)
		{
			m_Getter = getter;
			m_Setter = setter;
			m_Path = path;
			this.duration = duration;
		}

		internal override void Startup()
		{
			m_Points = new UnityEngine.Vector3[m_Path.Length + 1];
			m_Points[0] = m_Getter();
			m_Path.CopyTo(m_Points, 1);

			m_Lengths = new float[m_Points.Length - 1];
			m_TotalLength = 0f;
			for (int i = 0; i < m_Lengths.Length; ++i)
			{
				m_Lengths[i] = (m_Points[i + 1] - m_Points[i]).magnitude;
				m_TotalLength += m_Lengths[i];
			}
		}

		internal override void ApplyAt(float loopPosition)
		{
			if (loopPosition >= duration || m_TotalLength <= 0f)
			{
				m_Setter(m_Points[m_Points.Length - 1]);
				return;
			}

			float distance = EaseManager.Evaluate(easeType, loopPosition / duration) * m_TotalLength;
			int segment = 0;
			while (segment < m_Lengths.Length - 1 && distance > m_Lengths[segment])
			{
				distance -= m_Lengths[segment];
				segment++;
			}
			float share = m_Lengths[segment] > 0f ? distance / m_Lengths[segment] : 1f;
			m_Setter(Lerps.Vector3(m_Points[segment], m_Points[segment + 1], share));
		}
	}

	// Unclamped interpolations (eased values may leave 0..1).
	internal static class Lerps
	{
		internal static float Float(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		internal static UnityEngine.Vector2 Vector2(UnityEngine.Vector2 a, UnityEngine.Vector2 b, float t)
		{
			return a + (b - a) * t;
		}

		internal static UnityEngine.Vector3 Vector3(UnityEngine.Vector3 a, UnityEngine.Vector3 b, float t)
		{
			return a + (b - a) * t;
		}

		internal static UnityEngine.Color Color(UnityEngine.Color a, UnityEngine.Color b, float t)
		{
			return new UnityEngine.Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		internal static float Snap(float value, bool snapping)
		{
			return snapping ? (float)System.Math.Round(value) : value;
		}
	}
}
