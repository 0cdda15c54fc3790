/*
 * Shows one reward, either a hero or a giant, taken from the first Show argument as a
 * GiantRewardData. SetData fills the title, name, character view and stat text, and plays a voice
 * for heroes. For heroes it also turns on one evolution effect, and it hides every star. A
 * "Show_Star" animation event reaches OnAnimationEvent, which starts ShowStars; that coroutine
 * reveals stars one by one from the account hero's initEvoGrade. The animation item's completion
 * callback finishes the show animation. Hide releases the view, resets the animation, turns
 * effects off and stops any voice.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using STDOTweenExtensions;

public class RewardCharacterPopup : PopupUI
{
    [SerializeField] private STAnimationItem m_AnimationItem;
    [SerializeField] private STText m_TitleText;
    [SerializeField] private STText m_NameText;
    [SerializeField] private STText m_DescText;

    [SerializeField] private CharacterDetailViewItem m_CharacterDetailViewItem;
    [SerializeField] private RectTransform[] m_StarTransforms;
    [SerializeField] private GameObject[] m_EvoEffects;

    private SoundManagerAudioSource m_CharacterVoice;

    /// <summary>
    /// Lowest evolution grade that gets an effect: grade 3 maps to m_EvoEffects[0], grade 4 to
    /// m_EvoEffects[1], and so on.
    /// </summary>
    private int m_ShowEffectLimitEvo = 3;
    /// <summary>
    /// Kept from SetData so ShowStars, which runs later, can check the reward's type and id.
    /// </summary>
    private GiantRewardData m_Data;

    public override void Show(params object[] values)
    {
        base.Show(values);

        // With no arguments only base Show runs and nothing is filled in.
        if (values != null && values.Length >= 1)
        {
            // values[0] must be a GiantRewardData, or the cast throws InvalidCastException.
            ShowPopup((GiantRewardData)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HidePopup();
        // Only hero rewards set this handle, through SetHeroData. Nulling it after Stop keeps a
        // later Hide from stopping the same source again.
        if (m_CharacterVoice != null)
        {
            m_CharacterVoice.Stop();
            m_CharacterVoice = null;
        }
    }

    private void ShowPopup(GiantRewardData reward)
    {
        // The callback is registered before the data is set. The show animation completes when the
        // animation item finishes, not here.
        m_AnimationItem.SetOnCompleteAction(OnCompleteAnimationItem);

        SetData(reward); 
    }

    private void HidePopup()
    {
        m_CharacterDetailViewItem.HideAndRelease();

        m_AnimationItem.Reset();

        // Clears whichever effect SetEvoEffect turned on, so it does not carry over to the next
        // reward.
        for (int i = 0; i < m_EvoEffects.Length; i++)
        {
            m_EvoEffects[i].gameObject.SetActive(false);
        }

        CompleteHideAnimation();
    }

    private void OnCompleteAnimationItem(STEffectItem item)
    {
        CompleteShowAnimation();
    }

    private void OnAnimationEvent(string eventName)
    {
        if (eventName == "Show_Star")
        {
            StartCoroutine(ShowStars());
        }
    }

    IEnumerator ShowStars()
    {
        // Giants have no stars, and they are not in the account hero table read below.
        if (m_Data.type == "giant")
            yield break;

        // The hero is looked up by reward id in account data. m_StarTransforms needs at least
        // initEvoGrade entries.
        var hero = AccountDataStore.instance.heroes[m_Data.id];

        int initEvoGrade = hero.initEvoGrade;
        int i = 0;
        // Each star pops in with a punch scale 0.1 s after the previous one, so grade 3 reveals
        // three stars over about 0.3 s.
        while (i < initEvoGrade)
        {
            m_StarTransforms[i].gameObject.SetActive(true);
            m_StarTransforms[i].DOSTPunchScaleXY(2, 2, 0.2f);
            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }

    private void SetData(GiantRewardData data)
    {
        m_Data = data;
        
        if (data.type == "hero")
        {
            // The effect grade comes from the datatable, while ShowStars reads the account hero's
            // initEvoGrade.
            SetEvoEffect(Datatable.Inst.GetHeroInitEvoGrade(data.id));
        }

        // Any type other than "giant" is filled as a hero, though only "hero" gets the evolution
        // effect above.
        if (data.type == "giant")
        {
            SetGiantData(data.id);
        }
        else
        {
            SetHeroData(data.id);
        }

        // Stars start hidden so ShowStars can reveal them.
        for (int i = 0; i < m_StarTransforms.Length; i++)
        {
            m_StarTransforms[i].gameObject.SetActive(false);
        }
    }

    private void SetEvoEffect(int evo)
    {
        if (evo < m_ShowEffectLimitEvo)
            return;

        // Example: evo 4 with the limit 3 gives index 1.
        int i = evo - m_ShowEffectLimitEvo;

        // Grades past the end of the effect array show no effect.
        if (m_EvoEffects.Length <= i)
            return;

        m_EvoEffects[i].SetActive(true);
    }

    private void SetHeroData(int id)
    {
        m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_HERO);

        var hero = AccountDataStore.instance.heroes[id];

        m_CharacterDetailViewItem.Show(hero.idCharData, false);

        Giant.Util.SetCommonLevelName(m_NameText, 1, hero.name, 45);

        StatCalculator statCalculator = Giant.Util.GetStatCalculator();
        statCalculator.SetNewHeroData(hero);
        SetDesc(statCalculator);

        var charData = hero.charData;    
        // The voice source is returned through the out parameter so Hide can stop it.
        GameSoundHelper.Play_Voice_Get(charData, out m_CharacterVoice);
    }

    private void SetGiantData(int id)
    {
        m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_REWARDRESULT_GIANT);

        var giant = Datatable.Inst.dtGiantData[id];

        m_CharacterDetailViewItem.Show(giant.CharID, false);

        Giant.Util.SetCommonLevelName(m_NameText, 1, giant.Name, 45);

        StatCalculator statCalculator = Giant.Util.GetStatCalculator();
        statCalculator.SetNewGiantData(id);
        SetDesc(statCalculator);
    }

    private void SetDesc(StatCalculator statCalculator)
    {
        statCalculator.CalculateStat(false);

        var sb = Giant.Util.GetStringBuilder();
 
        // Parent stats 1 to 4 each get their own line, followed by child stats 1, 2 and 5. The
        // last line has no trailing newline.
        for(int i = 1; i < 5; ++i)
        {
            // In the format, the second placeholder is wrapped in an orange rich-text color tag.
            sb.Append(Datatable.GetStatString(STAT_TYPE.PARENT_STAT, i, statCalculator.parentStats[i], "{0}  <color=#ff7700>{1}</color>"));
            sb.AppendLine();
        }
        
        sb.Append(Datatable.GetStatString(STAT_TYPE.CHILD_STAT, 1, statCalculator.childStats[1], "{0}  <color=#ff7700>{1}</color>"));
        sb.AppendLine();
        sb.Append(Datatable.GetStatString(STAT_TYPE.CHILD_STAT, 2, statCalculator.childStats[2], "{0}  <color=#ff7700>{1}</color>"));
        sb.AppendLine();
        sb.Append(Datatable.GetStatString(STAT_TYPE.CHILD_STAT, 5, statCalculator.childStats[5], "{0}  <color=#ff7700>{1}</color>"));
        
        m_DescText.text = sb.ToString();
    }
}
