/*
 * Base behaviour for the tappable exploration cards. It stores the card's GiantEPData, fades the
 * card in or out through its root CanvasGroup, and forwards taps to a delegate that the owner
 * sets. SetData must run before any getter that reads m_epData, since those getters do not check
 * for null. Subclasses override SetData, call the base first and then fill their own visuals.
 * OnClickItem passes each tap through an animation check and the overridable IsBlockClickItem
 * before calling the delegate, and DoOpen triggers that same path from code.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using STExtensions;
using Giant;
using DG.Tweening;
using STDOTweenExtensions;

public class ExplorationCardItem : MonoBehaviour
{
    #region Property
    [SerializeField]
    protected SpriteSet m_explorationCardSpriteSet;
    [SerializeField]
    protected CanvasGroup m_rootCanvasGroup;
    [SerializeField]
    protected STButton m_touchButton;
    [SerializeField]
    protected STImage m_ExtraMarkImage;
    #endregion

    #region Field
    protected Action<ExplorationCardItem> m_onClickDelegate;
    protected RectTransform m_rectTransformRef;
    protected GiantEPData m_epData;

    /// <summary>
    /// Tween from the last Show call, kept so that a new Show or OnDisable can kill it.
    /// </summary>
    Tweener m_ShowTweener;
    #endregion

    #region Get, Set
    public RectTransform rectTransformRef { get { return m_rectTransformRef; } }
    public GiantEPData epData { get { return m_epData; } }

    public virtual bool isClear { get { return m_epData.clear; } }
    public bool isWorldBossTarget { get { return m_epData.isWorldBoss; } }
    public bool isExtraBossTarget { get { return m_epData.isExtraBoss; } }
    public bool isMainQuestTarget { get { return AccountDataStore.instance.IsMainQuestTarget(m_epData); } }
    #endregion
    #region Unity Method
    protected virtual void Awake()
    {
        m_rectTransformRef = this.transform as RectTransform;
    }

    /// <summary>
    /// Killing the tween here stops a delayed fade from still playing its sound or completion
    /// callback after the card is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (m_ShowTweener != null)
        {
            m_ShowTweener.Kill();
        }
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Alpha is forced to 1 first so the non-animated path shows the card at once and calls the
    /// callback synchronously. The animated path resets alpha to 0 and fades to 1 over 0.5 seconds
    /// after the delay. It plays the show sound when the tween starts and passes
    /// completeShowAnimation to OnCheckComplete.
    /// </summary>
    public void Show(bool isAnimation, float delay, Action completeShowAnimation)
    {
        m_rootCanvasGroup.alpha = 1f;

        if (m_ShowTweener != null)
        {
            m_ShowTweener.Kill();
        }

        if (isAnimation)
        {
            m_rootCanvasGroup.alpha = 0f;
            m_ShowTweener = m_rootCanvasGroup.DOAlpha(1f, 0.5f).SetEase(Ease.InSine).SetDelay(delay).OnPlay(PlayShowSoundEffect).OnCheckComplete(completeShowAnimation).SetIsPauseEvent(true);
        }
        else
        {
            completeShowAnimation?.Invoke();
        }
    }

    public void Hide()
    {
        m_rootCanvasGroup.DOKill();
        m_rootCanvasGroup.alpha = 0f;
    }

    public virtual void SetData(GiantEPData epData) { SetData(epData, false); }
    /// <summary>
    /// isFever is not read here; it is only passed on to overrides. The marker id is CLICK_EP_CARD
    /// plus the category, so category 3 gives CLICK_EP_CARD + 3, and the card value is its
    /// argument.
    /// </summary>
    public virtual void SetData(GiantEPData epData, bool isFever)
    {
        m_epData = epData;

        if (m_ExtraMarkImage != null)
        {
            m_ExtraMarkImage.gameObject.SetActive(m_epData.isExtra);
        }

        m_touchButton.SetMarker((int)DGMarkerPieceItem.MarkType.CLICK_EP_CARD + m_epData.category, new int[] { m_epData.value });
    }

    /// <summary>
    /// Goes through the one-argument SetData, so overrides always receive isFever as false.
    /// </summary>
    public virtual void Refresh()
    {
        SetData(m_epData);
    }

    public virtual void StopEffect() { }

    public void SetOnClickDelegate(Action<ExplorationCardItem> onClickDelegate)
    {
        m_onClickDelegate = onClickDelegate;
    }

    public void DoOpen()
    {
        m_touchButton.onClick.Invoke();
    }

    /// <summary>
    /// A cleared card ignores taps; a null m_epData does not block.
    /// </summary>
    protected virtual bool IsBlockClickItem()
    {
        if (m_epData != null)
        {
            if (m_epData.clear == true)
            {
                return true;
            }
        }

        return false;
    }

    void PlayShowSoundEffect()
    {
        SoundManager.instance.PlayEffect(SoundEffect.ShowEPCard);
    }
    #endregion

    #region Event Handler
    /// <summary>
    /// A tap is dropped if a DOTween animation is running on the RectTransform, if IsBlockClickItem
    /// returns true, or if no delegate is set.
    /// </summary>
    public void OnClickItem()
    {
        if (m_rectTransformRef.IsDOAnimation() == true)
        {
            return;
        }

        if (IsBlockClickItem() == true)
        {
            return;
        }

        if (m_onClickDelegate != null)
        {
            m_onClickDelegate(this);
        }
    }
    #endregion
}
