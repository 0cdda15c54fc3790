// Stands in for Unity's engine: assets (blank when the art is missing) and Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public class Texture : Object
	{
		int m_Width, m_Height;

		public int width { get { return m_Width; } set { m_Width = value; } }
		public int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Only the two sizes are kept here and no pixels are allocated, whereas Unity creates a
		/// texture that holds pixel data of that size.
		/// </summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		Texture2D() { }
	}

	public sealed class Sprite : Object
	{
		Texture2D m_Texture = new Texture2D(0, 0);

		Sprite() { }

		// A blank sprite has no pixels, on a blank texture.
		public Rect rect { get { return new Rect(0f, 0f, 0f, 0f); } }
		public Rect textureRect { get { return new Rect(0f, 0f, 0f, 0f); } }
		public Texture2D texture { get { return m_Texture; } }
	}

	public sealed class Shader : Object
	{
		Shader() { }
	}

	public class Material : Object
	{
		Shader m_Shader;
		Texture m_MainTexture;
		[NonSerialized] Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public Material(Shader shader) { m_Shader = shader; }

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_MainTexture = source.m_MainTexture;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
			name = source.name;
		}

		Material() { }

		public Shader shader { get { return m_Shader; } }

		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }

		public Color color
		{
			get { object c; return m_Properties.TryGetValue("_Color", out c) ? (Color)c : Color.white; }
			set { m_Properties["_Color"] = value; }
		}

		// A blank material's shader has no properties; the ones set on it are kept.
		public bool HasProperty(string name) { return m_Properties.ContainsKey(name); }

		public void SetColor(string name, Color value) { m_Properties[name] = value; }

		public void SetFloat(string name, float value) { m_Properties[name] = value; }
	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
		string m_Text = "";

		public TextAsset(string text) { m_Text = text; }

		TextAsset() { }

		public string text { get { return m_Text; } }
	}

	public class Resources
	{
		// Text files beside the program (Resources/<path>.*) load as TextAssets; there is nothing else.
		public static Object Load(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(AppContext.BaseDirectory, "Resources", path));
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				// Any file that matches the name is read as text into a new TextAsset on every
				// call, whereas Unity loads each asset by its type and gives back the same loaded
				// object when it is asked for again.
				TextAsset asset = new TextAsset(File.ReadAllText(file));
				asset.name = Path.GetFileName(path);
				return asset;
			}
			return null;
		}
	}
}
