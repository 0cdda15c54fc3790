// Stands in for uGUI: UnityEngine.UI.Graphic and MaskableGraphic (colours and materials as plain values).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultMaterial;

		Color m_Color = Color.white;
		bool m_RaycastTarget = true;
		Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		// Without a material of its own a graphic uses the shared default one, never null.
		public virtual Material material
		{
			get
			{
				if (m_Material != null)
					return m_Material;
				if (s_DefaultMaterial == null)
				{
					s_DefaultMaterial = new Material((Shader)null);
					s_DefaultMaterial.name = "Default UI Material";
				}
				return s_DefaultMaterial;
			}
			set { m_Material = value; }
		}

		public RectTransform rectTransform { get { return gameObject.EnsureRectTransform(); } }

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		// Nothing is drawn headless, so there is no mesh to rebuild.
		public virtual void SetVerticesDirty() { }

		// The fade acts on the canvas renderer's alpha, which nothing reads headless.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
