/*
 * Serves game colors by ColorType index and a grayscale UI material from a single instance. If no
 * instance exists when Inst is read, it creates a persistent object whose color table is empty, so
 * every lookup on it falls back to white.
 */
using System;
using UnityEngine;

// 게임 전체에서 쓰는 색(ColorType 순서의 색표)과 UI 흑백 재질
public class GlobalDataStore : MonoBehaviour
{
	[SerializeField] private Color[] m_GameColors = new Color[0];
	[SerializeField] private Material m_UIMaskGrayScaleMaterial = null;

	private static GlobalDataStore s_Inst = null;

	public static GlobalDataStore Inst
	{
		get
		{
			if (s_Inst == null)
			{
				GameObject go = new GameObject("GlobalDataStore");
				DontDestroyOnLoad(go);
				s_Inst = go.AddComponent<GlobalDataStore>();
			}
			return s_Inst;
		}
	}

	private void Awake()
	{
		// An instance placed in the scene replaces any created one, so its serialized colors are
		// used from then on.
		s_Inst = this;
	}

	// 색표에 없는 색은 흰색
	public Color GetGameColor(ColorType type)
	{
		int index = (int)type;
		return index >= 0 && index < m_GameColors.Length ? m_GameColors[index] : Color.white;
	}

	// <color=#...> 에 넣는 RRGGBBAA
	public string GetGameColorString(ColorType type)
	{
		Color color = GetGameColor(type);
		return AL.Util.StringFormat("{0:X2}{1:X2}{2:X2}{3:X2}",
			ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
	}

	/// <summary>
	/// Clamps to the 0..1 range before scaling, so 0.5 becomes 128 (127.5 rounds to the even
	/// neighbour) and 1.2 becomes 255.
	/// </summary>
	private static int ToByte(float value)
	{
		return (int)Math.Round(Mathf.Clamp01(value) * 255f);
	}

	public Material GetUIMaskGrayScaleMaterial()
	{
		return m_UIMaskGrayScaleMaterial;
	}
}
