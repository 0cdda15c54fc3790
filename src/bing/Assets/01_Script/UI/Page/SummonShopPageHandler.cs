/*
 * Rotates a display through the goods in one group that are flagged as main items and resolve to a
 * hero. For each one it shows that hero's character image, detail view and base item. SetData
 * loads the group and restarts a looping coroutine, and each tick advances to the next qualifying
 * entry, wrapping around. Stop releases the image mover and halts the loop.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using static Datatable;
using AL;

    public class SummonShopPageHandler : MonoBehaviour
    {
        [SerializeField]
        CharacterImageMover m_CharacterImageMover;
        [SerializeField]
        CharacterDetailViewItem m_CharacterDetailViewItem;
        [SerializeField]
        HeroBaseItem m_HeroBaseItem;

        WaitForSeconds m_WaitAction;
        List<Datatable.GoodsDesc> m_List;

        int m_CurrentIndex;
        int m_CurrentHeroID;

        private void Awake()
        {
            // Each change is held for the configured replace duration plus 0.3 seconds.
            m_WaitAction = new WaitForSeconds(Datatable.Inst.settingData.LobbyCharacterReplaceDurationSec + 0.3f);
        }

        public void Close()
        {
            m_CharacterDetailViewItem.HideAndRelease();
        }

        public void SetData(int idGoods)
        {
            m_List = Datatable.Inst.GetGoodsDescGroup(idGoods);
            StopAllCoroutines();
            StartCoroutine("LoadCharacter");
        }

        public void Stop()
        {
            m_CharacterImageMover.Release();
            StopAllCoroutines();
        }

        private IEnumerator LoadCharacter()
        {
            // Starting at -1 makes the first search begin at index 0.
            m_CurrentIndex = -1;
            while (true)
            {
                ChangeMainItem();
                yield return m_WaitAction;
            }
        }

        void ChangeMainItem()
        {
            m_CurrentIndex = FindNextMainItem();
            ChangeHero();
        }

        int FindNextMainItem()
        {
            // Searches forward from just after the current entry, then wraps. With 4 entries and
            // current 2, it checks 3, then 0, 1 and 2.
            for (int i = m_CurrentIndex + 1; i < m_List.Count; ++i)
            {
                m_CurrentHeroID = GetHeroID(m_List[i]);
                if (m_CurrentHeroID > 0)
                    return i;
            }

            for (int i = 0; i <= m_CurrentIndex; ++i)
            {
                m_CurrentHeroID = GetHeroID(m_List[i]);
                if (m_CurrentHeroID > 0)
                    return i;
            }

            // Nothing qualifies, so m_CurrentHeroID keeps the last checked result, which is not
            // positive.
            return -1;
        }

        int GetHeroID(GoodsDesc data)
        {
            // Entries not flagged as main items yield 0, so the search skips them.
            if (data.IsMainItem != 1)
                return 0;

            return Datatable.Inst.GetDecidedHeroIDByItem(data.ItemID);
        }

        void ChangeHero()
        {
            Datatable.HeroData heroData;
            if (Datatable.Inst.dtHeroData.TryGetValue(m_CurrentHeroID, out heroData))
            {
                int charID = heroData.CharID;

                m_CharacterImageMover.ChangeCharacter(charID);
                m_CharacterDetailViewItem.Show(charID, false);
            }
            else
            {
                // An unknown hero ID clears the character with 0, yet m_HeroBaseItem still
                // receives the ID.
                m_CharacterImageMover.ChangeCharacter(0);
                m_CharacterDetailViewItem.HideAndRelease();
            }

            m_HeroBaseItem.SetData(m_CurrentHeroID);
        }
    }
