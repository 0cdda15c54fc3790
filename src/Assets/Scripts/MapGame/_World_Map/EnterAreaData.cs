using System;
using UnityEngine;
using UnityEngine.UI;

// 월드맵의 입장 지점 (WorldMapHandler 에 저장된 값)
[Serializable]
public class EnterAreaData
{
	/// <summary>
	/// Marked Serializable, so Unity stores these fields, including the image reference, with the
	/// object that holds them.
	/// </summary>
	public AreaEnterItemType type;
	public int idArea;
	public Vector2 position;
	public Vector2 touchImageLocalPosition;
	public Image m_RegionImage;
}
