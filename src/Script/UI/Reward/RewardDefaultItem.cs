/*
 * Renders one reward or item icon as a plain item, an EP card item, an inventory item, a
 * have/required count, an inscription, a fever star, a post, a giant or a named texture. Most
 * setters begin with ResetControls, which hides the background, icon, full icon and frame, clears
 * the count text, sets idItem to 0 and marks the item as the player's own; each setter then turns
 * back on only the parts it fills. The private SetSprite(int) chooses between a sprite from the
 * icon set, a tier background with a texture icon, and a full-size texture. idItem and m_IsMyItem
 * later choose the long-press tooltip.
 */
using UnityEngine;
using STExtensions;

public class RewardDefaultItem : RewardItem
{
    [SerializeField]
    private STImage m_BackgroundImage = null;

    [SerializeField]
    private STRawImage m_ItemIconImage = null;

    [SerializeField]
    private STRawImage m_ItemFullIconImage = null;

    [SerializeField]
    private STImage m_ItemFrameImage = null;

    [SerializeField]
    private STText m_ItemCountText = null;

    [SerializeField]
    private SpriteSet m_IconSpriteSet = null;

    [SerializeField]
    private SpriteSet m_IconFrameSpriteSet = null;

    [SerializeField]
    private STGrayScaleGroup m_GraySacleGroup = null;

    // 아이템 등급별 효과
    [SerializeField]
    private GameObject[] m_RankEffectObjects = null;

    /// <summary>
    /// Chooses the tooltip type on long press; ResetControls sets it back to true, and only
    /// SetMyItemData changes it afterwards.
    /// </summary>
    private bool m_IsMyItem;

    /// <summary>
    /// Count text color captured in Awake; ResetControls and the count setters put it back after
    /// the warning color was used.
    /// </summary>
    private Color m_OriginalCountTextColor;

    void Awake()
    {
        if (m_ItemCountText != null)
        {
            m_OriginalCountTextColor = m_ItemCountText.color;
        }
    }

    /// <summary>
    /// Only the effect at index tier minus 1 can be on, so tier 3 lights element 2; a tier of 0 or
    /// one past the array length leaves every effect off.
    /// </summary>
    public override void ShowRankEffect(bool isShow)
    {
        var itemTier = Datatable.Inst.GetItemTier(idItem);
        for (int i = 0; i < m_RankEffectObjects.Length; ++i)
        {
            if (m_RankEffectObjects[i] == null)
            {
                continue;
            }
            m_RankEffectObjects[i].SetActive(isShow && i == itemTier - 1);
        }
    }

    /// <summary>
    /// 아이템 설정(텍스쳐)
    /// </summary>
    /// <param name="idItem">아이템 아이디</param>
    /// <param name="count">아이템수량</param>
    public override void SetItem(int idItem, int count, string SetCountFormat)
    {
        ResetControls();
        this.idItem = idItem;

        // Order matters: the reset hides everything first, then the sprite, frame and count steps
        // each re-enable only what they fill.
        SetSprite(idItem);
        SetItemFrame(idItem);
        SetCount(count, SetCountFormat);
    }

    public override void SetItemForEPCard(int idItem, int count)
    {
        ResetControls();
        this.idItem = idItem;

        SetSpriteForEPCard(idItem, count);
        SetItemFrame(idItem);
        SetCount(count, null);
    }

    public override void SetInventoryItem(int idItem)
    {
        // 인벤토리창에 있는 아이템들은 갯수표기가 다르기 때문에 새로 생성
        var count = AccountDataStore.instance.GetItemCount(idItem);
        // SetItem resets the text color, so the color chosen below is the one that stays.
        SetItem(idItem, count, null);

        // 수량이 MAX개인 경우 텍스트 붉은색으로 표기
        if (count >= Datatable.Inst.settingData.LimitNumPerItem)
        {
            m_ItemCountText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
        }
        else
        {
            m_ItemCountText.color = m_OriginalCountTextColor;
        }
    }

    /// <summary>
    /// 금언 설정
    /// </summary>
    /// <param name="idInscriptionData">금언 DT 아이디</param>
    public override void SetInscription(int idInscriptionData)
    {
        ResetControls();

        SetInscriptionIcon(idInscriptionData);
        SetInscriptionFrame();
    }

    /// <summary>
    /// 피버 스타 설정
    /// </summary>
    /// <param name="count">피버 스타 수</param>
    public override void SetFeverStar(int count)
    {
        ResetControls();

        // Rank frame 0 keeps the frame hidden, and SetCount prints nothing for one star or fewer.
        SetSprite(SpriteType.Icon_FeverStar_Large, 0, 0);
        SetCount(count, null);
    }

    /// <summary>
    /// 필요한 아이템 설정 (갯수 표기)
    /// </summary>
    public override bool SetItemHaveCount(int idItem, int requiredCount)
    {
        // An id of 0 hides the whole item and counts as satisfied.
        if (idItem == 0)
        {
            gameObject.SetActive(false);
            return true;
        }
        gameObject.SetActive(true);

        ResetControls();
        this.idItem = idItem;

        SetSprite(idItem);
        SetItemFrame(idItem);
        var haveCount = AccountDataStore.instance.GetItemCount(idItem);
        // The text reads have / required, e.g. "3 / 5" with the 3 tinted; a have count of 0 also
        // applies the gray mask material to the icon.
        SetCount(haveCount, requiredCount);

        return haveCount >= requiredCount;
    }

    /// <summary>
    /// 필요한 아이템 설정 (갯수 표기)
    /// </summary>
    public override bool SetItemRequiredCount(int idItem, int requiredCount)
    {
        if (idItem == 0)
        {
            gameObject.SetActive(false);
            return true;
        }
        gameObject.SetActive(true);

        ResetControls();
        this.idItem = idItem;

        SetSprite(idItem);
        SetItemFrame(idItem);
        SetCount(requiredCount, null);

        // Whether there is enough comes from the account store's cost check, not from comparing
        // the displayed count.
        var isEnough = AccountDataStore.instance.CheckEnoughCostType(idItem, requiredCount);

        if (m_ItemCountText != null)
        {
            m_ItemCountText.color = isEnough ? m_OriginalCountTextColor : GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
        }

        return isEnough;
    }

    /// <summary>
    /// 장착하지 않은 아이템으로 만들기
    /// </summary>
    public override void SetUnEquipedItem()
    {
        // With no frame image the call does nothing; otherwise the lowest frame sprite is shown
        // ungrayed.
        if (m_ItemFrameImage == null)
        {
            return;
        }

        m_ItemFrameImage.gameObject.SetActive(true);
        m_ItemFrameImage.SetGrayScale(false);
        m_ItemFrameImage.sprite = m_IconFrameSpriteSet.GetSprite(SpriteType.IconFrame_0);
    }

    /// <summary>
    /// 우편에 온 GiantPostData를 설정
    /// </summary>
    public override void SetPost(string idPost)
    {
        ResetControls();

        // An unknown post id leaves the item fully reset, with idItem 0.
        if (AccountDataStore.instance.posts.ContainsKey(idPost) == false)
        {
            return;
        }

        var giantPostData = AccountDataStore.instance.posts[idPost];
        var idItem = giantPostData.idItem;
        this.idItem = idItem;
        // Posts always use the texture icon path and skip the sprite-type and full-icon choices
        // made in SetSprite(int).
        SetItemIcon(idItem);
        SetItemFrame(idItem);
        SetCount(giantPostData.value, null);
    }

    public override void SetGiant(int idGiant)
    {
        ResetControls();

        SetGiantIcon(idGiant);
        SetGiantFrame();
    }

    public override void SetSprite(SpriteType spriteType, int rankFrame, int count)
    {
        ResetControls();

        SetSprite(m_IconSpriteSet.GetSprite(spriteType));
        // A rankFrame of 0 or less leaves the frame hidden; 1 picks IconFrame_0.
        SetRankFrame(rankFrame);
        SetCount(count, null);
    }

    /// <summary>
    /// 무작위로 보상을 얻는 상자(파일명으로 텍스쳐 설정)
    /// </summary>
    public override void SetRandomItem(string iconName)
    {
        ResetControls();

        // The icon loads asynchronously from the file name, and the frame is switched off for this
        // form.
        SetTexture(iconName);
        m_ItemFrameImage.gameObject.SetActive(false);
    }

    public override void SetItemForGrayMask(int idItem, int count)
    {
        SetItem(idItem, count, null);

        // A count of 0 swaps in the gray mask material; any other count clears the material back
        // to the default.
        if (count == 0)
        {
            m_ItemIconImage.material = GlobalDataStore.Inst.GetUIMaskGrayScaleMaterial();
        }
        else
        {
            m_ItemIconImage.material = null;
        }
    }

    /// <summary>
    /// Grays the optional group, the icon and the background; the frame and full icon keep their
    /// look.
    /// </summary>
    public override void SetGrayScale(bool isGrayScale)
    {
        if (m_GraySacleGroup != null)
        {
            m_GraySacleGroup.SetActive(isGrayScale);
        }
        m_ItemIconImage.SetGrayScale(isGrayScale);
        m_BackgroundImage.SetGrayScale(isGrayScale);
    }

    public override void SetUseTooltip(bool isUseTooltip)
    {
        // The icon's raycast target decides whether it receives the long-press input for the
        // tooltip; ResetControls turns it back on.
        m_ItemIconImage.raycastTarget = isUseTooltip;
    }

    public override void SetMyItemData(bool isMyItem)
    {
        m_IsMyItem = isMyItem;
    }

    public override void SetSystemResourceBackground()
    {
        if (m_BackgroundImage == null)
        {
            return;
        }

        m_BackgroundImage.gameObject.SetActive(true);
        m_BackgroundImage.sprite = m_IconFrameSpriteSet.GetSprite(SpriteType.IconBackground_0);
    }

    public override void SetBackground(int rank)
    {
        if (m_BackgroundImage == null)
        {
            return;
        }

        m_BackgroundImage.gameObject.SetActive(true);
        // Backgrounds rely on consecutive sprite types: rank 1 gives IconBackground_1 and rank 3
        // gives IconBackground_1 + 2.
        m_BackgroundImage.sprite = m_IconFrameSpriteSet.GetSprite(SpriteType.IconBackground_1 + (rank - 1));
    }

    /// <summary>
    /// A sprite type from the utility wins. Otherwise, items flagged as framed get a tier
    /// background plus a texture icon, and the rest get a full-size texture.
    /// </summary>
    void SetSprite(int idItem)
    {
        var spriteType = Giant.Util.GetIconSpriteType(idItem);
        if (spriteType != SpriteType.None)
        {
            SetSprite(m_IconSpriteSet.GetSprite(spriteType));
            return;
        }

        if (Datatable.Inst.GetItemIsFrame(idItem))
        {
            int rank = Datatable.Inst.GetItemTier(idItem);
            SetBackground(rank);
            SetItemIcon(idItem);
        }
        else
        {
            SetItemFullIcon(idItem);
        }
    }

    void SetSpriteForEPCard(int idItem, int count)
    {
        // For EP cards the sprite type depends on both id and count; when there is none, the item
        // falls back to a tier background plus a texture icon.
        var spriteType = Giant.Util.GetCurrencyCardSpriteType(idItem, count);
        if (spriteType == SpriteType.None)
        {
            int rank = Datatable.Inst.GetItemTier(idItem);
            SetBackground(rank);
            SetItemIcon(idItem);
        }
        else
        {
            SetSprite(m_IconSpriteSet.GetSprite(spriteType));
        }
    }

    void SetItemIcon(int idItem)
    {
        if (m_ItemIconImage == null)
        {
            return;
        }

        // The icon is loaded as a texture by the name stored for the item in the data table.
        var itemIcon = Datatable.Inst.GetItemIcon(idItem);
        SetTexture(itemIcon);
    }

    void SetItemFullIcon(int idItem)
    {
        if (m_ItemFullIconImage == null)
        {
            return;
        }

        var itemIcon = Datatable.Inst.GetItemIcon(idItem);
        SetFullTexture(itemIcon);
    }

    void SetInscriptionIcon(int idInscription)
    {
        if (m_ItemIconImage == null)
        {
            return;
        }

        // An inscription id missing from the table leaves the icon hidden after the reset.
        if (Datatable.Inst.dtInscriptionData.ContainsKey(idInscription) == false)
        {
            return;
        }

        var dt = Datatable.Inst.dtInscriptionData[idInscription];

        SetTexture(dt.ImageRes);
    }

    void SetGiantIcon(int idGiant)
    {
        // A missing giant row or missing character row leaves the icon hidden, although the giant
        // frame is still set by SetGiant.
        if (Datatable.Inst.dtGiantData.ContainsKey(idGiant) == false)
        {
            return;
        }

        var dt = Datatable.Inst.dtGiantData[idGiant];

        if (Datatable.Inst.dtCharData.ContainsKey(dt.CharID) == false)
        {
            return;
        }

        var dtChar = Datatable.Inst.dtCharData[dt.CharID];

        // 텍스쳐가 비동기 로딩이 끝나지 않으면 텍스쳐가 새로 바뀌지 않음
        SetFaceSprite(AssetBundleManager.Inst.GetFaceSprite(dtChar.FaceImage));
    }

    void SetTexture(string fileName)
    { 
        if (m_ItemIconImage == null)
        {
            return;
        }

        m_ItemIconImage.gameObject.SetActive(true);
        // The uvRect is reset to the whole texture before the new load starts.
        m_ItemIconImage.uvRect = new Rect(Vector2.zero, Vector2.one);
        m_ItemIconImage.AsyncLoadTexture(fileName);
    }

    void SetFullTexture(string fileName)
    {
        if (m_ItemFullIconImage == null)
        {
            return;
        }

        m_ItemFullIconImage.gameObject.SetActive(true);
        m_ItemFullIconImage.uvRect = new Rect(Vector2.zero, Vector2.one);
        m_ItemFullIconImage.AsyncLoadTexture(fileName);
    }

    void SetSprite(Sprite sprite)
    {
        if (m_ItemIconImage == null)
        {
            return;
        }

        // A null sprite leaves the icon hidden, as ResetControls left it.
        if (sprite == null)
        {
            return;
        }

        m_ItemIconImage.gameObject.SetActive(true);
        Giant.Util.SetSprite(m_ItemIconImage, sprite);
    }

    void SetFullSprite(Sprite sprite)
    {
        if (m_ItemFullIconImage == null)
        {
            return;
        }

        if (sprite == null)
        {
            return;
        }

        m_ItemFullIconImage.gameObject.SetActive(true);
        Giant.Util.SetFaceSprite(m_ItemFullIconImage, sprite, ImageFillOrigin.Top);
    }

    void SetFaceSprite(Sprite sprite)
    {
        if (m_ItemIconImage == null)
        {
            return;
        }

        if (sprite == null)
        {
            return;
        }

        m_ItemIconImage.gameObject.SetActive(true);
        // Face sprites are fitted from the top of the image rather than set like ordinary icons.
        Giant.Util.SetFaceSprite(m_ItemIconImage, sprite, ImageFillOrigin.Top);
    }

    void SetItemFrame(int idItem)
    {
        if (m_ItemFrameImage == null)
        {
            return;
        }
        
        // Frame sprites are consecutive from IconFrame_0, so tier 2 picks IconFrame_0 + 1; items
        // not flagged for a frame keep it hidden.
        if (Datatable.Inst.IsShowItemFrame(idItem))
        {
            int rank = Datatable.Inst.GetItemTier(idItem);
            m_ItemFrameImage.gameObject.SetActive(true);
            m_ItemFrameImage.sprite = m_IconFrameSpriteSet.GetSprite(SpriteType.IconFrame_0 + (rank - 1));
        }
    }

    void SetRankFrame(int rankFrame)
    {
        if (m_ItemFrameImage == null)
        {
            return;
        }

        if (rankFrame <= 0)
        {
            return;
        }

        m_ItemFrameImage.gameObject.SetActive(true);
        m_ItemFrameImage.sprite = m_IconFrameSpriteSet.GetSprite(SpriteType.IconFrame_0 + (rankFrame - 1));
    }

    void SetGiantFrame()
    {
        // Giants use rank frame 7, which resolves to IconFrame_0 + 6.
        SetRankFrame(7);
    }

    void SetHeroFrame(int rank)
    {
        SetRankFrame(rank);
    }

    void SetInscriptionFrame()
    {
        if (m_ItemFrameImage == null)
        {
            return;
        }

        m_ItemFrameImage.gameObject.SetActive(true);
        m_ItemFrameImage.sprite = m_IconFrameSpriteSet.GetSprite(SpriteType.IconFrame_Inscription);
    }

    void SetCount(int count, string SetCountFormat)
    {
        if (m_ItemCountText == null)
        {
            return;
        }

        // Counts of 1 or less show no text, so a single item carries no number.
        if (count <= 1)
        {
            return;
        }

        // A non-empty format receives the count as its only argument, e.g. "x{0}" with 5 gives
        // "x5".
        if (!string.IsNullOrEmpty(SetCountFormat))
        {
            m_ItemCountText.text = AL.Util.StringFormat(SetCountFormat, count);
        }
        else
        {
            m_ItemCountText.text = count.ToString();
        }
    }

    void SetCount(int haveCount, int requiredCount)
    {
        if (m_ItemCountText == null)
        {
            return;
        }

        // The have count is tinted only when it falls short of the required count.
        m_ItemCountText.text = AL.Util.StringFormat(
            haveCount < requiredCount ? "<color=#ff0054>{0}</color> / {1}" : "{0} / {1}",
            haveCount, requiredCount);

        if (haveCount == 0)
        {
            m_ItemIconImage.material = GlobalDataStore.Inst.GetUIMaskGrayScaleMaterial();
        }
        else
        {
            m_ItemIconImage.material = null;
        }
    }

    /// <summary>
    /// 컨트롤러 초기화
    /// </summary>
    void ResetControls()
    {
        if (m_BackgroundImage != null)
        {
            m_BackgroundImage.gameObject.SetActive(false);
            m_BackgroundImage.SetGrayScale(false);
        }

        if (m_ItemIconImage != null)
        {
            m_ItemIconImage.gameObject.SetActive(false);
            m_ItemIconImage.SetGrayScale(false);
            m_ItemIconImage.transform.localScale = Vector3.one;
        }

        if (m_ItemFullIconImage != null)
        {
            m_ItemFullIconImage.gameObject.SetActive(false);
            m_ItemFullIconImage.SetGrayScale(false);
            m_ItemFullIconImage.transform.localScale = Vector3.one;
        }

        if (m_ItemFrameImage != null)
        {
            m_ItemFrameImage.gameObject.SetActive(false);
        }

        if (m_ItemCountText != null)
        {
            m_ItemCountText.text = string.Empty;
            m_ItemCountText.color = m_OriginalCountTextColor;
        }
        m_ItemIconImage.raycastTarget = true;

        // 0 means no item; setters that know an id assign it after this reset.
        idItem = 0;

        // 기본적으로 내 아이템이라고 둠, 따로 세팅을 하지 않았을 때를 대비해서 기본세팅이 중요함
        m_IsMyItem = true;
    }

    public void OnLongDownItem()
    {
        // The tooltip type follows m_IsMyItem and is anchored to the frame image, using the id
        // from the last setter that assigned one.
        TooltipManager.Inst.ShowTooltip(m_IsMyItem ? TooltipType.Item : TooltipType.NotInventoryItem, m_ItemFrameImage.rectTransform, idItem);
    }

    public void OnLongUpItem()
    {
        TooltipManager.Inst.HideTooltip(TooltipType.Item);
    }
}
