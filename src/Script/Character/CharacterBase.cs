/*
 * A partial MonoBehaviour that preloads skill and buff resources, answers name and state queries,
 * recalculates stats and HP displays, moves the character with its NavMeshAgent and runs the
 * automatic skill loop. PlayGame, or the delayed group or arena coroutines, starts play.
 * StartPlayGame queues skill indices in activeSkillIndices either at once or after a
 * CheckSkillCooltime wait. CheckingAutoSkill waits until the character is free, picks a skill with
 * GetUsableActiveSkillIndex and hands it to StartSkill, which writes animator parameters and
 * removes the index from the queue. Movement and the follow-up action after arrival share
 * nextActionType, with CheckNextAction consuming it. In a real arena battle, the own character's
 * moves are sent as packets instead of being applied locally.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public partial class CharacterBase : MonoBehaviour
{
    /// <summary>
    /// Buff and disable-buff functions with a positive buff id found in dtBuff prepare a symbol
    /// material and six effect prefabs. Summon functions prepare the summoned character and record
    /// its limit. Every other function type does nothing.
    /// </summary>
    private void ReadyResource(Datatable.ActiveSkillFunction function)
    {
        string prefabName;
        switch ((SKILL_FUNCTION)function.Function)
        {
            case SKILL_FUNCTION.BUFF:
            case SKILL_FUNCTION.DISABLE_BUFF:
                {
                    var buffId = function.BuffID;
                    if (0 < buffId && Datatable.Inst.dtBuff.ContainsKey(buffId))
                    {
                        Datatable.Buff buff = Datatable.Inst.dtBuff[buffId];

                        // A symbol material is built only when the buff is a symbol, names a
                        // texture, and nothing is yet pooled under that texture name.
                        if (buff.IsSymbol && !String.IsNullOrEmpty(buff.Texture) && GameObjectPool.GetPrefab(buff.Texture) == null)
                        {
                            // 마스터가 로드 되어있지 않으면 그걸로부터 생성. 그래도 마스터도 없으면 로드.
                            if (GameObjectPool.GetPrefab("FX_mat_Symbol") == null)
                            {
                                // The master material is registered under "FX_mat_Symbol" from the
                                // loaded asset, without instantiating it on use (the false
                                // argument).
                                AssetBundleManager.Inst.LoadAssetBundle<UnityEngine.Object>("eff_buff_symbol", "FX_mat_Symbol", (asset) =>
                                {
                                    GameObjectPool.RegisterPrefab("FX_mat_Symbol", asset, false);
                                });
                            }

                            // 마스터 머터리얼이 로드되었으면 그걸로부터 복사해서 등록.
                            Material masterMat = GameObjectPool.GetPrefab("FX_mat_Symbol") as Material;
                            // The master is read right after the load request, so this branch runs
                            // only if the master is registered by this point. That includes the
                            // case where the request's callback has already run.
                            if (masterMat != null)
                            {
                                AssetBundleManager.Inst.LoadAssetBundle<Texture>("eff_buff_symbol", buff.Texture, (asset) =>
                                {
                                    // Each texture gets its own copy of the master, so assigning
                                    // mainTexture leaves the master and the other symbol materials
                                    // unchanged.
                                    Material copied = Instantiate(masterMat);
                                    copied.name = buff.Texture;    // 텍스처 파일명과 머터리얼 이름이 같아야 함.
                                    copied.mainTexture = asset;
                                    GameObjectPool.RegisterPrefab(buff.Texture, copied, false);
                                });
                            }
                        }

                        // Each of the six effect names goes through the string overload, which
                        // skips empty names and names already in the pool.
                        prefabName = buff.StartEffect1;
                        ReadyResource(prefabName);
                        prefabName = buff.LoopEffect1;
                        ReadyResource(prefabName);
                        prefabName = buff.EndEffect1;
                        ReadyResource(prefabName);
                        prefabName = buff.StartEffect2;
                        ReadyResource(prefabName);
                        prefabName = buff.LoopEffect2;
                        ReadyResource(prefabName);
                        prefabName = buff.EndEffect2;
                        ReadyResource(prefabName);
                    }
                    break;
                }
            case SKILL_FUNCTION.SUMMON:
                {
                    // ReadySummonCharacter is called even when dtSummonData has no entry for this
                    // id.
                    var summonId = function.SummonID;
                    PreGameHandler.Inst.ReadySummonCharacter(summonId);
                    // Only the first MaxNum seen per summon id is stored, so a repeated function
                    // with the same id never overwrites or resets the limit.
                    if (summonLimits.ContainsKey(summonId) == false && Datatable.Inst.dtSummonData.ContainsKey(summonId))
                    {
                        summonLimits.Add(summonId, Datatable.Inst.dtSummonData[summonId].MaxNum);
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Loads one effect prefab and registers it in the pool as instantiable (true). Empty names and
    /// names already pooled are skipped, so calling it many times for the same name loads it only
    /// once.
    /// </summary>
    private void ReadyResource(string prefabName)
    {
        if (String.IsNullOrEmpty(prefabName) || GameObjectPool.ContainsKey(prefabName))
            return;

        UnityEngine.Object prefab = null;
        // The callback only stores the asset; registration follows with whatever value prefab
        // holds once LoadAssetBundle has returned.
        AssetBundleManager.Inst.LoadAssetBundle<UnityEngine.Object>(prefabName, (asset) =>
            {
                prefab = asset;
            });
        GameObjectPool.RegisterPrefab(prefabName, prefab, true);
    }

    public string GetName()
    {
        // Each character type looks up its own table by idData. A missing id or an unlisted type
        // gives an empty string.
        switch (this.charType)
        {
            case CHARACTER_TYPE.MONSTER:
            case CHARACTER_TYPE.BOSS:
                return Datatable.Inst.dtMonsterData.ContainsKey(idData) ? Datatable.Inst.dtMonsterData[idData].Name : "";
            case CHARACTER_TYPE.HERO:
                return Datatable.Inst.dtHeroData.ContainsKey(idData) ? Datatable.Inst.dtHeroData[idData].Name : "";
            case CHARACTER_TYPE.GIANT:
                return Datatable.Inst.dtGiantData.ContainsKey(idData) ? Datatable.Inst.dtGiantData[idData].Name : "";
            case CHARACTER_TYPE.TOWER:
                return Datatable.Inst.dtTowerData.ContainsKey(idData) ? Datatable.Inst.dtTowerData[idData].Name : "";
            case CHARACTER_TYPE.SUMMON:
                return Datatable.Inst.dtSummonData.ContainsKey(idData) ? Datatable.Inst.dtSummonData[idData].Name : "";
            case CHARACTER_TYPE.GROUP_HERO:
                // Group heroes take their name from the hero table by idSubData, because their
                // idData keys the group battle table instead.
                return Datatable.Inst.dtHeroData.ContainsKey(idSubData) ? Datatable.Inst.dtHeroData[idSubData].Name : "";
            default:
                return "";
        }
    }

    public int GetGroupPoint()
    {
        // Every type except GROUP_HERO has no group point and gets 0.
        if (this.charType != CHARACTER_TYPE.GROUP_HERO)
            return 0;

        return Datatable.Inst.dtGroupBattle.ContainsKey(idData) ? Datatable.Inst.dtGroupBattle[idData].Point : 0;
    }

    /// <summary>
    /// Returns how far the HP readout has fallen from initHP, as a multiplier plus a red fraction
    /// on each side, clamped at 0. For example, 3 and 0.5 at initHP and 2 and 0.2 now give 3.5 -
    /// 2.2 = 1.3.
    /// </summary>
    public float GetTotalDamagePercent()
    {
        int prevMultiplier;
        float prevRed;
        statCalculator.GetHPInfo(initHP, out prevMultiplier, out prevRed);

        int nowMultiplier;
        float nowRed;
        statCalculator.GetHPInfo(initHP - totalDamage, out nowMultiplier, out nowRed);

        return Mathf.Max(prevMultiplier + prevRed - nowMultiplier - nowRed, 0f);
    }

    public void SetWorldBossDamageAmplify(float value)
    {
        this.worldBossDamageAmplify = value;
    }

    public float GetDieAnimationClipLength()
    {
        // Scans every clip in the runtime controller and returns the length of the first one whose
        // name ends in "_DIE". It returns 0 when no such clip exists.
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.EndsWith("_DIE"))
                return clips[i].length;
        }

        return 0f;
    }

    //! 스킬 애니메이션 클립을 재생중인지 체크
    private bool IsPlayingSkillAnimationClip()
    {
        //statemachine의 OnStateExit에 의해서 움직임을 보장하기 위해 아래의 코드를 충족
        if (curAnimState == AnimState.Skill)
        {
            return true;
        }
        else
        {
            // 현재 애니메이션 클립 체크
            var curClip = animator.GetCurrentAnimatorClipInfo(0);
            // Checks the clips currently playing on layer 0. The "SKILL" match is a case-sensitive
            // substring test on the clip name.
            for (int i = 0; i < curClip.Length; ++i)
            {
                if (curClip[i].clip.name.Contains("SKILL"))
                {
                    // 스킬 재생중
                    return true;
                }
            }

            // 전이 중일 때는, 다음 클립 체크
            if (animator.IsInTransition(0))
            {
                // While layer 0 is blending, a skill clip that is about to play also counts as
                // playing.
                var nextState = animator.GetNextAnimatorClipInfo(0);
                for (int i = 0; i < nextState.Length; ++i)
                {
                    if (nextState[i].clip.name.Contains("SKILL"))
                    {
                        // 스킬 재생 예정
                        return true;
                    }
                }
            }
        }

        return false;
    }

    //! 캐릭터 조작(스킬 사용/이동)이 가능한 상태인지 체크(기본)
    private bool IsCanControl()
    {
        // Basic control check used by the auto-skill loop: the game must be running, actions must
        // be allowed and no animation state may be pending.
        if (!isPlayingGame)
            return false;

        // Any pending nextAnimState other than Init blocks control, even when actions are
        // otherwise allowed.
        if (!isAllowAction || nextAnimState != AnimState.Init)
            return false;

        //? 기벨로 인해 BUFF_TYPE.ABNORMAL_STATE이 SKILLABLE, MESMERIZE, AMNESIA 상태인 경우 다른 스킬은 사용 못함
        if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.SKILLABLE) ||
            IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.MESMERIZE) ||
            IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.AMNESIA))
            return false;

        return true;
    }

    //! 캐릭터 조작(스킬 사용)이 가능한 상태인지 체크(스킬 인덱스)
    private bool IsCanControl(int skillIndex, bool isCheckSkill = false)
    {
        // Per-skill control check. It adds a Damage-state exception, the pacification, silence and
        // mana-waste rules, and a bounds check on activeSkillDatas.
        if (!isPlayingGame)
            return false;

        //^ 애니메이션 버그로 인해 필살기만 예외처리
        if (skillIndex == (int)Defines.SKILL_INDEX.FATAL_SKILL || skillIndex == (int)Defines.SKILL_INDEX.TOUCH_SKILL)
        {
            // For fatal and touch skills, the Damage state does not block. They pass when
            // isAllowAction is false but curAnimState is Damage, or when the pending state is
            // Damage. For example, being hit while nextAnimState is Damage still lets a fatal
            // skill start.
            if ((!isAllowAction && curAnimState != AnimState.Damage) ||
                (nextAnimState != AnimState.Init && nextAnimState != AnimState.Damage))
                return false;
        }
        else
        {
            if (!isAllowAction || nextAnimState != AnimState.Init)
                return false;
        }

        //? 기벨로 인해 BUFF_TYPE.ABNORMAL_STATE이 SKILLABLE, MESMERIZE, AMNESIA 상태인 경우 다른 스킬은 사용 못함
        if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.SKILLABLE) ||
            IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.MESMERIZE) ||
            IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.AMNESIA))
            return false;

        //? 기본공격은 기벨 체크 없음
        if (skillIndex != (int)Defines.SKILL_INDEX.BASIC)
        {
            //? 기벨로 인해 BUFF_TYPE.ABNORMAL_STATE이 PACIFICATION 상태인 경우 물리 스킬은 사용 못함
            if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.PACIFICATION))
                return false;
        }

        // An index past the end of activeSkillDatas, or a slot with no data, cannot be used.
        if (skillIndex >= activeSkillDatas.Count || activeSkillDatas[skillIndex] == null)
            return false;

        // Which abnormal state blocks depends on IsSpell: a FALSE value is checked against SILENCE
        // and any other value against MANA_WASTE.
        if (activeSkillDatas[skillIndex].IsSpell == (int)Defines.EDITOR_BOOL.FALSE)
        {
            //? 기벨로 인해 BUFF_TYPE.ABNORMAL_STATE이 SILENCE 상태인 경우 마법 스킬은 사용 못함
            if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.SILENCE))
                return false;
        }
        else
        {
            //? 기벨로 인해 BUFF_TYPE.ABNORMAL_STATE이 MANA_WASTE 상태인 경우 마법 스킬은 사용 못함
            if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.MANA_WASTE))
                return false;
        }

        // When isCheckSkill is set, a skill already in progress also blocks the new one.
        if (isCheckSkill && IsSkillAction())
            return false;

        return true;
    }

    public bool IsCanControlForFatalSkill(bool isCheckSkill)
    {
        // Wrapper that checks the fatal skill slot through the per-skill check.
        return IsCanControl((int)Defines.SKILL_INDEX.FATAL_SKILL, isCheckSkill);
    }

    public bool IsCanControlForTouchSkill(bool isCheckSkill)
    {
        // Wrapper that checks the touch skill slot through the per-skill check.
        return IsCanControl((int)Defines.SKILL_INDEX.TOUCH_SKILL, isCheckSkill);
    }

    //! 스킬 액션을 하고 있는지 체크
    public bool IsSkillAction()
    {
        // Any one of these counts as a skill action: playing the skill state, waiting to cast
        // after a move, a raised IsInputSkill parameter, a simulated skill, or a pending instant
        // fatal.
        if (curAnimState == AnimState.Skill || nextActionType == NextActionType.Skill || animator.GetBool(AnimParam.IsInputSkill) || isSimulateSkill || isInstantlyUseFatal)
            return true;

        return false;
    }

    //! 내 영웅인지 체크
    public bool IsMyHero()
    {
        // True only for a HERO-type character on the own side; other own types such as towers or
        // summons return false.
        return (this.gameCharType == GameCharacterType.MyCharacter && this.charType == CHARACTER_TYPE.HERO);
    }

    //! 상대방 토벌대의 영웅인지 체크
    public bool IsEnemyHero()
    {
        // True only for a HERO-type character on the opposing side.
        return (this.gameCharType == GameCharacterType.EnemyCharacter && this.charType == CHARACTER_TYPE.HERO);
    }

    //! 전체 스탯 계산
    private void CalcStat(long initHP = 0L, long maxHP = 0L)
    {
        // Recalculates every stat first, then reapplies each independent stat's side effect from
        // ANIM_SPEED up to, but not including, END.
        statCalculator.CalculateStat(true);
        for (INDEPENDENT_STAT stat = INDEPENDENT_STAT.ANIM_SPEED; stat < INDEPENDENT_STAT.END; ++stat)
        {
            CalcIndependentStatAfter(stat);
        }

        //? 토벌 규칙에서는 maxHP의 스탯을 강제해야 함
        if (maxHP > 0L)
            statCalculator.SetMaxHP(maxHP);

        // The agreed maxHP, when given, replaces the calculated value before the character's MaxHP
        // is set from the calculator.
        this.SetMaxHP(statCalculator.maxHP);

        // A positive initHP is capped at MaxHP, and 0 means full HP. With MaxHP 1000, initHP 1200
        // becomes 1000, 0 becomes 1000 and 500 stays 500.
        this.initHP = initHP > 0L ? Math.Min(initHP, this.MaxHP) : this.MaxHP;
        // SetCurHP also pushes the new HP to every registered UI callback.
        this.SetCurHP(this.initHP);
    }

    //! 부모 스탯 계산(자동으로 자식 스탯 계산까지 수행)
    private void CalcParentStat(PARENT_STAT stat)
    {
        // The calculator updates the parent stat, then every child stat listed under it is
        // recalculated.
        statCalculator.CalcParentStat(stat);
        CalcParentStatAfter(stat);
    }

    //! 부모 종속적 스탯 계산 처리
    private void CalcParentStatAfter(PARENT_STAT stat)
    {
        // dtParentDistByParent lists the children of each parent stat. A parent with no entry
        // triggers no child recalculation.
        int statNo = (int)stat;
        if (Datatable.Inst.dtParentDistByParent.ContainsKey(statNo))
        {
            List<Datatable.ParentDist> parentDists = Datatable.Inst.dtParentDistByParent[statNo];
            for (int i = 0; i < parentDists.Count; i++)
            {
                CalcChildStat((CHILD_STAT)(parentDists[i].Child));
            }
        }
    }

    //! 자식 스탯 계산
    private void CalcChildStat(CHILD_STAT stat)
    {
        statCalculator.CalcChildStat(stat);
        CalcChildStatAfter(stat);
    }

    //! 자식 종속적 스탯 계산 처리
    private void CalcChildStatAfter(CHILD_STAT stat)
    {
    }

    //! 독립적인 스탯 계산
    private void CalcIndependentStat(INDEPENDENT_STAT stat)
    {
        // The calculator updates the value, then the matching in-game effect is applied.
        statCalculator.CalcIndependentStat(stat);
        CalcIndependentStatAfter(stat);
    }

    //! 독립적인 스탯 계산 처리
    private void CalcIndependentStatAfter(INDEPENDENT_STAT stat)
    {
        switch (stat)
        {
            // The animation speed change is queued as a late task instead of being applied inside
            // this calculation pass.
            case INDEPENDENT_STAT.ANIM_SPEED:
                // 버프나 디버프로 바로 갱신해야 하므로 ChangeAnimSpeed 호출 방식을 변경하여 추후 이벤트 기반으로 사용할 수 있도록 처리
                Global.Inst.PushLateTask(ChangeAnimSpeed);
                break;
            case INDEPENDENT_STAT.MOVE_SPEED:
                // The move stat is in thousandths added to 1. A stat of 250 gives MoveSpeed × 1.25
                // on the agent, which is the non-rush speed.
                nvAgent.speed = charData.MoveSpeed * (1.0f + statCalculator.independentStatF(INDEPENDENT_STAT.MOVE_SPEED) * 0.001f);
                break;
            case INDEPENDENT_STAT.COOLTIME:
            case INDEPENDENT_STAT.TOUCH_COOLTIME:
                // Both cooldown stats refresh the touch charge rate, which is the reciprocal of
                // the touch cooldown multiplier. A multiplier of 0.8 gives a rate of 1.25.
                touchChargeTimeRate = 1f / statCalculator.cooltimeStat(SKILL_TYPE.TOUCH_SKILL);
                break;
            default:
                break;
        }
    }

    private void SetMaxHP(long hp)
    {
        MaxHP = hp;
    }

    private void SetCurHP(long hp)
    {
        // Every HP change, including the one at stat setup, notifies the UI at once.
        CurHP = hp;
        CallUpdateHPAction();
    }

    private void CallUpdateHPAction()
    {
        // Each callback is optional. The multiplier breakdown is computed from CurHP only when a
        // listener for it exists.
        if (updateHPGaugeAction != null)
            updateHPGaugeAction(uiSlotIndex, hpPercent);

        if (updateHPTotalDamageAction != null)
            updateHPTotalDamageAction(totalDamage);

        if (updateHPMultiplierAction != null)
        {
            int multiplier;
            float red;
            statCalculator.GetHPInfo(CurHP, out multiplier, out red);
            updateHPMultiplierAction(totalDamage, multiplier, red);
        }
    }

    //! 애니메이션 재생 속도 갱신
    private void ChangeAnimSpeed()
    {
        // One speed value drives the animator, the character's skill effects and its sound
        // effects, so they stay in step.
        float animSpeed = GetAnimSpeedWithTimeScale();
        animator.speed = animSpeed;
        SetSkillMyEffectSpeed(animSpeed);
        SetSoundEffectSpeed(animSpeed);
    }

    private float GetAnimSpeedWithTimeScale()
    {
        float timeScale = GetAnimSpeed();

        // Outside arena battles, once the focus touch skill flags include TimeEnd, speed is
        // divided by 0.001 for a fatal skill (×1000) or by 0.8 otherwise (×1.25). An animation
        // speed of 1.2 becomes 1.5 in the non-fatal case.
        if (!isArenaBattle && (focusTouchSkillData.flag & FocusTouchSkillFlag.TimeEnd) == FocusTouchSkillFlag.TimeEnd)
            timeScale *= 1f / (focusTouchSkillData.isFatalSkill ? 0.001f : 0.8f);

        return timeScale;
    }

    public float GetAnimSpeed()
    {
        // Same thousandths rule as movement: an ANIM_SPEED stat of 200 gives 1.2.
        return 1.0f + statCalculator.independentStatF(INDEPENDENT_STAT.ANIM_SPEED) * 0.001f;
    }

    private void ChangeColor(Color mainColor, Color additiveColor)
    {
        // Sets the main and additive tint on every material in characterMaterials. ResetColor
        // writes white and black back to the same properties.
        for (int i = 0; i < characterMaterials.Count; ++i)
        {
            characterMaterials[i].SetColor("_Color", mainColor);
            characterMaterials[i].SetColor("_AdditiveColor", additiveColor);
        }
    }

    private void ResetColor()
    {
        Color mainColor = Color.white;
        Color additiveColor = Color.black;
        for (int i = 0; i < characterMaterials.Count; ++i)
        {
            characterMaterials[i].SetColor("_Color", mainColor);
            characterMaterials[i].SetColor("_AdditiveColor", additiveColor);
        }
    }

    //! 이동 체크
    private bool CheckMove(int moveType, Vector3 pos, int skillIndex, CharacterBase objective)
    {
        // (주의) 이동처리는 움직이는 오브젝트(CharacterBase)가 싸우는 이펙트에 영향을 미치면 안되므로, 이펙트에 의한 이동은 따로 처리해야 함(현재는 리바운드 이동 등.. 이펙트 내에 스킬포인트 이동 없음)
        if (PreGameHandler.Inst.isArenaRealBattle)
        {
            // In a real arena battle, nothing moves locally. Only the own character, while the
            // game state is Play, sends the move as a request with list indices, and the method
            // always returns false.
            if (gameCharType == GameCharacterType.MyCharacter && PreGameHandler.Inst.gameState == GameState.Play)
            {
                GiantArenaBattleMoveReq packet = new GiantArenaBattleMoveReq();
                packet.charIndex = PreGameHandler.Inst.GetCharacterListIndex(this);
                packet.skillIndex = skillIndex;
                packet.objective = PreGameHandler.Inst.GetCharacterListIndex(objective);
                packet.moveType = moveType;
                packet.SetPos(pos);
                GiantHandler.Inst.doArenaBattleMove(packet);
            }
            return false;
        }
        else
        {
            // Outside the arena, the move is applied at once and the result tells the caller
            // whether the character is already at pos.
            return SetMove(moveType, pos);
        }
    }

    //! 이동 설정
    private bool SetMove(int moveType, Vector3 pos)
    {
        // Only MOVE_BACK returns true: it teleports the transform without the agent. Every other
        // type starts a path and returns false.
        if (moveType == (int)Defines.MOVE_TYPE.MOVE_BACK)
        {
            // 즉시 이동
            transformRef.position = pos;
            return true;
        }
        else if (moveType == (int)Defines.MOVE_TYPE.MOVE_FINISH)
        {
            //^ 처리가 꼬이는 일관성을 위해서 되도록이면 MOVE_FINISH는 MOVE_NONE으로 바꿔서 이동하지 않도록 만들어주자...
            Move(pos, isRush);
            return false;
        }
        else
        {
            // Other move types mark a pending skill, so arriving or stopping makes CheckNextAction
            // cast it. RUSH moves run at rush speed.
            nextActionType = NextActionType.Skill;
            Move(pos, moveType == (int)Defines.MOVE_TYPE.RUSH);
            return false;
        }
    }

    //! 이동 시작
    private void Move(Vector3 pos, bool isRush)
    {
        // UpdateCheckMove does not re-check range until this time, so each new move gets at least
        // 0.1 s before it is re-evaluated.
        checkMoveTime = Time.time + 0.1f;

        // Only horizontal distance counts. A target within 0.1 units stops at once, and
        // StopMove(true) still fires any pending action.
        Vector3 dist = pos - transformRef.position;
        dist.y = 0f;
        if (dist.magnitude <= 0.1f)
        {
            // 목표 위치와 가까우면 이동하지 않게 처리
            StopMove(true);
            return;
        }

        nvAgent.SetDestination(pos);
        nvAgent.isStopped = false;
        isMoving = true;
        animator.SetBool(AnimParam.IsMoving, true);

        // Speed and run animation change only when the rush mode flips. Entering rush multiplies
        // speed by RushMoveSpeedRate, triples RunAnimSpeed and plays RushEffect once.
        if (this.isRush != isRush)
        {
            float moveSpeed = charData.MoveSpeed * (1.0f + statCalculator.independentStatF(INDEPENDENT_STAT.MOVE_SPEED) * 0.001f);
            if (isRush)
            {
                nvAgent.speed = moveSpeed * RushMoveSpeedRate;
                animator.SetFloat(AnimParam.RunAnimSpeed, runAnimSpeed * 3.0f);
                PlayEffect(this, this, null, RushEffect, true, false);
            }
            else
            {
                nvAgent.speed = moveSpeed;
                animator.SetFloat(AnimParam.RunAnimSpeed, runAnimSpeed);
            }

            this.isRush = isRush;
        }
    }

    //! 이동 중지
    private void StopMove(bool isCheckWhenNotMoving)
    {
        // When not moving, the argument decides whether a pending next action still fires. A
        // moving character always fires it at the end of the method.
        if (!isMoving)
        {
            if (isCheckWhenNotMoving)
                CheckNextActionWhenMoveFinished();

            return;
        }

        Vector3 pos = transformRef.position;
        // The own character in a real arena battle reports where it stopped as MOVE_FINISH with no
        // objective (-1).
        if (PreGameHandler.Inst.isArenaRealBattle && gameCharType == GameCharacterType.MyCharacter && PreGameHandler.Inst.gameState == GameState.Play)
        {
            GiantArenaBattleMoveReq packet = new GiantArenaBattleMoveReq();
            packet.charIndex = PreGameHandler.Inst.GetCharacterListIndex(this);
            packet.objective = -1;
            packet.moveType = (int)Defines.MOVE_TYPE.MOVE_FINISH;
            packet.SetPos(pos);
            GiantHandler.Inst.doArenaBattleMove(packet);
        }
        // Setting the destination to the current position before stopping leaves the agent with no
        // leftover path to resume.
        nvAgent.SetDestination(pos);
        nvAgent.isStopped = true;
        isMoving = false;
        animator.SetBool(AnimParam.IsMoving, false);
        CheckNextActionWhenMoveFinished();
    }

    //! 이동 중지하지 않아야 할 때에 대한 체크
    private void UpdateCheckMove()
    {
        // With a path and a pending skill, the chase is re-checked every time checkMoveTime
        // passes. Without a path, the move is stopped.
        if (nvAgent.hasPath)
        {
            // 다음 행동이 있지만
            if (nextActionType != NextActionType.None)
            {
                // checkMoveTime is pushed forward only by Move, so the re-move below also restarts
                // the 0.1 s wait.
                if (checkMoveTime <= Time.time)
                {
                    // 다음 행동 전에 이동 상태를 자꾸 체크하자
                    NextActionType actionType = nextActionType;
                    switch (actionType)
                    {
                        case NextActionType.Skill:
                            // A chase that has lasted 5 seconds since startSkillTime is stopped.
                            // Because the character is moving, StopMove still triggers the pending
                            // skill.
                            if (Time.time - startSkillTime >= 5f)
                            {
                                StopMove(false);
                                return;
                            }

                            Vector3 pos = default(Vector3);
                            // CheckRange either confirms the objective is in range, which stops
                            // the move and lets the pending skill fire, or it fills pos with a new
                            // point to head for.
                            if (CheckRange(skillObjective, GetCurActiveSkill(false).Range, ref pos))
                            {
                                StopMove(false);
                                return;
                            }

                            SetMove(GetCurActiveSkill(false).MoveType, pos);
                            break;
                    }
                }
            }
        }
        else
        {
            //? 경로가 없다면 체크할 것이 없잖아~
            StopMove(false);
        }
    }

    /// <summary>
    /// Faces the target on the horizontal plane. A null target is ignored. A tower turns its
    /// towerMoveRef part instead of its own transform.
    /// </summary>
    private void Turn(CharacterBase target)
    {
        if (target == null)
            return;

        Vector3 dir = target.transformRef.position - transformRef.position;
        dir.y = 0f;
        Quaternion rotation = Quaternion.LookRotation(dir);

        if (towerMoveRef != null)
        {
            towerMoveRef.rotation = rotation;
        }
        else
        {
            transformRef.rotation = rotation;
        }
    }

    //! 현재 스킬의 타겟을 찾아서 그 방향으로 회전한다.
    private void TurnToNormalSkillObjective()
    {
        // 아직 추적 중일 수 있으니 스킬 타겟을 갱신해주자
        FindSkillObjective((SKILL_OBJECTIVE)activeSkillDatas[0].Objective);
        // The objective is looked up from the basic skill's setting, and the character turns only
        // when that objective is not itself.
        if (!Equals(skillObjective))
        {
            Turn(skillObjective);
        }
    }

    //! 이동 후의 다음 액션 체크
    private void CheckNextActionWhenMoveFinished()
    {
        // Nothing happens when no action is pending.
        if (nextActionType == NextActionType.None)
            return;

        // Invoke with zero delay runs CheckNextAction later instead of inside the current stop or
        // move call.
        Invoke("CheckNextAction", 0f);
    }

    //! 다음 액션 체크
    private void CheckNextAction()
    {
        // The pending action is read and cleared before anything else, so it runs at most once and
        // is dropped if the game is not playing.
        NextActionType actionType = nextActionType;
        nextActionType = NextActionType.None;

        if (!isPlayingGame)
            return;

        switch (actionType)
        {
            case NextActionType.Turn:
                Turn(skillObjective);
                break;
            case NextActionType.Skill:
                // A pending skill resumes through the input-skill check, now that the move has
                // finished.
                SetCheckInputSkill(true);
                break;
            default:
                break;
        }

    }

    //! 초기화
    public void PlayGame()
    {
        // nextSkillTime is set one second in the past, so the first auto-skill check does not
        // wait.
        isPlayingGame = true;
        nextSkillTime = Time.time - 1f;
        // Links the animator's CharacterStateMachine behaviour back to this character so state
        // exits can reach it.
        CharacterStateMachine stateMachine = animator.GetBehaviour<CharacterStateMachine>();
        if (stateMachine != null)
            stateMachine.SetCharacter(this);

        // Tags, aggro tables and the initial bonus aggro on the targets are set up before any
        // skill can run.
        SetTag();
        MakeAggroDatas();
        AddAggroDataToTargets(GetInitBonusAggroValue());

        // Only characters without an owner report the start to the game handler; owned characters
        // such as summons skip it.
        if (owner == null)
            PreGameHandler.Inst.gameHandler.PlayGame(gameSlotIndex);

        // The own hero's calculated stats are sent when the game state is Play: as an arena stat
        // packet in real arena battles, or as a stat check when CheckPveStat allows it.
        if (IsMyHero() && PreGameHandler.Inst.gameState == GameState.Play)
        {
            if (PreGameHandler.Inst.isArenaRealBattle)
            {
                GiantArenaBattleStatReq packet = new GiantArenaBattleStatReq();
                packet.charIndex = PreGameHandler.Inst.GetCharacterListIndex(this);
                packet.stat.Fill(statCalculator);
                GiantHandler.Inst.doArenaBattleStat(packet);
            }
            else if (PreGameHandler.Inst.CheckPveStat(characterIndex))
            {
                GiantCheckStat stat = new GiantCheckStat();
                stat.Fill(statCalculator);
                GiantHandler.Inst.doCheckStat(idData, AccountDataStore.instance.currentContentType, stat, statCalculator.buffEvents, statCalculator.statMultiplier, PreGameHandler.Inst.idWorldBossSeason);
            }
        }

        // StartPlayGame is deferred by Invoke, so it runs after PlayGame has returned.
        Invoke("StartPlayGame", 0f);
    }

    // Scene 필드 아나운스 후 영웅 등장 효과를 표현하기 위해 ///////////////////////////////
    public void PlayGameForGroupBattle()
    {
        // Starts play after a tinted entrance; the coroutine calls PlayGame itself.
        StartCoroutine(StartPlayGroupBattle());
    }

    public void PlayGameForArenaBattle()
    {
        // Starts play after a shorter tinted entrance, also through a coroutine.
        StartCoroutine(StartPlayArenaBattle());
    }


    public void StopGame()
    {
        // The flag is cleared first so coroutines waiting on isPlayingGame stop. Movement stops
        // without firing a pending action, and aggro data is removed both here and on the targets.
        isPlayingGame = false;
        StopMove(false);
        RemoveAggroDatas();
        RemoveAggroDataToTargets();
    }

    public void ExceptGame()
    {
        // Only sets the flag; nothing else changes.
        isExceptGame = true;
    }

    public void WinGame(bool isWin)
    {
        // The win animation plays only for a living character whose animator is active.
        if (isWin && isDead == false && animator.isActiveAndEnabled)
            animator.SetTrigger(AnimParam.Win);
    }

    ///////////////////////////////////////
    // 브로드 캐스트의 시간 맞추기 위해 ///
    ///////////////////////////////////////
    private IEnumerator StartPlayGroupBattle()
    {
        // Without character materials, the entrance and PlayGame are both skipped.
        if (characterMaterials.Count <= 0)
            yield break;

        // Birth effect and a tint held for 2 seconds. PlayGame runs afterward only if the game
        // state is still Play.
        PlayBirthEffect(GroupBirthEffect);
        ChangeColor(new Color(0.6f, 0.6f, 0.6f, 1), new Color(0.73f, 0.7f, 0.89f, 1));
        yield return new WaitForSeconds(2);
        ResetColor();

        if (PreGameHandler.Inst.gameState == GameState.Play)
        {
            PlayGame();
        }
    }
    ///////////////////////////////////////

    private IEnumerator StartPlayArenaBattle()
    {
        // isWillPlayingGame stays true until the 1-second tint ends; it is cleared even when the
        // game state has left Play.
        isWillPlayingGame = true;

        //? 삭제되도 계속 호출되기 때문에 위의 순서가 필요함
        if (characterMaterials.Count <= 0)
            yield break;

        ChangeColor(new Color(0.6f, 0.6f, 0.6f, 1), new Color(0.73f, 0.7f, 0.89f, 1));
        yield return new WaitForSeconds(1.0f);
        ResetColor();

        isWillPlayingGame = false;
        if (PreGameHandler.Inst.gameState == GameState.Play)
        {
            PlayGame();
        }
    }

    private void StartPlayGame()
    {
        // 필살기 대기시간 없이 발동
        if (isInstantlyUseFatal)
        {
            // An instant fatal fires only if a fatal skill with the FATAL use type exists;
            // otherwise the flag is dropped.
            if (GetSkillData(SKILL_TYPE.FATAL_SKILL, SKILL_USE.FATAL) != null)
            {
                // Passing true as isUserAction lets a failed resurrection target check show its
                // message.
                UseUserSkill(SKILL_TYPE.FATAL_SKILL, true);
            }
            else
            {
                isInstantlyUseFatal = false;
            }
        }

        // 게임 시작 시점에 액티브 스킬 쿨다운과 어그로 스킬들을 체크함
        for (int i = 0; i < activeSkillDatas.Count; ++i)
        {
            Datatable.ActiveSkill activeSkill = activeSkillDatas[i];
            if (activeSkill == null)
                continue;

            switch ((SKILL_USE)activeSkill.UseType)
            {
                case SKILL_USE.COOL:
                    // In a real arena battle, only the own character runs cooldowns locally.
                    if (PreGameHandler.Inst.isArenaRealBattle && gameCharType != GameCharacterType.MyCharacter)
                        break;

                    // Skills marked ActiveStart are queued at once; the rest wait out one cooldown
                    // first.
                    if (activeSkill.ActiveStart == (int)Defines.EDITOR_BOOL.TRUE)
                    {
                        activeSkillIndices.Add(i);
                    }
                    else
                    {
                        StartCoroutine(CheckSkillCooltime(i, activeSkill));
                    }
                    break;
                case SKILL_USE.AURA:
                    // Aura skills are applied once at start when aggro action data exists. In
                    // arena, only the own character simulates them; elsewhere the result is
                    // applied directly.
                    if (GetAggroActionData(tempAggroActionData, i))
                    {
                        FindSkillObjective((SKILL_OBJECTIVE)activeSkill.Objective);
                        if (PreGameHandler.Inst.isArenaRealBattle)
                        {
                            if (gameCharType == GameCharacterType.MyCharacter)
                                SimulateSkill(i, skillObjective, false);
                        }
                        else
                            SkillEventResult(skillObjective, tempAggroActionData, activeSkill);
                    }
                    break;
                default:
                    break;
            }
        }

        // 스킬 이벤트를 수행할 때까지 대기
        //? 어그로 준비 이벤트가 먼저 호출되어야 하니까
        if (activeSkillIndices.Count > 0 && IsExistCooltimeSkill())
        {
            // The auto loop starts here only if something is queued and at least one queued skill
            // uses COOL; a lone queued fatal does not start it.
            StartCoroutine(CheckingAutoSkill());
        }
    }

    public void SetInstantlyUseFatal(bool value)
    {
        isInstantlyUseFatal = value;
    }

    private IEnumerator CheckSkillCooltime(int skillIndex, Datatable.ActiveSkill activeSkill)
    {
        // Only COOL-type skills on a character with data use cooldowns.
        if (charData == null || activeSkill == null || activeSkill.UseType != (int)Defines.EDITOR_GAMEEVENT_ACTIVESKILL_USE_TYPE.COOL)
            yield break;

        if (PreGameHandler.Inst.isArenaRealBattle && gameCharType != GameCharacterType.MyCharacter)
            yield break;

        // The wait is CoolTime times the cooldown stat for SKILL_TYPE skillIndex + 1, the inverse
        // of UseUserSkill's mapping. CoolTime 10 with a multiplier of 0.8 waits 8 s.
        yield return new WaitForSeconds(activeSkill.CoolTime * statCalculator.cooltimeStat((SKILL_TYPE)(skillIndex + 1)));

        if (!isPlayingGame)
            yield break;

        // A skill already queued is not added twice.
        if (activeSkillIndices.Contains(skillIndex))
            yield break;

        activeSkillIndices.Add(skillIndex);
        // If the loop is already running, this new start returns at once and the running loop
        // picks up the new index.
        StartCoroutine(CheckingAutoSkill());
    }

    private IEnumerator CheckingAutoSkill()
    {
        // isCheckingAutoSkill keeps a single loop instance; every exit path below clears it.
        if (isCheckingAutoSkill)
            yield break;

        isCheckingAutoSkill = true;
        // The loop repeats while skillIndex is negative: nothing usable was found, or a reserved
        // touch was handed off.
        for (int skillIndex = -1; skillIndex < 0;)
        {
            if (nextSkillTime > Time.time)
                yield return new WaitForSeconds(nextSkillTime - Time.time);
            // Polls every frame until the character is controllable and not casting. If the game
            // stops meanwhile, the loop ends.
            while (!IsCanControl() || IsSkillAction())
            {
                if (!isPlayingGame)
                {
                    isCheckingAutoSkill = false;
                    yield break;
                }

                yield return null;
            }

            // 다른 스킬들 체크다 끝나고
            if (nextSkillTime > Time.time)
                continue;

            // 실제로 사용할 스킬 결정
            skillIndex = GetUsableActiveSkillIndex();
            // A chosen touch index is not cast here; the game handler is asked to use the reserved
            // touch, and the loop keeps running. The index stays in the queue.
            if (skillIndex == (int)Defines.SKILL_INDEX.TOUCH_SKILL)
            {
                // 예약한 터치를 사용을 시도한다.
                skillIndex = -1;
                PreGameHandler.Inst.gameHandler.UseReservedTouchSkill(gameSlotIndex);
            }
            else if (skillIndex >= 0)
            {
                // The flag is cleared before StartSkill, so a ResetSkill triggered by this cast
                // can start a new loop.
                isCheckingAutoSkill = false;
                StartSkill(skillIndex);
                yield break;
            }
            // With nothing usable, the loop waits a frame and checks again.
            yield return null;
        }

        isCheckingAutoSkill = false;
    }

    public void UseUserSkill(SKILL_TYPE skillType, bool isUserAction)
    {
        // Skill types map to indices by subtracting 1, so type 1 is index 0.
        int skillIndex = (int)skillType - 1;

        //? 기벨 체크를 사용못하는 것으로 처리함(CheckingAutoSkill에서 잡아주자.)
        if (IsCanControl(skillIndex, false) && IsCanUseSkill(skillIndex, isUserAction))
        {
            StartSkill(skillIndex);
        }
        else
        {
            // A refused skill cancels its fatal or touch UI animation, or clears a pending instant
            // fatal.
            CancelSkill(skillType);
        }
    }

    public bool ReserveTouchSkill()
    {
        // Only the resurrection target check is applied here; control and abnormal states are left
        // to the auto loop.
        int skillIndex = (int)Defines.SKILL_INDEX.TOUCH_SKILL;

        //? 기벨로 인해 BUFF_TYPE.ABNORMAL_STATE이 SKILLABLE, MESMERIZE 상태인 경우라도 게임 적용하는 방식으로 서버 데이터 형식에 맞춤
        if (!IsCanUseSkill(skillIndex, false))
        {
            return false;
        }

        // The index is appended without a duplicate check. CancelReserveTouchSkill's Remove drops
        // only the first occurrence.
        activeSkillIndices.Add(skillIndex);

        if (!isCheckingAutoSkill)
        {
            StartCoroutine(CheckingAutoSkill());
        }

        return true;
    }

    public void CancelReserveTouchSkill()
    {
        // Removes one queued touch index; nothing happens if none is queued.
        activeSkillIndices.Remove((int)Defines.SKILL_INDEX.TOUCH_SKILL);
    }

    //! 사용안한(Cool 스킬의 경우 쿨 초기화) 스킬에 대한 처리
    private void CancelSkill(SKILL_TYPE skillType)
    {
        // For the fatal skill, a pending instant fatal is simply cleared; otherwise the fatal UI
        // animation is cancelled. Other types need no cleanup.
        switch (skillType)
        {
            case SKILL_TYPE.FATAL_SKILL:
                if (isInstantlyUseFatal)
                {
                    isInstantlyUseFatal = false;
                }
                else
                {
                    PreGameHandler.Inst.gameHandler.CancelFatalSkillAnim(gameSlotIndex);
                }
                break;
            case SKILL_TYPE.TOUCH_SKILL:
                PreGameHandler.Inst.gameHandler.CancelTouchSkillAnim(gameSlotIndex);
                break;
            default:
                break;
        }
    }

    public bool IsCanUseSkill(int skillIndex, bool isShowMsg)
    {
        // Only RESURRECTION functions active at the current skill level are checked. The skill is
        // refused when skillTargets is empty after FindSkillTargets for that function, and the
        // message shows only if isShowMsg is set.
        Datatable.ActiveSkill activeSkill = activeSkillDatas[skillIndex];
        if (Datatable.Inst.dtActiveSkillFunctionByID.ContainsKey(activeSkill.ID))
        {
            List<Datatable.ActiveSkillFunction> functions = Datatable.Inst.dtActiveSkillFunctionByID[activeSkill.ID];
            for (int funcIndex = 0; funcIndex < functions.Count; funcIndex++)
            {
                Datatable.ActiveSkillFunction function = functions[funcIndex];
                if (function.Function == (int)SKILL_FUNCTION.RESURRECTION &&
                    function.CheckFuncLevel(skillLvs[skillIndex]))
                {
                    FindSkillTargets(skillObjective, (SKILL_TARGET)function.TargetType, function.TargetArea, function.TargetNum, skillTargets);
                    if (skillTargets.Count <= 0)
                    {
                        if (isShowMsg)
                            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_PLAY_CANNOT_USE_RESURRECT);

                        return false;
                    }
                }
            }
        }

        return true;
    }

    //! 활성화된 스킬 중에 쿨타임을 가지는 스킬들이 존재하는지 체크
    private bool IsExistCooltimeSkill()
    {
        // True when any queued index refers to a COOL-type skill; the queue is only read, not
        // changed.
        int indexCount = activeSkillIndices.Count;
        int skillIndex;
        Datatable.ActiveSkill activeSkill;
        for (int i = 0; i < indexCount; ++i)
        {
            skillIndex = activeSkillIndices[i];
            activeSkill = activeSkillDatas[skillIndex];
            if (activeSkill != null && activeSkill.UseType == (int)Defines.EDITOR_GAMEEVENT_ACTIVESKILL_USE_TYPE.COOL)
            {
                return true;
            }
        }

        return false;
    }

    //! 스킬 중 지금 사용가능한 스킬 중에 가장 우선순위가 높은 스킬을 찾음
    private int GetUsableActiveSkillIndex()
    {
        Datatable.ActiveSkill activeSkill;
        // The lowest Priority value wins, and ties go to the longer CoolTime. With A (priority 2,
        // cooldown 5), B (1, 3) and C (1, 8) queued, the result is C. An equal tie keeps the
        // earlier queued skill, and -1 means nothing is usable.
        int useSkill = int.MaxValue;
        int index = -1;
        int skillIndex;
        int count = activeSkillIndices.Count;
        float tempCooltime = 0f;
        for (int i = 0; i < count; ++i)
        {
            skillIndex = activeSkillIndices[i];

            //? 기본 스킬은 기벨에 영향을 받지 않음
            if (skillIndex != (int)Defines.SKILL_INDEX.BASIC && IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.PACIFICATION))
                continue;

            activeSkill = activeSkillDatas[skillIndex];
            if (activeSkill != null)
            {
                // Only COOL and FATAL use types are considered. Pacification skips every non-basic
                // index, and silence or mana waste skip skills by their IsSpell value.
                if (activeSkill.UseType == (int)Defines.EDITOR_GAMEEVENT_ACTIVESKILL_USE_TYPE.COOL || activeSkill.UseType == (int)Defines.EDITOR_GAMEEVENT_ACTIVESKILL_USE_TYPE.FATAL)
                {
                    //? 기벨로 인해 BUFF_TYPE.ABNORMAL_STATE이 SKILLABLE, mana_waste, MESMERIZE 상태인 경우 마법 스킬은 사용 못함 (마법스킬은 Touch 스킬 포함 Cool 스킬을 말함)
                    if (activeSkill.IsSpell == (int)Defines.EDITOR_BOOL.FALSE)
                    {
                        if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.SILENCE))
                            continue;
                    }
                    else
                    {
                        if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)Defines.ABNORMAL_STATE.MANA_WASTE))
                            continue;
                    }

                    if (activeSkill.Priority < useSkill)
                    {
                        index = skillIndex;
                        useSkill = activeSkill.Priority;
                        tempCooltime = activeSkill.CoolTime;
                    }
                    else if (activeSkill.Priority == useSkill)
                    {
                        // 우선 순위가 같으면 재사용 시간이 긴 스킬을 우선해서 사용
                        if (activeSkill.CoolTime > tempCooltime)
                        {
                            index = skillIndex;
                            tempCooltime = activeSkill.CoolTime;
                        }
                    }
                }
            }
        }

        return index;
    }

    private void ResetSkill(int skillIndex, bool isResetInput = true)
    {
        if (isResetInput)
        {
            // Clearing the input puts nextSkillTime in the past and sets SkillIndex to -1, so the
            // next auto check can cast at once.
            nextSkillTime = Time.time - 1f;
            animator.SetBool(AnimParam.IsInputSkill, false);
            animator.SetInteger(AnimParam.SkillIndex, -1);
        }

        // A negative index, such as the animator's -1 default, resets only the input.
        if (skillIndex < 0)
            return;

        Datatable.ActiveSkill activeSkill = activeSkillDatas[skillIndex];
        switch ((SKILL_USE)activeSkill.UseType)
        {
            case SKILL_USE.FATAL:
                // A pending instant fatal that failed shows a message; otherwise the fatal UI
                // animation is cancelled.
                if (isInstantlyUseFatal)
                {
                    isInstantlyUseFatal = false;
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_PLAY_CANNOT_USE_FATAL);
                }
                else
                {
                    PreGameHandler.Inst.gameHandler.CancelFatalSkillAnim(gameSlotIndex);
                }
                break;
            case SKILL_USE.TOUCH:
                PreGameHandler.Inst.gameHandler.CancelTouchSkillAnim(gameSlotIndex);
                break;
            case SKILL_USE.COOL:
                // A reset COOL skill waits out its cooldown again, and the auto loop is restarted
                // if it is not running.
                StartCoroutine(CheckSkillCooltime(skillIndex, activeSkill));
                if (!isCheckingAutoSkill)
                {
                    StartCoroutine(CheckingAutoSkill());
                }
                break;
            default:
                break;
        }
    }

    private void StartSkill(int skillIndex, int skillAniIndex = -1)
    {
        // The skill is written to the animator first. When CheckSkill returns true, the input
        // check is run again with false.
        ReadyInputSkill(skillIndex, skillAniIndex);
        if (CheckSkill(skillIndex, false, true))
        {
            SetCheckInputSkill(false);
        }
    }

    private void ReadyInputSkill(int skillIndex, int skillAniIndex)
    {
        // 스킬 사용 후 이동하는 스킬에 대한 처리
        if (nextActionType == NextActionType.Skill)
        {
            // A skill still chasing its target after a move is reset without clearing the input,
            // and the character stops before the new skill.
            ResetSkill(animator.GetInteger(AnimParam.SkillIndex), false);
            nextActionType = NextActionType.None;
            StopMove(false);
        }

        // A leftover IsInputSkill means the previous request never resolved, so that skill is
        // fully reset first.
        if (animator.GetBool(AnimParam.IsInputSkill))
        {
            // 이전 스킬 사용 상태가 잘못되었는지(타겟이 없는데 강제로 스킬을 사용했다거나) 체크
            ResetSkill(animator.GetInteger(AnimParam.SkillIndex), true);
        }

        // startSkillTime starts the 5-second chase limit used by UpdateCheckMove.
        startSkillTime = Time.time;
        animator.SetInteger(AnimParam.SkillIndex, skillIndex);
        if (skillAniIndex < 0)
        {
            // The basic skill picks animation 0 or 1 at random (the upper bound of Random.Range
            // for integers is exclusive). Other skills use index + 1 unless an explicit animation
            // index is given.
            animator.SetInteger(AnimParam.SkillAniIndex, skillIndex == (int)Defines.SKILL_INDEX.BASIC ? UnityEngine.Random.Range(0, 2) : skillIndex + 1);
        }
        else
        {
            animator.SetInteger(AnimParam.SkillAniIndex, skillAniIndex);
        }

        // The skill leaves the queue; it returns only through a cooldown, a reset or a new
        // reservation.
        activeSkillIndices.Remove(skillIndex);
    }
}
