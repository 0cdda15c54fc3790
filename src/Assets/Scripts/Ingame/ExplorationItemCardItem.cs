/*
 * Treasure card that shows one reward. Gold, cash or ether appear as a sprite chosen from the
 * amount; any other item appears in a reward slot. A count label is shown, and non-system items
 * outside fever get a backlight. The background switches between fever and general sprites.
 * PlayReleaseAnimation resets the visuals, grays the background, hands the reward to the reward
 * box manager at the item image's position and plays the open effect. A long press shows the item
 * tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using Giant;
using STExtensions;
using STDOTweenExtensions;

public class ExplorationItemCardItem : ExplorationCardItem
{
    #region Serialize
    [SerializeField]
    Image m_backgroundImage;
    [SerializeField]
    Image m_backlightImage;
    [SerializeField]
    RewardItemSlotItem m_itemSlotItem;
    [SerializeField]
    Image m_systemItemImage;
    [SerializeField]
    Text m_countText;
    [SerializeField]
    STEffectGenerator m_OpenEffect;

    #endregion

    #region Property
    #endregion

    #region Unity Method

    protected override void Awake()
    {
        base.Awake();

        // Chain touch is turned on once, after the base has cached the RectTransform.
        m_touchButton.SetIsChainTouch(true);
    }

    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);
        Init();

        // SetFever runs for every category, so the background sprite is set even for cards that
        // are not treasures.
        SetFever();

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;
        switch(category)
        {
            case EP_CATEGORY.TREASURE_SINGLE:
            case EP_CATEGORY.TREASURE_NORMAL:
            {
                SetTreasureSingleData();
                break;
            }
        }
    }

    public override void StopEffect()
    {
        m_OpenEffect.Stop();
    }

    /// <summary>
    /// Init also stops the open effect, so it must run before Play here. The gray tween runs over
    /// 0.75 seconds, the same duration as the punch scale.
    /// </summary>
    public void PlayReleaseAnimation()
    {
        Init();

        m_rectTransformRef.DOSTPunchScaleXY(-0.5f, -0.5f, 0.75f);
        m_backgroundImage.DOGrayScale(0.75f);

        RewardBoxManager.Inst.OpenTreasureSingle(m_epData.value, m_epData.quantity, m_systemItemImage.transform.position);

        m_OpenEffect.Play();
    }
    #endregion

    #region Private Method
    void Init()
    {
        m_backgroundImage.SetGrayScale(false);
        m_backlightImage.gameObject.SetActive(false);
        m_itemSlotItem.gameObject.SetActive(false);
        m_systemItemImage.gameObject.SetActive(false);
        m_countText.text = "";
        m_OpenEffect.Stop();
    }

    void SetFever()
    {
        m_backgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(m_epData.isFever ? SpriteType.CardBackground_Fever : SpriteType.CardBackground_General);
    }

    void SetTreasureSingleData()
    {
        if(m_epData.clear == true)
        {
            m_backgroundImage.SetGrayScale(true);
        }
        else
        {
            // The backlight shows only on uncleared, non-fever cards whose value is not a system
            // resource.
            if (m_epData.isFever == false)
            {
                if (Datatable.Inst.IsSystemResource(m_epData.value) == false)
                {
                    m_backlightImage.gameObject.SetActive(true);
                }
            }

            SetItemImage(m_epData.value);
            SetItemCount(m_epData.value, m_epData.quantity);
        }
    }

    /// <summary>
    /// Gold, cash and ether use a sprite from the sprite set at native size, with the sprite type
    /// chosen by Util from the amount. Any other id goes to the slot with count 0 and its tooltip
    /// turned off; the amount is shown by SetItemCount instead.
    /// </summary>
    void SetItemImage(int idItem)
    {
        switch(idItem)
        {
            case (int)HeroItemType.GOLD:
            {
                SetGoldItemImage(m_epData.quantity);
                break;
            }

            case (int)HeroItemType.CASH:
            {
                SetCashItemImage(m_epData.quantity);
                break;
            }

            case (int)HeroItemType.ETHER:
            {
                SetEtherItemImage(m_epData.quantity);
                break;
            }

            default:
            {
                m_itemSlotItem.gameObject.SetActive(true);
                m_itemSlotItem.SetItem(idItem, 0).SetUseItemTooltip(false);
                break;
            }
        }
    }

    void SetGoldItemImage(int count)
    {
        m_systemItemImage.gameObject.SetActive(true);
        m_systemItemImage.sprite = m_explorationCardSpriteSet.GetSprite(Util.GetCurrencyCardSpriteType((int)HeroItemType.GOLD, count));
        m_systemItemImage.SetNativeSize();
    }

    void SetCashItemImage(int count)
    {
        m_systemItemImage.gameObject.SetActive(true);
        m_systemItemImage.sprite = m_explorationCardSpriteSet.GetSprite(Util.GetCurrencyCardSpriteType((int)HeroItemType.CASH, count));
        m_systemItemImage.SetNativeSize();
    }

    void SetEtherItemImage(int count)
    {
        m_systemItemImage.gameObject.SetActive(true);
        m_systemItemImage.sprite = m_explorationCardSpriteSet.GetSprite(Util.GetCurrencyCardSpriteType((int)HeroItemType.ETHER, count));
        m_systemItemImage.SetNativeSize();
    }

    /// <summary>
    /// System resources read like "+ 100" and other items like "x 3".
    /// </summary>
    void SetItemCount(int idItem, int count)
    {
        if (Datatable.Inst.IsSystemResource(idItem) == true)
        {
            m_countText.text = AL.Util.StringFormat("+ {0}", count);
        }
        else
        {
            m_countText.text = AL.Util.StringFormat("x {0}", count);
        }
    }
    #endregion

    #region Event Handler
    /// <summary>
    /// Applies the same animation and block checks as a tap, then anchors the item tooltip to the
    /// slot's RectTransform.
    /// </summary>
    public void OnLongDownItem()
    {
        if (m_rectTransformRef.IsDOAnimation() == true)
        {
            return;
        }

        if (IsBlockClickItem() == true)
        {
            return;
        }

        TooltipManager.Inst.ShowTooltip(TooltipType.Item,m_itemSlotItem.rectTransformRef, m_epData.value);
    }

    /// <summary>
    /// Runs without any checks, so releasing the press always closes the tooltip.
    /// </summary>
    public void OnLongUpItem()
    {

        TooltipManager.Inst.HideTooltip(TooltipType.Item);
    }
    #endregion
}
