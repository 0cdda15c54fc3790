/*
 * Shows the result of a hero evolution, core evolution, core rank-up or core synthesis, picked by
 * the type in the first Show argument. For most types, Show hides the popup body and plays the
 * effect for that type. It fills in the content only inside that effect's completion callback. A
 * non-unique core synthesis skips the effect and fills the content at once. Filling always runs
 * InitStatInfo before the ShowPopup or ShowRankPopup overload, because those overloads write to
 * the stat item that InitStatInfo creates. List items and stat items are popped from
 * GameObjectPool once, then kept and reused on later shows.
 */
using AL;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EvolutionResultPopup : PopupUI
{
    /// <summary>
    /// Start delay handed to the stat change item when it is given both before and after core data,
    /// which happens for core normal evolution and rank-up.
    /// </summary>
    private const float NEW_STAT_START_SHOW_DELAY_TIME = 0.1f;

    /// <summary>
    /// Root of the result content; SetEffectObject turns it off while an effect plays, and the
    /// completion callback turns it back on.
    /// </summary>
    [SerializeField] private GameObject m_PopupObject;
    [SerializeField] private STText m_TitleText;
    /// <summary>
    /// At most one of these three effects is active per show. SetEffectObject picks it by result
    /// type, and rank-up and synthesis share the normal core effect.
    /// </summary>
    [SerializeField] private STEffectGenerator m_HeroEffect;
    [SerializeField] private STEffectGenerator m_CoreNormalEffect;
    [SerializeField] private STEffectGenerator m_CoreRandomEffect;

    /// <summary>
    /// Both star displays are null-checked before use in SetEvolutionUI, so either may be left
    /// unassigned.
    /// </summary>
    [SerializeField] private EvoStarItem m_BeforeEvoStarItem;
    [SerializeField] private EvoStarItem m_AfterEvoStarItem;

    [SerializeField] private GameObject m_CoreListItemPrefab;
    [SerializeField] private Transform m_CoreListItemParentTransform;

    [SerializeField] private GameObject m_CoreStatInfoPrefab;
    [SerializeField] private Transform m_CoreStatParentTransform;

    [SerializeField] private GameObject m_HeroStatInfoPrefab;
    [SerializeField] private Transform m_HeroStatParentTransform;

    [SerializeField] private GameObject m_HeroListItemPrefab;
    [SerializeField] private Transform m_HeroListItemParentTransform;

    /// <summary>
    /// SetEvolutionUI shows the evolution layout and hides the rank-up layout; SetCoreRankUpUI does
    /// the reverse.
    /// </summary>
    [SerializeField] private GameObject m_EvolutionObject;
    [SerializeField] private GameObject m_RankUpObject;
    [SerializeField] private GameObject m_RankUpSuccessObject;
    [SerializeField] private GameObject m_RankUpFailObject;

    [SerializeField] private STText m_BeforeRankText;
    [SerializeField] private STText m_AfterRankText;

    [SerializeField] private STText m_RankUpFailText;

    /// <summary>
    /// Created on first need by InitHeroListItem or InitCoreListItem, then kept for later shows.
    /// </summary>
    private HeroListItem m_HeroItem;
    private CoreListItem m_CoreItem;

    /// <summary>
    /// Created on first need by InitStatInfo; the ShowPopup overloads assume the one for the
    /// current type already exists.
    /// </summary>
    private StatChangeInfoItem m_CoreStatInfoItem;
    private StatChangeInfoItem m_HeroStatInfoItem;

    /// <summary>
    /// Written by ShowRankPopup just before SetCoreRankUpUI reads it to choose the title.
    /// </summary>
    private bool m_IsRankUp = false;

    /// <summary>
    /// Argument layout: values[0] is the result type and values[1] the hero or core data. Hero also
    /// takes a StatChangeInfoItem in values[2] and an optional Action in values[3]. CoreNormal and
    /// CoreRankUp take the after-core data in values[2]. CoreRandom takes a max-evolution bool in
    /// values[2]. CoreSynthesis uses only values[1].
    /// </summary>
    public override void Show(params object[] values)
    {
        base.Show(values);

        // An empty argument array returns right after base.Show, leaving the content and effects
        // as they were.
        if (values != null)
        {
            if (values.Length < 1)
            {
                return;
            }
        }

        if ((EvolutionResultPopupType)values[0] == EvolutionResultPopupType.CoreSynthesis)
        {
            GiantCoreData coreData = (GiantCoreData)values[1];

            // A unique core plays the normal core effect before its content appears. Any other
            // synthesized core shows at once, with all three effects switched off.
            if (coreData.coreType == CORE_TYPE.UNIQUE)
            {
                SetEffectObject((EvolutionResultPopupType)values[0], () => 
                {
                    m_PopupObject.SetActive(true);

                    InitStatInfo((EvolutionResultPopupType)values[0]);

                    ShowPopup(coreData);

                    CompleteShowAnimation();
                });
                return;
            }
            else
            {
                m_PopupObject.SetActive(true);

                m_HeroEffect.gameObject.SetActive(false);
                m_CoreNormalEffect.gameObject.SetActive(false);
                m_CoreRandomEffect.gameObject.SetActive(false);

                InitStatInfo((EvolutionResultPopupType)values[0]);

                ShowPopup(coreData);
                CompleteShowAnimation();
                return;
            }
        }

        // The remaining types all play their effect first. This lambda runs when that effect
        // completes, so the content is filled and CompleteShowAnimation is called only after the
        // animation.
        SetEffectObject((EvolutionResultPopupType)values[0], () =>
       {
           m_PopupObject.SetActive(true);

           InitStatInfo((EvolutionResultPopupType)values[0]);

           EvolutionResultPopupType evolutionResultPopupType = (EvolutionResultPopupType)values[0];

           switch (evolutionResultPopupType)
           {
               case EvolutionResultPopupType.Hero:
                   ShowPopup((GiantHeroData)values[1], (StatChangeInfoItem)values[2]);
                   // The hero case runs the caller's action after the hero data is shown; a null
                   // action is skipped.
                   System.Action referenceAction = (System.Action)values[3];
                   if (null != referenceAction)
                       referenceAction.Invoke();
                   break;

               case EvolutionResultPopupType.CoreNormal:
                   ShowPopup((GiantCoreData)values[1], (GiantCoreData)values[2]);
                   break;

               case EvolutionResultPopupType.CoreRandom:
                   // values[2] is the max-evolution flag, which decides the before star level in
                   // that overload.
                   ShowPopup((GiantCoreData)values[1], (bool)values[2]);
                   break;

               case EvolutionResultPopupType.CoreRankUp:
                   ShowRankPopup((GiantCoreData)values[1], (GiantCoreData)values[2]);
                   break;
           }

           CompleteShowAnimation();
       });
    }

    /// <summary>
    /// Every hide sends the evolution-popup trigger to the tutorial event manager, then completes
    /// the hide animation.
    /// </summary>
    public override void Hide(params object[] values)
    {
        base.Hide(values);

        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.CHECK_NOTHING_EVO_POPUP);

        CompleteHideAnimation();
    }

    public void OnClickHideButton()
    {
        Hide();
    }

    /// <summary>
    /// Passes heroData.evo as the after level and evo - 1 as the before level, so a hero now at 3
    /// shows 2 → 3. The title is white, and the hero evo-up tutorial trigger fires after the data
    /// is set.
    /// </summary>
    private void ShowPopup(GiantHeroData heroData, StatChangeInfoItem heroStatInfoItem)
    {
        SetEvolutionUI(Datatable.Inst.GetUIText(UITextEnum.CORE_HERO_EVOLUTION_COMPLETE_TITLE), Color.white, true, heroData.evo, heroData.evo - 1);

        m_HeroItem.SetHeroData(heroData, false);
        m_HeroStatInfoItem.SetData(heroStatInfoItem);

        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ANY_HERO_EVO_UP);
    }

    /// <summary>
    /// Star levels come straight from both data objects. The title takes the after rank color, and
    /// the stat item compares before and after using the start delay.
    /// </summary>
    private void ShowPopup(GiantCoreData beforeCoreData, GiantCoreData afterCoreData)
    {
        SetEvolutionUI(Datatable.Inst.GetUIText(UITextEnum.CORE_NORMAL_EVOLUTION_COMPLETE_TITLE), afterCoreData.rankColor, false, afterCoreData.evo, beforeCoreData.evo);

        m_CoreItem.SetData(afterCoreData, CoreListType.Normal);

        m_CoreStatInfoItem.SetData(beforeCoreData, afterCoreData, NEW_STAT_START_SHOW_DELAY_TIME);
    }

    /// <summary>
    /// Synthesis has no before state, so -1 is passed for both star levels. The title text depends
    /// on whether the core is unique.
    /// </summary>
    private void ShowPopup(GiantCoreData coreData)
    {
        UITextEnum textEnum = coreData.coreType == CORE_TYPE.UNIQUE ? UITextEnum.CORE_SHYNTHESIS_COMPLETE : UITextEnum.CORE_RANDOM_SHYNTHESIS_COMPLETE_TITLE;

        SetEvolutionUI(Datatable.Inst.GetUIText(textEnum), coreData.rankColor, false, -1, -1);

        m_CoreItem.SetData(coreData, CoreListType.Normal);

        m_CoreStatInfoItem.SetData(coreData);
    }

    /// <summary>
    /// When isMaxEvolution is true, both star displays show coreData.evo. Otherwise the before
    /// display shows evo - 1, so evo 4 gives 3 → 4.
    /// </summary>
    private void ShowPopup(GiantCoreData coreData, bool isMaxEvolution)
    {
        SetEvolutionUI(Datatable.Inst.GetUIText(UITextEnum.CORE_RANDOM_EVOLUTION_COMPLETE_TITLE), coreData.rankColor, false, coreData.evo, isMaxEvolution ? coreData.evo : coreData.evo - 1);

        m_CoreItem.SetData(coreData, CoreListType.Normal);

        m_CoreStatInfoItem.SetData(coreData);
    }

    private void ShowRankPopup(GiantCoreData beforeCoreData, GiantCoreData afterCoreData)
    {
        // Counts as success only when the after rank is strictly higher; equal ranks fall to the
        // failure layout.
        m_IsRankUp = beforeCoreData.rank < afterCoreData.rank;

        SetCoreRankUpUI(m_IsRankUp, beforeCoreData, afterCoreData);

        m_CoreItem.SetData(afterCoreData, CoreListType.Normal);

        m_CoreStatInfoItem.SetData(beforeCoreData, afterCoreData, NEW_STAT_START_SHOW_DELAY_TIME);
    }

    /// <summary>
    /// Sets the title and creates the hero or core list item if needed. It then shows only the
    /// matching list parent and switches to the evolution layout. Note that the after level comes
    /// before the before level in the arguments.
    /// </summary>
    private void SetEvolutionUI(string title, Color color, bool isHeroEvo, int afterEvo, int beforEvo)
    {
        m_TitleText.text = title;
        m_TitleText.color = color;

        if (isHeroEvo)
            InitHeroListItem();
        else
            InitCoreListItem();

        m_HeroListItemParentTransform.gameObject.SetActive(isHeroEvo);
        m_CoreListItemParentTransform.gameObject.SetActive(!isHeroEvo);

        m_EvolutionObject.SetActive(true);
        m_RankUpObject.SetActive(false);

        if (m_BeforeEvoStarItem != null)
            m_BeforeEvoStarItem.SetEvo(beforEvo);

        if (m_AfterEvoStarItem != null)
            m_AfterEvoStarItem.SetEvo(afterEvo);
    }

    /// <summary>
    /// The title reads m_IsRankUp, which ShowRankPopup sets to the same value it passes as
    /// isSuccess. On success, both rank labels show the rank string plus the common rank word, each
    /// in its own rank color. On failure, only the failure description is written.
    /// </summary>
    private void SetCoreRankUpUI(bool isSuccess, GiantCoreData beforeCoreData, GiantCoreData afterCoreData)
    {
        //title
        m_TitleText.text = m_IsRankUp ? Datatable.Inst.GetUIText(UITextEnum.CORE_RANK_UPGRADE_SUCCESS) : Datatable.Inst.GetUIText(UITextEnum.CORE_RANK_UPGRADE_FAIL);
        m_TitleText.color = afterCoreData.rankColor;

        //list item
        m_HeroListItemParentTransform.gameObject.SetActive(false);
        m_CoreListItemParentTransform.gameObject.SetActive(true);
        InitCoreListItem();
        m_CoreItem.SetData(afterCoreData, CoreListType.Normal);

        //stat change info item
        m_CoreStatInfoItem.SetData(beforeCoreData, afterCoreData, NEW_STAT_START_SHOW_DELAY_TIME);

        m_EvolutionObject.SetActive(false);
        m_RankUpObject.SetActive(true);
        m_RankUpSuccessObject.SetActive(isSuccess);
        m_RankUpFailObject.SetActive(!isSuccess);

        if (isSuccess)
        {
            m_BeforeRankText.text = AL.Util.StringFormat("{0} {1}", beforeCoreData.coreRankString, Datatable.Inst.GetUIText(UITextEnum.COMMON_RANK));
            m_BeforeRankText.color = beforeCoreData.rankColor;
            m_AfterRankText.text = AL.Util.StringFormat("{0} {1}", afterCoreData.coreRankString, Datatable.Inst.GetUIText(UITextEnum.COMMON_RANK));
            m_AfterRankText.color = afterCoreData.rankColor;
        }
        else
            m_RankUpFailText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_RANK_UPGRADE_FAIL_DESC);
    }

    /// <summary>
    /// The hero type shows only the hero stat parent, and all four core types share the core stat
    /// parent. Each stat item is popped from the pool under its parent only the first time.
    /// </summary>
    private void InitStatInfo(EvolutionResultPopupType type)
    {
        switch (type)
        {
            case EvolutionResultPopupType.Hero:
                m_HeroStatParentTransform.gameObject.SetActive(true);
                m_CoreStatParentTransform.gameObject.SetActive(false);
                if (m_HeroStatInfoItem == null)
                    m_HeroStatInfoItem = GameObjectPool.Pop(m_HeroStatInfoPrefab, false, m_HeroStatParentTransform).GetComponent<StatChangeInfoItem>();
                break;

            case EvolutionResultPopupType.CoreNormal:
            case EvolutionResultPopupType.CoreRandom:
            case EvolutionResultPopupType.CoreRankUp:
            case EvolutionResultPopupType.CoreSynthesis:
                m_HeroStatParentTransform.gameObject.SetActive(false);
                m_CoreStatParentTransform.gameObject.SetActive(true);
                if (m_CoreStatInfoItem == null)
                    m_CoreStatInfoItem = GameObjectPool.Pop(m_CoreStatInfoPrefab, false, m_CoreStatParentTransform).GetComponent<StatChangeInfoItem>();
                break;
        }
    }

    /// <summary>
    /// Hides the popup body and activates only the effect for the type. It then clears the
    /// completion callback on all three effects before attaching onEndAnimation to the one in use,
    /// so a callback set by an earlier show is replaced.
    /// </summary>
    private void SetEffectObject(EvolutionResultPopupType type, System.Action onEndAnimation)
    {
        m_PopupObject.SetActive(false);
        m_HeroEffect.gameObject.SetActive(type == EvolutionResultPopupType.Hero);
        m_CoreNormalEffect.gameObject.SetActive(type == EvolutionResultPopupType.CoreNormal || type == EvolutionResultPopupType.CoreRankUp || type == EvolutionResultPopupType.CoreSynthesis);
        m_CoreRandomEffect.gameObject.SetActive(type == EvolutionResultPopupType.CoreRandom);
        
        m_HeroEffect.SetOnCompleteAction(null);
        m_CoreNormalEffect.SetOnCompleteAction(null);
        m_CoreRandomEffect.SetOnCompleteAction(null);

        switch (type)
        {
            case EvolutionResultPopupType.Hero:
                m_HeroEffect.SetOnCompleteAction(onEndAnimation);
                break;

            case EvolutionResultPopupType.CoreNormal:
            case EvolutionResultPopupType.CoreRankUp:
                m_CoreNormalEffect.SetOnCompleteAction(onEndAnimation);
                break;

            case EvolutionResultPopupType.CoreRandom:
                m_CoreRandomEffect.SetOnCompleteAction(onEndAnimation);
                break;

            case EvolutionResultPopupType.CoreSynthesis:
                m_CoreNormalEffect.SetOnCompleteAction(onEndAnimation);
                break;
        }
    }

    /// <summary>
    /// Pops the core list item only when none exists yet; later calls reuse it, and
    /// InitHeroListItem below does the same for heroes.
    /// </summary>
    private void InitCoreListItem()
    {
        if (m_CoreItem == null)
            m_CoreItem = GameObjectPool.Pop(m_CoreListItemPrefab, false, m_CoreListItemParentTransform).GetComponent<CoreListItem>();
    }

    private void InitHeroListItem()
    {
        if (m_HeroItem == null)
            m_HeroItem = GameObjectPool.Pop(m_HeroListItemPrefab, false, m_HeroListItemParentTransform).GetComponent<HeroListItem>();
    }
}
