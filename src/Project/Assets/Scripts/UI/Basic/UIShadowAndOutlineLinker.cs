/*
 * Adds a drop shadow and an eight-direction outline to a UI graphic by duplicating its vertices
 * with offset positions and effect colors. ModifyMesh copies the triangle stream into a shared
 * static list, runs the shadow pass and then the outline pass on it, and writes the list back.
 * Each ApplyShadow call appends unchanged copies of a range and rewrites the range itself as the
 * offset copy. The untouched original therefore ends at the tail and is drawn on top. Property
 * setters mark vertices dirty so the mesh is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
/// <summary>
/// 글자를 잘 볼수 있도록 외곽선을 만들어주는 컴포넌트  (애니메이션 Shadow/Outline 타입 설정을 못하니 사용함)
/// </summary>

[UnityEngine.AddComponentMenu("UI/Effects/STOutline")]
public class UIShadowAndOutlineLinker : UnityEngine.UI.BaseMeshEffect
{
	[SerializeField]
    private bool m_bIsUseShadow = false;
	public bool isUseShadow { get { return m_bIsUseShadow; } }
	public bool isUseOutline { get { return m_bIsUseOutline; } }

	[SerializeField]
	private Color m_Col_ShadowEffectColor = new Color(0f, 0f, 0f, 1f);
	public Color shadowEffectColor
    {
        get { return m_Col_ShadowEffectColor; }
        set
        {
            m_Col_ShadowEffectColor = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

	[SerializeField]
	private Vector2 m_vec2ShadowEffectDistance = new Vector2(2f, -2f);

	public Vector2 shadowEffectDistance
    {
        get { return m_vec2ShadowEffectDistance; }
        set
        {
            value = CheckDistance (value);
            if (m_vec2ShadowEffectDistance == value)
                return;
            m_vec2ShadowEffectDistance = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }
	public Color outlineEffectColor
    {
		get { return m_Col_EffectColor; }
        set
        {
			m_Col_EffectColor = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

	[SerializeField]
	private bool m_bIsUseOutline = true;

	[SerializeField]
	private Color m_Col_EffectColor = new Color(0f, 0f, 0f, 1f);

	[SerializeField]
	private Vector2 m_vec2EffectDistance = new Vector2(2f, -2f);

	public Vector2 outlineEffectDistance
    {
        get { return m_vec2EffectDistance; }
        set
        {
            value = CheckDistance (value);
            if (m_vec2EffectDistance == value)
                return;
            m_vec2EffectDistance = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }


	[SerializeField]
	private bool m_bIsUseGraphicAlpha = true;

	public bool useGraphicAlpha
    {
        get { return m_bIsUseGraphicAlpha; }
        set
        {
			m_bIsUseGraphicAlpha = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    /// <summary>
    /// Clamps each axis to -600..600, so (800, -700) becomes (600, -600). Setters compare after
    /// clamping, so a value that clamps to the current one triggers no rebuild.
    /// </summary>
    private Vector2 CheckDistance(Vector2 distance)
    {
        return new Vector2(Mathf.Clamp(distance.x, -600, 600), Mathf.Clamp(distance.y, -600, 600));
    }


    protected void ApplyShadow(List<UIVertex> _verts, Color32 _col, int _start, int _end, float _x, float _y)
    {
        // 캡 수 *2
        int LastIdx = _verts.Count * 2;
        // Preallocates room for one doubling, which is enough while the range covers at most the
        // current count.
        if (_verts.Capacity < LastIdx)
            _verts.Capacity = LastIdx;

        for (int i = _start; i < _end; ++i)
        {
            UIVertex tempVertex = _verts[i];
            _verts.Add(tempVertex);

            Vector3 newPos = tempVertex.position;
            newPos.x += _x;
            newPos.y += _y;
            tempVertex.position = newPos;

            Color32 tColor = _col;

            // Scales the effect alpha by the source vertex alpha, which is read before that vertex
            // is overwritten. For example, effect alpha 255 on a vertex with alpha 128 gives 128.
            if (m_bIsUseGraphicAlpha)
                tColor.a = (byte)((tColor.a * _verts[i].color.a) / 255);

            tempVertex.color = tColor;
            _verts[i] = tempVertex;
        }
    }
    /// <summary>
    /// Shared by all instances and cleared at the start of each ModifyMesh, so its contents are
    /// valid only within one call.
    /// </summary>
    static List<UIVertex> list = new List<UIVertex>();
    public override void ModifyMesh(VertexHelper _vh)
    {
        // Returning early leaves the vertex helper untouched, so the plain graphic is drawn.
        if (!IsActive())
        {
            return;
        }

        list.Clear();
        _vh.GetUIVertexStream(list);

        int start = 0;
        int end = list.Count;

        if (m_bIsUseShadow)
        {
            ModifyShadowVertices(list, start);

            // The original vertices are the last end entries, so the outline pass starts on them.
            // With the outline on, the shadow pass puts three shadow copies before the original,
            // so n = 6 gives start 18.
            start = list.Count - end;
            end = list.Count;
        }

        if (m_bIsUseOutline)
        {
            ModifyOutlineVertices(list, start);
        }

        // Replaces the mesh with the enlarged stream. For example, 6 source vertices become 72
        // with both effects (3 shadow, 8 outline and 1 original copy), 54 with outline only and 12
        // with shadow only.
        _vh.Clear();
        _vh.AddUIVertexTriangleStream(list);
    }

    private void ModifyShadowVertices(List<UIVertex> verts, int start)
    {
        if (!IsActive())
        {
            return;
        }

        float shadowX = shadowEffectDistance.x;
        float shadowY = shadowEffectDistance.y;

        // With the outline on, the shadow is drawn three times, shifted left and right by the
        // outline x distance, so it spans the outlined width; the outline y distance is not added.
        if (m_bIsUseOutline)
        {
            int next = 0, end = 0;

            next = start;
            end = verts.Count;
            ApplyShadow(verts, shadowEffectColor, next, verts.Count, shadowX, shadowY);

            next = end;
            end = verts.Count;
            ApplyShadow(verts, shadowEffectColor, next, verts.Count, outlineEffectDistance.x + shadowX, shadowY);

            next = end;
            end = verts.Count;
            ApplyShadow(verts, shadowEffectColor, next, verts.Count, -outlineEffectDistance.x + shadowX, shadowY);
        }
        else
        {
            ApplyShadow(verts, shadowEffectColor, start, verts.Count, shadowX, shadowY);
        }
    }

    /// <summary>
    /// Each call works on the range the previous call appended, which holds the unchanged
    /// originals. The offsets go to the four corners, then left, right, up and down, and the last
    /// range keeps the original on top.
    /// </summary>
    private void ModifyOutlineVertices(List<UIVertex> verts, int start)
    {
        if (!IsActive())
        {
            return;
        }

        float outlineX = outlineEffectDistance.x;
        float outlineY = outlineEffectDistance.y;
        int next = 0, end = 0;

        next = start;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, outlineX, outlineY);

        next = end;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, outlineX, -outlineY);
        
        next = end;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, -outlineX, outlineY);

        next = end;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, -outlineX, -outlineY);

        next = end;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, outlineX, 0);

        next = end;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, -outlineX, 0);

        next = end;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, 0, outlineY);

        next = end;
        end = verts.Count;
        ApplyShadow(verts, outlineEffectColor, next, verts.Count, 0, -outlineY);
    }

}
