// -------------------------------------------------------------
// 소환권 확률 정보 팝업
// -------------------------------------------------------------

using System.Collections.Generic;
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

// -------------------------------------------------------------
// [[ SummonShopSummonListPopup ]]
public class SummonShopSummonListPopup : PopupUI
{
    #region [[ Variables ]]
    [SerializeField]
    STText m_DescText = null;
    
    [SerializeField]
    STText m_HeroSummonText = null;
    
    [SerializeField]
    STText m_HeroPieceText = null;
    
    [SerializeField]
    SummonShopSummonCharacterRateItem[] m_CharacterRateItems = null;
    
    [SerializeField]
    STScrollRectBase m_ScrollRect = null;

    [SerializeField]
    RectTransform m_MainParentTransform = null;

    [SerializeField]
    RectTransform m_SubParentTransform = null;

    [SerializeField]
    GameObject m_SummonShopHeroMainItemPrefab = null;
    
    [SerializeField]
    GameObject m_SummonShopHeroSubItemPrefab = null;

    [SerializeField]
    GameObject m_SummonShopNotHeroMainItemPrefab = null;
    
    [SerializeField]
    GameObject m_SummonShopNotHeroSubItemPrefab = null;

    /// <summary>
    /// Pooled list rows taken in ShowPopup; Clear returns every one to the pool when the popup
    /// hides.
    /// </summary>
    List<GameObject> m_SummonListItems = new List<GameObject>();
    #endregion

    #region [[ override PopupUI ]]
    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values != null && 2 <= values.Length)
        {
            // Expects values[0] as the description text and values[1] as the goods ID.
            ShowPopup((string)values[0], (int)values[1]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HidePopup();
    }
    #endregion

    #region [[ functions ]]
    void ShowPopup(string desc, int idGoods)
    {
        List<Datatable.GoodsDesc> goodsDescGroup = Datatable.Inst.GetGoodsDescGroup(idGoods);

        m_DescText.text = desc;

        float heroSummonRate = 0;
        float heroPieceRate = 0;
        // One bucket per rate item, indexed by the hero's initial evolution grade minus one.
        float[] characterRates = new float[m_CharacterRateItems.Length];

        int characterID;
        int grade;
        bool isMainItem;

        for (int descIndex = 0; descIndex < goodsDescGroup.Count; ++descIndex)
        {
            // Summon entries and piece entries each add to their own total; any other item type
            // gets character ID 0.
            switch (Datatable.Inst.GetItemType(goodsDescGroup[descIndex].ItemID))
            {
                case ITEM_TYPE.HERO_SUMMON:
                    heroSummonRate += goodsDescGroup[descIndex].SummonRate;
                    characterID = Datatable.Inst.GetDecidedHeroIDByItem(goodsDescGroup[descIndex].ItemID);
                    break;
                case ITEM_TYPE.HERO_PIECE:
                    heroPieceRate += goodsDescGroup[descIndex].SummonRate;
                    characterID = Datatable.Inst.GetItemVal0(goodsDescGroup[descIndex].ItemID);
                    break;
                default:
                    characterID = 0;
                    break;
            }
            
            grade = Datatable.Inst.GetHeroInitEvoGrade(characterID);

            // Entries whose grade falls outside 1..bucket count, such as non-hero items, add to
            // neither bucket.
            if (1 <= grade && grade <= characterRates.Length)
            {
                characterRates[grade - 1] += goodsDescGroup[descIndex].SummonRate;
            }
        }
        
        // The two totals are shown as percentages of their sum, e.g. rates 3 and 1 give 75.0 and
        // 25.0 with one decimal.
        m_HeroSummonText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SUMMON_RATE_HERO, (100f * heroSummonRate / (heroSummonRate + heroPieceRate)).ToString("N1"));
        m_HeroPieceText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SUMMON_RATE_PIECE, (100f * heroPieceRate / (heroSummonRate + heroPieceRate)).ToString("N1"));
        
        float totalCharacterRate = 0f;

        for (int i = 0; i < characterRates.Length; ++i)
        {
            totalCharacterRate += characterRates[i];
        }

        for (int i = 0; i < m_CharacterRateItems.Length; ++i)
        {
            // Buckets are assigned in reverse, so with five items grade 1 goes to the last item
            // and grade 5 to the first.
            m_CharacterRateItems[m_CharacterRateItems.Length - 1 - i].SetData(i + 1, characterRates[i], totalCharacterRate);
        }

        // Scrolls the list back to the top before new rows are added.
        m_ScrollRect.content.SetAnchoredPositionY(0f);

        for (int i = 0; i < goodsDescGroup.Count; ++i)
        {
            isMainItem = goodsDescGroup[i].IsMainItem == 1;
            // Entries that resolve to a hero ID above 0 use hero rows; the rest use the item rows
            // keyed by item ID.
            characterID = Datatable.Inst.GetDecidedHeroIDByItem(goodsDescGroup[i].ItemID);

            if (0 < characterID)
            {
                SummonShopHeroListItem item;

                if (isMainItem)
                {
                    // Main entries go under the main container and the others under the sub
                    // container, each with its own prefab.
                    item = GameObjectPool.Pop(m_SummonShopHeroMainItemPrefab, false, m_MainParentTransform)
                        .GetComponent<SummonShopHeroListItem>();
                }
                else
                {
                    item = GameObjectPool.Pop(m_SummonShopHeroSubItemPrefab, false, m_SubParentTransform)
                        .GetComponent<SummonShopHeroListItem>();
                }
                item.SetData(characterID);
                m_SummonListItems.Add(item.gameObject);

            }
            else
            {
                SummonShopNotHeroListItem item;

                if (isMainItem)
                {
                    item = GameObjectPool.Pop(m_SummonShopNotHeroMainItemPrefab, false, m_MainParentTransform)
                        .GetComponent<SummonShopNotHeroListItem>();
                }
                else
                {
                    item = GameObjectPool.Pop(m_SummonShopNotHeroSubItemPrefab, false, m_SubParentTransform)
                        .GetComponent<SummonShopNotHeroListItem>();
                }
                item.SetData(goodsDescGroup[i].ItemID);
                m_SummonListItems.Add(item.gameObject);
            }
        }

        // Rebuilds the inner containers before the scroll content so the content size uses their
        // new heights.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_MainParentTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_SubParentTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_ScrollRect.content);
        
        CompleteShowAnimation();
    }

    /// <summary>
    /// Pooled rows must be returned on hide, or the next ShowPopup would add rows on top of the old
    /// ones.
    /// </summary>
    void HidePopup()
    {
        Clear();
        CompleteHideAnimation();
    }

    void Clear()
    {
        for (int i = 0; i < m_SummonListItems.Count; ++i)
        {
            GameObjectPool.Push(m_SummonListItems[i]);
        }
        m_SummonListItems.Clear();
    }
    #endregion
}
