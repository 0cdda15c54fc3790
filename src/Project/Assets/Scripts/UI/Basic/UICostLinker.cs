/*
 * Shows a cost as an icon next to a number and centers the pair horizontally inside this object's
 * RectTransform. The icon comes from one of two sources. A sprite from the shared sprite set,
 * chosen by currency type, goes on the STImage. A texture loaded by path goes on the STRawImage.
 * InitImageType keeps only one of them active. Setting the text, setting a cost type and every
 * number-animation tick all end in UpdateUI, which recomputes the horizontal positions of the icon
 * and text unless m_DontMovePosition is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 비용(골드, 캐쉬 등등)을 표시할 때 사용한다.
/// X 마크
/// </summary>
public class UICostLinker : MonoBehaviour {

    [SerializeField]
	protected STImage		m_Image_Cost;
    [SerializeField]
	protected STRawImage	m_RawImage_Cost;
    [SerializeField]
	protected STText			m_Text_Cost;
    [SerializeField]
    private SpriteSet		m_CommonSpriteSet;

    /// <summary>
    /// When true, ChangeAnchor and UpdateUI both return at once, so the layout set in the editor is
    /// left untouched.
    /// </summary>
    [SerializeField]
    private bool            m_DontMovePosition = false;         // 위치 조정을 하지 않는다.

    /// <summary>
    /// Assigned only by the PlayerDataFieldType overload of SetCostTypeAndValue.
    /// </summary>
    protected PlayerDataFieldType m_CostType = PlayerDataFieldType.None;
    /// <summary>
    /// Assigned only for item IDs that SpecialItemID does not map to a player data field.
    /// </summary>
    protected int m_IDCostItem = 0;
    protected int m_CostValue = 0;
    
    /// <summary>
    /// Gap between icon and text used by UpdateUI; GetWidth does not add it.
    /// </summary>
    private const float m_PaddingWidth = 2f;
    /// <summary>
    /// True when the text sits to the right of the icon. It is decided once in Awake from the
    /// editor positions and controls both the layout order and the "+ " prefix.
    /// </summary>
    private bool        m_IsLeftIcon  = false;
    private Vector2     m_TextCostPos = new Vector2();
    private Vector2     m_ImageCostPos = new Vector2();
    /// <summary>
    /// Written only by Save_CostText_Color, so a Restore before any Save applies the field's
    /// default value.
    /// </summary>
    private Color       m_SaveCostTextColor ;

    private void Awake()
    {
        // Anchors are moved to the left edge first, so the anchored X values that UpdateUI writes
        // later are measured from the left side of this object.
        ChangeAnchor();

        // 아이콘 위치 설정
        if (m_Image_Cost != null)
            m_IsLeftIcon = m_Text_Cost.transform.localPosition.x > m_Image_Cost.transform.localPosition.x;
        else if (m_RawImage_Cost != null)
            m_IsLeftIcon = m_Text_Cost.transform.localPosition.x > m_RawImage_Cost.transform.localPosition.x;

        // Every animation tick re-runs the layout so the icon follows the changing text width; the
        // callback setters below wrap caller callbacks with the same UpdateUI call.
        m_Text_Cost.SetChangeNumberAnimationUpdateCB(() =>
        {
            UpdateUI();
        });

    }

	public void SetSprite(Sprite sprite)
	{
        // Activates the STImage and hides the raw image; UpdateUI measures whichever one is active
        // and prefers the STImage.
        InitImageType(true);

        m_Image_Cost.sprite = sprite;
	}
	public void SetSpriteType(SpriteType spriteType)
	{
		SetSprite(m_CommonSpriteSet.GetSprite(spriteType));
	}
    public void SetLoadImgPath(string path)
    {
        // Activates the raw image before loading; UpdateUI measures it by sizeDelta, so the layout
        // does not wait for the texture to arrive.
        InitImageType(false);

        m_RawImage_Cost.AsyncLoadTexture(path, null);
    }

    public void SetText(int costValue, bool isUseNumberPlus = true)
    {
        m_CostValue = costValue;
        // The int is stored in m_CostValue and then shown through the string overload, so the
        // prefix rule applies to it too.
        SetText(costValue.ToString(), isUseNumberPlus);
    }

    public void SetText(string text, bool isUseNumberPlus = true)
	{
        // The non-short-circuit & gives the same result as && here. With the icon on the left, 150
        // becomes "+ 150"; with the icon on the right, the text is always shown bare.
        if (m_IsLeftIcon & isUseNumberPlus)
            m_Text_Cost.text = AL.Util.StringFormat("+ {0}", text);
        else
            m_Text_Cost.text = text;

        // Setting text also makes a hidden cost visible.
        gameObject.SetActive(true);

        UpdateUI();
	}

    public void SetTextColorType(ColorType colorType)
    {
        m_Text_Cost.colorType = colorType;
    }

    public void SetTextColor(Color color)
    {
        m_Text_Cost.color = color;
    }

    public void SetDisableImage(bool isDisable)
    {
        m_Image_Cost.SetGrayScale(isDisable);
        m_Image_Cost.SetGrayScaleAlpha(isDisable);
    }

    /// <summary>
    /// 현재 객체의 비용정보 넓이를 반환
    /// </summary>
    public float GetWidth()
    {
        // 비용정보의 넓이를 구한다.
        float width = m_Text_Cost.preferredWidth * m_Text_Cost.rectTransform.localScale.x; // 비용 문자열의 풀 넓이
        // Uses the STImage when it is active or when there is no raw image, and the raw image
        // otherwise. For example, text with preferred width 40 at scale 1 and an image 20 wide at
        // scale 0.5 gives 40 + 10 = 50; with no image the result is the text width alone.
        RectTransform rectImage = (m_Image_Cost != null && (m_Image_Cost.gameObject.activeSelf || m_RawImage_Cost == null)) ? m_Image_Cost.rectTransform : (m_RawImage_Cost != null ? m_RawImage_Cost.rectTransform : null);
        float imageSize = rectImage != null ? rectImage.sizeDelta.x * rectImage.localScale.x : 0f; // 비용 이미지의 사이즈
        return width + imageSize;
    }

    public void SetCostTypeAndValue(int idItem, int costValue)
    {
        // IDs mapped to a currency field take the sprite path with the "+" prefix; any other item
        // loads its icon texture and shows the plain number.
        PlayerDataFieldType dataType = SpecialItemID.CovertToDataFieldType(idItem);
        if (dataType != PlayerDataFieldType.None)
        {
            SetCostTypeAndValue(dataType, costValue);
        }
        else
        {
            m_IDCostItem = idItem;

            // Loading first activates the raw image, so the SetText call that follows lays out
            // against it.
            SetLoadImgPath(Datatable.Inst.GetItemIcon( idItem));
            SetText(costValue, false);
        }
    }

    public void SetCostTypeAndValue(RESOURCE type, int costValue)
    {
        SetCostTypeAndValue(type.ConvertPlayerDataFieldType(), costValue);
    }
    public void SetCostTypeAndValue(PlayerDataFieldType type, int costValue)
    {
        // The text and layout are applied before the icon is switched to the sprite image;
        // SetSprite itself does not re-run UpdateUI.
        SetText(costValue);
        m_CostType = type;

        // 비용 타입에 대한 아이콘 표시
        SpriteType imageType = SpriteType.None;
        // Any type not listed leaves imageType as SpriteType.None.
        switch (m_CostType)
        {
            case PlayerDataFieldType.Gold:
                imageType = SpriteType.Icon_Gold;
                break;
            case PlayerDataFieldType.Cash:
                imageType = SpriteType.Icon_Cash;
                break;
            case PlayerDataFieldType.Ether:
                imageType = SpriteType.Icon_Ether;
                break;
            case PlayerDataFieldType.Ethereum:
                imageType = SpriteType.Icon_Ethereum;
                break;
            case PlayerDataFieldType.DarkEther:
				imageType = SpriteType.Icon_DarkEther;
				break;
            case PlayerDataFieldType.Lumber:
                imageType = SpriteType.Icon_Lumber;
                break;
            case PlayerDataFieldType.Cubic:
                imageType = SpriteType.Icon_Cubic;
                break;
            case PlayerDataFieldType.ArenaCurrency:
                imageType = SpriteType.Icon_ArenaCurrency;
                break;
            case PlayerDataFieldType.DungeonToken:
                imageType = SpriteType.Icon_DungeonToken;
                break;
            case PlayerDataFieldType.GuildPoint:
                imageType = SpriteType.Icon_GuildPoint;
                break;
            case PlayerDataFieldType.GuildCoin:
                imageType = SpriteType.Icon_GuildCoin;
                break;
            case PlayerDataFieldType.Energy:
                imageType = SpriteType.Icon_Energy;
                break;
            case PlayerDataFieldType.NormalTicket:
                imageType = SpriteType.Icon_NormalTicket;
                break;
            case PlayerDataFieldType.SpecialTicket:
                imageType = SpriteType.Icon_SpecialTicket;
                break;
        }

        SetSpriteType(imageType);
    }


    /// <summary>
    /// 텍스트 값에 숫자 변화 애니메이션 부여
    /// </summary>
    public void ChangeNumberAnimation(float startValue, float targetValue, float animationTime)
    {
        ChangeNumberAnimation(startValue, targetValue, animationTime, null);
    }
    public void ChangeNumberAnimation(float startValue, float targetValue, float animationTime, string formatString)
    {
        // No completion callback is passed; per-tick layout comes from the callback installed in
        // Awake.
        m_Text_Cost.ChangeNumberAnimation(startValue, targetValue, animationTime, formatString, null);
    }

    /// <summary>
    /// 숫자 변화 애니메이션을 정지시킨다.
    /// </summary>
    public void StopChangeNumberAnimation()
    {
        m_Text_Cost.StopAnimation();
    }


    /// <summary>
    /// 숫자 변화 애니메이션을 진행할 때, 갱신될 때마다 호출되는 콜백을 지정한다.
    /// </summary>
    public void SetChangeNumberAnimationUpdateCB(System.Action cb)
    {
        // UpdateUI runs before the caller's callback, and a null callback is allowed.
        m_Text_Cost.SetChangeNumberAnimationUpdateCB(() =>
        {
            UpdateUI();
            if(cb != null)
            {
                cb();
            }
        }
        );
    }
    public void SetChangeNumberAnimationUpdateRateCB(System.Action<float> cb)
    {
        // Same wrapping as above, forwarding the progress value given to each tick.
        m_Text_Cost.SetChangeNumberAnimationUpdateRateCB((float value) => {
            UpdateUI();
            if (cb != null)
            {
                cb(value);
            }
        }
);
    }
    

    /// <summary>
    /// UI 업데이트
    /// </summary>
    protected void UpdateUI()
    {
        if (m_DontMovePosition)
            return;

        // 코스트의 총 넓이는 현재 텍스트의 길이와 이미지의 길이로 이루어진다.
        // 따라서, 텍스트와 이미지의 폭을 고려한 동적인 총폭을 구한다.
        // 그 후, 중앙점으로부터 좌,우로 분할 하여 텍스트와 이미지의 총폭에 배분한다.
        RectTransform rectMain = GetComponent<RectTransform>();

        RectTransform rectImage = null;
        if (m_Image_Cost != null && m_Image_Cost.gameObject.activeSelf) rectImage = m_Image_Cost.rectTransform;
        else if (m_RawImage_Cost != null && m_RawImage_Cost.gameObject.activeSelf) rectImage = m_RawImage_Cost.rectTransform;
        // With neither image active, positions are left as they are.
        if (rectImage == null) return;

        float width = m_Text_Cost.preferredWidth * m_Text_Cost.rectTransform.localScale.x;     // 비용 문자열의 풀 넓이
        float imageSize = rectImage.sizeDelta.x * rectImage.localScale.x;                       // 비용 이미지의 사이즈

        float totalWidth = width + m_PaddingWidth + imageSize;      // 비용의 총 넓이
        // For example, a main width of 200, text width 60 and image width 30 give total = 60 + 2 +
        // 30 = 92 and offset = (200 - 92) / 2 = 54.
        float offsetWidth = (rectMain.GetWidth() - totalWidth) / 2f; // 좌우 분할 공간

        // 텍스트와 이미지의 위치를 갱신한다.
        float pos = m_IsLeftIcon ? offsetWidth : offsetWidth + width + m_PaddingWidth;

        rectImage.SetAnchoredPositionX(pos);

        pos = (m_IsLeftIcon) ? offsetWidth + imageSize + m_PaddingWidth : offsetWidth;

        m_Text_Cost.rectTransform.SetAnchoredPositionX(pos);
    }

    /// <summary>
    /// 텍스트 정렬을 왼쪽으로 변경
    /// </summary>
    private void ChangeTextAlignmentLeft (UnityEngine.UI.Text text)
    {
        // Keeps the vertical row and turns Center and Right into Left, so the text grows rightward
        // from its left anchor as the width math expects; Left values stay unchanged.
        switch (m_Text_Cost.alignment)
        {
            case TextAnchor.UpperCenter: case TextAnchor.UpperRight:
                m_Text_Cost.alignment = TextAnchor.UpperLeft;
                break;

            case TextAnchor.MiddleCenter: case TextAnchor.MiddleRight:
                m_Text_Cost.alignment = TextAnchor.MiddleLeft;
                break;

            case TextAnchor.LowerCenter: case TextAnchor.LowerRight:
                m_Text_Cost.alignment = TextAnchor.LowerLeft;
                break;
        }
    }


    /// <summary>
    /// 이미지와 텍스트의 앵커 타입 변경
    /// </summary>
    private void ChangeAnchor()
    {
        if (m_DontMovePosition)
            return;

        if (m_RawImage_Cost != null)
        {
            m_RawImage_Cost.rectTransform.ChangeAnchorType(ChangeAnchorType.Left);
        }

        if (m_Image_Cost != null)
        {
            m_Image_Cost.rectTransform.ChangeAnchorType(ChangeAnchorType.Left);
        }

        // The text is re-anchored without a null check, so m_Text_Cost must be assigned; each
        // image is optional.
        m_Text_Cost.rectTransform.ChangeAnchorType(ChangeAnchorType.Left);

        // Text 앵커를 바꾸었으면 텍스트 정렬을 바꿔야 한다
        ChangeTextAlignmentLeft(m_Text_Cost);
    }

    /// <summary>
    /// 사용할 이미지를 초기화한다.
    /// </summary>
    private void InitImageType(bool isSTImage)
    {
        // Each image is null-checked, so a prefab may carry only one of the two.
        if (m_Image_Cost != null)
            m_Image_Cost.gameObject.SetActive(isSTImage);
        if (m_RawImage_Cost != null)
            m_RawImage_Cost.gameObject.SetActive(!isSTImage);
    }

    // Cost Text 색 저장 / 복구
public UICostLinker Save_CostText_Color()
    {
        // Returns this so the calls can be chained.
        m_SaveCostTextColor = m_Text_Cost.color;
        return this;
    }

    public UICostLinker Restore_CostText_Color()
    {
        m_Text_Cost.color = m_SaveCostTextColor;
        return this;
    }
    // Cost Text 글자를 개별적으로 셋팅한다.
public UICostLinker SetText_Absolte(string text)
    {
        // Writes the text directly, with no prefix, no activation, no layout update and no change
        // to m_CostValue.
        m_Text_Cost.text = text;
        return this;
    }
}
