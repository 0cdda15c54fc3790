/*
 * Hosts one pooled RewardItem child and swaps it for another prefab whenever a call needs a
 * different kind (default, hero, core or mixed), remembering the current kind so repeated calls
 * reuse the same child. SetReward maps a reward's type string to one of the typed setters. Each
 * setter first makes sure the right child exists, then forwards to the matching RewardItem hook
 * and returns this so calls can be chained. Select and summon items are redirected to hero, core
 * or mixed children by decoding the item's Val1, and the flag-style setters apply to whatever
 * child is present.
 */
using AL;
using DG.Tweening;
using STDOTweenExtensions;
using UnityEngine;

public class RewardItemSlotItem : STScrollRectItem
{
    /// <summary>
    /// Null until the first setter runs; afterwards it is the child popped for
    /// m_CurrentRewardPrefabType.
    /// </summary>
    private RewardItem m_RewardItem;

    public int idItem
    {
        get
        {
            if(m_RewardItem == null)
            {
                return 0;
            }

            return m_RewardItem.idItem;
        }
    }

    public RewardItemSlotItem SetReward(GiantRewardData reward, bool systemResourceBG = false)
    {
        // A type string not listed here leaves the slot unchanged.
        switch (reward.type)
        {
            case "energy":
            case "gold":
            case "ether":
            case "ethereum":
            case "dungeonToken":
            case "item":
            case "cash":
            case "darkether":
            case "lumber":
            case "cubic":
            case "exp":
            case "arenaCurrency":
            case "guildPoint":
            case "guildCoin":

                SetItem(reward.id, reward.value);

                // Currency and item rewards get the system background only when the reward itself
                // is flagged as a system resource. The fever star and hero-exp cases below need
                // only the caller's flag, and core or hero rewards never get it.
                if (systemResourceBG && reward.isSystemResource)
                {
                    m_RewardItem.SetSystemResourceBackground();
                }

                break;

            case "feverStar":

                SetFeverStar(reward.value);

                if (systemResourceBG)
                {
                    m_RewardItem.SetSystemResourceBackground();
                }

                break;

            case "heroExp":

                SetSprite(SpriteType.Icon_HeroExp, 0, reward.value);

                if (systemResourceBG)
                {
                    m_RewardItem.SetSystemResourceBackground();
                }

                break;
            case "core":
                SetCore(reward.id, reward.value);
                break;
            // Inscription rewards are drawn as the hero with the reward's id.
            case "inscription":
            case "hero":
                SetHero(reward.id);
                break;
        }

        return this;
    }

    public RewardItemSlotItem ShowTreasureAnimation(Vector3 targetScale)
    {
        // Grows from zero to 1.5 times the target in 0.15 seconds, and the second tween, passed
        // through OnCompleteAppend, settles it at the target over 0.1 seconds.
        transform.localScale = Vector3.zero;

        transform.DOScale(targetScale * 1.5f, 0.15f).OnCompleteAppend(() => transform.DOScale(targetScale, 0.1f));

        return this;
    }

    public RewardItemSlotItem SetRandomItem(string iconName)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetRandomItem(iconName);
        return this;
    }

	/// <summary>
	/// This and the next two setters use m_RewardItem directly, so a setter that creates the child
	/// must have run first.
	/// </summary>
	public void ShowBonusEffect(bool isShow)
    {
        m_RewardItem.ShowBonusEffect(isShow);
	}
    public void ShowRankEffect(bool isShow)
    {
        m_RewardItem.ShowRankEffect(isShow);
    }
    public void SetRewardItemActive(bool val)
    {
        m_RewardItem.gameObject.SetActive(val);
    }
    /// <summary>
    /// The flag setters below skip the call when no child exists yet, so they only take effect
    /// after a content setter.
    /// </summary>
    public RewardItemSlotItem SetGrayScale(bool isGrayScale)
    {
        if (m_RewardItem != null)
        {
            m_RewardItem.SetGrayScale(isGrayScale);
        }
            
        return this;
    }

    public RewardItemSlotItem SetUnEquipedItem()
    {
        if (m_RewardItem != null)
        {
            m_RewardItem.SetUnEquipedItem();
        }

        return this;
    }

    public RewardItemSlotItem SetUseItemTooltip(bool isUseTooltip)
    {
        if (m_RewardItem != null)
        {
            m_RewardItem.SetUseTooltip(isUseTooltip);
        }

        return this;
    }

    public RewardItemSlotItem SetMyItemData(bool isMyData)
    {
        if (m_RewardItem != null)
        {
            m_RewardItem.SetMyItemData(isMyData);
        }

        return this;
    }

    public RewardItemSlotItem SetItemForGrayMask(int idItem, int count)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetItemForGrayMask(idItem, count);
        return this;
    }

    public RewardItemSlotItem SetItem(int idItem, int count = 0)
    {
        return SetItem(idItem, count, null);
    }

    public RewardItemSlotItem SetItem(int idItem, int count, string countFormat)
    {
        // Ids missing from dtItemBase, other item types, or a zero Val1 all fall through to the
        // default child.
        if (Datatable.Inst.dtItemBase.ContainsKey(idItem))
        {
            Datatable.ItemBase item = Datatable.Inst.dtItemBase[idItem];
            ITEM_TYPE type = (ITEM_TYPE)item.Type;

            if (type == ITEM_TYPE.HERO_SELECT ||
                type == ITEM_TYPE.HERO_SUMMON ||
                type == ITEM_TYPE.CORE_SELECT ||
                type == ITEM_TYPE.CORE_SUMMON)
            {
                if (item.Val1 != 0)
                {
                    // Val1 packs several fields: the part above 100000000 picks the icon type, the
                    // digits below it down to the hundreds give the datatable id, the tens digit
                    // the evo and, for cores, the units digit the rank. For example, Val1 =
                    // 200012345 gives type 2, id 123, evo 4 and rank 5.
                    switch ((BMIconType)(item.Val1 / 100000000))
                    {
                        case BMIconType.HeroDecided:

                            MakeItem(RewardItemPrefabType.Hero);
                            m_RewardItem.SetHero(item.Val1 % 100000000 / 100, item.Val1 % 100 / 10, 0);
                            break;
                        case BMIconType.CoreDecided:
                            MakeItem(RewardItemPrefabType.Core);
                            m_RewardItem.SetCore(item.Val1 % 100000000 / 100, item.Val1 % 10, item.Val1 % 100 / 10, item.ID, count);
                            break;
                        case BMIconType.HeroRandom:
                        case BMIconType.HeroSelect:
                        case BMIconType.CoreRandeom:
                        case BMIconType.CoreSelect:
                            MakeItem(RewardItemPrefabType.BMMix);
                            m_RewardItem.SetBMMix(item.ID, item.Val1, count);
                            break;

                    }
                    // A decoded icon type not handled above returns without touching the current
                    // child.
                    return this;
                }
            }
        }

        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetItem(idItem, count, countFormat);
        return this;
    }

    public RewardItemSlotItem SetItemForEPCard(int idItem, int count)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetItemForEPCard(idItem, count);
        return this;
    }

    public RewardItemSlotItem SetFeverStar(int count)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetFeverStar(count);
        return this;
    }

    public bool SetItemHaveCount(int idItem, int requiredCount)
    {
        MakeItem(RewardItemPrefabType.Default);
        return m_RewardItem.SetItemHaveCount(idItem, requiredCount);
    }

    public bool SetItemRequiredCount(int idItem, int requiredCount)
    {
        MakeItem(RewardItemPrefabType.Default);
        return m_RewardItem.SetItemRequiredCount(idItem, requiredCount);
    }

    public RewardItemSlotItem SetInventoryItem(int idItem)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetInventoryItem(idItem);
        return this;
    }

    public RewardItemSlotItem SetInscription(int idInscriptionData)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetInscription(idInscriptionData);
        return this;
    }

    public RewardItemSlotItem SetPost(string idPost)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetPost(idPost);
        return this;
    }

    public RewardItemSlotItem SetGiant(int idGiant)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetGiant(idGiant);
        return this;
    }

    public RewardItemSlotItem SetSprite(SpriteType spriteType, int rankFrame, int count)
    {
        MakeItem(RewardItemPrefabType.Default);
        m_RewardItem.SetSprite(spriteType, rankFrame, count);
        return this;
    }

    public RewardItemSlotItem SetCore(int idCore)
    {
        MakeItem(RewardItemPrefabType.Core);
        m_RewardItem.SetCore(idCore);
        return this;
    }

    public RewardItemSlotItem SetCore(int idCore, int count)
    {
        MakeItem(RewardItemPrefabType.Core);
        m_RewardItem.SetCore(idCore, count);
        return this;
    }

    /// <summary>
    /// Guards against MakeItem leaving no child, in which case the slot stays empty.
    /// </summary>
    public RewardItemSlotItem SetHero(int idHero)
    {
        MakeItem(RewardItemPrefabType.Hero);

        if (m_RewardItem == null)
            return this;

        m_RewardItem.SetHero(idHero);
        return this;
    } 

    /// <summary>
    /// Starts at None so the first MakeItem call with a real kind always pops a child.
    /// </summary>
    private RewardItemPrefabType m_CurrentRewardPrefabType = RewardItemPrefabType.None;

    private void MakeItem(RewardItemPrefabType type)
    {
        // None is never built, and asking for the current kind keeps the existing child, so its
        // state carries over between setters of the same kind.
        if (type == RewardItemPrefabType.None
         || m_CurrentRewardPrefabType == type)
        {
            return;
        }

        if (m_RewardItem != null)
        {
            // The old child goes back to the pool before the new kind is popped under this
            // transform, so each slot holds at most one child.
            GameObjectPool.Push(m_RewardItem.gameObject);
        }

        m_CurrentRewardPrefabType = type;
        m_RewardItem = GameObjectPool.Pop(RewardItemPrefabManager.Inst.GetPrefab(m_CurrentRewardPrefabType), false, Vector3.zero, Quaternion.identity, true, transform).GetComponent<RewardItem>();
    }

}
