/*
 * Drives the hero main page: it shows the selected hero's detail view, illustration, level and
 * experience, equipment slots, hero-piece progress and skill list, and sends equip and rank-up
 * requests to the server. SetData swaps the hero, rebuilds every section through UpdateUI, plays
 * the win animation and starts a win voice. m_isRunning is set while a request or its success
 * effects are pending, and UpdateData skips refreshing while it is set. Navigation to other pages
 * goes through m_OnChangePageAction, which the owner must register before any button is clicked,
 * since it is invoked without a null check.
 */
using UnityEngine;
using AL;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class UIHeroMainHandler : UIHeroSubPageHandler
{
    #region SerializeFiled

    [SerializeField]
    CharacterDetailViewItem m_CharacterDetailViewItem;

    [SerializeField]
    GameObject m_LockObj;

    [SerializeField]
    STRawImage m_IllustImage;

    [SerializeField]
    EquipItemLinker[] m_EquipItemLinkers;

    [SerializeField]
    STText m_LevelText;

    [SerializeField]
    STText m_ExpText;

    [SerializeField]
    STGauge m_ExpGauge;

    [SerializeField]
    RewardItemSlotItem m_HeroPieceItem;

    [SerializeField]
    STText m_HeroPieceCountText;

    [SerializeField]
    STGauge m_HeroPieceGauge;

    [SerializeField]
    STScrollRect m_SkillScrollRect;

    [SerializeField]
    SkillIconItem m_SkillIconPrefab;

    [SerializeField]
    GameObject m_RankUpBtnObj;

    [SerializeField]
    STEffectGenerator m_LevelUpEffectGenerator;

    [SerializeField]
    STEffectGenerator m_RankUpEffectGenerator;

    [SerializeField]
    GameObject m_EquipItemEffectPrefab;

    [SerializeField]
    Transform m_ShowLabelParent;

    [SerializeField]
    GameObject m_ShowLabelPrefab;
    #endregion SerializeFiled

    /// <summary>
    /// One effect object per slot, created on first use in PlayEquipItem and reused afterwards;
    /// StopFX walks the same six entries.
    /// </summary>
    GameObject[] m_EquipItemEffectObjs = new GameObject[6];

    SoundManagerAudioSource m_Voice;

    /// <summary>
    /// Slot last chosen through OnClickBtn_ItemSlot; DoEquipItem and ShowItemSelect both act on
    /// this index, and it starts at 0.
    /// </summary>
    int m_SelectedItemSlotIndex;

    /// <summary>
    /// Reused buffers of indices into the character's skill set, so UpdateUI_Skill can list learned
    /// skills before unlearned ones without allocating new lists on each refresh.
    /// </summary>
    List<int> m_TempActiveList = new List<int>();
    List<int> m_TempInactiveList = new List<int>();

    /// <summary>
    /// True from the moment an equip or rank-up request is sent until its success effect starts,
    /// the request fails, or StopFX runs.
    /// </summary>
    bool m_isRunning;

    System.Action<int, int, int> m_OnChangePageAction;

    protected override void OnDisable()
    {
        base.OnDisable();

        // 음성 재생 중지.
        if (m_Voice != null)
        {
            // The source is released here so that a later SetData does not stop a voice that has
            // already been stopped.
            m_Voice.Stop();
            m_Voice = null;
        }
        // 재생 중인 효과들 중지.
        StopFX();
    }

    public override void Close()
    {
        m_CharacterDetailViewItem.HideAndRelease();
        ShowItemSelect(false);
    }

    public override void SetData(HeroListItem item)
    {
        // The hero id is compared before base.SetData replaces m_HeroData, so effects are only cut
        // short when switching to a different hero; reselecting the same hero lets them finish.
        if (m_isRunning)
        {
            if (!item.GetID().Equals(m_HeroData.idHero))
            {
                StopFX();
            }
        }

        base.SetData(item);
        UpdateUI();
        PlayWinAnimation();

        // 중지시키지 않았다면 음성 재생 중인 게 있을 수 있으니 중지.
        if (m_Voice != null)
        {
            m_Voice.Stop();
            m_Voice = null;
        }

        // The new voice handle is stored so that OnDisable or the next SetData can stop it.
        GameSoundHelper.Play_Voice_Win(m_HeroData.charData, out m_Voice);
    }

    public override void UpdateData()
    {
        base.UpdateData();
        // While a request or its effects are running, the refresh is skipped; PlayEquipItem and
        // PlayRankUpFX call UpdateUI themselves once the server answers.
        if (m_isRunning) return;
        UpdateUI();
        PlayWinAnimation();
    }

    public void SetOnChangePageAction(System.Action<int, int, int> onChangePageAction)
    {
        m_OnChangePageAction = onChangePageAction;
    }

    public void OnClickBtn_ItemSlot(int slotIndex)
    {
        // The previously selected slot is deselected before the index is overwritten, otherwise
        // its highlight would stay on.
        ShowItemSelect(false);
        m_SelectedItemSlotIndex = slotIndex;
        m_OnChangePageAction(-1, (int)HERO_PAGE_TYPE.INVENTORY_EQUIP_ITEM, slotIndex);
    }

    public void OnClickBtn_RankUp()
    {
        DoRankUp();
    }

    public void OnClickBtn_OpenPage(int pageType)
    {
        m_OnChangePageAction(-1, pageType, 0);
    }

    public void ShowItemSelect(bool isShow)
    {
        // Guards against an index outside the slot array, so Close and OnClickBtn_ItemSlot can
        // call this whatever slot was stored.
        if (m_SelectedItemSlotIndex < 0 || m_SelectedItemSlotIndex >= m_EquipItemLinkers.Length) return;

        m_EquipItemLinkers[m_SelectedItemSlotIndex].SetSelect(isShow);
    }

    public void DoLevelUpResult()
    {
        m_LevelUpEffectGenerator.Play();
    }

    public void DoEquipItem()
    {
        m_isRunning = true;

        // The item for this slot is read from the hero's equip tree before the request is sent;
        // its stat labels are shown once the equip succeeds.
        Datatable.ItemBase removedItemBase = Datatable.Inst.dtItemBase[m_HeroData.GetEquipTreeItem(m_SelectedItemSlotIndex)];

        // The success callback reads m_SelectedItemSlotIndex when it runs, not when the request is
        // sent.
        GiantHandler.Inst.doEquipItem(m_HeroData.idHero, m_SelectedItemSlotIndex).SetSuccessAction(() =>
        {
            PlayEquipItem(m_SelectedItemSlotIndex, removedItemBase);
            UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.ITEM_EQUIP, EVENT_TRIGGER.ITEM_UNEQUIP);
        }).SetFailureAction(CustomRequestFailure);
    }

    private void DoRankUp()
    {
        m_isRunning = true;

        GiantHandler.Inst.doRankupHero(m_HeroData.idHero).SetSuccessAction(() =>
        {
            PlayRankUpFX();
            UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.ANY_HERO_REACHED_RANK, EVENT_TRIGGER.HERO_RANK);
        }).SetFailureAction(CustomRequestFailure);
    }

    /// <summary>
    /// Clears the running flag so UpdateData can refresh again, then hands the error to the shared
    /// default failure handling.
    /// </summary>
    private void CustomRequestFailure(object error)
    {
        m_isRunning = false;
        GiantHandler.DefaultRequestFailure(error);
    }

    private void UpdateUI()
    {
        int heroId = m_HeroData.idHero;
        Datatable.HeroData heroDT = Datatable.Inst.dtHeroData[heroId];

        // Broad Info
        m_CharacterDetailViewItem.Show(m_HeroData.idCharData);
        m_LockObj.SetActive(m_HeroData.isLocked);
        m_IllustImage.AsyncLoadTexture(m_HeroData.charData.IllustImage);
        // 성장
        {
            m_LevelText.text = m_HeroData.level.ToString();
            // The rate is a fraction of the current level; for example 0.456 shows as "45%"
            // because the cast truncates, and it fills the gauge to 0.456.
            float levelExpRate = Datatable.Inst.GetCharExpRate(CHARACTER_TYPE.HERO, m_HeroData.exp, m_HeroData.level);
            // ExpText
            m_ExpText.text = AL.Util.StringFormat("{0}%", (int)(100 * levelExpRate));
            // ExpGauge
            m_ExpGauge.fillAmount = levelExpRate;
        }
        // 상승
        bool buttonActive = m_HeroData.isPossibleRankUp;
        {
            m_RankUpBtnObj.SetActive(buttonActive);
            // Each linker receives the hero data and its own slot index, so slot i shows the
            // hero's item for slot i.
            for (int i = 0; i < m_EquipItemLinkers.Length; ++i)
            {
                m_EquipItemLinkers[i].SetData(m_HeroData, i, true);
            }
        }
        // 진급 : Hero Piece
        UpdateUI_HeroPiece();
        // 업그레이드 : Skill
        UpdateUI_Skill();
        // 상승이 가능한 시점이면 튜토리얼 이벤트 체크
        if (buttonActive)
            UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ANY_HERO_EQUIPED_6ITEMS);
    }

    private void UpdateUI_HeroPiece()
    {
        int heroPieceId = m_HeroData.idHeroPiece;

        m_HeroPieceItem.SetItem(heroPieceId);

        Datatable.HeroEvoUp row = null;
        // A next-evolution row is looked up only below the maximum evolution; at the maximum, or
        // when the table has no row, the else branch shows just the owned count.
        if (!m_HeroData.isMaxEvo)
        {
            Datatable.Inst.dtHeroEvoUp.TryGetValue(m_HeroData.nextEvo, out row);
        }

        int curHeroPieceCount = AccountDataStore.instance.GetItemCount(heroPieceId);

        if (row != null)
        {
            // A locked hero shows the summon cost and an unlocked one the evolution cost; for
            // example 30 owned against a cost of 50 shows "30 / 50" with the gauge at 0.6.
            int needHeroPieceCount = (row == null ? 0 : m_HeroData.isLocked ? row.SummonCostHeroPiece : row.EvoCostHeroPiece);
            m_HeroPieceCountText.text = AL.Util.StringFormat("{0} / {1}", curHeroPieceCount, needHeroPieceCount);
            m_HeroPieceGauge.fillAmount = (float)curHeroPieceCount / (float)needHeroPieceCount;
        }
        else
        {
            m_HeroPieceCountText.text = (curHeroPieceCount).ToString();
            m_HeroPieceGauge.fillAmount = 0f;
        }
    }

    private void UpdateUI_Skill()
    {
        int charId = m_HeroData.idCharData;
        // The list is cleared first so that a character without a skill set ends up with an empty
        // list rather than the previous hero's icons.
        m_SkillScrollRect.Clear();

        Datatable.SkillSet[] charSkillSet;
        if (!Datatable.Inst.dtCharSkillSets.TryGetValue(charId, out charSkillSet))
        {
            return;
        }

        m_TempActiveList.Clear();
        m_TempInactiveList.Clear();

        for (int i = 0; i < charSkillSet.Length; ++i)
        {
            if (charSkillSet[i] == null) continue;
            // Null entries and entries of the unlocked-skill type are left out of the list.
            if (charSkillSet[i].Type == (int)SKILL_TYPE.UNLOCKED_SKILL) continue;

            int skillId = charSkillSet[i].SkillID;
            // A skill counts as learned only if the hero's skill map has it with a level above
            // zero; everything else is listed afterwards at level 0.
            if (m_HeroData.skill != null && m_HeroData.skill.ContainsKey(skillId) && m_HeroData.skill[skillId] > 0)
            {
                m_TempActiveList.Add(i);
            }
            else
            {
                m_TempInactiveList.Add(i);
            }
        }

        for (int i = 0; i < m_TempActiveList.Count; ++i)
        {
            int index = m_TempActiveList[i];
            // The level is read from the skill map, which the check above has already shown to
            // contain this id.
            m_SkillScrollRect.GetReuseItem(m_SkillIconPrefab).SetData(charSkillSet[index], m_HeroData.skill[charSkillSet[index].SkillID], m_HeroData.IsEnableSkillUp(charSkillSet[index]), OnClickSkillIcon);
        }
        for (int i = 0; i < m_TempInactiveList.Count; ++i)
        {
            int index = m_TempInactiveList[i];
            m_SkillScrollRect.GetReuseItem(m_SkillIconPrefab).SetData(charSkillSet[index], 0, m_HeroData.IsEnableSkillUp(charSkillSet[index]), OnClickSkillIcon);
        }
    }

    private void OnClickSkillIcon(int idSkill)
    {
        m_OnChangePageAction(-1, (int)HERO_PAGE_TYPE.DETAIL_SKILL, idSkill);
    }

    private void PlayEquipItem(int slotIndex, Datatable.ItemBase removedItemBase)
    {
        // The flag is cleared before UpdateUI, so the screen now reflects the equipped item and
        // later UpdateData calls refresh again.
        m_isRunning = false;
        UpdateUI();

        SoundManager.instance.PlayEffect(SoundEffect.HeroEquipItem);

        // 텍스트 내용 만들기.
        List<string> msg = new List<string>();
        removedItemBase.GetStatDescShowLabels(msg);

        StartCoroutine(ShowLabels(msg));

        // 이펙트 만들기.
        if (m_EquipItemEffectObjs[slotIndex] == null)
        {
            RectTransform parent = m_EquipItemLinkers[slotIndex].transform as RectTransform;
            // Parented to the slot linker without keeping its world position, then placed at the
            // linker's effect position.
            m_EquipItemEffectObjs[slotIndex] = GameObject.Instantiate(m_EquipItemEffectPrefab, parent, false);
            m_EquipItemEffectObjs[slotIndex].transform.localPosition = m_EquipItemLinkers[slotIndex].effectPos;
        }
        GameObject obj = m_EquipItemEffectObjs[slotIndex];
        // 해당 이펙트 재시작.
        obj.SetActive(false);
        obj.SetActive(true);
    }

    private void PlayRankUpFX()
    {
        m_isRunning = false;
        UpdateUI();

        SoundManager.instance.PlayEffect(SoundEffect.HeroRankup);

        // 텍스트 내용.
        Datatable.EquipTree prevEquipTree = m_HeroData.prevEquipTree;

        List<string> msg = new List<string>();
        prevEquipTree.GetRankUpShowLabels(msg);

        StartCoroutine(ShowLabels(msg));

        m_RankUpEffectGenerator.Play();
    }

    private void StopFX()
    {
        // This also stops any ShowLabels sequence, so no further labels appear after a switch or
        // when the page is disabled.
        StopAllCoroutines();

        m_LevelUpEffectGenerator.Stop();
        m_RankUpEffectGenerator.Stop();

        for (int i = 0; i < 6; ++i)
        {
            if (m_EquipItemEffectObjs[i] != null)
            {
                m_EquipItemEffectObjs[i].SetActive(false);
            }
        }
        m_isRunning = false;
    }

    private IEnumerator ShowLabels(List<string> msgs)
    {
        // One wait object is reused for every step; labels appear 0.25 seconds apart.
        WaitForSeconds delay = new WaitForSeconds(0.25f);
        for (int i = 0; i < msgs.Count; ++i)
        {
            // Empty messages are skipped without waiting, so they leave no gap in the sequence.
            if (string.IsNullOrEmpty(msgs[i])) continue;
            // Label objects come from GameObjectPool under m_ShowLabelParent rather than being
            // instantiated.
            GameObject loadedObj = GameObjectPool.Pop(m_ShowLabelPrefab, false, m_ShowLabelParent, false);
            loadedObj.GetComponent<ShowLabelLinker>().Show(msgs[i]);
            yield return delay;
        }
    }

    private void PlayWinAnimation()
    {
        m_CharacterDetailViewItem.PlayWinAnimation();
    }

    protected override void ResetControls()
    {
        m_CharacterDetailViewItem.Hide();
    }
}
