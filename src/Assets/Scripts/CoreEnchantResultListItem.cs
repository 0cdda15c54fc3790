/*
 * Shows one core enchant result in a list, in two steps. SetData fills the rate, cost and result
 * text, then hides the parts that get revealed later. ShowAnimation plays the success or fail
 * effect; when that effect completes, OnEndAnimation reveals the result and calls the caller's
 * callback. ShowImmediate instead reveals everything at once without effects. The material core is
 * drawn by a CoreListItem that is popped from GameObjectPool on the first SetData and reused after
 * that.
 */
using AL;
using UnityEngine;

public class CoreEnchantResultListItem : STScrollRectItem
{
    [SerializeField]
    private GameObject      m_CoreListItemPrefab;

    [SerializeField]
    private Transform       m_CoreListItemParentTransform;

    [SerializeField]
    private STEffectGenerator    m_SuccessEffectGenerator;

    [SerializeField]
    private STEffectGenerator       m_FailEffectGenerator;

    [SerializeField]
    private GameObject          m_ResultObject;

    [SerializeField]
    private STText              m_RateText;

    [SerializeField]
    private STText              m_BonusRateText;

    [SerializeField]
    private STText              m_ResutText;

    [SerializeField]
    private UICostLinker        m_CostLinker;

    [SerializeField]
    private ColorType       m_FailColorType = ColorType.Warning;

    [SerializeField]
    private ColorType       m_SuccessColorType = ColorType.Gold;

    private CoreListItem    m_CoreListItem;

    private bool            m_IsFail;
    private bool            m_IsShowAnimation;

    private System.Action   m_OnEndAnimation;

    public CoreEnchantResultListItem SetData( GiantCoreData targetCoreData, GiantCoreData materialCoreData, int idCostItem, int costValue, bool isFail )
    {
        // The pooled item is created only once. Later SetData calls just refresh it with new data.
        if ( m_CoreListItem == null )
        {
            m_CoreListItem = GameObjectPool.Pop( m_CoreListItemPrefab, false, m_CoreListItemParentTransform, false ).GetComponent<CoreListItem>();   
        }
        
        m_CoreListItem.SetData( materialCoreData, CoreListType.Normal );

        m_IsFail = isFail;

        // The rate is looked up by the evo difference between target and material. For example, a
        // target evo of 5 and a material evo of 3 give 2, and 2 selects both the success rate and
        // the bonus rate strings.
        var enchantValue = targetCoreData.evo - materialCoreData.evo;
        m_RateText.text = Datatable.Inst.GetCoreEnchantSuccessRateStr( enchantValue );
        m_CostLinker.SetCostTypeAndValue( idCostItem, costValue );
        // The bonus text appears only on failure, formatted like "(+x)". A success leaves it
        // empty.
        m_BonusRateText.text = m_IsFail ? Util.StringFormat( "(+{0})", Datatable.Inst.GetCoreEnchantBonusRateStr( enchantValue ) ) : string.Empty;
        m_ResutText.color = m_IsFail ? GlobalDataStore.Inst.GetGameColor( m_FailColorType ) : GlobalDataStore.Inst.GetGameColor( m_SuccessColorType );
        m_ResutText.text = m_IsFail ? Datatable.Inst.GetUIText( UITextEnum.CORE_ENCHANT_RESULT_FAIL ) : Datatable.Inst.GetUIText( UITextEnum.CORE_ENCHANT_RESULT_SUCCESS );

        // Everything that gets revealed later is hidden here, so a reused row starts from the same
        // state.
        m_ResultObject.SetActive( false );
        m_FailEffectGenerator.gameObject.SetActive( false );
        m_SuccessEffectGenerator.gameObject.SetActive( false );

        // Clearing this flag lets ShowAnimation run again for the new data.
        m_IsShowAnimation = false;
        m_CoreListItem.gameObject.SetActive( false );
        m_RateText.gameObject.SetActive( false );
        return this;
    }

    public CoreEnchantResultListItem ShowAnimation( System.Action onEndAnimation )
    {
        // A second call is ignored until SetData resets the flag, so the first callback and effect
        // are not replaced partway through.
        if ( m_IsShowAnimation == true )
            return this;

        m_IsShowAnimation = true;
        m_OnEndAnimation = onEndAnimation;

        m_CoreListItem.gameObject.SetActive( true );
        m_RateText.gameObject.SetActive( true );
        if ( m_IsFail == true )
        {
            // Only the generator that is about to be activated gets the completion callback.
            m_FailEffectGenerator.SetOnCompleteAction( this.OnEndAnimation );
        }
        else
        {
            m_SuccessEffectGenerator.SetOnCompleteAction( this.OnEndAnimation );
        }

        m_FailEffectGenerator.gameObject.SetActive( m_IsFail );
        m_SuccessEffectGenerator.gameObject.SetActive( !m_IsFail );

        return this;
    }

    /// <summary>
    /// This does not set m_IsShowAnimation or touch the effects, so ShowAnimation can still run
    /// after it.
    /// </summary>
    public CoreEnchantResultListItem ShowImmediate()
    {
        m_ResultObject.SetActive( true );
        m_CoreListItem.gameObject.SetActive( true );
        m_RateText.gameObject.SetActive( true );

        return this;
    }

    private void ShowTextAnimation()
    {
        m_ResultObject.SetActive( true ); 
    }

    /// <summary>
    /// Runs when the active effect completes. It hides both effects and clears both callbacks so a
    /// later activation cannot call this again. It then reveals the result before notifying the
    /// caller.
    /// </summary>
    private void OnEndAnimation()
    {
        m_FailEffectGenerator.gameObject.SetActive( false );
        m_SuccessEffectGenerator.gameObject.SetActive( false );

        m_FailEffectGenerator.SetOnCompleteAction( null );
        m_SuccessEffectGenerator.SetOnCompleteAction( null );

        ShowTextAnimation();

        if ( m_OnEndAnimation != null )
        {
            m_OnEndAnimation();
        }
    }
}
