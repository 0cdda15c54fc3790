/*
 * Runs a character's resurrection and its whole buff system. Skill functions arrive as buffs, are
 * grouped into one stack per buff id, and each stack entry holds element records that change stats
 * or state, or deal ticking damage and healing. StartBuff is a coroutine that owns one application
 * for its lifetime: it finds or makes the stack, lets StartBuffData pool-allocate the entry and
 * start its elements, then waits for expiry, removal by uid, death or stack overflow before
 * EndBuffData releases it. Continuous elements are indexed by element id in contBuffElementDatas,
 * which IsBuffOn and GetTotalBuffParam read. In arena real battles, icon counts and indices come
 * from arenaBuffDatas instead of buffStackDatas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using STExtensions;
using UnityEngine;

public partial class CharacterBase : MonoBehaviour
{
    /// <summary>
    /// Prepares a dead character to come back: re-enables collision and navigation, reinitialises
    /// values and applies a tint that Resurrect later clears with ResetColor, so call this before
    /// Resurrect.
    /// </summary>
    public void ReadyResurrect ()
    {
        capsuleCollider.enabled = true;
        nvAgent.enabled = true;
        InitValue (true);
        ChangeColor (new Color (0.6f, 0.6f, 0.6f, 1f), new Color (0.5f, 0.5f, 0f, 1f));
    }

    public void Resurrect (long hp, float lifeTime)
    {
        ResetColor ();
        // HP is clamped into 0..MaxHP, so with MaxHP 3000 a request of 5000 gives 3000 and a
        // negative value gives 0.
        SetCurHP (hp.Clamp (0L, MaxHP));
        PlayGame ();
        PreGameHandler.Inst.gameHandler.ResurrectCharacter (gameSlotIndex);
        // Outside arena real battles a resurrected character only lives for lifeTime seconds; in
        // real battles it stays until killed normally.
        if (!PreGameHandler.Inst.isArenaRealBattle) {
            StartCoroutine (CheckLifeTime (lifeTime));
        }
    }

    /// <summary>
    /// Polls once per frame until Time.time reaches the end time, e.g. lifeTime 10 started at 50
    /// dies on the first frame at or after 60; it exits without calling Die if the character stops
    /// playing first.
    /// </summary>
    private IEnumerator CheckLifeTime (float lifeTime)
    {
        var endTime = Time.time + lifeTime;
        while (Time.time < endTime) {
            if (!isPlayingGame) {
                yield break;
            }
            yield return null;
        }
        Die ();
    }

    /// <summary>
    /// Fills aggroActionData from the skill in the given slot; an out-of-range index or a null
    /// skill returns false and leaves the object unchanged, so it keeps whatever values it held
    /// before.
    /// </summary>
    private bool GetAggroActionData (AggroActionData aggroActionData, int skillIndex)
    {
        if (skillIndex < 0 || skillIndex >= activeSkillDatas.Count || skillIndex < 0 || skillIndex >= skillLvs.Count) {
            return false;
        }
        var activeSkillData = activeSkillDatas [skillIndex];
        if (activeSkillData == null) {
            return false;
        }
        return GetSkillAggroActionDataByFunction (aggroActionData, activeSkillData, skillLvs [skillIndex], skillIndex);
    }

    /// <summary>
    /// Always returns true. isChain and targets are reset because callers pass a shared object such
    /// as tempAggroActionData, which could otherwise carry values from an earlier action.
    /// </summary>
    private bool GetSkillAggroActionDataByFunction (AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, int skillLv, int skillIndex)
    {
        aggroActionData.character = this;
        aggroActionData.skillLv = skillLv;
        aggroActionData.skillHitCount = activeSkill.Count;
        aggroActionData.attackType = (DAMAGE_TYPE)activeSkill.DamageType;
        aggroActionData.aggroRate = activeSkill.AggroRate;
        aggroActionData.aggroAdd = activeSkill.AggroAdd;
        aggroActionData.skillIndex = skillIndex;
        aggroActionData.isChain = false;
        aggroActionData.targets = null;
        return true;
    }

    private bool IsBuffOn (BUFF_TYPE buffType, int subType)
    {
        // A buff type and subtype can map to several element ids, and the buff counts as on if any
        // of them is active.
        var ids = Datatable.Inst.GetBuffElementIDs (buffType, subType);
        return IsBuffOn (ids);
    }

    /// <summary>
    /// A null id list counts as off. The Count check is needed because an element's list stays in
    /// the dictionary after its last entry is removed.
    /// </summary>
    private bool IsBuffOn (List<int> ids)
    {
        if (ids != null) {
            for (var i = 0; i < ids.Count; i++) {
                if (contBuffElementDatas.ContainsKey (ids [i]) && contBuffElementDatas [ids [i]].Count > 0) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Counts this side's stacks of one kind. Auras are skipped unless isIncludeAura is set, and
    /// isIncludeStackCount adds each stack's entry count instead of 1. For example, an aura stack
    /// with 3 entries plus a plain stack with 1 entry gives 4 with both flags set and 1 with both
    /// cleared.
    /// </summary>
    private int GetBuffCount (bool isBuff, bool isIncludeAura, bool isIncludeStackCount = false)
    {
        var count = 0;
        if (PreGameHandler.Inst.isArenaRealBattle) {
            for (var i = 0; i < arenaBuffDatas.Count; i++) {
                if (arenaBuffDatas [i].isBuff == isBuff) {
                    if (isIncludeAura || !arenaBuffDatas [i].isAura) {
                        count += isIncludeStackCount ? arenaBuffDatas [i].count : 1;
                    }
                }
            }
        } else {
            for (var i = 0; i < buffStackDatas.Count; i++) {
                if (buffStackDatas [i].isBuff == isBuff) {
                    if (isIncludeAura || !buffStackDatas [i].isAura) {
                        count += isIncludeStackCount ? buffStackDatas [i].buffDatas.Count : 1;
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the position of the buff among stacks of the same kind only, or -1 when it is
    /// absent. For example, with [debuff X, buff Y, buff Z], the call for Z as a buff returns 1.
    /// StartBuff keeps the latest stack at the front, so 0 is the most recent.
    /// </summary>
    private int GetBuffIndex (int idBuff, bool isBuff)
    {
        var index = 0;
        if (PreGameHandler.Inst.isArenaRealBattle) {
            for (var i = 0; i < arenaBuffDatas.Count; i++) {
                if (arenaBuffDatas [i].isBuff == isBuff) {
                    if (arenaBuffDatas [i].idBuff == idBuff) {
                        return index;
                    }
                    index++;
                }
            }
        } else {
            for (var i = 0; i < buffStackDatas.Count; i++) {
                if (buffStackDatas [i].isBuff == isBuff) {
                    if (buffStackDatas [i].idBuff == idBuff) {
                        return index;
                    }
                    index++;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Linear search of the arena list by buff id that ignores the buff-or-debuff kind and returns
    /// the first match, or null.
    /// </summary>
    private ArenaBuffData GetArenaBuffData (int idBuff)
    {
        for (int i = 0; i < arenaBuffDatas.Count; i++) {
            if (arenaBuffDatas [i].idBuff == idBuff) {
                return arenaBuffDatas [i];
            }
        }
        return null;
    }

    /// <summary>
    /// The reverse of GetBuffIndex for the non-arena list: it returns the index-th stack of the
    /// given kind, or null when there are fewer.
    /// </summary>
    private BuffStackData GetBuffStackData (int index, bool isBuff)
    {
        var count = 0;
        for (var i = 0; i < buffStackDatas.Count; i++) {
            if (buffStackDatas [i].isBuff == isBuff) {
                if (count == index) {
                    return buffStackDatas [i];
                }
                count++;
            }
        }
        return null;
    }

    private double GetTotalBuffParam (BUFF_TYPE buffType, int subType)
    {
        // Early out so an empty buff state skips the table lookup.
        if (contBuffElementDatas.Count <= 0) {
            return 0;
        }

        double totalBuffParam = 0;
        var ids = Datatable.Inst.GetBuffElementIDs (buffType, subType);
        if (ids != null) {
            // Sums the signed params of every active continuous element matching the type, so
            // buffs and debuffs cancel. For example, 0.2 + 0.05 + (-0.1) gives 0.15.
            for (var i = 0; i < ids.Count; i++) {
                if (contBuffElementDatas.ContainsKey (ids [i])) {
                    var buffElementDatas = contBuffElementDatas [ids [i]];
                    for (var j = 0; j < buffElementDatas.Count; j++) {
                        totalBuffParam += buffElementDatas [j].param;
                    }
                }
            }
        }
        return totalBuffParam;
    }

    private bool IsImmune (DAMAGE_TYPE damageType)
    {
        // Full immunity blocks every damage type; the physical and magical immunities only block
        // their own type.
        if (IsBuffOn (BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE.IMMUNE_PLAY)) {
            return true;
        }
        if (damageType == DAMAGE_TYPE.PHYSICAL_DAMAGE && IsBuffOn (BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE.IMMUNE_PHYSIC)) {
            return true;
        }
        if (damageType == DAMAGE_TYPE.MAGICAL_DAMAGE && IsBuffOn (BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE.IMMUNE_MAGIC)) {
            return true;
        }
        return false;
    }

    private void PlayImmune ()
    {
        PreGameUIHandler.Inst.ShowDamageMsgText (this, UITextEnum.BATTLE_PLAY_IMMUNE);
        // An immune hit also triggers skills conditioned on dodging.
        UpdateConditionSkill (SKILL_CONDITION.DODGE);
    }

    private IEnumerator StartBuff (CharacterBase from, int skillLv, int skillIndex, DAMAGE_TYPE attackType, Datatable.ActiveSkillFunction function, double atk)
    {
        var idBuff = function.BuffID;
        // Nothing is shown or counted when the target is no longer playing, is exiled, or the buff
        // id is missing from the table.
        if (!isPlayingGame || IsBuffOn (BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE.EXILED) || !Datatable.Inst.dtBuff.ContainsKey (idBuff)) {
            yield break;
        }

        // Only the ADD_BUFF function counts as a buff; every other function is a debuff. The stat
        // is recorded for the caster before the immunity check, so it counts even resisted
        // debuffs.
        var isBuff = function.Function == (int)ACTIVE_SKILL_FUNCTION.ADD_BUFF;
        PreGameHandler.Inst.UpdateGameStat (from.characterIndex, isBuff ? GameStatType.BuffTaken : GameStatType.DebuffTaken);
        if (!isBuff && IsImmune (attackType)) {
            PlayImmune ();
            yield break;
        }

        // A buff from a passive skill is an aura, which ignores duration and lasts until either
        // side dies or the game reaches Result.
        var isAura = from.activeSkillDatas [skillIndex].UseType == (int)SkillUseType.PASSIVE;
        var buff = Datatable.Inst.dtBuff [idBuff];
        var buffStackData = buffStackDatas.Find (data => {
            return data.idBuff == idBuff;
        });
        //스택 체크
        if (buffStackData != null) {
            // The number shown is capped at MaxStack - 1 because ShowBuffIcon displays number + 1.
            // For example, with MaxStack 3 and 3 existing entries, min(3, 2) = 2 shows 3.
            ShowBuffIcon (idBuff, isBuff, Mathf.Min (buffStackData.buffDatas.Count, buff.MaxStack - 1));
            // Moves the stack to the front so its icon index becomes 0, matching the order
            // ShowBuffIcon assumes.
            buffStackDatas.Remove (buffStackData);
            buffStackDatas.Insert (0, buffStackData);
            // When the stack is full, the oldest entry ends as an overflow. New entries go in at
            // index 0, so the oldest is last. Its own StartBuff coroutine then finds it in
            // removeBuffDatas and returns it to the pool.
            if (buffStackData.buffDatas.Count >= buff.MaxStack) {
                EndBuffData (buffStackData, buffStackData.buffDatas [buffStackData.buffDatas.Count - 1], buff, true, true);
            }
            //스택 버프효과 리프레쉬
            if (buffStackData.startFrame != Time.frameCount) {
                buffStackData.startFrame = Time.frameCount;
                for (var i = 0; i < buffStackData.buffDatas.Count; i++) {
                    var index = buffStackData.buffDatas.Count - 1 - i;
                    EndBuffDataElements (buffStackData.buffDatas [index], buff, true);
                    StartBuffDataElements (buffStackData.buffDatas [index], function, buff, skillLv, skillIndex);
                }
            }
        } else {
            ShowBuffIcon (idBuff, isBuff, 0);
            // Pooled objects keep their previous state, so every field and both lists are reset
            // before the stack is inserted at the front.
            buffStackData = this.PopData<BuffStackData> (buffStackDataPool);
            buffStackData.startFrame = Time.frameCount;
            buffStackData.idBuff = idBuff;
            buffStackData.isAura = isAura;
            buffStackData.isBuff = isBuff;
            buffStackData.isShow = false;
            buffStackData.isEnd = false;
            buffStackData.effect1 = null;
            buffStackData.effect2 = null;
            buffStackData.buffDatas.Clear ();
            buffStackData.removeBuffDatas.Clear ();
            buffStackDatas.Insert (0, buffStackData);
        }

        //새로운 버프 추가
        var buffData = StartBuffData (buffStackData, buff, from, skillLv, skillIndex, attackType, function, atk);
        var isRemove = false;
        // If every element was missing or resisted, the entry ends right away without waiting or
        // playing effects.
        if (buffData.buffElementDatas.Count > 0) {
            if (isAura) {
                // The aura loop has no timer. It ends when an overflow parks this entry, when the
                // caster or target dies, or when the game reaches Result.
                while (true) {
                    // An entry ended by overflow has already had its elements ended and been
                    // detached from the stack, so returning it to the pool is all that remains,
                    // and EndBuffData must not run again.
                    if (buffStackData.removeBuffDatas.IndexOf (buffData) >= 0) {
                        this.PushData<BuffData> (buffDataPool, buffData);
                        buffStackData.removeBuffDatas.Remove (buffData);
                        yield break;
                    }
                    //캐릭터가 죽거나, 캐릭터를 걸은 유닛이 죽거나, Result상태이면 종료
                    if (from.isDead || isDead || PreGameHandler.Inst.gameState == GameState.Result) {
                        break;
                    }
                    yield return null;
                }
            } else {
                // Clears isEnd so the end effect can play again for the refreshed duration.
                // Existing effects are stopped before replaying so a stack shows one pair of
                // effects.
                buffStackData.isEnd = false;
                if (buffStackData.isShow) {
                    StopBuffEffect (buffStackData);
                }
                buffStackData.isShow = true;
                // Symbol buffs load their texture from the prefab pool as a Material, which is
                // passed to the first effect and later to the end effects.
                var symbolMaterial = buff.IsSymbol ? GameObjectPool.GetPrefab (buff.Texture) as Material : null;
                // The callbacks store the spawned effects on the stack so StopBuffEffect can find
                // them later.
                PlayBuffEffect (buff.StartEffect1, buff.LoopEffect1, buff.Layer1, buff.IsSymbol, symbolMaterial, buffStackData, effect => {
                    buffStackData.effect1 = effect;
                }, from);
                PlayBuffEffect (buff.StartEffect2, buff.LoopEffect2, buff.Layer2, false, null, buffStackData, effect => {
                    buffStackData.effect2 = effect;
                }, from);
                // Removal requests in uidRemoveBuffs are matched against this application's uid.
                var uidBuff = buffData.uid;
                // The yield comes before each check, so an entry always lasts at least one frame.
                while (!isRemove) {
                    yield return null;
                    //버프 제거되는 스택일 경우 버프데이터 먼저 풀링 시키고 종료
                    if (buffStackData.removeBuffDatas.IndexOf (buffData) >= 0) {
                        this.PushData<BuffData> (buffDataPool, buffData);
                        buffStackData.removeBuffDatas.Remove (buffData);
                        yield break;
                    }

                    //버프id로 서버에서 해제
                    if (uidRemoveBuffs.IndexOf (uidBuff) >= 0) {
                        // The uid is removed from the request list so a single request ends only
                        // one entry.
                        uidRemoveBuffs.Remove (uidBuff);
                        isRemove = true;
                        break;
                    }

                    //캐릭터가 죽으면 종료
                    if (isDead) {
                        isRemove = true;
                    } else {
                        //버프element id로 서버에서 해제
                        int uidBuffElement;
                        // Only continuous elements have a non-negative uid, so the others can
                        // never match a removal request.
                        for (var i = 0; i < buffData.buffElementDatas.Count; i++) {
                            uidBuffElement = buffData.buffElementDatas [i].uid;
                            if (uidBuffElement >= 0 && uidRemoveBuffElements.IndexOf (uidBuffElement) >= 0) {
                                uidRemoveBuffElements.Remove (uidBuffElement);
                                isRemove = true;
                                break;
                            }
                        }
                    }
                    //종료
                    if (isRemove || Time.time >= buffStackData.endTime) {
                        break;
                    }
                    //버프효과 종료시
                    if (buffStackData.isShow && !buffStackData.isEnd && Time.time >= buffStackData.endEffectTime) {
                        PlayBuffEndEffects (buffStackData, buff, symbolMaterial, from);
                    }
                }
            }
        }
        //버프 종료
        HideBuffIcon (idBuff, isBuff, buffStackData.buffDatas.Count);
        // Auras and early removals stop running tick and knockback coroutines. On natural expiry
        // they are left running, and tick coroutines stop after their fixed count anyway.
        EndBuffData (buffStackData, buffData, buff, isAura | isRemove, false);
    }

    private BuffData StartBuffData (BuffStackData buffStackData, Datatable.Buff buff, CharacterBase from, int skillLv, int skillIndex, DAMAGE_TYPE attackType, Datatable.ActiveSkillFunction function, double atk)
    {
        // Keeps a reference on the caster for the life of this entry; EndBuffData releases it with
        // DecRef.
        from.IncRef ();
        buffStackData.startFrame = Time.frameCount;
        // Duration is written to the shared stack, extending all existing entries too.
        buffStackData.endTime = Time.time + buff.Duration;
        // If neither end effect exists in the pool, the end window is pushed to float.MaxValue so
        // it never fires. Otherwise it opens one second before the end, e.g. Duration 5 at time 10
        // gives endTime 15 and endEffectTime 14.
        if ((string.IsNullOrEmpty (buff.EndEffect1) || !GameObjectPool.ContainsKey (buff.EndEffect1)) &&
            (string.IsNullOrEmpty (buff.EndEffect2) || !GameObjectPool.ContainsKey (buff.EndEffect2))) {
            buffStackData.endEffectTime = float.MaxValue;
        } else {
            buffStackData.endEffectTime = buffStackData.endTime - 1;
        }
        //널현 타겟이펙트
        from.AdjustSkillTargetEffectAndSound (this, null, from.FindTargetEffectInfoIndex (skillIndex, function.EffectSubjectNum));

        var buffData = this.PopData<BuffData> (buffDataPool);
        // Entry uids and continuous element uids share the uidNext counter, so no two are equal.
        buffData.uid = ++uidNext;
        buffData.from = from;
        buffData.atk = atk;
        // Insertion at index 0 keeps the newest entry first and the oldest last, which the
        // overflow path relies on.
        buffStackData.buffDatas.Insert (0, buffData);
        StartBuffDataElements (buffData, function, buff, skillLv, skillIndex);
        // The text is built before resisted elements are dropped, so the count it checks includes
        // them.
        ShowBuffText (buffStackData.isBuff, buffData.buffElementDatas);
        //buffElementDatas중 성공하지 못한 BuffElement는 버린다
        for (var i = buffData.buffElementDatas.Count - 1; i >= 0; i--) {
            if (buffData.buffElementDatas [i].isImmune) {
                this.PushData<BuffElementData> (buffElementDataPool, buffData.buffElementDatas [i]);
                buffData.buffElementDatas.RemoveAt (i);
            }
        }
        return buffData;
    }

    /// <summary>
    /// isByMaxStack parks the entry in removeBuffDatas for its own coroutine to recycle, and keeps
    /// the stack even if it empties because a new entry is about to be added. Otherwise the entry
    /// goes back to the pool at once, and an emptied stack stops its effects and is released and
    /// removed.
    /// </summary>
    private void EndBuffData (BuffStackData buffStackData, BuffData buffData, Datatable.Buff buff, bool isStopCoroutine, bool isByMaxStack)
    {
        EndBuffDataElements (buffData, buff, isStopCoroutine);
        if (isByMaxStack) {
            buffStackData.removeBuffDatas.Add (buffData);
        } else {
            this.PushData<BuffData> (buffDataPool, buffData);
        }
        buffStackData.buffDatas.Remove (buffData);
        if (buffStackData.buffDatas.Count <= 0 && !isByMaxStack) {
            if (buffStackData.isShow) {
                StopBuffEffect (buffStackData);
            }
            this.PushData<BuffStackData> (buffStackDataPool, buffStackData);
            buffStackDatas.Remove (buffStackData);
        }
        // Balances the IncRef made in StartBuffData.
        buffData.from.DecRef ();
    }
    //버프의 모든 구성요소 시작
    private void StartBuffDataElements (BuffData buffData, Datatable.ActiveSkillFunction function, Datatable.Buff buff, int skillLv, int skillIndex)
    {
        // A buff has at most two elements: the first uses Param1 and Param2 of the skill function,
        // the second uses Param3 and Param4.
        StartBuffElement (buffData, buff.ElementID1, function.Param1, function.Param2, buff.Duration, skillLv, skillIndex);
        StartBuffElement (buffData, buff.ElementID2, function.Param3, function.Param4, buff.Duration, skillLv, skillIndex);
    }

    //버프의 모든 구성요소 종료
    private void EndBuffDataElements (BuffData buffData, Datatable.Buff buff, bool isStopCoroutine)
    {
        // Each element is ended before it goes back to the pool, then the list is cleared so the
        // pooled entry carries no elements.
        for (var i = 0; i < buffData.buffElementDatas.Count; i++) {
            EndBuffElement (buffData.buffElementDatas [i], isStopCoroutine);
            this.PushData<BuffElementData> (buffElementDataPool, buffData.buffElementDatas [i]);
        }
        buffData.buffElementDatas.Clear ();
    }

    private void StartBuffElement (BuffData buffData, int idBuffElement, float buffParam1, float buffParam2, float duration, int skillLv, int skillIndex)
    {
        // An unknown element id adds nothing, so a buff can end up with fewer than two elements.
        if (!Datatable.Inst.dtBuffElement.ContainsKey (idBuffElement)) {
            return;
        }
        var buffElement = Datatable.Inst.dtBuffElement [idBuffElement];
        var buffElementData = this.PopData<BuffElementData> (buffElementDataPool);
        // A uid of -1 marks elements that are not continuous; EndBuffElement only searches the
        // continuous index for non-negative uids.
        buffElementData.uid = -1;
        buffElementData.idBuffElement = idBuffElement;
        buffElementData.skillIndex = skillIndex;
        buffElementData.from = buffData.from;
        buffData.buffElementDatas.Add (buffElementData);

        //면역일 경우 버프element는 버린다
        if (buffElement.TypeGroup == (int)BUFF_TYPE.ABNORMAL_STATE && charData.IsImmuneAbnormalState (buffElement.Value)) {
            buffElementData.isImmune = true;
            return;
        } 
        buffElementData.isImmune = false;

        //버프의 type에 따라
        switch ((BUFF_TIME)buffElement.Time) {
        // The element is added to the continuous index before StartBuffElementCont runs, so stat
        // recalculation and IsBuffOn already see it.
        case BUFF_TIME.CONT:
            buffElementData.uid = ++uidNext;
            buffElementData.param = CalcBuffElementParam (buffElement, buffData.atk, skillLv, 1, buffParam1, buffParam2);
            if (!contBuffElementDatas.ContainsKey (idBuffElement)) {
                contBuffElementDatas.Add (idBuffElement, new List<BuffElementData> ());
            }
            contBuffElementDatas [idBuffElement].Add (buffElementData);
            StartBuffElementCont (buffData.from, buffElement);
            break;
        // For tick elements, param is the total over the whole duration, which the tick coroutine
        // splits into one-second parts. The coroutine handle is kept so it can be stopped early.
        case BUFF_TIME.TICK:
            buffElementData.param = CalcBuffElementParam (buffElement, buffData.atk, skillLv, 1, buffParam1, buffParam2);
            buffElementData.coroutine = StartCoroutine (StartBuffElementTick (buffElementData, buffElement, buffParam1, buffParam2, duration, skillIndex));
            break;
        // One-time elements compute no param and use the raw function params directly.
        case BUFF_TIME.ONCE:
            StartBuffElementOnce (buffElementData, buffElement, buffParam1, buffParam2);
            break;
        }
    }
    //버프 종료
    private void EndBuffElement (BuffElementData buffElementData, bool isStopCoroutine)
    {
        var idBuffElement = buffElementData.idBuffElement;
        var uid = buffElementData.uid;
        // CONT 버프요소일 경우, contBuffElementDatas에서 제거
        if (uid >= 0 && contBuffElementDatas.ContainsKey (idBuffElement)) {
            var index = contBuffElementDatas [idBuffElement].FindIndex (data => data.uid == uid);
            if (index >= 0) {
                contBuffElementDatas [idBuffElement].RemoveAt (index);
            }
        }
        var buffElement = Datatable.Inst.dtBuffElement [idBuffElement];
        switch ((BUFF_TIME)buffElement.Time) {
        case BUFF_TIME.CONT:
            EndBuffElementCont (buffElement);
            break;
        case BUFF_TIME.TICK:
            // Tick coroutines are stopped only on early ends; otherwise they run until their fixed
            // count finishes.
            if (isStopCoroutine && buffElementData.coroutine != null) {
                StopCoroutine (buffElementData.coroutine);
            }
            break;
        case BUFF_TIME.ONCE:
            // One-time elements get their coroutine only when stopping is requested; passing null
            // leaves a knockback running.
            EndBuffElementOnce (buffElement, isStopCoroutine ? buffElementData.coroutine : null);
            break;
        }
    }

    /// <summary>
    /// valueType에 따른 param 값의 변경
    /// </summary>
    private double CalcBuffElementParam (Datatable.BuffElement buffElement, double atk, int skillLv, int count, float buffParam1, float buffParam2)
    {
        // The base value is Sign * (Param1 + (level - 1) * Param2) * count. For example, Sign -1,
        // 0.5, 0.1 at level 3 gives -0.7. Shields floor atk times that, so atk 1000 gives -700;
        // some states and CUR_HP scale by atk, CUR_HP_RATE scales by MaxHP, and everything else
        // stays a raw rate.
        double param = buffElement.Sign * (buffParam1 + (skillLv - 1) * buffParam2) * count;

        switch ((BUFF_TYPE)buffElement.TypeGroup) {
        case BUFF_TYPE.ABNORMAL_STATE:
            switch ((ABNORMAL_STATE)buffElement.Value) {
            case ABNORMAL_STATE.SHIELD: // 보호막
                param = Math.Floor (atk * param);
                break;
            case ABNORMAL_STATE.CHANGREDQUON:
            case ABNORMAL_STATE.REJUVENATION:
                param = atk * param;
                break;
            }
            break;
        case BUFF_TYPE.ETC_STAT:
            switch ((ETC_STAT)buffElement.Value) {
            case ETC_STAT.CUR_HP: // 체력 감소/회복
                param = atk * param;
                break;
            case ETC_STAT.CUR_HP_RATE:
                param = MaxHP * param;
                break;
            }
            break;
        }
        return param;
    }

    /// <summary>
    /// CONT 버프요소를 캐릭터의 BuffSystem에 반영
    /// </summary>
    private void StartBuffElementCont (CharacterBase from, Datatable.BuffElement buffElement)
    {
        switch ((BUFF_TYPE)buffElement.TypeGroup) {
        case BUFF_TYPE.ABNORMAL_STATE:
            switch ((ABNORMAL_STATE)buffElement.Value) {
            // These states need no setup when they start; their effect comes from IsBuffOn checks
            // or from the one-time path.
            case ABNORMAL_STATE.KNOCKBACK:
            case ABNORMAL_STATE.DEADLYHIT:
            case ABNORMAL_STATE.BLANK:
            case ABNORMAL_STATE.EXILED:
                break;
            case ABNORMAL_STATE.UNABLE_SKILL:
                // Outside real battles, an active skill animation is interrupted unless
                // curSkillIndex is 0.
                if (!PreGameHandler.Inst.isArenaRealBattle && curAnimState == AnimState.Skill && curSkillIndex != 0) {
                    animator.SetTrigger (AnimParam.Stop);
                }
                break;
            case ABNORMAL_STATE.UNABLE_SPELL:
                if (!PreGameHandler.Inst.isArenaRealBattle && curAnimState == AnimState.Skill) {
                    var activeSkillData = GetCurActiveSkill (true);
                    // Spell and non-spell blocks each interrupt only a current skill whose IsSpell
                    // flag matches.
                    if (activeSkillData != null && activeSkillData.IsSpell != 0) {
                        animator.SetTrigger (AnimParam.Stop);
                    }
                }
                break;
            case ABNORMAL_STATE.UNABLE_NONSPELL:
                if (!PreGameHandler.Inst.isArenaRealBattle && curAnimState == AnimState.Skill) {
                    var activeSkillData = GetCurActiveSkill (true);
                    if (activeSkillData != null && activeSkillData.IsSpell == 0) {
                        animator.SetTrigger (AnimParam.Stop);
                    }
                }
                break;
            case ABNORMAL_STATE.UNABLE_MOVE:
                StopMove (false);
                break;
            // Stun stops movement and holds the stun animation flag until EndBuffElementCont finds
            // no stun left.
            case ABNORMAL_STATE.STUN:
                StopMove (false);
                PrepareAnyState (AnimState.Stun);
                animator.SetBool (AnimParam.IsStun, true);
                break;
            case ABNORMAL_STATE.PROVOKED:
                StartBuffElementProvoked (from);
                break;
            }
            break;
        case BUFF_TYPE.PARENT_STAT:
            // Stat elements only trigger a recalculation, which reads contBuffElementDatas; the
            // same call runs again at the end.
            CalcParentStat ((PARENT_STAT)buffElement.Value);
            break;
        case BUFF_TYPE.CHILD_STAT:
            CalcChildStat ((CHILD_STAT)buffElement.Value);
            break;
        case BUFF_TYPE.INDEPENDENT_STAT:
            CalcIndependentStat ((INDEPENDENT_STAT)buffElement.Value);
            break;
        }
    }

    private void StartBuffElementProvoked (CharacterBase from)
    {
        //도발을 건 unit가 어그로 1위
        var maxAggroCharacter = FindObjectiveByAggro (false);

        if (maxAggroCharacter != null && maxAggroCharacter != from) {
            var maxAggroValue = GetAggroValue (maxAggroCharacter);
            var aggroValue = GetAggroValue (from);
            if (maxAggroValue > aggroValue) {
                //위치 맞교환
                OnSetAggro (from, maxAggroValue);
                OnSetAggro (maxAggroCharacter, aggroValue);
                PreGameHandler.Inst.UpdateGameStat (from.characterIndex, GameStatType.Aggro1Count);
            }
        }
        // In arena real battles only aggro changes, with no retargeting or movement.
        if (PreGameHandler.Inst.isArenaRealBattle) {
            return;
        }
        //스킬설명: 도발(A-01A)
        //대상이 공격/이동 중이 아닐때, 타겟이 바뀌고 이에따라 이동
        var activeSkillData = GetCurActiveSkill (false);
        if (activeSkillData != null) {
            // An idle target turns to its new objective, a running one retargets and stops or
            // keeps moving depending on range, and a casting one retargets only before its first
            // hit.
            switch (curAnimState) {
            case AnimState.Idle:
                TurnToNormalSkillObjective ();
                break;
            case AnimState.Run:
                RefindSkillObjective ((SKILL_OBJECTIVE)activeSkillData.Objective);
                if (skillObjective == null) {
                    StopMove (false);
                    break;
                }
                Vector3 objPos = default (Vector3);
                if (CheckRange (skillObjective, activeSkillData.Range, ref objPos)) {
                    StopMove (false);
                } else {
                    CheckMove (activeSkillData.MoveType, objPos, animator.GetInteger (AnimParam.SkillIndex), skillObjective);
                }
                break;
            case AnimState.Skill:
                //시전중일때(타격이 이뤄지기 이전) 바뀐타겟 확인
                if (skillHitCount == 0) {
                    RefindSkillObjective ((SKILL_OBJECTIVE)activeSkillData.Objective);
                    //대상이 없을 시
                    if (skillObjective == null) {
                        animator.SetTrigger (AnimParam.Stop);
                        animator.SetInteger (AnimParam.SkillIndex, -1);
                    } else {
                        //바뀐 타겟을 바라보도록
                        if (!this.Equals (skillObjective)) {
                            Turn (skillObjective);
                        }
                    }
                }
                break;
            }
        }
    }

    private void EndBuffElementCont (Datatable.BuffElement buffElement)
    {
        switch ((BUFF_TYPE)buffElement.TypeGroup) {
        case BUFF_TYPE.ABNORMAL_STATE:
            switch ((ABNORMAL_STATE)buffElement.Value) {
            case ABNORMAL_STATE.STUN:
                // Other stun elements may still be active, so the animation flag is cleared only
                // when none remain.
                if (!IsBuffOn (BUFF_TYPE.ABNORMAL_STATE, buffElement.Value)) {
                    animator.SetBool (AnimParam.IsStun, false);
                }
                break;
            }
            break;
        case BUFF_TYPE.PARENT_STAT:
            CalcParentStat ((PARENT_STAT)buffElement.Value);
            break;
        case BUFF_TYPE.CHILD_STAT:
            CalcChildStat ((CHILD_STAT)buffElement.Value);
            break;
        case BUFF_TYPE.INDEPENDENT_STAT:
            CalcIndependentStat ((INDEPENDENT_STAT)buffElement.Value);
            break;
        }
    }
    //틱
    private IEnumerator StartBuffElementTick (BuffElementData buffElementData, Datatable.BuffElement buffElement, float buffParam1, float buffParam2, float duration, int skillIndex)
    {
        var tick = 1f;
        var nextTime = Time.time + tick;
        // The total is split into (int)duration one-second ticks, with the last tick taking the
        // remainder. For example, -103 over 5 gives four ticks of -20 and a last tick of -23,
        // adding up to -103.
        var count = (int)duration;
        var deltaBuffParam = (int)(buffElementData.param / count);
        var deltaBuffParamLast = (int)buffElementData.param - deltaBuffParam * (count - 1);
        switch ((BUFF_TYPE)buffElement.TypeGroup) {
        case BUFF_TYPE.ETC_STAT:
            switch ((ETC_STAT)buffElement.Value) {
            case ETC_STAT.CUR_HP: //체력 감소/회복
            case ETC_STAT.CUR_HP_RATE: //체력비례 감소/회복
                var isHPRate = buffElement.Value == (int)ETC_STAT.CUR_HP_RATE;
                for (var i = 0; i < count; i++) {
                    // Waits until the next tick time, and stops the whole effect if the target
                    // stops playing or becomes exiled.
                    while (Time.time < nextTime) {
                        yield return null;
                        if (!isPlayingGame || IsBuffOn (BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE.EXILED)) {
                            yield break;
                        }
                    }
                    // The caster's skill data fills the shared temporary action so heal and damage
                    // use its aggro and damage type.
                    buffElementData.from.GetAggroActionData (tempAggroActionData, skillIndex);
                    var param = i == count - 1 ? deltaBuffParamLast : deltaBuffParam;
                    // A positive sign heals, and a negative sign deals damage with the param
                    // negated so attackPower is positive; a sign of 0 does neither.
                    if (buffElement.Sign > 0) {
                        tempAggroActionData.attackPower = param;
                        OnAdjustHeal (tempAggroActionData, 0, isHPRate);
                    } else if (buffElement.Sign < 0) {
                        tempAggroActionData.attackPower = -param;
                        OnAdjustDamage (tempAggroActionData, 0, true, isHPRate, false);
                    }
                    // Adding the tick to nextTime keeps a steady one-second rhythm even when
                    // frames arrive late.
                    nextTime += tick;
                }
                break;
            }
            break;
        }
    }

    private void StartBuffElementOnce (BuffElementData buffElementData, Datatable.BuffElement buffElement, float buffParam1, float buffParam2)
    {
        switch ((BUFF_TYPE)buffElement.TypeGroup) {
        case BUFF_TYPE.ABNORMAL_STATE:
            switch ((ABNORMAL_STATE)buffElement.Value) {
            case ABNORMAL_STATE.KNOCKBACK:
                // The running knockback is kept in startKnockbackCoroutine so a later end or stop
                // can tell whether it is still the current one.
                startKnockbackCoroutine = StartCoroutine (StartKnockback (buffElementData.from, buffParam1, buffParam2));
                buffElementData.coroutine = startKnockbackCoroutine;
                break;
            case ABNORMAL_STATE.PULLED:
                // StartPulled runs synchronously up to its first StartCoroutine call, so a changed
                // startKnockbackCoroutine means a pull actually started. If the target is already
                // within the radius, no coroutine is stored.
                var prevKnockbackCoroutine = startKnockbackCoroutine;
                StartCoroutine (StartPulled (buffElementData.from, buffParam1, buffParam2));
                buffElementData.coroutine = startKnockbackCoroutine != prevKnockbackCoroutine ? startKnockbackCoroutine : null;
                break;
            case ABNORMAL_STATE.DEADLYHIT:
                //데미지 면역 상태가 아니고 애니메이션이 데미지 진행중이지 않을 때, 데미지 에니메이션 시작
                if (!isDamageImmunity && curAnimState != AnimState.Damage && PreGameHandler.Inst.gameTime > deadlyHitImmunityEndTime) {
                    PrepareAnyState (AnimState.Damage);
                    animator.SetTrigger (AnimParam.Damage);
                }
                break;
            }
            break;
        }
    }

    private void EndBuffElementOnce (Datatable.BuffElement buffElement, Coroutine coroutine)
    {
        switch ((BUFF_TYPE)buffElement.TypeGroup) {
        case BUFF_TYPE.ABNORMAL_STATE:
            switch ((ABNORMAL_STATE)buffElement.Value) {
            case ABNORMAL_STATE.KNOCKBACK:
            case ABNORMAL_STATE.PULLED:
                // Only the knockback that is still current is stopped, so ending an older
                // knockback does not cancel a newer one.
                if (coroutine != null && coroutine.Equals (startKnockbackCoroutine)) {
                    StopCoroutine (coroutine);
                    StopKnockback ();
                }
                break;
            }
            break;
        }
    }

    /// <summary>
    /// Moves horizontally away from the caster at distance / time per second, e.g. 3 units over 0.5
    /// s is 6 units per second, until the time runs out or play stops.
    /// </summary>
    private IEnumerator StartKnockback (CharacterBase from, float time, float distance)
    {
        PrepareAnyState (AnimState.Knockback);
        animator.SetBool (AnimParam.IsKnockback, true);
        //넉백끝나는 시간
        var endTime = Time.time + time;
        //넉백 방향
        var dir = transformRef.position - from.transformRef.position;
        // Flattening y before normalising keeps the push on the ground plane regardless of height
        // differences.
        dir.y = 0;
        dir.Normalize ();
        dir *= distance / time;
        while (Time.time < endTime) {
            if (!isPlayingGame) {
                break;
            }
            transformRef.Translate (dir * Time.deltaTime, Space.World);
            yield return null;
        }
        // StopKnockback also runs when the loop breaks early, so the animation flag is always
        // cleared on exit.
        StopKnockback ();
    }

    /// <summary>
    /// A pull reuses knockback with a negative distance. For example, a gap of 8 with radius 2
    /// gives -6, which moves the target 6 units toward the caster over the given time.
    /// </summary>
    private IEnumerator StartPulled (CharacterBase from, float time, float radius)
    {
        var distance = GetDistanceExcludeRadius (from);
        if (distance <= radius) {
            yield break;
        }
        startKnockbackCoroutine = StartCoroutine (StartKnockback (from, time, radius - distance));
    }

    private void StopKnockback ()
    {
        // The null guard makes stopping repeatable: once cleared, later calls do nothing.
        if (startKnockbackCoroutine == null) {
            return;
        }
        animator.SetBool (AnimParam.IsKnockback, false);
        startKnockbackCoroutine = null;
        CheckNextAnyState ();
    }

    /// <summary>
    /// One element shows its own text and two show both on separate lines; any other count shows
    /// nothing.
    /// </summary>
    private void ShowBuffText (bool isBuff, List<BuffElementData> buffElementDatas)
    {
        var colorType = isBuff ? BuffTextColorType.BLUE : BuffTextColorType.RED;
        if (buffElementDatas.Count == 1) {
            PreGameUIHandler.Inst.ShowBuffText (this, colorType, buffElementDatas [0].buffText);
        } else if (buffElementDatas.Count == 2) {
            PreGameUIHandler.Inst.ShowBuffText (this, colorType, AL.Util.StringFormat ("{0}\n{1}", buffElementDatas [0].buffText, buffElementDatas [1].buffText));
        }
    }

    /// <summary>
    /// For an elite, an existing stack further back hides its old icon and is shown again as new.
    /// The front stack only updates its number, and a new stack (index -1) gets a fresh icon.
    /// Minions only get a plain icon for a new stack while fewer than three of that kind exist.
    /// </summary>
    private void ShowBuffIcon (int idBuff, bool isBuff, int number = 0)
    {
        var index = GetBuffIndex (idBuff, isBuff);
        var count = GetBuffCount (isBuff, true, false);
        //Elite
        if (isMyElite) {
            //기존 활성화 되어있는 버프아이콘 숨기기
            if (index > 0) {
                PreGameUIHandler.Inst.HideBuffIcon (uiSlotIndex, isBuff, index, count > 3);
            }
            //스택 숫자 변경하기
            if (index == 0) {
                PreGameUIHandler.Inst.ChangeBuffIconNumber (uiSlotIndex, isBuff, index, number + 1);
                return;
            }
            //아이콘 보여주기
            PreGameUIHandler.Inst.ShowBuffIcon (uiSlotIndex, isBuff, false, Datatable.Inst.dtBuff [idBuff].Icon, number + 1);
            return;
        }
        //Minion
        if (index < 0 && count < 3) {
            PreGameUIHandler.Inst.ShowBuffIcon (this, isBuff);
        }
    }
}
