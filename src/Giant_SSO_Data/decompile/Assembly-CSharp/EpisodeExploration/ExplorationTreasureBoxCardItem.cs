/*
 * Shows a treasure-box card on the exploration board and plays its opening sequence. SetData runs
 * the base setup, then Init resets gray scale, running tweens and the open effect so a reused card
 * drops any earlier animation. SetFever then picks the background and backlight, and only
 * TREASURE_NORMAL cards get a closed or opened box sprite for their grade. PlayReleaseAnimation
 * starts the punch scale, the background gray fade and the box-open tween together. It then hands
 * the card's items, minus those named in the given ID list, to TreasureBoxRewardPanelLinker for
 * the reward display.
 */
using System.Collections.Generic;
using STDOTweenExtensions;
using STExtensions;

public class ExplorationTreasureBoxCardItem : ExplorationCardItem
{
    [UnityEngine.SerializeField]
    private STImage m_backgroundImage;

    [UnityEngine.SerializeField]
    private STImage m_backlightImage;

    [UnityEngine.SerializeField]
    private STImage m_treasureBoxImage;

    [UnityEngine.SerializeField]
    private STEffectGenerator m_OpenEffect;

    /// <summary>
    /// Buffer that PlayRewardAnimation clears and refills on each call; the same list instance is
    /// then passed to the reward panel every time.
    /// </summary>
    private List<GiantRewardData> m_TempRewardList = new List<GiantRewardData>();

    /// <summary>
    /// 핵소환권 수량.
    /// </summary>
    public int coreSummonCount
    {
        get
        {
            int count = 0;
            // Counts entries, not quantities: two CORE_SUMMON entries of quantity 5 each give 2.
            foreach (GiantEPItemData item in epData.item.Values)
            {
                if (Datatable.Inst.GetItemType(item.idItem) == ITEM_TYPE.CORE_SUMMON)
                {
                    count++;
                }
            }

            return count;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // 보물 상자 카드는 동시에 터치하는 애니메이션을 재생해야 합니다.
        m_touchButton.SetIsChainTouch(true);
    }

    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);

        // Init must run before the sprite setters, because it removes gray scale that
        // SetTreasureNormalData may turn back on for cleared cards.
        Init();
        SetFever();

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;

        // For other categories only the fever background and backlight are set, and the box sprite
        // stays as it was.
        if (category == EP_CATEGORY.TREASURE_NORMAL)
        {
            SetTreasureNormalData();
        }
    }

    /// <summary>
    /// 이펙트 정지.
    /// </summary>
    public override void StopEffect()
    {
        m_OpenEffect.Stop();
    }

    /// <summary>
    /// 보물상자 Release 애니메이션 재생.
    /// </summary>
    /// <param name="ids">보상 ID 목록.</param>
    public void PlayReleaseAnimation(List<int> ids)
    {
        // All three animations start in this one call; the box only switches to its opened sprite
        // when DoBoxOpen invokes its callback.
        m_rectTransformRef.DOSTPunchScaleXY(-0.5f, -0.5f, 0.75f);
        m_backgroundImage.DOGrayScale(0.75f);
        PlayTreasureBoxOpenAnimation();
        PlayRewardAnimation(ids);
    }

    /// <summary>
    /// 초기화.
    /// </summary>
    private void Init()
    {
        m_backgroundImage.SetGrayScale(false);
        m_treasureBoxImage.SetGrayScale(false);
        // The card's own tweens are stopped where they are, while the box transform's tweens are
        // completed rather than left midway.
        m_rectTransformRef.DOKill(false);
        m_treasureBoxImage.transform.DOKill(true);
        m_OpenEffect.Stop();
    }

    /// <summary>
    /// 보물상자 오픈 애니메이션 재생.
    /// </summary>
    private void PlayTreasureBoxOpenAnimation()
    {
        m_treasureBoxImage.transform.DoBoxOpen(
            () =>
            {
                // The effect and the opened, grayed sprite are applied together from the open
                // tween's callback, not when the release starts.
                m_OpenEffect.Play();
                SetOpenTreasureBoxSprite();
            }
        );
    }

    /// <summary>
    /// 보물상자 보상 연출 애니메이션 재생.
    /// </summary>
    /// <param name="ids">보상 ID 목록.</param>
    private void PlayRewardAnimation(List<int> ids)
    {
        m_TempRewardList.Clear();
        // 랜덤 핵소환권을 미리 얻은 경우 당첨된 핵소환권은 보충하지 않습니다.
        bool hasRandomCore = ids != null && ids.Contains(99);

        foreach (GiantEPItemData ePItemData in epData.item.Values)
        {
            // 서버에서 넘어온 보물 상자 결과를 제외한 나머지 아이템들을 보여줍니다.
            int idItem = ePItemData.idItem;
            ITEM_TYPE itemType = Datatable.Inst.GetItemType(ePItemData.idItem);

            // IDs in the list are skipped, and if the list contains 99, every CORE_SUMMON item is
            // skipped as well. For example, ids {99} with a normal item A and a core-summon item B
            // leaves only A.
            if (ids != null && ids.Contains(idItem))
            {
                continue;
            }

            if (hasRandomCore && itemType == ITEM_TYPE.CORE_SUMMON)
            {
                continue;
            }

            // The reward type is looked up from the item ID, and the quantity is taken from the
            // card's item data as is.
            m_TempRewardList.Add(new GiantRewardData(Giant.Util.GetRewardTypeNameByIDItem(ePItemData.idItem),
                            ePItemData.idItem,
                            ePItemData.quantity));
        }

        // 보물 상자 보상 연출을 보여줍니다.
        TreasureBoxRewardPanelLinker.inst.Show(new TreasureBoxRewardPanelLinker.TreasureBoxRewardData(m_epData.grade,
                        m_treasureBoxImage.transform.position,
                        m_TempRewardList));
    }

    /// <summary>
    /// 피버권. 아이템 설정.
    /// </summary>
    private void SetFever()
    {
        // Fever cards use the fever background and hide the backlight; normal cards use the normal
        // background and show it.
        if (m_epData.isFever == true)
        {
            m_backgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardBackground_Fever);
            m_backlightImage.gameObject.SetActive(false);
        }
        else
        {
            m_backgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardBackground_Normal);
            m_backlightImage.gameObject.SetActive(true);
        }
    }

    /// <summary> 보물상자 카드 일반 데이터 셋팅 </summary>
    private void SetTreasureNormalData()
    {
        int grade = m_epData.grade;

        // Sprite indexes count up from the grade-1 sprite, e.g. grade 3 picks
        // IconCard_Treasure_Opened_1 + 2 when cleared, or IconCard_Treasure_Normal_1 + 2 when not.
        if (m_epData.clear)
        {
            // 클리어 카드는 배경과 아이콘 둘다 회색조
            m_backgroundImage.SetGrayScale(true);
            m_treasureBoxImage.SetGrayScale(true);
            m_backlightImage.gameObject.SetActive(false);
            m_treasureBoxImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.IconCard_Treasure_Opened_1 + (grade - 1));
        }
        else
        {
            // 미클리어 카드 기본 설정
            m_backlightImage.gameObject.SetActive(true);
            m_treasureBoxImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.IconCard_Treasure_Normal_1 + (grade - 1));
        }
    }

    /// <summary> 보물상자 아이콘이 열린 버전으로 변경됨. </summary>
    private void SetOpenTreasureBoxSprite()
    {
        int grade = m_epData.grade;

        // Grays the box and swaps in the opened sprite for its grade, like a cleared card, but
        // leaves the background and backlight unchanged.
        m_treasureBoxImage.SetGrayScale(true);
        m_treasureBoxImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.IconCard_Treasure_Opened_1 + (grade - 1));
    }
}
