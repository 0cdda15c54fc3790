// Stands in for Unity's engine: UnityEngine.Rect, RectOffset, Ray and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		/// <summary>
		/// Read-only here: a Rect can't be changed once it is made, unlike Unity's, whose x, y,
		/// width and height have setters.
		/// </summary>
		readonly float m_X, m_Y, m_Width, m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_X = x;
			m_Y = y;
			m_Width = width;
			m_Height = height;
		}

		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public float x { get { return m_X; } }
		public float y { get { return m_Y; } }
		public float width { get { return m_Width; } }
		public float height { get { return m_Height; } }

		public Vector2 size { get { return new Vector2(m_Width, m_Height); } }
		public Vector2 center { get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); } }

		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }

		public float xMin { get { return Math.Min(m_X, m_X + m_Width); } }
		public float xMax { get { return Math.Max(m_X, m_X + m_Width); } }
		public float yMin { get { return Math.Min(m_Y, m_Y + m_Height); } }
		public float yMax { get { return Math.Max(m_Y, m_Y + m_Height); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}

	[Serializable]
	public class RectOffset
	{
		int m_Left, m_Right, m_Top, m_Bottom;

		public int left { get { return m_Left; } set { m_Left = value; } }
		public int right { get { return m_Right; } set { m_Right = value; } }
		public int top { get { return m_Top; } set { m_Top = value; } }
		public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }

		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct LayerMask
	{
		// Unity's built-in layers; the project's own layers take the free numbers from 8 as they are named.
		static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			int index = s_Layers.IndexOf(layerName);
			// An unknown name becomes a new layer here (from 8, up to 32 in all), where Unity
			// gives -1, so GetMask sets a bit for it too.
			if (index < 0 && s_Layers.Count < 32)
			{
				s_Layers.Add(layerName);
				index = s_Layers.Count - 1;
			}
			return index;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
