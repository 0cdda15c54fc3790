/*
 * Base class for clickable world-map entry points. It caches the RectTransform, sizes and colours
 * the enter button from a sprite and an unlock check, and forwards clicks as type, ID and search
 * ID through the delegates given to SetClickDelegate. Subclasses override UpdateAreaData,
 * UnlockAnimation and OnClickArea; the defaults do nothing, complete at once, and forward the
 * click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExplorationEnterItem : MonoBehaviour
{
    /// <summary>
    /// Values index m_EnterButtonColors, so that array needs at least three entries: none, current
    /// and selected.
    /// </summary>
    private enum ColorType
    {
        None = 0,
        Current = 1,
        Select = 2
    }
    
    [SerializeField]
    protected STButton m_EnterButton;
    [SerializeField]
    protected SpriteSet m_WorldMapSpriteSet;
    [SerializeField]
    protected Color[] m_EnterButtonColors;
    [SerializeField]
    protected STText m_AreaNameText;
    [SerializeField]
    protected GameObject m_ExploringObject;

    /// <summary>
    /// Cached in Awake; null if the object has no RectTransform.
    /// </summary>
    protected RectTransform m_RectTransformRef;

    protected AreaEnterItemType m_AreaEnterItemType;
    protected int m_Id;
    protected int m_IdSearch;

    protected Action<AreaEnterItemType, int, int> m_OnClickAction = null;
    protected Action<int> m_OnClickInfoAction = null;

    public RectTransform rectTransform
    {
        get { return m_RectTransformRef; }
    }

    public AreaEnterItemType areaEnterItemType
    {
        get { return m_AreaEnterItemType; }
    }

    #region Unity CallBack Function

    protected virtual void Awake()
    {
        // After caching, the threshold below makes clicks register only where the button sprite's
        // alpha exceeds 0.001.
        m_RectTransformRef = this.transform as RectTransform;
        
        // touchMinimumThreshold 0.001f
        m_EnterButton.image.alphaHitTestMinimumThreshold = 0.001f;
    }

    #endregion

    #region Function

    public void SetClickDelegate(Action<AreaEnterItemType, int, int> clickAreaDelegate, Action<int> clickAreaInfoDelegate)
    {
        m_OnClickAction = clickAreaDelegate;
        m_OnClickInfoAction = clickAreaInfoDelegate;
    }

    public void SetTouchImagePosition(Vector2 position)
    {
        m_EnterButton.transform.localPosition = new Vector3(position.x, position.y);
    }

    public void SetID(AreaEnterItemType type, int id)
    {
        m_AreaEnterItemType = type;
        m_Id = id;
    }

    public virtual void UpdateAreaData(int difficulty)
    {
    }

    public virtual void UnlockAnimation(Action onComplete, Action<object> onFail)
    {
        // The default has no animation and reports completion immediately.
        onComplete();
    }

    protected void InitEnterButton(int marker, Sprite sprite, bool isCurrent, bool isArena = false)
    {
        // Marker 0 or less leaves the button's existing marker unchanged.
        if (marker > 0)
        {
            m_EnterButton.SetMarker(marker);
        }

        m_EnterButton.image.sprite = sprite;
        // Sizes the image to the sprite's native pixel rect, or to zero when there is no sprite.
        m_EnterButton.image.rectTransform.sizeDelta = sprite != null ? new Vector2(sprite.rect.width, sprite.rect.height) : Vector2.zero;

        // Arena entries use the arena unlock flag; others use whether the area for m_IdSearch
        // exists.
        if (isArena)
        {
            SetEnterButtonColorBlocks(AccountDataStore.instance.clientData.isOpenArena, isCurrent);
        }
        else
        {
            SetEnterButtonColorBlocks(AccountDataStore.instance.IsExistArea(m_IdSearch), isCurrent);
        }
    }

    private void SetEnterButtonColorBlocks(bool isEnableEnter, bool isCurrent)
    {
        ColorBlock block = m_EnterButton.colors;
        // Pressed shows the selected colour only if the entry can be entered; normal and
        // highlighted show the current colour only for the current area, otherwise the none
        // colour.
        block.pressedColor = m_EnterButtonColors[isEnableEnter ? (int)ColorType.Select : (int)ColorType.None];
        block.normalColor = block.highlightedColor = m_EnterButtonColors[isCurrent ? (int)ColorType.Current : (int)ColorType.None];
        
        m_EnterButton.colors = block;
    }

    protected void InitExploringObject(bool isCurrent)
    {
        if (m_ExploringObject != null)
        {
            m_ExploringObject.SetActive(isCurrent);
        }
    }

    #endregion

    #region UI Event

    public virtual void OnClickArea()
    {
        CallOnClickAction();
    }

    public void OnClickAreaInfo()
    {
        if (m_OnClickInfoAction != null)
            m_OnClickInfoAction(m_IdSearch);
    }

    protected void CallOnClickAction()
    {
        // With no delegate set the click is ignored.
        if (m_OnClickAction != null)
            m_OnClickAction(m_AreaEnterItemType, m_Id, m_IdSearch);
    }

    #endregion
}
