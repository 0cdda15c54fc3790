/*
 * Fills a PVP battle-log panel for one side with hero slots from an object pool. UpdateData first
 * returns all earlier slots through Clear, then picks the attacker's or defender's heroes,
 * nickname and grade from the log. One pooled item is filled per hero, in the dictionary's
 * enumeration order, and empty slots pad the list up to FormHero.Max, e.g. 3 heroes with a maximum
 * of 5 give 3 filled and 2 empty slots.
 */
using DatatableKey;
using System.Collections.Generic;
using UnityEngine;

public class PvpHeroList : MonoBehaviour
{
    [SerializeField] private GameObject m_HeroItemPrefab = null;
    [SerializeField] private Transform  m_HeroParent = null;
    [SerializeField] private STImage    m_ImageBG = null;
    [SerializeField] private SpriteSet  m_SpriteSetHeroSkillListBG = null;
    [SerializeField] private STText     m_TextNickname = null;
    [SerializeField] private PvpGradeItem m_PvpGradeItem = null;

    /// <summary>
    /// Every item popped from the pool, kept so Clear can push them back.
    /// </summary>
    private List<GameFormEditCharListItem> m_ItemList = new List<GameFormEditCharListItem>();

    public void UpdateData(bool isAttackSide, PvpUserLog userLog, bool isMyData, bool isWin)
    {
        Clear();
        Dictionary<int, UserHero> show_list;

        if (isAttackSide)
        {
            show_list = userLog.userHero;
            m_TextNickname.text = userLog.GetUserNickname();
            m_PvpGradeItem.SetData(userLog.userGrade);
        }
        else
        {
            show_list = userLog.enemyHero;
            m_TextNickname.text = userLog.GetEnemyNickname();
            m_PvpGradeItem.SetData(userLog.enemyGrade);
        }

        // The viewer's own side is colored with the Base color, the other side with Default.
        m_TextNickname.color = GlobalDataStore.Inst.GetGameColor(isMyData ? ColorType.Base : ColorType.Default);

        if (isWin)
            m_ImageBG.sprite = m_SpriteSetHeroSkillListBG.GetSprite(SpriteType.Hero_SkillListItem_BG_0);
        else
            m_ImageBG.sprite = m_SpriteSetHeroSkillListBG.GetSprite(SpriteType.Hero_SkillListItem_BG_1);

        var userHero = show_list.GetEnumerator();

        int count = 0;
        while (userHero.MoveNext())
        {
            GameFormEditCharListItem item = GameObjectPool.Pop(m_HeroItemPrefab, parent: m_HeroParent, resetLocalTransform: false).GetComponent<GameFormEditCharListItem>();
            m_ItemList.Add(item);

            if (count < show_list.Count)
            {
                item.Init(true, count, null);
                item.SetPvpHero(userHero.Current.Key, userHero.Current.Value);
            }

            count++;
        }

        // If a side has FormHero.Max heroes or more, no empty slots are added.
        for (int i = show_list.Count; i < (int)FormHero.Max; ++i)
        {
            GameFormEditCharListItem item = GameObjectPool.Pop(m_HeroItemPrefab, parent: m_HeroParent, resetLocalTransform: false).GetComponent<GameFormEditCharListItem>();
            item.Init(true, i, null);
            m_ItemList.Add(item);
            item.SetEmpty();
        }
    }

    public void Clear()
    {
        var landObj = m_ItemList.GetEnumerator();
        while (landObj.MoveNext())
        {
            // Grayscale is reset before the item goes back to the pool, so a reused slot does not
            // start grayed.
            landObj.Current.SetGrayScale(false);
            GameObjectPool.Push(landObj.Current.gameObject);
        }
        m_ItemList.Clear();
    }
}
