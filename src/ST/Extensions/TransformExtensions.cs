/*
 * Transform helpers that change the x and y of position or scale while keeping z, or change only
 * the x scale.
 */
using UnityEngine;

namespace STExtensions
{
	public static class TransformExtensions
	{
		/// <summary>
		/// z 는 그대로 두고 x, y 만 옮긴다
		/// </summary>
		public static void SetPositionXY(this Transform transform, Vector3 position)
		{
			transform.position = new Vector3(position.x, position.y, transform.position.z);
		}

		public static void SetLocalScaleXY(this Transform transform, float scale)
		{
			transform.localScale = new Vector3(scale, scale, transform.localScale.z);
		}

		public static void SetLocalScaleX(this Transform transform, float scaleX)
		{
			// Vector3 is a struct, so the scale is copied, edited and written back, because
			// transform.localScale.x cannot be assigned directly.
			Vector3 localScale = transform.localScale;
			localScale.x = scaleX;
			transform.localScale = localScale;
		}
	}
}
