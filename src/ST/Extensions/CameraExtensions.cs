using UnityEngine;

namespace STExtensions
{
	public static class CameraExtensions
	{
		/// <summary>
		/// 이 카메라가 보는 월드 위치를, 같은 화면 위치에 보이는 targetCamera 쪽 월드 위치로 바꾼다
		/// </summary>
		public static Vector3 WorldToWorldPoint(this Camera camera, Camera targetCamera, Vector3 worldPosition)
		{
			Vector3 screenPoint = camera.WorldToScreenPoint(worldPosition);
			return targetCamera.ScreenToWorldPoint(screenPoint);
		}
	}
}
