/*
 * Fills one base-raid list entry with the target's combat power, resource icon and amount, level,
 * name and tower row, plus a countdown for battle entries. SetData creates tower items the first
 * time a slot needs one and reuses or hides them on later calls. The raid end time is kept in a
 * field so OnEnable can restart the countdown, because Unity stops coroutines when the object is
 * deactivated.
 */
using UnityEngine;

public class GameFormEditBaseRaidInfoItem : MonoBehaviour
{
    [SerializeField]
    private STImage m_ResourceImage;
    [SerializeField]
    private STImage m_RemainTimeImage;

    [SerializeField]
    private STText m_ResourceText;
    [SerializeField]
    private STText m_RemainTimeText;

    [SerializeField]
    private STText m_CombatPointText;
    [SerializeField]
    private STText m_UserLevelText;
    [SerializeField]
    private STText m_UserNameText;

    [SerializeField]
    private Transform[]     m_EmptyTowerTransforms;
    [SerializeField]
    private GameObject          m_TowerListItemPrefab;
    [SerializeField]
    private float           m_TowerScaleFactor;

    [SerializeField]
    private SpriteSet       m_IconSpriteSet;

    private TowerListItem[] m_TowerListItems;

    private long        m_RaidJoinEndTime;
    private Coroutine   m_CheckRemainTimeCoroutine;

    private void OnEnable()
    {
        // Deactivation already stopped the old coroutine, so the stale handle is dropped rather
        // than passed to StopCoroutine.
        m_CheckRemainTimeCoroutine = null;
        if(m_RemainTimeText.gameObject.activeSelf && m_RaidJoinEndTime > 0)
        {
            StartCheckTime();
        }
    }

    public void SetData(GiantEPData data)
    {
        GiantPlantData plantData = data.baseRaid.mainPlant;

        m_CombatPointText.text = Datatable.Inst.GetCombatPointString(data.combatPoint);

        // Resource ids are taken as 1-based and mapped onto consecutive sprite types, e.g.
        // idResource 3 gives SpriteResourceIcon_01 + 2.
        m_ResourceImage.sprite = m_IconSpriteSet.GetSprite((SpriteType)((int)SpriteType.SpriteResourceIcon_01 + (int)plantData.idResource - 1));
        m_ResourceText.text = AL.Util.StringFormat("+ {0}", data.baseRaid.totalResource);

        if (m_TowerListItems == null)
        {
            m_TowerListItems = new TowerListItem[m_EmptyTowerTransforms.Length];
        }

        // Caps towers at the number of slots, e.g. 5 sockets with 4 transforms shows 4.
        int towerCount = Mathf.Min(plantData.towerSocket.Count, m_EmptyTowerTransforms.Length);
        for (int i = 0; i < m_TowerListItems.Length; ++i)
        {
            // The socket value is the key into the tower dictionary; -1 marks slots past the count
            // and is never looked up.
            int towerPos = i < towerCount ? plantData.towerSocket[i] : -1;
            if (i < towerCount && data.baseRaid.tower.ContainsKey(towerPos))
            {
                if (m_TowerListItems[i] == null)
                {
                    // Every item is parented to the first slot's parent at each slot's
                    // localPosition, so all slots need to share that parent.
                    GameObject towerObj = Giant.Util.Instantiate(m_TowerListItemPrefab, m_EmptyTowerTransforms[i].localPosition, Quaternion.identity, Vector3.one * m_TowerScaleFactor, m_EmptyTowerTransforms[0].parent);
                    m_TowerListItems[i] = towerObj.GetComponent<TowerListItem>();
                }
                m_TowerListItems[i].SetTowerData(data.baseRaid.tower[towerPos]);
                m_TowerListItems[i].gameObject.SetActive(true);
            }
            else
            {
                if (m_TowerListItems[i] != null)
                {
                    m_TowerListItems[i].gameObject.SetActive(false);
                }
            }
        }

        m_UserLevelText.text = data.baseRaid.level.ToString();
        m_UserNameText.text = data.baseRaid.GetNickname();

        // Categories other than these two leave the countdown state as it was.
        switch((EP_CATEGORY)data.category)
        {
        case EP_CATEGORY.PVP_BASE_BATTLE:
            {
                m_RaidJoinEndTime = data.baseRaid.raidJoinEndTime;
                StartCheckTime();
            }
            break;
        case EP_CATEGORY.PVP_BASE_REVENGE:
            {
                m_RaidJoinEndTime = 0;
                HideTime();
            }
            break;
        }
    }

    private void HideTime()
    {
        m_RemainTimeImage.gameObject.SetActive(false);
        m_RemainTimeText.gameObject.SetActive(false);
    }

    private void StartCheckTime()
    {
        // Stopping the previous countdown first keeps two coroutines from writing to the same
        // text.
        if(m_CheckRemainTimeCoroutine != null)
        {
            StopCoroutine(m_CheckRemainTimeCoroutine);
        }
        m_CheckRemainTimeCoroutine = StartCoroutine(Giant.Util.CheckRemainTime(m_RemainTimeText, m_RaidJoinEndTime));
    }
}
