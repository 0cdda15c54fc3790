// Stands in for DOTween (DG.Tweening, by Demigiant): the Ease values the game uses and their
// standard curves.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// Fewer members than DOTween's Ease, so the numbers differ.
	/// </summary>
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		OutQuad,
		OutCubic,
		InOutCubic,
		InOutQuart
	}

	internal static class EaseManager
	{
		// t: elapsed share of the duration, 0..1. Returns the eased share.
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.InSine:
					return 1f - (float)Math.Cos(t * Math.PI * 0.5);
				case Ease.OutSine:
					return (float)Math.Sin(t * Math.PI * 0.5);
				case Ease.OutQuad:
					return t * (2f - t);
				case Ease.OutCubic:
					{
						float u = 1f - t;
						return 1f - u * u * u;
					}
				case Ease.InOutCubic:
					if (t < 0.5f)
						return 4f * t * t * t;
					else
					{
						float u = -2f * t + 2f;
						return 1f - u * u * u * 0.5f;
					}
				case Ease.InOutQuart:
					if (t < 0.5f)
						return 8f * t * t * t * t;
					else
					{
						float u = -2f * t + 2f;
						return 1f - u * u * u * u * 0.5f;
					}
				default:
					return t;
			}
		}
	}
}
