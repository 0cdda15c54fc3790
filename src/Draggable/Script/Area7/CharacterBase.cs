/*
 * Drives one character's arena-battle skill flow: focus-touch and danger-skill presentation,
 * clean-up before forced animation states, local simulation of a skill into a request, and
 * application of the resulting answers. Simulation starts in SimulateSkill, which clears and
 * refills the shared skillReq, fans out through SimulateSkillFunctions to per-target OnSimulate*
 * calls that append splits, then sends the request through GiantHandler. Answers come back through
 * StartMove, StartSkill and AdjustBattleSplit, which resolve characters by side and list index and
 * apply damage, heals, buffs, summons and effects. The per-character scratch object
 * tempAggroActionData is reused by both paths and mutated along the way.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using STAT = CHILD_STAT;

public partial class CharacterBase : MonoBehaviour {
    #region Focus Touch Skill
    /// <summary>
    /// If a previous focus-touch session still has flags set, it is ended first, so the game
    /// handler and camera get their exit calls before the new enter. Both bits are then set, and
    /// each end method clears only its own bit. That way the time exit and the action exit each run
    /// once per session, in whichever order they happen.
    /// </summary>
    private void StartFocusTouchSkill(bool isFatalSkill) {
        if (focusTouchSkillData.flag != FocusTouchSkillFlag.None) {
            EndFocusTouchSkill();
        }
        focusTouchSkillData.flag = FocusTouchSkillFlag.TimeEnd | FocusTouchSkillFlag.ActionEnd;
        focusTouchSkillData.isFatalSkill = isFatalSkill;
        PreGameHandler.Inst.gameHandler.EnterFocusTouchSkill(this, isFatalSkill);
        if (!isArenaBattle) {
            PreGameHandler.Inst.cameraController.StartSkill(this, skillObjective, isFatalSkill);
            // The animation speed change is queued through Global's late task list rather than
            // called directly. It is skipped in arena battles, as is the camera.
            Global.Inst.PushLateTask(ChangeAnimSpeed);
        }
    }

    /// <summary>
    /// This is a no-op when no session is active. Otherwise it runs both halves, and each one is
    /// guarded by its own bit. If one half was already ended on its own, only the remaining half
    /// runs here.
    /// </summary>
    private void EndFocusTouchSkill() {
        if (focusTouchSkillData.flag == FocusTouchSkillFlag.None) {
            return;
        }
        EndFocusTouchSkillTime();
        EndFocusTouchSkillAction();
    }

    private void EndFocusTouchSkillTime() {
        if ((focusTouchSkillData.flag & FocusTouchSkillFlag.TimeEnd) != FocusTouchSkillFlag.TimeEnd) {
            return;
        }

        // The bit is cleared before the handler is notified, so a repeated call returns at the
        // guard above instead of sending a second exit.
        focusTouchSkillData.flag &= ~FocusTouchSkillFlag.TimeEnd;
        PreGameHandler.Inst.gameHandler.ExitFocusTouchSkillTime(this, focusTouchSkillData.isFatalSkill);
        if (!isArenaBattle) {
            Global.Inst.PushLateTask(ChangeAnimSpeed);
        }
    }

    /// <summary>
    /// The camera is only cancelled outside arena battles. This mirrors StartFocusTouchSkill, which
    /// only starts the camera skill outside arena battles.
    /// </summary>
    private void EndFocusTouchSkillAction() {
        if ((focusTouchSkillData.flag & FocusTouchSkillFlag.ActionEnd) != FocusTouchSkillFlag.ActionEnd) {
            return;
        }

        focusTouchSkillData.flag &= ~FocusTouchSkillFlag.ActionEnd;
        if (!isArenaBattle) {
            PreGameHandler.Inst.cameraController.CancelSkill(this);
        }
        PreGameHandler.Inst.gameHandler.ExitFocusTouchSkillAction(this, focusTouchSkillData.isFatalSkill);
    }
    #endregion

    #region Danger Skill
    /// <summary>
    /// The progress length and the UI length both come from dicDangerSkillInfos for the current
    /// skill index. The coroutine is stopped and started by name, because Unity's
    /// StopCoroutine(string) only stops coroutines that were started with the string overload. This
    /// keeps a single progress loop running even if the skill restarts mid-warning.
    /// </summary>
    private void StartDangerSkill() {
        dangerSkillData.isStarted = true;
        dangerSkillData.animLength = dicDangerSkillInfos[curSkillIndex];
        dangerSkillData.elapsedTime = 0f;
        PreGameUIHandler.Inst.StartDangerSkill(this, activeSkillDatas[curSkillIndex].ID, dicDangerSkillInfos[curSkillIndex]);
        StopCoroutine("PlayDangerSkill");
        StartCoroutine("PlayDangerSkill");
    }

    /// <summary>
    /// The guard makes the UI end call happen once, whether the coroutine finishes or another
    /// caller ends the warning first.
    /// </summary>
    private void EndDangerSkill() {
        if (!dangerSkillData.isStarted) {
            return;
        }
        dangerSkillData.isStarted = false;
        PreGameUIHandler.Inst.EndDangerSkill(this);
    }

    private IEnumerator PlayDangerSkill() {
        // The tutorial trigger is checked once per coroutine start, before any progress is
        // reported.
        if (charData.Role == 6) {
            UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ACTIVATE_BOSS_SKILL_WARNING);
        }
        // The factor turns elapsed time into a 0-to-1 ratio for the UI. For example, with
        // animLength 2, an elapsed time of 1 reports 0.5.
        float timeFacter = 1f / dangerSkillData.animLength;
        while (dangerSkillData.isStarted && dangerSkillData.elapsedTime <= dangerSkillData.animLength) {
            PreGameUIHandler.Inst.UpdateDangerSkill(this, dangerSkillData.elapsedTime * timeFacter);
            yield return null;
            // Elapsed time is scaled by animator.speed, so the bar follows animation playback.
            // With deltaTime 0.1 and speed 2, it advances 0.2 per frame, and a speed of 0 freezes
            // it. The loop ends when isStarted is cleared or the elapsed time passes animLength.
            // The last value sent to the UI can therefore be below 1.
            dangerSkillData.elapsedTime += Time.deltaTime * animator.speed;
        }
        EndDangerSkill();
    }
    #endregion

    #region Cancel Anim
    private void CheckNextAnyState() {
        if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE.STUN)) {
            // PrepareAnyState clears IsStun when the animator still has it set. Setting the bool
            // after that call leaves the stun flag on for the transition.
            PrepareAnyState(AnimState.Stun);
            animator.SetBool(AnimParam.IsStun, true);
        }
    }

    /// <summary>
    /// This tears down whatever the current animation left pending before a forced state is
    /// entered. It clears the knockback and stun bools and stops skill effects. It resets a queued
    /// skill (with false) and stops movement, and resets an input skill (with true); both resets
    /// use the animator's current SkillIndex. Asking for the state already playing returns early,
    /// so nothing is reset twice.
    /// </summary>
    private void PrepareAnyState(AnimState nextAnimState) {
        if (curAnimState == nextAnimState) {
            return;
        }

        if (curAnimState == AnimState.Knockback || animator.GetBool(AnimParam.IsKnockback)) {
            // The knockback coroutine is only stopped when the next state is Dead. For other
            // states only the bool is cleared.
            if (nextAnimState == AnimState.Dead && startKnockbackCoroutine != null) {
                StopCoroutine(startKnockbackCoroutine);
            }
            animator.SetBool(AnimParam.IsKnockback, false);
        }

        if (curAnimState == AnimState.Stun || animator.GetBool(AnimParam.IsStun)) {
            animator.SetBool(AnimParam.IsStun, false);
        }

        if (curAnimState == AnimState.Skill) {
            StopSkillMyEffect();
        }

        if (nextActionType == NextActionType.Skill) {
            ResetSkill(animator.GetInteger(AnimParam.SkillIndex), false);
            nextActionType = NextActionType.None;
            StopMove(false);
        }

        if (animator.GetBool(AnimParam.IsInputSkill)) {
            ResetSkill(animator.GetInteger(AnimParam.SkillIndex), true);
        }

        this.nextAnimState = nextAnimState;
    }
    #endregion

    #region Simulate
    /// <summary>
    /// The request is built only while the game is in Play and aggro data for the skill can be
    /// fetched. skillReq is shared, so it is cleared first. Both characters are stored as
    /// character-list indices.
    /// </summary>
    private void SimulateSkill(int skillIndex, CharacterBase objective, bool isAnimation = true) {
        if (PreGameHandler.Inst.gameState != GameState.Play) {
            return;
        }

        if(!GetAggroActionData(tempAggroActionData, skillIndex)) {
            return;
        }

        skillReq.Clear();
        skillReq.charIndex = PreGameHandler.Inst.GetCharacterListIndex(this);
        skillReq.objective = PreGameHandler.Inst.GetCharacterListIndex(objective);
        skillReq.skillIndex = skillIndex;
        if (isAnimation) {
            // Random.Range with int arguments excludes the upper bound, so skill 0 picks animation
            // 0 or 1. Other skills use their index plus one; for example, skill 2 uses animation
            // 3. The value -1 marks a request without animation, and StartSkill ignores answers
            // carrying it.
            skillReq.skillAniIndex = (skillIndex == 0) ? UnityEngine.Random.Range(0, 2) : (skillIndex + 1);
        }
        else {
            skillReq.skillAniIndex = -1;
        }

        Datatable.ActiveSkill activeSkill = activeSkillDatas[skillIndex];
        SimulateSkillFunctions(objective, tempAggroActionData, activeSkill);
        GiantHandler.Inst.doArenaBattleSkill(skillReq);
    }

    /// <summary>
    /// For each hit (activeSkill.Count), this walks every function of the skill that passes the
    /// level check. It fills the shared skillTargets list, sets attackPower, and simulates each
    /// target. Functions not found in the table produce no splits at all.
    /// </summary>
    private void SimulateSkillFunctions(CharacterBase objective, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill) {
        if (!Datatable.Inst.dtActiveSkillFunctionByID.ContainsKey(activeSkill.ID)) {
            return;
        }

        List<Datatable.ActiveSkillFunction> skillFuncs = Datatable.Inst.dtActiveSkillFunctionByID[activeSkill.ID];
        int atkIndex = statCalculator.statIndex(CHILD_STAT.PHYSICAL, aggroActionData.attackType);
        // The hit index i becomes the split key passed to AddSkillSplit, and it is also the buff
        // hit index.
        for (int i = 0; i < activeSkill.Count; ++i) {
            for (int j = 0; j < skillFuncs.Count; ++j) {
                Datatable.ActiveSkillFunction function = skillFuncs[j];
                if (function.CheckFuncLevel(aggroActionData.skillLv)) {
                    FindSkillTargets(objective, (SKILL_TARGET)function.TargetType, function.TargetArea, function.TargetNum, skillTargets);
                    if (skillTargets.Count > 0) {
                        // Power is recomputed for every function, because earlier functions
                        // (together, rate, chain and buff ticks) modify the shared
                        // aggroActionData. For example, attack 1000, Param1 1.5, Param2 0.1 and
                        // skill level 3 give 1000 × (1.5 + 2 × 0.1) = 1700. A negative stat index
                        // gives 0.
                        aggroActionData.attackPower = atkIndex >= 0 ? statCalculator.childStats[atkIndex] * (function.Param1 + (aggroActionData.skillLv - 1) * function.Param2) : 0d;
                        if (function.Function == (int)SKILL_FUNCTION.DAMAGE_TOGETHER) {
                            // The power is split evenly. For example, 1700 across 3 targets gives
                            // about 566.67 each.
                            aggroActionData.attackPower /= skillTargets.Count;
                        }

                        for (int k = 0; k < skillTargets.Count; ++k) {
                            SimulateSkillFunction(i, skillTargets[k], aggroActionData, activeSkill, function, atkIndex);
                        }

                        // The attacker's critical and amplify stats are attached only during the
                        // first hit. Types that depend on the attack use statIndex, and the shared
                        // ones use the raw enum index.
                        if (i == 0) {
                            DAMAGE_TYPE attackType = aggroActionData.attackType;
                            switch ((SKILL_FUNCTION)function.Function) {
                            case SKILL_FUNCTION.DAMAGE:
                            case SKILL_FUNCTION.DAMAGE_RATE:
                            case SKILL_FUNCTION.DAMAGE_CHAIN:
                            case SKILL_FUNCTION.DAMAGE_REPEAT:
                            case SKILL_FUNCTION.DAMAGE_TOGETHER:
                                if (skillReq.myStat == null) {
                                    skillReq.myStat = new GiantCheckStat();
                                }
                                skillReq.myStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, attackType), statCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, attackType));
                                skillReq.myStat.AddIndependent((int)INDEPENDENT_STAT.CRITICAL_DAMAGE_AMPLIFY, statCalculator.independentStats[(int)INDEPENDENT_STAT.CRITICAL_DAMAGE_AMPLIFY]);
                                skillReq.myStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, attackType), statCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, attackType));
                                skillReq.myStat.AddIndependent((int)INDEPENDENT_STAT.DAMAGE_AMPLIFY, statCalculator.independentStats[(int)INDEPENDENT_STAT.DAMAGE_AMPLIFY]);
                                break;
                            case SKILL_FUNCTION.HEAL:
                            case SKILL_FUNCTION.HEAL_CHAIN:
                            case SKILL_FUNCTION.HEAL_REPEAT:
                                if (skillReq.myStat == null) {
                                    skillReq.myStat = new GiantCheckStat();
                                }
                                skillReq.myStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, attackType), statCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, attackType));
                                skillReq.myStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, attackType), statCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, attackType));
                                skillReq.myStat.AddIndependent((int)INDEPENDENT_STAT.HEAL_RECEIVE_AMPLIFY, statCalculator.independentStats[(int)INDEPENDENT_STAT.HEAL_RECEIVE_AMPLIFY]);
                                break;
                            default:
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dispatches one function against one target. Chain and repeat add their own splits and leave
    /// skillSplit null, and buffs add theirs inside OnSimulateBuff, so none of them is recorded
    /// twice here.
    /// </summary>
    private void SimulateSkillFunction(int hitIndex, CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, Datatable.ActiveSkillFunction function, int atkIndex) {
        GiantSkillSplit skillSplit = null;
        switch ((SKILL_FUNCTION)function.Function) {
        case SKILL_FUNCTION.DAMAGE:
        case SKILL_FUNCTION.DAMAGE_TOGETHER:
            target.OnSimulateDamage(aggroActionData, false, false, out skillSplit);
            break;
        case SKILL_FUNCTION.HEAL:
            target.OnSimulateHeal(aggroActionData, false, false, out skillSplit);
            break;
        case SKILL_FUNCTION.DEBUFF:
        case SKILL_FUNCTION.BUFF:
            target.OnSimulateBuff(hitIndex, aggroActionData, function, atkIndex >= 0 ? statCalculator.childStats[atkIndex] : 0d);
            break;
        case SKILL_FUNCTION.DAMAGE_RATE:
            // Only the level term is scaled by (2 - hpPercent). For example, attack 1000, Param1
            // 1, Param2 0.2, level 3 and hpPercent 0.5 give 1000 × (1 + 2 × 0.2 × 1.5) = 1600.
            aggroActionData.attackPower = atkIndex >= 0 ? statCalculator.childStats[atkIndex] * (function.Param1 + (aggroActionData.skillLv - 1) * function.Param2 * (2 - target.hpPercent)) : 0d;
            target.OnSimulateDamage(aggroActionData, false, false, out skillSplit);
            break;
        case SKILL_FUNCTION.SUMMON:
            OnSimulateSummon(target, function, out skillSplit);
            break;
        case SKILL_FUNCTION.DISPEL_DEBUFF:
        case SKILL_FUNCTION.DISPEL_BUFF:
            skillSplit = target.GetDefaultSkillSplit();
            break;
        case SKILL_FUNCTION.DAMAGE_CHAIN:
        case SKILL_FUNCTION.HEAL_CHAIN:
            OnSimulateFunctionChain(hitIndex, target, aggroActionData, activeSkill, function);
            break;
        case SKILL_FUNCTION.SUMMON_KILL:
            skillSplit = target.GetDefaultSkillSplit();
            break;
        case SKILL_FUNCTION.DAMAGE_REPEAT:
        case SKILL_FUNCTION.HEAL_REPEAT:
            OnSimulateFunctionRepeat(hitIndex, target, aggroActionData, activeSkill, function);
            break;
        case SKILL_FUNCTION.RESURRECT:
            OnSimulateResurrect(target, aggroActionData, out skillSplit);
            break;
        }

        if (skillSplit != null) {
            skillReq.AddSkillSplit(hitIndex, function.Key, skillSplit);
        }
    }

    /// <summary>
    /// The split is keyed by the list index of the character it is called on, which is normally the
    /// target.
    /// </summary>
    private GiantSkillSplit GetDefaultSkillSplit() {
        return new GiantSkillSplit() {
            charIndex = PreGameHandler.Inst.GetCharacterListIndex(this)
        };
    }

    /// <summary>
    /// isMyChar records the thorn owner's side. OnAdjustDamage compares it with the answer's side
    /// flag to find that owner again.
    /// </summary>
    private GiantSkillThorn GetDefaultSkillThorn() {
        return new GiantSkillThorn() {
            isMyChar = gameCharType == GameCharacterType.MyCharacter,
            charIndex = PreGameHandler.Inst.GetCharacterListIndex(this)
        };
    }

    /// <summary>
    /// Runs on the target. The power is stored even on a miss or an immune result, and both of
    /// those return false with no value. OnSimulateFunctionChain uses that false result to stop the
    /// chain.
    /// </summary>
    private bool OnSimulateDamage(AggroActionData aggroActionData, bool isByBuff, bool isHPRate, out GiantSkillSplit skillSplit) {
        skillSplit = GetDefaultSkillSplit();
        skillSplit.power = aggroActionData.attackPower;
        CharacterBase attacker = aggroActionData.character;
        DAMAGE_TYPE attackType = aggroActionData.attackType;
        if (IsMiss(aggroActionData)) {
            skillSplit.type = GiantSkillSplitType.MISS;
            return false;
        }

        if (IsImmune(attackType)) {
            skillSplit.type = GiantSkillSplitType.IMMUNE;
            return false;
        }

        bool isCriticalDamage;
        bool isCounter;
        long effectPow;
        long damage = CalcDamage(aggroActionData, isByBuff, isHPRate, out isCriticalDamage, out isCounter, out effectPow);
        if (isCriticalDamage) {
            skillSplit.type |= GiantSkillSplitType.IS_CRITICAL;
        }
        if (isCounter) {
            skillSplit.type |= GiantSkillSplitType.IS_COUNTER;
        }
        skillSplit.value = damage;

        // Vampiric recovery is skipped for HP-rate ticks.
        if (!isHPRate) {
            long vampiric = CalcVampiric(aggroActionData, damage);
            if (vampiric > 0L) {
                skillSplit.vampiric = vampiric;
            }
        }

        // Direct hits record this target's defense and damage-taken stats in damageStats, once per
        // target index, however many hits land on it.
        if (!isByBuff) {
            if (skillReq.damageStats == null) {
                skillReq.damageStats = new Dictionary<int, GiantCheckStat>();
            }

            if (!skillReq.damageStats.ContainsKey(skillSplit.charIndex)) {
                GiantCheckStat myStat = new GiantCheckStat();
                myStat.AddChild(statCalculator.statIndex(CHILD_STAT.PHYSICAL_DEF, attackType), statCalculator.childStat(CHILD_STAT.PHYSICAL_DEF, attackType));
                myStat.AddIndependent((int)INDEPENDENT_STAT.DAMAGED_AMPLIFY, statCalculator.independentStats[(int)INDEPENDENT_STAT.DAMAGED_AMPLIFY]);
                myStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY, attackType), statCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY, attackType));
                myStat.AddIndependent((int)INDEPENDENT_STAT.DAMAGE_REDUCTION, statCalculator.independentStats[(int)INDEPENDENT_STAT.DAMAGE_REDUCTION]);
                skillReq.damageStats.Add(skillSplit.charIndex, myStat);
            }

            ABNORMAL_STATE thornType = ABNORMAL_STATE.NONE;
            switch (attackType) {
            case DAMAGE_TYPE.PHYSICAL_DAMAGE: thornType = ABNORMAL_STATE.THORNS_PHYSICAL; break;
            case DAMAGE_TYPE.MAGICAL_DAMAGE: thornType = ABNORMAL_STATE.THORNS_MAGICAL; break;
            }
            // For each thorn buff on this target, the buff's source builds aggro data whose power
            // is the buff's param, and the attacker takes simulated thorn damage. Each match
            // writes skillSplit.thorn, so the split carries the result of the last one processed.
            if (thornType != ABNORMAL_STATE.NONE) {
                List<int> elementIds = Datatable.Inst.GetBuffElementIDs(BUFF_TYPE.ABNORMAL_STATE, (int)thornType);
                for (int i = 0; i < elementIds.Count; ++i) {
                    if (contBuffElementDatas.ContainsKey(elementIds[i])) {
                        List<BuffElementData> buffDatas = contBuffElementDatas[elementIds[i]];
                        for (int j = 0; j < buffDatas.Count; ++j) {
                            CharacterBase buffFrom = buffDatas[j].from;
                            buffFrom.GetAggroActionData(buffFrom.tempAggroActionData, buffDatas[j].skillIndex);
                            buffFrom.tempAggroActionData.attackPower = buffDatas[j].param;
                            attacker.OnSimulateDamageByThorn(buffFrom.tempAggroActionData, out skillSplit.thorn);
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Runs on the original attacker. The thorn record carries the thorn owner's identity and skill
    /// index. Damage is computed as buff damage, and no vampiric or further thorn step runs, so
    /// thorns do not bounce back again.
    /// </summary>
    private bool OnSimulateDamageByThorn(AggroActionData aggroActionData, out GiantSkillThorn skillThorn) {
        CharacterBase attacker = aggroActionData.character;
        skillThorn = attacker.GetDefaultSkillThorn();
        skillThorn.skillIndex = aggroActionData.skillIndex;

        DAMAGE_TYPE attackType = aggroActionData.attackType;
        if (IsMiss(aggroActionData)) {
            skillThorn.type = GiantSkillSplitType.MISS;
            return false;
        }

        if (IsImmune(attackType)) {
            skillThorn.type = GiantSkillSplitType.IMMUNE;
            return false;
        }

        bool isCriticalDamage;
        bool isCounter;
        long effectPow;
        long damage = CalcDamage(aggroActionData, true, false, out isCriticalDamage, out isCounter, out effectPow);

        if (isCriticalDamage) {
            skillThorn.type |= GiantSkillSplitType.IS_CRITICAL;
        }
        if (isCounter) {
            skillThorn.type |= GiantSkillSplitType.IS_COUNTER;
        }
        skillThorn.value = damage;
        return true;
    }

    /// <summary>
    /// Heals have no miss or immune step and always return true. HEAL_AMPLIFY is attached only for
    /// direct heals, only when it is nonzero, and once per target index.
    /// </summary>
    private bool OnSimulateHeal(AggroActionData aggroActionData, bool isByBuff, bool isHPRate, out GiantSkillSplit skillSplit) {
        skillSplit = GetDefaultSkillSplit();
        skillSplit.power = aggroActionData.attackPower;
        bool isCriticalHeal;
        long heal = CalcHeal(aggroActionData, isHPRate, out isCriticalHeal);

        if (isCriticalHeal) {
            skillSplit.type |= GiantSkillSplitType.IS_CRITICAL;
        }
        skillSplit.value = heal;

        if (!isByBuff) {
            if (skillReq.healStats == null) {
                skillReq.healStats = new Dictionary<int, GiantCheckStat>();
            }

            if (!skillReq.healStats.ContainsKey(skillSplit.charIndex) && statCalculator.independentStats[(int)INDEPENDENT_STAT.HEAL_AMPLIFY] != 0d) {
                GiantCheckStat myStat = new GiantCheckStat();
                myStat.AddIndependent((int)INDEPENDENT_STAT.HEAL_AMPLIFY, statCalculator.independentStats[(int)INDEPENDENT_STAT.HEAL_AMPLIFY]);
                skillReq.healStats.Add(skillSplit.charIndex, myStat);
            }
        }
        return true;
    }

    /// <summary>
    /// The split is added before the immune check, so an immune target still leaves an IMMUNE
    /// record without a uid. The uid from ArenaBattleHandler links this application to the tick
    /// splits that AddBuffSkillSplit files later. The buff's two element slots use Param1/Param2
    /// and Param3/Param4.
    /// </summary>
    private void OnSimulateBuff(int hitIndex, AggroActionData aggroActionData, Datatable.ActiveSkillFunction function, double atk) {
        int buffID = function.BuffID;
        if (!Datatable.Inst.dtBuff.ContainsKey(buffID)) {
            return;
        }

        GiantSkillSplit skillSplit = GetDefaultSkillSplit();
        skillReq.AddSkillSplit(hitIndex, function.Key, skillSplit);
        if (function.Function != (int)SKILL_FUNCTION.HEAL && IsImmune(aggroActionData.attackType)) {
            skillSplit.type = GiantSkillSplitType.IMMUNE;
            return;
        }

        int uid = ArenaBattleHandler.Inst.GetNextID();
        skillSplit.uid = uid;
        skillSplit.value = atk;
        Datatable.Buff buffData = Datatable.Inst.dtBuff[buffID];
        OnSimulateBuffElement(uid, buffData.ElementID1, function.Param1, function.Param2, buffData.Duration, atk, aggroActionData); // Effect1
        OnSimulateBuffElement(uid, buffData.ElementID2, function.Param3, function.Param4, buffData.Duration, atk, aggroActionData); // Effect2
    }

    /// <summary>
    /// Only duration-timed ETC elements whose value is DOT or TICK are simulated ahead of time.
    /// Every other element produces no splits.
    /// </summary>
    private void OnSimulateBuffElement(int uid, int idBuffElement, float buffParam1, float buffParam2, float duration, double atk, AggroActionData aggroActionData) {
        if (!Datatable.Inst.dtBuffElement.ContainsKey(idBuffElement)) {
            return;
        }
        Datatable.BuffElement data = Datatable.Inst.dtBuffElement[idBuffElement];
        if (data.Time != (int)BUFF_TIME.DURATION || data.TypeGroup != (int)BUFF_ELEMENT_TYPE.ETC || (data.Value != (int)BUFF_ELEMENT_VALUE.DOT && data.Value != (int)BUFF_ELEMENT_VALUE.TICK)) {
            return;
        }

        // The total is split into one tick per whole second of duration, and the last tick takes
        // the remainder. For example, a total of 100 over 3 seconds gives 33, 33 and 34. Damage
        // totals are negative: -100 gives -33, -33 and -34, and the signs are negated into attack
        // power of 33, 33 and 34.
        int intervalCount = (int)duration;
        double totalParam = CalcBuffElementParam(data, atk, aggroActionData.skillLv, 1, buffParam1, buffParam2);
        int otherValue = (int)(totalParam / intervalCount);
        int lastValue = (int)totalParam - otherValue * (intervalCount - 1);
        bool isHPRate = (data.Value == (int)BUFF_ELEMENT_VALUE.TICK);
        GiantSkillSplit skillSplit;
        for (int i = 0; i < intervalCount; ++i) {
            skillSplit = null;
            int restValue = (i == intervalCount - 1) ? lastValue : otherValue;
            // TICK elements are applied as HP-rate ticks. An element with Sign 0 yields no split.
            if (data.Sign > 0) { // Heal
                aggroActionData.attackPower = restValue;
                OnSimulateHeal(aggroActionData, true, isHPRate, out skillSplit);
            }
            else if (data.Sign < 0) { // Damage
                aggroActionData.attackPower = -restValue;
                OnSimulateDamage(aggroActionData, true, isHPRate, out skillSplit);
            }

            if (skillSplit != null) {
                skillReq.AddBuffSkillSplit(uid, idBuffElement, skillSplit);
            }
        }
    }

    /// <summary>
    /// The value is the caster's own child stat for the summon's main stat, and the split is keyed
    /// by the target.
    /// </summary>
    private void OnSimulateSummon(CharacterBase target, Datatable.ActiveSkillFunction function, out GiantSkillSplit skillSplit) {
        skillSplit = target.GetDefaultSkillSplit();
        STAT stat = Datatable.Inst.GetSummonMainStat(function.SummonID);
        skillSplit.value = statCalculator.childStats[(int)stat];
    }

    /// <summary>
    /// The first target is hit, then up to Param3 hops follow. Each hop goes to the character
    /// nearest the previous target, searched with the first target's colleagueType, and skips
    /// anyone already hit. A hop that finds no one, or whose damage misses or is immune, ends the
    /// chain.
    /// </summary>
    private void OnSimulateFunctionChain(int hitIndex, CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, Datatable.ActiveSkillFunction function) {
        GiantSkillSplit skillSplit;
        bool result;
        bool isDamage = function.Function == (int)SKILL_FUNCTION.DAMAGE_CHAIN;
        if (isDamage) {
            result = target.OnSimulateDamage(aggroActionData, false, false, out skillSplit);
        }
        else {
            result = target.OnSimulateHeal(aggroActionData, false, false, out skillSplit);
        }

        if (skillSplit != null) {
            skillReq.AddSkillSplit(hitIndex, function.Key, skillSplit);
        }

        if (!result || function.Param3 <= 0) {
            return;
        }

        CharacterBase prevTarget = target;
        CharacterBase nearestTarget;
        List<CharacterBase> ignoreList = new List<CharacterBase>();
        ignoreList.Add(target);
        for (int i = 0; i < function.Param3; ++i) {
            nearestTarget = prevTarget.FindObjectiveByDistance(false, target.colleagueType, float.MaxValue, (charDist, baseDist) => charDist < baseDist, ignoreList);
            if (nearestTarget == null) {
                break;
            }

            // Power compounds per hop and stays changed in aggroActionData. For example, with
            // Param4 -0.2, a power of 1000 becomes 800 and then 640.
            aggroActionData.attackPower *= 1f + function.Param4;
            if (isDamage) {
                if (!nearestTarget.OnSimulateDamage(aggroActionData, false, false, out skillSplit)) {
                    break;
                }
            }
            else {
                if (!nearestTarget.OnSimulateHeal(aggroActionData, false, false, out skillSplit)) {
                    break;
                }
            }
            ignoreList.Add(nearestTarget);

            if (skillSplit != null) {
                skillReq.AddSkillSplit(hitIndex, function.Key, skillSplit);
            }
            prevTarget = nearestTarget;
        }
    }

    private void OnSimulateFunctionRepeat(int hitIndex, CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, Datatable.ActiveSkillFunction function) {
        // The hit count is floor(Param3 / Param4) + 1. For example, Param3 3 with Param4 1 gives 4
        // hits, and 2.5 with 1 gives 3. Every hit uses the same power and the same hit index.
        int repeatCount = (int)(function.Param3 / function.Param4) + 1;
        bool isDamage = function.Function == (int)SKILL_FUNCTION.DAMAGE_REPEAT;

        for (int i = 0; i < repeatCount; ++i) {
            GiantSkillSplit skillSplit;
            if (isDamage) {
                target.OnSimulateDamage(aggroActionData, false, false, out skillSplit);
            }
            else {
                target.OnSimulateHeal(aggroActionData, false, false, out skillSplit);
            }

            if (skillSplit != null) {
                skillReq.AddSkillSplit(hitIndex, function.Key, skillSplit);
            }
        }
    }

    private void OnSimulateResurrect(CharacterBase target, AggroActionData aggroActionData, out GiantSkillSplit skillSplit) {
        skillSplit = target.GetDefaultSkillSplit();
        // The recorded value is the attack power rounded down.
        skillSplit.value = Math.Floor(aggroActionData.attackPower);
    }
    #endregion

    #region Start
    /// <summary>
    /// Answers are ignored while the nav agent is disabled. A negative objective moves the
    /// character without touching the skill index or the objective. startSkillTime is stamped
    /// whenever the move is applied.
    /// </summary>
    public void StartMove(GiantArenaBattleMoveAns ans) {
        if (!nvAgent.enabled) {
            return;
        }
        int skillIndex = ans.skillIndex;
        if (ans.objective >= 0) {
            animator.SetInteger(AnimParam.SkillIndex, skillIndex);
            UpdateSkillObjective(skillIndex, ans.objective);
        }

        startSkillTime = Time.time;
        SetMove(ans.moveType, ans.GetPos());
    }

    /// <summary>
    /// A negative animation index marks a simulation request sent without animation, so nothing is
    /// played. The objective has to be resolved before the input skill is readied and started.
    /// </summary>
    public void StartSkill(GiantArenaBattleSkillAns ans) {
        if (ans.skillAniIndex < 0) {
            return;
        }
        int skillIndex = ans.skillIndex;
        isSimulateSkill = false;
        UpdateSkillObjective(skillIndex, ans.objective);
        ReadyInputSkill(skillIndex, ans.skillAniIndex);
        StartInputSkill();
    }

    private void UpdateSkillObjective(int skillIndex, int objective) {
        Datatable.ActiveSkill activeSkill = activeSkillDatas[skillIndex];
        if (activeSkill == null) {
            return;
        }
        // Whether the objective belongs to the "my" or the enemy list decides which list the index
        // is looked up in.
        bool isMineObjective = IsMyCharacterObjective((SKILL_OBJECTIVE)activeSkill.Objective);
        skillObjective = PreGameHandler.Inst.GetCharacter(isMineObjective, objective);
    }

    private bool IsMyCharacterObjective(SKILL_OBJECTIVE objectiveType) {
        // The ally test depends on the enum order from ALLY_SELECTED through ALLY_MINHP, plus
        // ALLY_MAXDEBUFF. Reordering SKILL_OBJECTIVE changes which objectives count as allies.
        if ((objectiveType >= SKILL_OBJECTIVE.ALLY_SELECTED && objectiveType <= SKILL_OBJECTIVE.ALLY_MINHP) || objectiveType == SKILL_OBJECTIVE.ALLY_MAXDEBUFF) {
            return colleagueType == GameCharacterType.MyCharacter;
        }
        return enemyType == GameCharacterType.MyCharacter;
    }

    private bool IsMyCharacterTarget(SKILL_TARGET targetType, SKILL_OBJECTIVE objectiveType) {
        switch (targetType) {
        // A single-target function follows the skill's objective side. The listed ally, self,
        // summon and dead-ally targets use the colleague side, and every other target type uses
        // the enemy side.
        case SKILL_TARGET.OBJ_SINGLE: return IsMyCharacterObjective(objectiveType);
        case SKILL_TARGET.OBJ_CIRCLE_ALLY:
        case SKILL_TARGET.OBJ_LINE_ALLY:
        case SKILL_TARGET.ALLY_ALL:
        case SKILL_TARGET.SELF:
        case SKILL_TARGET.ALLY_SUMMON_ALL:
        case SKILL_TARGET.ALLY_DEAD_ALL:
            return colleagueType == GameCharacterType.MyCharacter;
        default:
            return enemyType == GameCharacterType.MyCharacter;
        }
    }

    public void StartDie() {
        Die();
    }

    #endregion

    #region Adjust
    /// <summary>
    /// Applies one split from a battle answer. The target's side comes from the function's target
    /// type, and the target is found by the split's charIndex. A buff element id above 0 marks a
    /// periodic tick. Otherwise the split is a skill function, whose effect links from the previous
    /// chain target or from the caster.
    /// </summary>
    public void AdjustBattleSplit(ArenaBattleSplit battleSplit) {
        int skillIndex = battleSplit.ans.skillIndex;
        if (!GetAggroActionData(tempAggroActionData, skillIndex)) {
            return;
        }
        Datatable.ActiveSkill activeSkill = activeSkillDatas[skillIndex];
        Datatable.ActiveSkillFunction function = Datatable.Inst.dtActiveSkillFunction[battleSplit.idFunction];
        bool isMineTarget = IsMyCharacterTarget((SKILL_TARGET)function.TargetType, (SKILL_OBJECTIVE)activeSkill.Objective);
        CharacterBase target = PreGameHandler.Inst.GetCharacter(isMineTarget, battleSplit.skillSplit.charIndex);

        if (target == null) {
            return;
        }

        if (battleSplit.idBuffElement > 0) {
            AdjustTick(target, tempAggroActionData, function.BuffID, battleSplit);
        }
        else {
            CharacterBase connectTarget = this;
            // prevCharIndex values of 0 or below fall back to the caster as the effect source.
            if (battleSplit.prevCharIndex > 0) {
                connectTarget = PreGameHandler.Inst.GetCharacter(isMineTarget, battleSplit.prevCharIndex);
            }
            AdjustSkillFunction(target, connectTarget, tempAggroActionData, activeSkill, function, battleSplit);
        }
    }

    /// <summary>
    /// The tick is dropped if the target has left play or no longer has the buff. The stack count
    /// multiplies the tick value.
    /// </summary>
    private void AdjustTick(CharacterBase target, AggroActionData aggroActionData, int idBuff, ArenaBattleSplit battleSplit) {
        if (!target.isPlayingGame) {
            return;
        }

        ArenaBuffData arenaBuffData = target.GetArenaBuffData(idBuff);
        if (arenaBuffData == null) {
            return;
        }

        Datatable.BuffElement buffElementData = Datatable.Inst.dtBuffElement[battleSplit.idBuffElement];
        int stackCount = arenaBuffData.count;
        if (buffElementData.Sign > 0) {//heal
            target.OnAdjustHeal(aggroActionData, battleSplit.skillSplit, stackCount);
        }
        else {//damage
            target.OnAdjustDamage(aggroActionData, true, battleSplit, stackCount);
        }
    }

    /// <summary>
    /// The hit effect plays unless the damage or heal handler returns false. Unknown function types
    /// return without any effect.
    /// </summary>
    private void AdjustSkillFunction(CharacterBase target, CharacterBase connectTarget, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, Datatable.ActiveSkillFunction function, ArenaBattleSplit battleSplit) {
        GiantSkillSplit skillSplit = battleSplit.skillSplit;
        bool isPlayingHitEffect = true;
        switch ((SKILL_FUNCTION)function.Function) {
        case SKILL_FUNCTION.DAMAGE:
        case SKILL_FUNCTION.DAMAGE_RATE:
        case SKILL_FUNCTION.DAMAGE_CHAIN:
        case SKILL_FUNCTION.DAMAGE_REPEAT:
        case SKILL_FUNCTION.DAMAGE_TOGETHER:
            isPlayingHitEffect = target.OnAdjustDamage(aggroActionData, false, battleSplit);
            break;
        case SKILL_FUNCTION.HEAL:
        case SKILL_FUNCTION.HEAL_CHAIN:
        case SKILL_FUNCTION.HEAL_REPEAT:
            isPlayingHitEffect = target.OnAdjustHeal(aggroActionData, skillSplit);
            break;
        case SKILL_FUNCTION.DEBUFF:
        case SKILL_FUNCTION.BUFF:
            target.OnAdjustBuff(aggroActionData, function, battleSplit);
            break;
        case SKILL_FUNCTION.SUMMON:
            OnSummon(target, aggroActionData, function, skillSplit);
            break;
        case SKILL_FUNCTION.SUMMON_KILL:
            OnSummonKill(target);
            break;
        case SKILL_FUNCTION.DISPEL_DEBUFF:
            target.OnDispelBuff(false, (int)function.Param1);
            break;
        case SKILL_FUNCTION.DISPEL_BUFF:
            target.OnDispelBuff(true, (int)function.Param1);
            break;
        case SKILL_FUNCTION.RESURRECT:
            PreGameHandler.Inst.ResurrectCharacter(target, function.Param3, battleSplit);
            break;
        default:
            return;
        }

        if (isPlayingHitEffect) {
            AdjustSkillTargetEffectAndSound(target, connectTarget, FindTargetEffectInfoIndex(aggroActionData.skillIndex, function.EffectSubjectNum));
        }
    }

    /// <summary>
    /// Runs on the target. The value is converted to int before it is multiplied by the stack
    /// count. For example, a value of 120 with 3 stacks deals 360.
    /// </summary>
    private bool OnAdjustDamage(AggroActionData aggroActionData, bool isByBuff, ArenaBattleSplit battleSplit, int stackCount = 1) {
        if (!isPlayingGame) {
            return false;
        }

        CharacterBase attacker = aggroActionData.character;
        GiantSkillSplit skillSplit = battleSplit.skillSplit;
        bool isCriticalDamage = (skillSplit.type & GiantSkillSplitType.IS_CRITICAL) > 0;
        OnAdjustDamage(aggroActionData, isByBuff, skillSplit.type, (int)skillSplit.value * stackCount);

        //atker hp recover
        if (attacker.isPlayingGame) {
            long vampiric = skillSplit.vampiric;
            if (vampiric > 0L) {
                // Recovery is capped at the attacker's missing HP. For example, vampiric 500 on an
                // attacker at 800 of 1000 HP restores 200, while the displayed number stays 500.
                long recoverHP = Math.Min(vampiric, attacker.MaxHP - attacker.CurHP);
                attacker.ChangeHP(attacker.gameSlotIndex, recoverHP);
                DamageFontColorType fontType = (DamageFontColorType)(attacker.gameCharType == GameCharacterType.MyCharacter ? 2 : 3);
                PreGameUIHandler.Inst.ShowDamageNumber(attacker, DamageFontType.Heal, fontType, vampiric);
            }
        }

        //hit effect
        if (isPlayingGame) {
            // Damaged and critical-damaged condition skills fire only for direct hits, but the hit
            // effect also plays for buff ticks.
            if (!isByBuff) {
                UpdateConditionSkill(SKILL_CONDITION.DAMAGED);
                if (isCriticalDamage) {
                    UpdateConditionSkill(SKILL_CONDITION.CRITICAL_DAMAGED);
                }
            }
            //hit effect
            StartHitEffect();
        }

        //attacker condition skill
        if (!isByBuff) {
            attacker.UpdateConditionSkill(SKILL_CONDITION.ATTACK);
            if (isCriticalDamage) {
                attacker.UpdateConditionSkill(SKILL_CONDITION.CRITICAL_ATTACK);
            }
        }

        //thorn
        GiantSkillThorn skillThorn = skillSplit.thorn;
        if (skillThorn != null) {
            // The thorn owner is on the "my" list when the answer's side flag equals the thorn's
            // isMyChar. The attacker then takes the recorded thorn damage as buff damage.
            bool isMineChar = (battleSplit.ans.isMyCharacter && skillThorn.isMyChar) || (!battleSplit.ans.isMyCharacter && !skillThorn.isMyChar);
            CharacterBase thorner = PreGameHandler.Inst.GetCharacter(isMineChar, skillThorn.charIndex);
            thorner.GetAggroActionData(thorner.tempAggroActionData, skillThorn.skillIndex);
            attacker.OnAdjustDamage(thorner.tempAggroActionData, true, skillThorn.type, (int)skillThorn.value);
        }

        //add fatal point
        PreGameHandler.Inst.AddFatalSkillPoint(gameCharType, 1f * (1f + statCalculator.independentStatF(INDEPENDENT_STAT.FATAL_CHARGE) * 0.001f));
        return true;
    }
    #endregion
}
