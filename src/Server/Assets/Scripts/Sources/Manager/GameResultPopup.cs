/*
 * Runs the end-of-battle result popup. Show stores the GameResultArguments and starts the
 * ResultAnimation coroutine. That coroutine blocks input, prunes and sorts the reward list through
 * MakeReward, works out the battle kind from the episode category, and then chains sub-coroutines
 * for animators, raid HP gauge, point roll, stars, character exp and reward items. Every wait goes
 * through WaitForSecondsOrTap, so a background tap sets the shared m_IsTapped flag, which cuts
 * waits short and snaps animations to their end state. Slots taken from GameObjectPool are tracked
 * in lists and pushed back in OnDisable, and hiding passes a restart flag to the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using STExtensions;
using STDOTweenExtensions;

public class GameResultPopup : PopupUI
{
    [SerializeField] GameObject m_ResultObj;
    [SerializeField] STPrefabGenerator m_PvpResultGenerator;
    [SerializeField] STPrefabGenerator m_RaceResultGenerator;
    [SerializeField] STPrefabGenerator m_WorldBossResultGenerator;
    [SerializeField] STPrefabGenerator m_GuildBattleResultGenerator;
    [SerializeField] STPrefabGenerator m_StatisticsGenerator;
    [SerializeField] Animator m_VictoryAnimator;
    [SerializeField] Animator m_DefeatAnimator;
    [SerializeField] Animator m_DrawAnimator;
    /// <summary>
    /// Indexed by the AnimatorType values, so the array needs at least four controllers in that
    /// order.
    /// </summary>
    [SerializeField] RuntimeAnimatorController[] m_VictoryDefeatAnimatorControllers;
    [SerializeField] GameObject m_VictoryStarParent;
    /// <summary>
    /// Indexed from zero up to the stage's star count, so the array must be at least as long as the
    /// largest star count passed to ResultStarAnimation.
    /// </summary>
    [SerializeField] Transform[] m_VictoryStarImageTransforms;
    [SerializeField] GameObject m_RaidParent;
    [SerializeField] STRawImage m_BossFaceImage;
    [SerializeField] STGauge m_BossHPGauge;
    [SerializeField] STText m_BossHPText;
    [SerializeField] STImage m_BossWinHP;
    /// <summary>
    /// Index 0 is shown before the HP gauge reaches the win line, and index 1 once it has passed
    /// it.
    /// </summary>
    [SerializeField] Sprite[] m_BossWinHPSprites;
    [SerializeField] GameObject m_RaidTimeOverObj;
    [SerializeField] GameObject m_ResultCharKillSlotPrefab;
    [SerializeField] Transform m_ResultCharKillSlotParent;
    [SerializeField] GameObject m_ResultCharExpSlotPrefab;
    [SerializeField] Transform m_ResultCharSlotParent;
    [SerializeField] GameObject m_HighRewardItemPrefab;
    [SerializeField] GameObject m_RewardItemSlotPrefab;
    [SerializeField] Transform m_ResultItemSlotParent;
    [SerializeField] GameObject m_StatisticsButtonObj;
    [SerializeField] GameObject m_ReturnButtonObj;
    [SerializeField] UICostButtonLinker m_RetryCostButton;
    [SerializeField] UICostButtonLinker m_OneMoreCostButton;
    [SerializeField] SpriteSet m_IconSpriteSet;
    [SerializeField] ExtraBossGaugeItem m_ExtraBossGaugeItem;
    [SerializeField] GameObject m_ExtraBossIconObject;

    /// <summary>
    /// Assigned in ShowPopup before ResultAnimation starts, and read by nearly every method below,
    /// so none of them may run before Show has been given arguments.
    /// </summary>
    GameResultArguments m_Args;
    PvpResultItem m_PvpResultItem;
    RaceResultItem m_RaceResultItem;
    WorldBossResultItem m_WorldBossResultItem;
    GuildBattleResultItem m_GuildBattleResultItem;
    GameStatisticsItem m_StatisticsItem;
    /// <summary>
    /// Called at most once per hide, because HidePopup clears it right after invoking it.
    /// </summary>
    Action<bool> m_OnHidePopupWithRestartBattleAction = null;
    /// <summary>
    /// The three lists below hold objects taken from GameObjectPool while the result plays;
    /// OnDisable pushes every entry back and empties the lists.
    /// </summary>
    List<UIGameResultCharExpSlot> m_CharExpSlots = new List<UIGameResultCharExpSlot>();
    List<GameObject> m_CharObjSlots = new List<GameObject>();
    List<GameObject> m_RewardItems = new List<GameObject>();
    /// <summary>
    /// Set by a background tap and polled by WaitForSecondsOrTap and the animation steps; each step
    /// clears it before its own waits so an earlier tap does not skip it.
    /// </summary>
    bool m_IsTapped = false;

    // More Battle
    int m_MoreBattleCostItemID;		// 다시 하기 비용 아이템 ID
    /// <summary>
    /// Both values are written by GetMoreBattleCost in CheckMoreBattleButton and read again by the
    /// one-more and retry click handlers to build the confirmation text.
    /// </summary>
    int m_MoreBattleCostValue;		// 다시 하기 비용 아이템 개수

    int m_OldExtraBossPoint;
    int m_OldExtraBossGrade;

    /// <summary>
    /// Filled through an out argument when a win or lose voice starts, so OnDisable can stop the
    /// voice if the popup closes while it still plays.
    /// </summary>
    SoundManagerAudioSource m_ResultCharVoice = null;

    /// <summary>
    /// Values double as indices into m_VictoryDefeatAnimatorControllers.
    /// </summary>
    enum AnimatorType
    {
        VictoryDisappear = 0,
        VictoryStop = 1,
        DefeatDisappear = 2,
        DefeatStop = 3,
    };

    /// <summary>
    /// Returns pooled slots and hides the lazily created result items so that the next Show starts
    /// from an empty layout.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        for (int i = 0; i < m_CharExpSlots.Count; ++i)
            GameObjectPool.Push(m_CharExpSlots[i].gameObject);
        m_CharExpSlots.Clear();

        for (int i = 0; i < m_CharObjSlots.Count; ++i)
            GameObjectPool.Push(m_CharObjSlots[i]);
        m_CharObjSlots.Clear();

        for (int i = 0; i < m_RewardItems.Count; ++i)
            GameObjectPool.Push(m_RewardItems[i]);
        m_RewardItems.Clear();

        if (m_PvpResultItem != null)
            m_PvpResultItem.gameObject.SetActive(false);

        if (m_WorldBossResultItem != null)
            m_WorldBossResultItem.gameObject.SetActive(false);

        if (m_GuildBattleResultItem != null)
            m_GuildBattleResultItem.gameObject.SetActive(false);

        if (m_ResultCharVoice != null)
        {
            m_ResultCharVoice.Stop();
            m_ResultCharVoice = null;
        }
    }

    /// <summary>
    /// Until the return button has appeared, the back key acts like a background tap and speeds up
    /// the animation. After that it closes the popup through OnClickReturnButton. It returns false
    /// in both cases.
    /// </summary>
    public override bool WillHidePopupByBackButtonManager()
    {
        if (m_ReturnButtonObj.activeSelf)
            OnClickReturnButton();
        else
            OnClickBackgroundImage();

        return false;
    }

    /// <summary>
    /// values[0] must be a GameResultArguments, or the cast throws. CompleteShowAnimation runs even
    /// when no arguments are given, but then no result is shown.
    /// </summary>
    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values != null && values.Length >= 1)
        {
            ShowPopup((GameResultArguments)values[0]);
        }

        CompleteShowAnimation();
    }

    void ShowPopup(GameResultArguments args)
    {
        gameObject.SetActive(true);

        m_Args = args;

        // Started by name, which lets Unity stop it with StopCoroutine using the same string.
        StartCoroutine("ResultAnimation");
    }

    /// <summary>
    /// values[0] is read as a bool restart flag: RestartBattle passes true, and the return button
    /// passes nothing, which counts as false.
    /// </summary>
    public override void Hide(params object[] values)
    {
        base.Hide(values);

        if (values != null && values.Length != 0)
            HidePopup((bool)values[0]);
        else
            HidePopup(false);
    }

    /// <summary>
    /// The callback runs before CompleteHideAnimation, so listeners learn whether a battle restart
    /// follows while the popup is still closing.
    /// </summary>
    void HidePopup(bool isRestartBattle)
    {
        if (m_OnHidePopupWithRestartBattleAction != null)
            m_OnHidePopupWithRestartBattleAction(isRestartBattle);
        m_OnHidePopupWithRestartBattleAction = null;

        CompleteHideAnimation();
    }

    /// <summary>
    /// Returns the popup itself so the setter can be chained onto the call that opens it.
    /// </summary>
    public GameResultPopup SetOnHidePopupWithRestartBattleAction(Action<bool> onHidePopupWithRestartBattleAction)
    {
        m_OnHidePopupWithRestartBattleAction = m_OnHidePopupWithRestartBattleAction.AppendOrClear(onHidePopupWithRestartBattleAction);

        return this;
    }

    IEnumerator ResultAnimation()
    {
        // Input stays blocked until the opening victory, defeat or draw clip has played; every
        // branch below calls ResetBlock before the detailed steps begin.
        InputBlocker.inst.SetBlock(this);

        SoundManager.instance.StopBGM();

        GameResult result = m_Args.result;
        List<GiantRewardData> rewards = m_Args.rewards;

        // 보상 정리
        int deltaPoint;
        int deltaGrade;
        int extraBossPoint;
        int extraBossClear;
        bool isGetGroupBattleChest;

        // rewards refers to the same list object as m_Args.rewards, so the entries MakeReward
        // removes are also gone from the arguments.
        MakeReward(result, ref rewards, out deltaPoint, out deltaGrade, out isGetGroupBattleChest, out extraBossPoint, out extraBossClear);

        // Hide
        m_ResultObj.SetActive(true);
        HideStatisticsItem();

        m_VictoryStarParent.SetActive(false);
        m_ResultCharSlotParent.gameObject.SetActive(false);
        m_ResultItemSlotParent.gameObject.SetActive(false);
        m_StatisticsButtonObj.SetActive(false);
        m_ReturnButtonObj.SetActive(false);
        m_RetryCostButton.gameObject.SetActive(false);
        m_OneMoreCostButton.gameObject.SetActive(false);
        m_ExtraBossGaugeItem.gameObject.SetActive(false);
        m_ExtraBossIconObject.SetActive(false);

        // Exactly one of the flags below is set for the categories listed; any other category
        // leaves all of them false and takes the plain stage path.
        EP_CATEGORY category = (EP_CATEGORY)m_Args.epData.category;

        bool isRaidBattle = false;
        bool isHeroBattle = false;
        bool isRaceBattle = false;
        bool isArenaBattle = false;
        bool isArenaBotBattle = false;
        bool isWorldBossBattle = false;
        bool isGuildBattle = false;
        bool isDuelBattle = false;

        switch (category)
        {
            case EP_CATEGORY.PVP_BASE_BATTLE:          // PVP 정복 공격
            case EP_CATEGORY.PVP_BASE_REVENGE:         // PVP 정복 보복
                isRaidBattle = true;
                break;
            case EP_CATEGORY.PVP_HERO_BATTLE:          // PVP 영웅전 공격
            case EP_CATEGORY.PVP_HERO_REVENGE:         // PVP 영웅전 보복
                isHeroBattle = true;
                break;
            case EP_CATEGORY.GROUP_BATTLE:          // 차원의 균열
                isRaceBattle = true;
                break;
            case EP_CATEGORY.PVP_ARENA_BATTLE:
                isArenaBattle = true;
                // Arena is the only kind whose win flag and reward display depend on whether the
                // opponent was a bot.
                isArenaBotBattle = AccountDataStore.instance.arena.isBot;
                break;
            case EP_CATEGORY.STAGE_WORLDBOSS:
                isWorldBossBattle = true;
                break;
            case EP_CATEGORY.GUILD_BATTLE:          // 길드 보스 대전
                isGuildBattle = true;
                break;
            case EP_CATEGORY.PVP_DUEL_BATTLE:
                isDuelBattle = true;
                break;
        }

        // Animation
        if (isRaceBattle)
        {
            m_VictoryAnimator.gameObject.SetActive(false);
            m_DefeatAnimator.gameObject.SetActive(false);

            // Waiting one frame lets the newly activated objects take effect before the sound and
            // timed wait begin.
            yield return null;
            SoundManager.instance.PlayEffect(SoundEffect.BattleWin);
            yield return new WaitForSeconds(1.5f);

            InputBlocker.inst.ResetBlock(this);

            yield return StartCoroutine(ResultCharKillAnimation(m_Args.killDatas));
            yield return StartCoroutine(ResultRaceAnimation(m_Args.groupPoint, isGetGroupBattleChest));
        }
        else if (isGuildBattle)
        {
            m_VictoryAnimator.gameObject.SetActive(false);
            m_DefeatAnimator.gameObject.SetActive(false);

            yield return null;
            SoundManager.instance.PlayEffect(SoundEffect.BattleWin);
            InputBlocker.inst.ResetBlock(this);

            yield return StartCoroutine(ResultGuildBattleAnimation(m_Args.bossTotalDamage, m_Args.bossTotalDamagePercent));
        }
        else
        {
            // isWin does not mean the player won. It only chooses between the Disappear and Stop
            // controllers. For example, an arena match against a real player gets VictoryStop even
            // on a win, while a raid gets VictoryDisappear.
            bool isWin = isRaidBattle || isHeroBattle || isArenaBotBattle || (isWorldBossBattle && result == GameResult.Win) || isDuelBattle;

            m_VictoryAnimator.enabled = true;
            m_VictoryAnimator.gameObject.SetActive(result == GameResult.Win);
            m_DefeatAnimator.enabled = true;
            m_DefeatAnimator.gameObject.SetActive(result == GameResult.Lose);
            m_DrawAnimator.enabled = true;
            m_DrawAnimator.gameObject.SetActive(result == GameResult.Draw);

            if (result == GameResult.Win)
            {
                // Visctory Animation
                var controllerIndex = isWin ? (int)AnimatorType.VictoryDisappear : (int)AnimatorType.VictoryStop;
                m_VictoryAnimator.runtimeAnimatorController = m_VictoryDefeatAnimatorControllers[controllerIndex];
                m_RaidParent.SetActive(false);

                yield return null;
                SoundManager.instance.PlayEffect(SoundEffect.BattleWin);
                yield return new WaitForSeconds(1.5f);
                // The animator is turned off after its 1.5-second clip so the popup stays on its
                // last pose while the next elements appear.
                m_VictoryAnimator.enabled = false;

                InputBlocker.inst.ResetBlock(this);

                if (isRaidBattle)
                {
                    yield return StartCoroutine(ResultRaidAnimation(m_Args.bossFaceImageName, m_Args.bossHPPercent));
                    m_RaidTimeOverObj.SetActive(m_Args.isRaidTimeOver);
                }
                else if (isHeroBattle)
                {
                    // 영웅전
                    yield return StartCoroutine(ResultPvpAnimation(true, deltaPoint, deltaGrade));
                }
                else if (isArenaBotBattle)
                {
                    yield return StartCoroutine(ResultPvpAnimation(true, deltaPoint, deltaGrade));
                }
                else if (isWorldBossBattle)
                {
                    yield return StartCoroutine(ResultWorldBossAnimation(m_Args.epData.worldBossData, m_Args.bossTotalDamage, m_Args.isWorldBossNewRecord));
                }
                else if (isDuelBattle)
                {
                    yield return StartCoroutine(ResultPvpAnimation(true, deltaPoint, 0));
                }
                else if (!isArenaBattle)
                {
                    yield return StartCoroutine(ResultStarAnimation(m_Args.stageStar));
                    yield return StartCoroutine(ResultCharExpAnimation(true));

                    ShowExtraBossGauge(extraBossPoint, extraBossClear);
                }
            }
            else if (result == GameResult.Draw)                   // 무승부
            {
                // The draw animator borrows the defeat controllers, and a draw shows a point
                // result only for arena-bot and duel battles.
                var controllerIndex = isWin ? (int)AnimatorType.DefeatDisappear : (int)AnimatorType.DefeatStop;
                m_DrawAnimator.runtimeAnimatorController = m_VictoryDefeatAnimatorControllers[controllerIndex];

                yield return null;
                SoundManager.instance.PlayEffect(SoundEffect.BattleLose);
                yield return new WaitForSeconds(2.2f);
                m_DrawAnimator.enabled = false;

                InputBlocker.inst.ResetBlock(this);

                if (isArenaBotBattle)
                {
                    yield return StartCoroutine(ResultPvpAnimation(true, deltaPoint, deltaGrade));
                }
                else if (isDuelBattle)
                {
                    yield return StartCoroutine(ResultPvpAnimation(true, deltaPoint, 0));
                }
            }
            else
            {
                // Defeat Animation
                var controllerIndex = isWin ? (int)AnimatorType.DefeatDisappear : (int)AnimatorType.DefeatStop;
                m_DefeatAnimator.runtimeAnimatorController = m_VictoryDefeatAnimatorControllers[controllerIndex];

                yield return null;
                SoundManager.instance.PlayEffect(SoundEffect.BattleLose);
                yield return new WaitForSeconds(2.2f);
                m_DefeatAnimator.enabled = false;

                InputBlocker.inst.ResetBlock(this);

                if (isRaidBattle)
                {
                    yield return StartCoroutine(ResultRaidAnimation(m_Args.bossFaceImageName, m_Args.bossHPPercent));
                    m_RaidTimeOverObj.SetActive(m_Args.isRaidTimeOver);
                }
                else if (isHeroBattle)
                {
                    // The loss branch passes isWin false, so the point roll shows a loss for hero,
                    // arena-bot and duel battles.
                    yield return StartCoroutine(ResultPvpAnimation(false, deltaPoint, deltaGrade));
                }
                else if (isArenaBotBattle)
                {
                    yield return StartCoroutine(ResultPvpAnimation(false, deltaPoint, deltaGrade));
                }
                else if (isDuelBattle)
                {
                    yield return StartCoroutine(ResultPvpAnimation(false, deltaPoint, 0));
                }
                else if (!isWorldBossBattle && !isArenaBattle)
                {
                    yield return StartCoroutine(ResultCharExpAnimation(false));
                }
            }
        }

        // Reward items and the statistics button are skipped only for arena battles against real
        // players.
        if (!isArenaBattle || isArenaBotBattle)
        {
            yield return StartCoroutine(ResultItemAnimation(isHeroBattle, rewards)); 

            m_StatisticsButtonObj.SetActive(true);
        }

        m_ReturnButtonObj.SetActive(true);

        // 다시 하기, 한 번 더
        CheckMoreBattleButton(result == GameResult.Win);

        // During auto exploration the popup closes itself after the configured wait, so the retry
        // and one-more buttons never apply.
        if (AutoExplorationManager.Inst.isPlaying)
        {
            yield return new WaitForSeconds(Datatable.Inst.settingData.AutoExplorationWaitTime);

            OnClickReturnButton();
        }
    }

    /// <summary>
    /// Ends when the time runs out or on the first frame that m_IsTapped is true. It never clears
    /// the flag, so while the flag stays set every later call returns without yielding until a
    /// caller resets it.
    /// </summary>
    IEnumerator WaitForSecondsOrTap(float seconds)
    {
        float endTime = Time.time + seconds;
        while (Time.time < endTime)
        {
            if (m_IsTapped)
                break;

            yield return null;
        }
    }

    void CheckMoreBattleButton(bool isWin)
    {
        if (AutoExplorationManager.Inst.isPlaying)
            return;

        GiantEPData epData = m_Args.epData;
        // When the episode reports no cost for another battle, neither button appears and the
        // stored cost fields keep whatever GetMoreBattleCost wrote.
        if (!epData.GetMoreBattleCost(isWin, out m_MoreBattleCostItemID, out m_MoreBattleCostValue))
            return;

        if (isWin)
        {
            m_OneMoreCostButton.gameObject.SetActive(true);
            m_OneMoreCostButton.SetEnoughCostType(m_MoreBattleCostItemID, m_MoreBattleCostValue);
        }
        else
        {
            m_RetryCostButton.gameObject.SetActive(true);
            m_RetryCostButton.SetEnoughCostType(m_MoreBattleCostItemID, m_MoreBattleCostValue);
        }
    }

	#region ResultAnimation
    /// <summary>
    /// The result item fades in by itself; this coroutine only waits 0.2 + 2.0 + 0.5 = 2.7 seconds,
    /// or less if the user taps.
    /// </summary>
    IEnumerator ResultGuildBattleAnimation(long totalDamage, float totalDamagePercent)
    {
        ShowGuildBattleResultItem();

        float alphaDelayTime = 0.2f;
        float alphaWaitTime = 2.0f;
        GiantEPData epData = m_Args.epData;

        m_GuildBattleResultItem.SetData(epData.value, epData.giantSlot, epData.guildResearchSkill, totalDamage, totalDamagePercent,
            alphaDelayTime, alphaWaitTime);

        yield return StartCoroutine(WaitForSecondsOrTap(alphaDelayTime + alphaWaitTime + 0.5f));
    }

    /// <summary>
    /// The same 2.7-second wait as the guild result, with the world boss data and the new-record
    /// flag passed through to the item.
    /// </summary>
    IEnumerator ResultWorldBossAnimation(GiantWorldBossData worldBossData, long totalDamage, bool isNewRecord)
    {
        ShowWorldBossResultItem();

        float alphaDelayTime = 0.2f;
        float alphaWaitTime = 2.0f;

        m_WorldBossResultItem.SetData(worldBossData, totalDamage, isNewRecord, alphaDelayTime, alphaWaitTime);

        yield return StartCoroutine(WaitForSecondsOrTap(alphaDelayTime + alphaWaitTime + 0.5f));
    }

    IEnumerator ResultRaceAnimation(int point, bool isGetGroupBattleChest)
    {
        MakeRaceResultItem();

        float alphaDelayTime = 0.2f;
        float alphaWaitTime = 3.0f;
        float grantEachWaitTime = 0.2f;
        float goldMoveDelayTime = 0.7f;
        float goldMoveTime = 0.5f;

        // The number of rows in the reward table sets the point maximum, and each point takes 0.2
        // seconds to grant. With 10 rows the first wait lasts 0.2 + 3.0 + 10 × 0.2 = 5.2 seconds.
        int maxPoint = Datatable.Inst.dtGroupBattleReward.Count;
        m_RaceResultItem.SetData(m_Args.epData, point, alphaDelayTime, alphaWaitTime, maxPoint, grantEachWaitTime, m_ResultItemSlotParent.position);

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(alphaDelayTime + alphaWaitTime + (maxPoint * grantEachWaitTime)));
        // A tap during the point roll jumps straight to the end state, including the chest state
        // and the gold-move timings.
        if (m_IsTapped == true)
            m_RaceResultItem.StopPointAnimation(isGetGroupBattleChest, goldMoveTime, goldMoveDelayTime);

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(0.5f));

        m_RaceResultItem.PlayBoxAnimation(isGetGroupBattleChest, goldMoveTime, goldMoveDelayTime);

        // This waits out the box animation's gold move, 0.5 + 0.7 = 1.2 seconds, and a tap does
        // not shorten it.
        yield return new WaitForSeconds(goldMoveTime + goldMoveDelayTime);
    }

    IEnumerator ResultRaidAnimation(string bossFaceImageName, float curHPPercent)
    {
        // 몬스터 이미지
        AssetBundleManager.Inst.ChangeFaceTexture(bossFaceImageName, m_BossFaceImage);

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(1.0f));

        // RaidWinHP is read as the share of HP that must be removed, so the line sits at the
        // remaining-HP fraction. For example, a RaidWinHP of 0.3 gives 0.7, and the line is placed
        // 70% of the gauge width to the right of its left edge.
        float winHPPercent = 1.0f - Datatable.Inst.settingData.RaidWinHP;
        m_RaidParent.SetActive(true);
        m_BossWinHP.sprite = m_BossWinHPSprites[0];
        Transform winLineTransform = m_BossWinHP.transform;
        Vector3 pos = winLineTransform.localPosition;
        RectTransform gaugeRectTransform = m_BossHPGauge.GetGaugeRectTransform();
        pos.x = gaugeRectTransform.offsetMin.x + (gaugeRectTransform.sizeDelta.x * winHPPercent);
        winLineTransform.localPosition = pos;

        float duration = 3.0f;
        float elapsedTime = 0.0f;
        bool isSatisfy = false; // 승리라인 넘었는지

        // Over three seconds the gauge drains from full to curHPPercent, and the text shows the
        // damage dealt: t = 0.25 is displayed as "75.0%".
        while (elapsedTime < duration)
        {
            if (m_IsTapped)
                break;

            elapsedTime += Time.deltaTime;
            if (elapsedTime > duration)
                elapsedTime = duration;
            var t = Mathf.Lerp(1.0f, curHPPercent, elapsedTime / duration);
            m_BossHPGauge.fillAmount = t;
            m_BossHPText.text = AL.Util.StringFormat("{0}%", ((100.0f * (1.0f - t)).ToString("N1")));

            // t only falls, so the comparison flips at most once, on the frame the gauge first
            // reaches the win line. After that the second sprite stays.
            if (isSatisfy != t <= winHPPercent)
            {
                isSatisfy = !isSatisfy;
                m_BossWinHP.sprite = m_BossWinHPSprites[1];
            }

            yield return null;
        }

        // After a tap the loop ends early, so the gauge, text and win-line sprite are set straight
        // to their final values.
        if (m_IsTapped)
        {
            m_BossHPGauge.fillAmount = curHPPercent;
            m_BossHPText.text = AL.Util.StringFormat("{0}%", ((100.0f * (1.0f - curHPPercent)).ToString("N1")));

            if (curHPPercent <= winHPPercent)
                m_BossWinHP.sprite = m_BossWinHPSprites[1];
        }

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(0.4f));
    }

    /// <summary>
    /// Shows the point change for hero, arena and duel battles. For any other category the item is
    /// shown without data being set.
    /// </summary>
    IEnumerator ResultPvpAnimation(bool isWin, int deltaPoint, int deltaGrade = 0)
    {
        MakePvpResultItem();

        float startDelay = 1.0f;
        float rollDuration = 3.0f;

        m_PvpResultItem.gameObject.SetActive(true);

        switch ((EP_CATEGORY)m_Args.epData.category)
        {
            case EP_CATEGORY.PVP_HERO_BATTLE:
            case EP_CATEGORY.PVP_HERO_REVENGE:
                m_PvpResultItem.SetPVPData(isWin, deltaPoint, deltaGrade, startDelay, rollDuration);
                break;

            case EP_CATEGORY.PVP_ARENA_BATTLE:
                m_PvpResultItem.SetArenaData(isWin, deltaPoint, deltaGrade, startDelay, rollDuration);
                break;

            case EP_CATEGORY.PVP_DUEL_BATTLE:
                m_PvpResultItem.SetDuelData(isWin, deltaPoint, startDelay, rollDuration);
                break;
        }

        m_IsTapped = false;
        // The roll plays for 1.0 + 3.0 = 4 seconds. A tap stops it at its final value, and then
        // there is a 0.7-second pause.
        yield return StartCoroutine(WaitForSecondsOrTap(startDelay + rollDuration));

        if (m_IsTapped == true)
            m_PvpResultItem.StopAnimation();

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(0.7f));

    }

    /// <summary>
    /// Every star is hidden first. After 0.2 seconds the first stageStar stars appear one every
    /// 0.25 seconds, each with a punch-scale tween unless the user has already tapped.
    /// </summary>
    IEnumerator ResultStarAnimation(int stageStar)
    {
        m_IsTapped = false;
        for (int i = 0; i < m_VictoryStarImageTransforms.Length; ++i)
            m_VictoryStarImageTransforms[i].gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        m_VictoryStarParent.SetActive(true);
        for (int i = 0; i < stageStar; ++i)
        {
            m_VictoryStarImageTransforms[i].gameObject.SetActive(true);
            if (m_IsTapped == false) m_VictoryStarImageTransforms[i].DOSTPunchScale(Vector3.one * 1.5f, 0.2f);

            yield return StartCoroutine(WaitForSecondsOrTap(0.25f));
        }

        // After a tap, running tweens are killed without completing and scales are reset to one,
        // so stars that were mid-punch do not stay enlarged.
        if (m_IsTapped == true)
        {
            for (int i = 0; i < stageStar; ++i)
            {
                m_VictoryStarImageTransforms[i].DOKill(false);
                m_VictoryStarImageTransforms[i].localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Items are created inactive by SetRewardItems and revealed here one every 0.7 seconds with a
    /// punch and a sound. After a tap the rest appear without either.
    /// </summary>
    IEnumerator ResultItemAnimation(bool isHeroBattle, List<GiantRewardData> rewards)
    {
        SetRewardItems(isHeroBattle, rewards);

        m_ResultItemSlotParent.gameObject.SetActive(true);

        for (int i = 0; i < m_RewardItems.Count; ++i)
        {
            m_RewardItems[i].SetActive(true);
            if (m_IsTapped == false)
            {
                m_RewardItems[i].transform.DOSTPunchScale(Vector3.one * 1.5f, 0.2f);
                SoundManager.instance.PlayEffect(SoundEffect.OpenEPCardItem);
            }

            yield return StartCoroutine(WaitForSecondsOrTap(0.7f));
        }

        if (m_IsTapped == true)
        {
            for (int i = 0; i < m_RewardItems.Count; ++i)
            {
                m_RewardItems[i].transform.DOKill(false);
                m_RewardItems[i].transform.localScale = Vector3.one;
            }
        }

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(0.7f));
    }

    /// <summary>
    /// Every kill slot is created in the same frame, one per hero key with its kill count, and then
    /// there is a 0.2-second wait.
    /// </summary>
    IEnumerator ResultCharKillAnimation(Dictionary<int, int> killDatas)
    {
        m_IsTapped = false;

        m_ResultCharSlotParent.gameObject.SetActive(true);

        foreach (var pair in killDatas)
        {
            GameObject obj = GameObjectPool.Pop(m_ResultCharKillSlotPrefab, false, m_ResultCharKillSlotParent);
            obj.GetComponent<UIGameResultCharKillSlot>().SetHeroData(pair.Key, pair.Value);
            m_CharObjSlots.Add(obj);

            obj.transform.DOSTPunchScale(Vector3.one * 1.5f, 0.2f);
        }

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(0.2f));
    }

    IEnumerator ResultCharExpAnimation(bool isWin)
    {
        m_IsTapped = false;

        // heroDatas is indexed in parallel with myStatDatas, so it must hold at least as many
        // entries.
        int count = m_Args.myStatDatas.Length;

        // Voice
        if (isWin)
        {
            // The voice plays only if a hero in the party has a matching win or lose voice;
            // otherwise m_ResultCharVoice is left as it was.
            Datatable.CharData voiceCharData = GameExtends.GetCharData_Exist_VoiceWin(m_Args.heroDatas);
            if (voiceCharData != null)
                GameSoundHelper.Play_Voice_Win(voiceCharData, out m_ResultCharVoice);
        }
        else
        {
            Datatable.CharData voiceCharData = GameExtends.GetCharData_Exist_VoiceLose(m_Args.heroDatas);
            if (voiceCharData != null)
                GameSoundHelper.Play_Voice_Lose(voiceCharData, out m_ResultCharVoice);
        }

        m_ResultCharSlotParent.gameObject.SetActive(true);
        
        float gaugeAniTime = 2.0f;
        for (int i = 0; i < count; ++i)
        {
            UIGameResultCharExpSlot slot = GameObjectPool.Pop(m_ResultCharExpSlotPrefab, false, m_ResultCharSlotParent).GetComponent<UIGameResultCharExpSlot>();
            // Each slot starts at zero scale and grows to full size in 0.3 seconds while its exp
            // gauge fills over gaugeAniTime.
            slot.rectTransform.localScale = new Vector3(0f, 0f, 1f);
            slot.rectTransform.DOScaleXY(1f, 0.3f);
            slot.SetInfo(m_Args.heroDatas[i], m_Args.myStatDatas[i], gaugeAniTime);

            m_CharExpSlots.Add(slot);

            // The gauge sound plays once for each hero whose current exp is below the next level's
            // threshold, so several can overlap.
            if (m_Args.myStatDatas[i].curExp < m_Args.myStatDatas[i].nextExp)
                 SoundManager.instance.PlayEffect(SoundEffect.HeroLevelupGauge);
        }

        // A loss stops every gauge at once and returns without waiting, leaving the slots on
        // screen.
        if (isWin == false)
        {
            for (int i = 0; i < m_CharExpSlots.Count; ++i)
                m_CharExpSlots[i].StopAnimation();
            yield break;
        }

        // A win waits 2.0 + 0.7 = 2.7 seconds for the gauges, then 0.5 seconds more, and then
        // hides the slot parent so the reward items can follow.
        yield return StartCoroutine(WaitForSecondsOrTap(gaugeAniTime + 0.7f));
        if (m_IsTapped == true)
        {
            for (int i = 0; i < m_CharExpSlots.Count; ++i)
                m_CharExpSlots[i].StopAnimation();
        }

        m_IsTapped = false;
        yield return StartCoroutine(WaitForSecondsOrTap(0.5f));

        m_ResultCharSlotParent.gameObject.SetActive(false);
    }
	#endregion ResultAnimation

    /// <summary>
    /// Moves point, chest and extra-boss entries out of the reward list into out values, leaving
    /// only the entries to show as items. When the list is empty, every out value stays at zero or
    /// false.
    /// </summary>
    void MakeReward(GameResult result, ref List<GiantRewardData> rewards, 
        out int deltaPoint, out int deltaGrade, out bool isGetGroupBattleChest, out int extraBossPoint, out int extraBossClear)
    {
        deltaPoint = 0;
        deltaGrade = 0;
        extraBossPoint = 0;
        extraBossClear = 0;
        isGetGroupBattleChest = false;

        if (rewards.Count <= 0)
            return;

        for (int i = 0; i < rewards.Count; ++i)
        {
            switch (rewards[i].type)
            {
                case "item":
                    break;
                case "core":
                    break;
                case "pvpHeroPoint":
                    deltaPoint = rewards[i].value;
                    // RemoveAt(i--) keeps the index on the element that moves into the removed
                    // slot. For example, [pvpHeroPoint, item] removes index 0, i becomes -1, and
                    // the loop's increment then reads item at 0.
                    rewards.RemoveAt(i--);
                    break;
                case "starRewardCash":
                    rewards.RemoveAt(i--);
                    break;
                case "groupBattleChest":
                    isGetGroupBattleChest = true;
                    rewards.RemoveAt(i--);
                    break;
                case "extraBossPoint":
                    extraBossPoint = rewards[i].value;
                    rewards.RemoveAt(i--);
                    break;
                case "extraBossClear":
                    extraBossClear = rewards[i].value;
                    rewards.RemoveAt(i--);
                    break;

                case "arenaPoint":
                    deltaPoint = rewards[i].value;
                    rewards.RemoveAt(i--);
                    break;

                case "guildCoin":
                    rewards.RemoveAt(i--);
                    break;

                case "duelPoint":
                    deltaPoint = rewards[i].value;
                    rewards.RemoveAt(i--);
                    break;

                default:
                    // Unknown types are kept only when they are system resources; "item" and
                    // "core" are always kept.
                    if (rewards[i].isSystemResource == false)
                        rewards.RemoveAt(i--);
                    break;
            }
        }

        // List.Sort is not stable, so rewards that compare equal can change order.
        rewards.Sort(SortRewardData);

        // The grade change is the account's current grade minus oldGrade from the arguments.
        // Categories other than hero and arena leave curGrade at 0; duel callers ignore deltaGrade
        // and pass 0.
        if (deltaPoint != 0)
        {
            int curGrade = 0;
            switch ((EP_CATEGORY)m_Args.epData.category)
            {
                case EP_CATEGORY.PVP_HERO_BATTLE:
                case EP_CATEGORY.PVP_HERO_REVENGE:
                    curGrade = AccountDataStore.instance.user.pvpHeroGrade;
                    break;

                case EP_CATEGORY.PVP_ARENA_BATTLE:
                    curGrade = AccountDataStore.instance.user.arenaGrade;
                    break;
            }
            deltaGrade = curGrade - m_Args.oldGrade;
        }
    }

    /// <summary>
    /// The gauge appears only in areas where an extra boss is possible. The icon shows whenever at
    /// least one extra-boss clear has been recorded.
    /// </summary>
    void ShowExtraBossGauge(int point, int clear)
    {
        bool isGaugeParent = Datatable.Inst.IsAbleExtraBossArea(m_Args.epData.idSearch);
        m_ExtraBossGaugeItem.gameObject.SetActive(isGaugeParent);
        if (isGaugeParent == false)
            return;

        GiantEPData epData = m_Args.epData; // 현재 정보

        // epData already holds the totals after this battle, so subtracting this battle's gain
        // gives the starting value. For example, 50 points with 10 gained starts the gauge at 40.
        int modifyPoint = epData.extraBossPoint - point;
        int modifyClear = epData.extraBossClear - clear;

        m_ExtraBossGaugeItem.SetGaugeValue(true, modifyPoint, modifyClear);
        m_ExtraBossGaugeItem.UpdateCurrentUI(false);

        m_ExtraBossIconObject.SetActive(epData.extraBossClear > 0);
    }

    /// <summary>
    /// Orders high rewards before the rest, then system resources before other items. Negative
    /// means lhs comes first, so a high lhs against a plain rhs returns -1.
    /// </summary>
    int SortRewardData(GiantRewardData lhs, GiantRewardData rhs)
    {
        bool lhsHigh = IsHighReward(lhs);
        bool rhsHigh = IsHighReward(rhs);

        if (lhsHigh != rhsHigh)
        {
            if (lhsHigh == false)
                return 1;
            return -1;
        }

        // 스텟 먼저
        lhsHigh = lhs.isSystemResource;
        rhsHigh = rhs.isSystemResource;
        if (lhsHigh != rhsHigh)
        {
            if (lhsHigh == false)
                return 1;
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Stage battles count only cash as high; hero PVP battles count both cash and gold; every
    /// other category has no high rewards.
    /// </summary>
    bool IsHighReward(GiantRewardData data)
    {
        switch ((EP_CATEGORY)m_Args.epData.category)
        {
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
                return data.type == "cash";

            case EP_CATEGORY.PVP_HERO_BATTLE:
            case EP_CATEGORY.PVP_HERO_REVENGE:
                return data.type == "cash" || data.type == "gold";

            default:
                return false;
        }
    }

    /// <summary>
    /// High rewards and system resources both use the high-reward prefab, and only high rewards get
    /// a caption. Other items use the plain slot.
    /// </summary>
    void SetRewardItems(bool isHeroBattle, List<GiantRewardData> items)
    {
        Vector2 itemSize = m_RewardItemSlotPrefab.GetComponent<RectTransform>().sizeDelta;

        for (int i = 0; i < items.Count; ++i)
        {
            GameObject pop = null;

            if (IsHighReward(items[i]))
            {
                pop = GameObjectPool.Pop(m_HighRewardItemPrefab, false, m_ResultItemSlotParent);
                pop.GetComponent<HighRewardItem>().SetData(isHeroBattle ? UITextEnum.BATTLE_RESULT_PVP_REWARD : UITextEnum.BATTLE_RESULT_STAGE_REWARD, items[i]);
            }
            else if (items[i].isSystemResource)
            {
                pop = GameObjectPool.Pop(m_HighRewardItemPrefab, false, m_ResultItemSlotParent);
                pop.GetComponent<HighRewardItem>().SetData(UITextEnum.NONE, items[i]);
            }
            else
            {
                pop = GameObjectPool.Pop(m_RewardItemSlotPrefab, false, m_ResultItemSlotParent);
                pop.GetComponent<RewardItemSlotItem>().SetReward(items[i], false);
                // The LayoutElement is added only when missing, so a pooled slot that is reused
                // keeps the one it received earlier, sized from the slot prefab.
                if (pop.GetComponent<LayoutElement>() == null)
                {
                    var comp = pop.AddComponent<LayoutElement>();
                    comp.minWidth = itemSize.x;
                    comp.minHeight = itemSize.y;
                }
            }

            // Items are created hidden so that ResultItemAnimation can reveal them one at a time.
            pop.SetActive(false);

            m_RewardItems.Add(pop);
        }
    }

    #region MakeItem/ShowItem/HideItem
    void MakePvpResultItem()
    {
        MakeItem(ref m_PvpResultItem, m_PvpResultGenerator);
    }

    void MakeRaceResultItem()
    {
        MakeItem(ref m_RaceResultItem, m_RaceResultGenerator);
    }

    void MakeWorldBossResultItem()
    {
        MakeItem(ref m_WorldBossResultItem, m_WorldBossResultGenerator);
    }


    void MakeGuildBattleResultItem()
    {
        MakeItem(ref m_GuildBattleResultItem, m_GuildBattleResultGenerator);
    }

    void MakeStatisticsItem()
    {
        if (MakeItem(ref m_StatisticsItem, m_StatisticsGenerator))
            m_StatisticsItem.SetOnClickHideButtonAction(OnClickResultButton);
    }

    /// <summary>
    /// Creates the component on first use only. It returns true just for that first call, which
    /// lets MakeStatisticsItem register its hide callback once.
    /// </summary>
    bool MakeItem<T>(ref T item, STPrefabGenerator prefabGenerator) where T : Component
    {
        if (item != null)
            return false;

        item = prefabGenerator.Get<T>();

        return true;
    }

    void ShowWorldBossResultItem()
    {
        MakeWorldBossResultItem();
        m_WorldBossResultItem.gameObject.SetActive(true);
    }

    void ShowGuildBattleResultItem()
    {
        MakeGuildBattleResultItem();
        m_GuildBattleResultItem.gameObject.SetActive(true);
    }

    void ShowStatisticsItem()
    {
        MakeStatisticsItem();
        m_StatisticsItem.gameObject.SetActive(true);
        // The statistics data is refreshed on every show, because the item is created only once
        // and then reused.
        m_StatisticsItem.SetData(m_Args.myStatDatas, m_Args.enemyStatDatas);
    }

    void HideStatisticsItem()
    {
        if (m_StatisticsItem == null)
            return;

        m_StatisticsItem.gameObject.SetActive(false);
    }
	#endregion MakeItem/ShowItem/HideItem

    // 다이얼로그 화면 클릭
    public void OnClickBackgroundImage()
    {
        // Only sets the flag; the running animation step notices it on its next frame.
        m_IsTapped = true;
    }

    // 세부사항 버튼 클릭
    public void OnClickDetailButton()
    {
        // Replaces the result view with the statistics view; OnClickResultButton, which the
        // statistics item's hide button also calls, restores it.
        m_ResultObj.SetActive(false);
        ShowStatisticsItem();
    }

    // 결과 버튼 클릭
    public void OnClickResultButton()
    {
        m_ResultObj.SetActive(true);
        HideStatisticsItem();
    }

    // 돌아가기 버튼 클릭
    public void OnClickReturnButton()
    {
        // Hiding with no arguments reports false to the restart callback.
        Hide();
    }

    // 한 번 더 버튼 클릭
    public void OnClickOneMoreButton()
    {
        // When the cost is available, a confirmation naming the amount and item is shown, and
        // choosing OK calls RestartBattle; otherwise the cost button's own not-enough handling
        // runs.
        if (m_OneMoreCostButton.IsEnoughCost)
        {
            SystemPopupManager.Inst.ShowTwoButtonPopup(Datatable.Inst.GetUIText(UITextEnum.BATTLE_RESULT_ONEMORE_ALERT, m_MoreBattleCostValue, Datatable.Inst.dtItemBase[m_MoreBattleCostItemID].Name)).SetClickOKButtonAction(RestartBattle);
        }
        else
        {
            m_OneMoreCostButton.DefaultNotEnoughAction();
        }
    }

    // 다시 하기 버튼 클릭
    public void OnClickRetryButton()
    {
        // Same flow as the one-more button, but with the retry cost button and the retry alert
        // text.
        if (m_RetryCostButton.IsEnoughCost)
        {
            SystemPopupManager.Inst.ShowTwoButtonPopup(Datatable.Inst.GetUIText(UITextEnum.BATTLE_RESULT_RETRY_ALERT, m_MoreBattleCostValue, Datatable.Inst.dtItemBase[m_MoreBattleCostItemID].Name)).SetClickOKButtonAction(RestartBattle);
        }
        else
        {
            m_RetryCostButton.DefaultNotEnoughAction();
        }
    }

    /// <summary>
    /// Starts the battle again for stage categories and both hero PVP categories; other categories
    /// do nothing. Only when the request succeeds is the popup hidden with true, so the callback
    /// learns that a restart follows.
    /// </summary>
    void RestartBattle()
    {
        GiantEPData epData = m_Args.epData;

        switch ((EP_CATEGORY)epData.category)
        {
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
            case EP_CATEGORY.STAGE_EXTRABOSS:
                GiantHandler.Inst.doStartBattle(epData.idSearch, epData.epNum)
                   .SetSuccessAction(()=> { Hide(true); });
                break;

            case EP_CATEGORY.PVP_HERO_BATTLE:
                GiantHandler.Inst.doStartPvpHero(epData.idSearch, epData.epNum)
                 .SetSuccessAction(()=> { Hide(true); });
                break;
            case EP_CATEGORY.PVP_HERO_REVENGE:
                GiantHandler.Inst.doStartRevengePvpHero(epData.pvp.uidPvpHeroLog)
                   .SetSuccessAction(()=> { Hide(true); });
                break;
        }
    }

}
