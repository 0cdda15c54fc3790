/*
 * Turns a cost into button visuals. The cost can be an item id, a RESOURCE or a
 * PlayerDataFieldType, plus an amount. The overloads lead to InitCostType for player data field
 * costs or to InitIDItemType for other items; both store the cost in the base UICostLinker fields
 * and record the buff event. Data field costs register with PlayerDataStore, and its UpdateData
 * callback reruns CheckEnoughUI to recompute affordability and repaint. SetEnableAndEnough does
 * all the coloring and grayscaling, and OnDestroy removes the callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 비용(골드, 캐쉬 등등)을 표시할 때 사용한다.
/// auto cost + btn
/// </summary>
public class UICostButtonLinker : UICostLinker, IPlayerDataField
{
    [SerializeField]
    private Button m_ThisButton;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private STImage[] m_GrayScaleImages;

    private Color m_DefaultCostTextColor;
    private Color m_DefaultOkTextColor;
    private bool m_bIsInited = false;
    private bool m_IsEnable;
    private bool m_IsEnough;

    /// <summary>
    /// NONE means no buff check; m_IsBuffFlag caches whether the buff existed when the cost was set
    /// and is only updated by the init methods.
    /// </summary>
    private BUFF_EVENT m_BuffEvent;
    private bool m_IsBuffFlag;

    public bool IsEnoughCost { get { return m_IsEnough; } }
    public bool IsEnable { get { return m_IsEnable; } }
    public PlayerDataFieldType GetCostType { get { return m_CostType; } }
    public int GetCostValue { get { return m_CostValue; } }
    /// <summary>
    /// True when no buff event is set; otherwise AccountDataStore.CheckBuffEvent decides, using the
    /// stored event and the flag cached at init.
    /// </summary>
    public bool IsCheckBuffEvent { get { return m_BuffEvent == BUFF_EVENT.NONE || AccountDataStore.instance.CheckBuffEvent(m_BuffEvent, m_IsBuffFlag); } }
    public bool IsBuffFlag { get { return m_IsBuffFlag; } }

    private void OnDestroy()
    {
        ClearDataCallBack();
    }
    /// <summary>
    /// Runs the same affordability check as CheckEnoughUI, but with the last argument true instead
    /// of false. After either init path only one of m_CostType and m_IDCostItem is set, so only one
    /// branch runs.
    /// </summary>
    public void DefaultNotEnoughAction()
    {
        if(m_CostType != PlayerDataFieldType.None)
        {
            AccountDataStore.instance.CheckEnoughCostType(m_CostType, m_CostValue, true);
        }
        if (m_IDCostItem != 0)
        {
            AccountDataStore.instance.CheckEnoughCostType(m_IDCostItem, m_CostValue, true);
        }
    }


	public void SetEnoughCostType(int idItem, int costValue, BUFF_EVENT buffEvent = BUFF_EVENT.NONE)
	{
		// An item id that maps to a player data field takes the data field path, which registers
		// for change callbacks; any other id is handled as a plain item cost.
		PlayerDataFieldType dataType = SpecialItemID.CovertToDataFieldType(idItem);
		if (dataType != PlayerDataFieldType.None)
		{
			SetEnoughCostType(dataType, costValue, buffEvent);
		}
		else
		{
            InitIDItemType(idItem, true, costValue, buffEvent);
		}
	}
	public void SetEnoughCostType(RESOURCE type, int costValue, BUFF_EVENT buffEvent = BUFF_EVENT.NONE)
    {
        SetEnoughCostType(type.ConvertPlayerDataFieldType(), costValue, buffEvent);
    }
    public void SetEnoughCostType(PlayerDataFieldType type, int costValue, BUFF_EVENT buffEvent = BUFF_EVENT.NONE)
    {
        InitCostType(type, true, costValue, buffEvent);
    }
    public void SetEnableAndEnoughCostType(int idItem, bool isEnable, int costValue, BUFF_EVENT buffEvent = BUFF_EVENT.NONE)
	{
		PlayerDataFieldType dataType = SpecialItemID.CovertToDataFieldType(idItem);
		if (dataType != PlayerDataFieldType.None)
		{
			SetEnableAndEnoughCostType(dataType, isEnable, costValue, buffEvent);
		}
		else
		{
            InitIDItemType(idItem, isEnable, costValue, buffEvent);
		}
	}
	/// <summary>
	/// This overload takes no buff event, so the buff event defaults to NONE.
	/// </summary>
	public void SetEnableAndEnoughCostType(RESOURCE type, bool isEnable, int costValue)
    {
        SetEnableAndEnoughCostType(type.ConvertPlayerDataFieldType(), isEnable, costValue);
    }
    public void SetEnableAndEnoughCostType(PlayerDataFieldType type, bool isEnable, int costValue, BUFF_EVENT buffEvent = BUFF_EVENT.NONE)
    {
        InitCostType(type, isEnable, costValue, buffEvent);
    }

	public void SetEnableAndEnough(bool isEnable, bool isEnough)
    {
        Check();

        bool isGrayScale = false;
        if (isEnable)
        {
            // Affordability only changes the cost text color. For example, enabled but
            // unaffordable gives warning-colored cost text, while the title keeps its default
            // color and nothing is grayed.
            m_Text_Cost.color = isEnough ? m_DefaultCostTextColor : GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
            if (m_TitleText != null)
                m_TitleText.color = m_DefaultOkTextColor;
        }
        else
        {
            isGrayScale = true;
            m_Text_Cost.color = GlobalDataStore.Inst.GetGameColor(ColorType.Disable);
            if (m_TitleText != null)
                m_TitleText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Disable);
        }

        if (m_Image_Cost != null)
            m_Image_Cost.SetGrayScale(isGrayScale);
        if (m_RawImage_Cost != null)
            m_RawImage_Cost.SetGrayScale(isGrayScale);

        if (m_ThisButton != null)
        {
            m_ThisButton.image.SetGrayScale(isGrayScale);
            m_ThisButton.image.SetGrayScaleAlpha(isGrayScale);
        }

        for (int i = 0; i < m_GrayScaleImages.Length; ++i)
            m_GrayScaleImages[i].SetGrayScale( isGrayScale);
    }

    /// <summary>
    /// 연결된 재화 데이터에 변화가 일어났을 때 호출되는 콜백
    /// < IPlayerDataField>
    /// </summary>
    public void UpdateData(PlayerDataFieldType type, string data)
    {
        CheckEnoughUI();
    }

    /// <summary>
    /// Unregisters under the old m_CostType before replacing it, and zeroes m_IDCostItem so the
    /// data field branch is used. It neither computes m_IsEnough nor repaints; that waits for
    /// UpdateData or an explicit SetEnableAndEnough call.
    /// </summary>
    private void InitCostType(PlayerDataFieldType type, bool isEnable, int costValue, BUFF_EVENT buffEvent)
    {
        ClearDataCallBack();

        m_CostType = type;
        m_IDCostItem = 0;
        SetCostTypeAndValue(type, costValue);
        Check();
        m_IsEnable = isEnable;

        PlayerDataStore.RegisterCallback(m_CostType, this);
        m_BuffEvent = buffEvent;
        if (buffEvent != BUFF_EVENT.NONE)
            m_IsBuffFlag = AccountDataStore.instance.IsExistBuff(buffEvent);
        else
            m_IsBuffFlag = false;

    }

    /// <summary>
    /// This path does not register with PlayerDataStore; the look is set here from the current item
    /// count.
    /// </summary>
    private void InitIDItemType(int idItem, bool isEnable, int costValue, BUFF_EVENT buffEvent)
    {
        ClearDataCallBack();

        m_CostType = PlayerDataFieldType.None;
        m_IDCostItem = idItem;
        SetCostTypeAndValue(idItem, costValue);
        Check();
        m_IsEnable = isEnable;
        m_BuffEvent = buffEvent;
        if (buffEvent != BUFF_EVENT.NONE)
            m_IsBuffFlag = AccountDataStore.instance.IsExistBuff(buffEvent);
        else
            m_IsBuffFlag = false;
        CheckEnoughUI();

        // Runs after CheckEnoughUI and decides the final look by comparing the item count
        // directly. For example, 3 owned against a cost of 5 gives warning text, while m_IsEnough
        // keeps CheckEnoughUI's result.
        SetEnableAndEnough(isEnable, AccountDataStore.instance.GetItemCount(idItem) >= costValue);

    }

    private void CheckEnoughUI()
    {
        if (m_CostType != PlayerDataFieldType.None)
        {
            m_IsEnough = AccountDataStore.instance.CheckEnoughCostType(m_CostType, m_CostValue, false);
        }
        else if(m_IDCostItem != 0)
        {
            m_IsEnough = AccountDataStore.instance.CheckEnoughCostType(m_IDCostItem, m_CostValue, false);
        }

        SetEnableAndEnough(m_IsEnable, m_IsEnough);
    }


    /// <summary>
    /// Must run before the first repaint so the captured colors are the prefab's own; captured
    /// later, a warning or disable color would become the default. Without a title the default is
    /// white, but it is only applied when m_TitleText exists.
    /// </summary>
    private void Check()
    {
        if (m_bIsInited)
            return;
        m_DefaultCostTextColor = m_Text_Cost.color;
        m_DefaultOkTextColor = m_TitleText != null ? m_TitleText.color : Color.white;
        m_bIsInited = true;
    }

    /// <summary>
    /// Unregisters under the current m_CostType, so it has to run before m_CostType is overwritten.
    /// </summary>
    private void ClearDataCallBack()
    {
        PlayerDataStore.UnregisterCallback(m_CostType, this);
    }
}
