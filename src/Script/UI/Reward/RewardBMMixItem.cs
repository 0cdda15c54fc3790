/*
 * Renders a BM mix reward icon whose look is packed into one decimal integer. SetBMMix splits that
 * integer into digit fields that pick the frame, background, main icon, side badge, evolution
 * stars and count text from a SpriteSet. Several setters write the same main icon image in turn,
 * so later ones override earlier ones. Long-press handlers show and hide an item tooltip for the
 * ID that SetBMMix stored.
 */
using UnityEngine;

public class RewardBMMixItem : RewardItem
{
    [SerializeField]
    private STImage m_FrameImage = null;

    [SerializeField]
    private STImage m_BackgroundImage = null;

    [SerializeField]
    private STImage m_IconImage = null;

    [SerializeField]
    private STImage m_SideIconImage = null;

    [SerializeField]
    private SpriteSet m_SpriteSet = null;

    [SerializeField]
    private STText m_CountText = null;

    [SerializeField]
    private EvoStarItem m_EvoStarItem = null;


    /// <summary>
    /// BM 铸成数据设定
    /// 상황에 따른 색상과 이미지 변경
    /// </summary>
    /// <param name="idItem">아이템ID</param>
    /// <param name="count">개수</param>
    public override void SetBMMix(int idItem, int data, int count)
    {
        // Kept for OnLongDownItem, which opens the tooltip for this ID.
        this.idItem = idItem;
        // Fields of data: type is everything from the 10^8 place up, group is the 10^5 and 10^4
        // digits, role is the 10^3 and 10^2 digits, evo is the tens digit and rank is the units
        // digit. For example, 301020531 gives type 3, group 2, role 5, evo 3 and rank 1.
        var type = (BMIconType)(data / 100000000);
        // A type matching no case leaves the side badge, frame and background as earlier calls
        // left them.
        switch(type)
        {
            case BMIconType.HeroRandom:
                SetSideIcon(BMMixSideIconType.Random);
                SetHero();
                break;
            case BMIconType.HeroSelect:
                SetSideIcon(BMMixSideIconType.Select);
                SetHero();
                break;
            case BMIconType.CoreRandeom:
                SetSideIcon(BMMixSideIconType.Random);
                SetCoreRank(data % 10);
                break;
            case BMIconType.CoreSelect:
                SetSideIcon(BMMixSideIconType.Select);
                SetCoreRank(data % 10);
                break;
        }

        // Group and role both overwrite m_IconImage after the type case, so a nonzero role beats a
        // nonzero group, which beats the hero or core icon; a zero field keeps the earlier icon.
        SetGroup(data % 1000000 / 10000);//영웅군

        SetRole(data % 10000 / 100); //객체 // 분류

        SetEvo(data % 100 / 10); //단계

        SetCount(count);
    }

    private void SetCount(int count)
    {
        if (count <= 1)
        {
            m_CountText.text = string.Empty;
            return;
        }
        m_CountText.text = count.ToString();
    }

    void SetCoreRank(int rank)
    {
        m_IconImage.sprite = m_SpriteSet.GetSprite(SpriteType.BM_Mix_Core_Icon);
        // Rank is added to the base enum value, so rank 0 uses BM_Mix_Core_BG itself and rank 2
        // uses the second entry after it.
        m_BackgroundImage.sprite = m_SpriteSet.GetSprite((SpriteType)(SpriteType.BM_Mix_Core_BG + rank));
        m_FrameImage.sprite = m_SpriteSet.GetSprite((SpriteType)(SpriteType.BM_Mix_Core_Frame + rank));
    }
    
    void SetHero()
    {
        m_IconImage.sprite = m_SpriteSet.GetSprite(SpriteType.BM_Mix_Hero_Icon);
        m_BackgroundImage.sprite = m_SpriteSet.GetSprite(SpriteType.BM_Mix_Default_BG);
        m_FrameImage.sprite = m_SpriteSet.GetSprite(SpriteType.BM_Mix_Default_Frame);
    }

    void SetSideIcon(BMMixSideIconType type)
    {
        // None hides the badge, and the switch then leaves its sprite unchanged.
        m_SideIconImage.gameObject.SetActive(type != BMMixSideIconType.None);
        switch (type)
        {
            case BMMixSideIconType.Select:
                m_SideIconImage.sprite = m_SpriteSet.GetSprite(SpriteType.BM_Mix_Select_Icon);
                break;
            case BMMixSideIconType.Random:
                m_SideIconImage.sprite = m_SpriteSet.GetSprite(SpriteType.BM_Mix_Random_Icon);
                break;
        }
    }

    /// <summary>
    /// 아이템 ID로 보이는 영웅군 셋팅
    /// </summary>
    private void SetGroup(int group)
    {
        if (group == 0)
        {
            return;
        }
        // Group 1 maps to HeroGroup_Attack, and each higher group maps to the next sprite type.
        m_IconImage.sprite = m_SpriteSet.GetSprite((SpriteType)(SpriteType.HeroGroup_Attack + (group - 1)));
    }

    /// <summary>
    /// 아이템 ID로 보이는 객체(Role) 셋팅
    /// </summary>
    private void SetRole(int role)
    {
        if (role == 0)
        {
            return;
        }
        // Role 1 maps to Icon_Role_All itself.
        m_IconImage.sprite = m_SpriteSet.GetSprite((SpriteType)(SpriteType.Icon_Role_All + (role - 1)));
    }

    /// <summary>
    /// 아이템 ID로 보이는 진화 셋팅
    /// </summary>
    private void SetEvo(int evo)
    {
        // The star display is optional; without it the evo field is ignored.
        if(m_EvoStarItem != null)
        {
            m_EvoStarItem.SetEvo(evo);
        }
    }

    public void OnLongDownItem()
    {
        // Anchors the tooltip to the frame's RectTransform.
        TooltipManager.Inst.ShowTooltip(TooltipType.Item, m_FrameImage.rectTransform, idItem); 
    }

    public void OnLongUpItem()
    {
        TooltipManager.Inst.HideTooltip(TooltipType.Item);
    }
}
