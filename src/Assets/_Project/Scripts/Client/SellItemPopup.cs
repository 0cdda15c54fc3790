// -------------------------------------------------------------
// 아이템 판매 팝업
// -------------------------------------------------------------

using UnityEngine;
using UnityEngine.UI;

// -------------------------------------------------------------
// [[ SellItemPopup ]]
public class SellItemPopup : PopupUI
{

    #region [[ Variables ]]
    [SerializeField]
    STText m_TextItemName = null;

    [SerializeField]
    STText m_TextItemCount = null;

    [SerializeField]
    STText m_TextSellCount = null;

    [SerializeField]
    UICostLinker m_CostLinkerSellPrice = null;

    [SerializeField]
    RewardItemSlotItem m_RewardItemSlotItem = null;

    [SerializeField]
    STSlider m_Slider = null;

    [SerializeField]
    STImage m_ImageSellBtn = null;

    [SerializeField]
    Transform m_GoldTransform;

    /// <summary>
    /// Owned count, refreshed in UpdateUI; every adjust button does nothing while it is zero or
    /// less.
    /// </summary>
    int m_PossessCount;
    /// <summary>
    /// Chosen quantity to sell; kept between 1 and the owned count by the buttons and slider, and
    /// starts at the full owned count.
    /// </summary>
    int m_SellCount;

    Datatable.ItemBase m_ItemBase = null;
    #endregion

    #region [[ Override PopipUI ]]
    public override void Show(params object[] values)
    {
        base.Show(values);
        m_ItemBase = null;

        // values[0] must be an int item ID; without it m_ItemBase stays null and the UI is not
        // filled in.
        if (values.Length > 0 && values[0] != null)
        {
            InitUI((int)values[0]);
        }
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }
    #endregion

    #region [[ onClick events ]]

    public void OnClickBtnHide()
    {
        Hide();
    }

    // 아이템 판매
    public void OnClickBtnSellitem()
    {
        // 재화 0개면 판매 불가
        if(m_PossessCount <= 0)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NO_HAVE_ITEM);
            return;
        }
        if (m_SellCount <= 0)
            return;

        // The sale request takes a map from item ID to quantity; only this one item is put in it.
        System.Collections.Generic.Dictionary<int, int> dictionary = new System.Collections.Generic.Dictionary<int, int>();
        dictionary.Add(m_ItemBase.ID, m_SellCount);

        GiantHandler.Inst.doSaleItem(dictionary).SetSuccessAction(() =>
        {
            // Gold shown in the reward effect is the per-unit SaleGold times the quantity, e.g. 50
            // × 6 = 300.
            RewardBoxManager.Inst.OpenTreasureNormal(11, m_ItemBase.SaleGold * m_SellCount, m_GoldTransform.position);
            Hide();
        });
    }

    // 1개 추가
    public void OnClickBtnAddCount()
    {
        if (m_PossessCount <= 0)
            return;

        // The upper limit is re-read from the account store on each click rather than taken from
        // m_PossessCount.
        int max = AccountDataStore.instance.GetItemCount(m_ItemBase.ID);

        if(m_SellCount < max)
        {
            ++m_SellCount;
            UpdateSellPrice();
            UpdateSlideBar();
        }
    }

    // 10개 추가
    public void OnClickBtnAddXCount()
    {
        if (m_PossessCount <= 0)
            return;

        int max = AccountDataStore.instance.GetItemCount(m_ItemBase.ID);

        if (m_SellCount < max)
        {
            // Adds 10 then clamps to the owned count, e.g. 7 of 12 owned becomes 12, not 17.
            m_SellCount += 10;
            if (m_SellCount > max)
                m_SellCount = max;

            UpdateSellPrice();
            UpdateSlideBar();
        }
    }

    // 1개 감소
    public void OnClickBtnSubtrackCount()
    {
        // Lower limit is 1, so decreasing never reaches zero.
        if(m_SellCount > 1 && m_PossessCount > 0)
        {
            --m_SellCount;
            UpdateSellPrice();
            UpdateSlideBar();
        }
    }

    // 10개 감소
    public void OnClickBtnSubtrackXCount()
    {
        if(m_SellCount > 1 && m_PossessCount > 0)
        {
            // Subtracts 10 then clamps to 1, e.g. 6 becomes 1.
            m_SellCount -= 10;
            if (m_SellCount < 1)
                m_SellCount = 1;
            UpdateSellPrice();
            UpdateSlideBar();
        }
    }

    // 최대
    public void OnClickBtnMax()
    {
        if (m_PossessCount <= 0)
            return;

        m_SellCount = AccountDataStore.instance.GetItemCount(m_ItemBase.ID);

        UpdateSellPrice();
        UpdateSlideBar();
    }

    // 슬라이더 값 변경
    public void OnSlideChanged(float value)
    {
        int max = AccountDataStore.instance.GetItemCount(m_ItemBase.ID);

        // With zero or one owned the slider does not change the quantity, since there is no range
        // to map.
        if (max <= 1)
            return;
        else if (m_PossessCount <= 0)
            return;

        // 최소 1부터 시작하므로 그걸 제외한 값으로 계산해줘야 함
        float sellCount = (max - 1) * value;
        // Maps 0..1 onto 1..max, e.g. max 11 and value 0.5 give (10 × 0.5) + 1 = 6; only the price
        // is refreshed, so the slider is not written back while dragging.
        m_SellCount = (int)sellCount + 1;

        UpdateSellPrice();
    }
    #endregion

    #region [[ Functions ]]
    void InitUI(int idItem)
    {
        m_Slider.SetEnable(true);

        m_ItemBase = Datatable.Inst.dtItemBase[idItem];

        if(m_ItemBase == null)
        {
            return;
        }

        // Starts with the full owned amount selected; UpdateUI then clamps it to m_PossessCount.
        int sellCount = AccountDataStore.instance.GetItemCount(m_ItemBase.ID);

        // 판매 개수에 보유 중인 재화를 다 넣어준다.
        m_SellCount = sellCount;

        // 슬롯 아이템에 등록
        m_RewardItemSlotItem.SetItem(idItem, 1);

        UpdateUI();
    }

    void UpdateUI()
    {
        // UpdateUI must run before any adjust handler, since m_PossessCount gates all of them.
        m_PossessCount = AccountDataStore.instance.GetItemCount(m_ItemBase.ID);

        // 판매개수가 보유개수보다 많을 경우 보유개수로 맞춤
        if(m_SellCount > m_PossessCount)
        {
            m_SellCount = m_PossessCount;
        }

        // 아이템 이름
        m_TextItemName.text = m_ItemBase.Name;

        // 아이템 개수
        m_TextItemCount.text = Datatable.Inst.GetUIText(UITextEnum.ITEM_POSSESS, m_PossessCount);

        UpdateSellPrice();

        UpdateSlideBar();
    }

    // 가격 UI 갱신
    void UpdateSellPrice()
    {
        m_TextSellCount.text = m_SellCount.ToString();
        m_CostLinkerSellPrice.SetCostTypeAndValue(PlayerDataFieldType.Gold, m_ItemBase.SaleGold * m_SellCount);

        // Gray material marks the sell button as unavailable when the quantity or owned count is
        // zero.
        if(m_SellCount > 0 && m_PossessCount > 0)
        {
            m_ImageSellBtn.material = null;
        }
        else
        {
            m_ImageSellBtn.material = GlobalDataStore.Inst.GetUIMaskGrayScaleMaterial();
        }
    }

    // 슬라이더 업데이트
    void UpdateSlideBar()
    {
        if (m_PossessCount > 1)
        {
            m_Slider.enabled = true;
            // Inverse of the OnSlideChanged mapping, e.g. 6 of 11 gives (6 − 1) / (11 − 1) = 0.5.
            m_Slider.value = (float)(m_SellCount - 1) / (float)(m_PossessCount - 1);
        }
        else if (m_PossessCount == 1)
        {
            m_Slider.enabled = false;
            m_Slider.value = 1f;
        }
        else
        {
            m_Slider.SetEnable(false);
            m_Slider.enabled = false;
            m_Slider.value = 1f;
        }
    }

    #endregion
}
