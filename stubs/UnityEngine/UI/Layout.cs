// Stands in for uGUI: layout groups, LayoutElement and LayoutRebuilder (children placed in a row, column or grid).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		float m_MinWidth = -1f;
		float m_MinHeight = -1f;

		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		RectOffset m_Padding = new RectOffset();

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

		// The active children, and each one's size (at least its LayoutElement's minimum).
		internal List<RectTransform> Children()
		{
			List<RectTransform> list = new List<RectTransform>();
			foreach (Transform child in transform.m_Children)
			{
				if (child.gameObject.activeSelf && child is RectTransform rt)
					list.Add(rt);
			}
			return list;
		}

		internal static Vector2 SizeOf(RectTransform child)
		{
			Vector2 size = child.rect.size;
			LayoutElement e = child.GetComponent<LayoutElement>();
			if (e != null && e.enabled)
				size = new Vector2(Mathf.Max(size.x, e.minWidth), Mathf.Max(size.y, e.minHeight));
			return size;
		}

		// Places a child by its top-left corner, measured from the group's top-left corner.
		internal void Place(RectTransform child, float left, float top)
		{
			Rect r = ((RectTransform)transform).rect;
			Vector2 size = SizeOf(child);
			// Anchors the child at the group's centre and offsets from there, while Unity's layout
			// groups anchor children at the top-left corner, so anchoredPosition values here
			// differ from Unity's.
			child.anchorMin = child.anchorMax = new Vector2(0.5f, 0.5f);
			child.anchoredPosition = new Vector2(r.xMin + left + child.pivot.x * size.x, r.yMax - top - (1f - child.pivot.y) * size.y);
		}

		internal abstract void Arrange();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		internal void Arrange(bool vertical)
		{
			float along = vertical ? padding.top : padding.left;
			foreach (RectTransform child in Children())
			{
				if (vertical)
					Place(child, padding.left, along);
				else
					Place(child, along, padding.top);
				Vector2 size = SizeOf(child);
				along += (vertical ? size.y : size.x) + m_Spacing;
			}
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		internal override void Arrange() { Arrange(false); }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		internal override void Arrange() { Arrange(true); }
	}

	public class GridLayoutGroup : LayoutGroup
	{
		Vector2 m_CellSize = new Vector2(100f, 100f);
		Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		// Rows from the top-left, as many cells to a row as the width holds (at least one).
		internal override void Arrange()
		{
			float width = ((RectTransform)transform).rect.width - padding.left - padding.right;
			int perRow = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x) / (m_CellSize.x + m_Spacing.x)));
			List<RectTransform> children = Children();
			for (int i = 0; i < children.Count; i++)
			{
				children[i].sizeDelta = m_CellSize;
				Place(children[i], padding.left + (i % perRow) * (m_CellSize.x + m_Spacing.x), padding.top + (i / perRow) * (m_CellSize.y + m_Spacing.y));
			}
		}
	}

	public static class LayoutRebuilder
	{
		// The children first, then the groups above them.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			foreach (Transform child in layoutRoot.m_Children.ToArray())
			{
				if (child is RectTransform rt && child.gameObject.activeSelf)
					ForceRebuildLayoutImmediate(rt);
			}
			foreach (LayoutGroup group in layoutRoot.GetComponents<LayoutGroup>())
			{
				if (group.enabled)
					group.Arrange();
			}
		}
	}
}
