/*
 * Applies the server-computed results of an arena battle to one character. Damage and heal or
 * shield results change HP, show floating numbers and raise aggro. Buff results create or restack
 * entries in arenaBuffDatas, then start their elements and effects. Summon results enforce a
 * per-summon limit, and dispel results strip stacks. Buff data due for removal is collected in
 * tempRemoveArenaBuffDatas and handed to ArenaBattleHandler in one batch by
 * RequestRemoveArenaBuffDatas. The file also reports deaths, plays battle sound effects through a
 * clip cache, and picks skill targets by aggro, HP, distance or chance, giving provoke and
 * provoked targets priority when asked to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using System.Linq;
using System;
using DG.Tweening;

public partial class CharacterBase : MonoBehaviour
{
    #region. 기사단 전

    #region. 전투 계산 결과(서버로부터 수신한 것 기반)
    
    /// <summary>
    /// Returns false when the hit is evaded or blocked by immunity, and true when damage was
    /// applied. Shield absorption runs first and may lower damageOriginal through the ref. Every
    /// buff data the callback receives is queued and then flushed in one batch.
    /// </summary>
    private bool OnAdjustDamage(AggroActionData aggroActionData, bool isByBuff, int skillSplitType, long damageOriginal)
    {
        // SKILL_FUNCTION_DAMAGE_TYPE의 BIT OP과 같음 (방어, 회피, 면역, 데미지 관통)

        if(skillSplitType == (int)SKILL_FUNCTION_DAMAGE_TYPE.EVASION)
        {
            PreGameUIHandler.Inst.ShowDamageMsgText(this, UITextEnum.BATTLE_PLAY_DAMAGE_MISS);

            if (!isByBuff)                                                  // 버프로 인한 MISS 시엔 처리하지 않음
                UpdateConditionSkill(SKILL_CONDITION.DODGE);

            return false;
        }
        else if (skillSplitType == (int)SKILL_FUNCTION_DAMAGE_TYPE.IMMUNITY)// 면역버프가 존재할 시 데미지가 무시되면서 면역 UI를 띄움..
        {
            this.PlayImmune();
            return false;
        }

        // 방어 - 데미지 관통 여부 => true : 방어 무시, false : 방어 적용
        bool isIgnoreDef = (skillSplitType & (int)SKILL_FUNCTION_DAMAGE_TYPE.DAMAGE_PENETRATION) > 0;
        // 배리어 방어 부류
        long RemainingDamage = CalcShield(ref damageOriginal,
            (data) => { tempRemoveArenaBuffDatas.Add(GetArenaBuffData(data.idBuff)); });
        // Flushes the shield buffs queued by the CalcShield callback before HP is changed, so the
        // temporary list is empty again for the next result.
        RequestRemoveArenaBuffDatas();

        CharacterBase from = aggroActionData.character;
        // Caps the HP loss at the current HP. For example, CurHP 30 and damage 100 give realDamage
        // 30 and HP 0, while the floating number below still shows 100.
        long realDamage = Math.Min(damageOriginal, CurHP);

        ChangeHP(from.gameSlotIndex, -realDamage);

        { // UI 출력
            // Attacks from MyCharacter use red and all other attackers use navy. Each colour has a
            // penetration variant, chosen when the damage-penetration bit is set.
            DamageFontColorType colorType =
                (DamageFontColorType)((from.gameCharType == GameCharacterType.MyCharacter) ?
                    isIgnoreDef ? (int)DamageFontColorType.BATTLE_DAMAGE_RED_PENETRATION : (int)DamageFontColorType.BATTLE_DAMAGE_RED :
                    isIgnoreDef ? (int)DamageFontColorType.BATTLE_DAMAGE_NAVY_PENETRATION : (int)DamageFontColorType.BATTLE_DAMAGE_NAVY);
            PreGameUIHandler.Inst.ShowDamageNumber(this,
                (DamageFontType)((isIgnoreDef) ? (int)DamageFontType.DEBUFF_BATTLE_DAMAGE_PENETRATION : (int)DamageFontType.DEBUFF_BATTLE_DAMAGE),
                colorType,
                damageOriginal);
        }

        // The aggro gain also counts RemainingDamage from the shield step. For example, realDamage
        // 30, RemainingDamage 20, aggroRate 1.5 and aggroAdd 10 give 50 * 1.5 + 10 = 85.
        long aggroValue = (long)(((realDamage + RemainingDamage) * aggroActionData.aggroRate) + aggroActionData.aggroAdd);  // 실제 어그로 증가치
        OnAddAggro(from, aggroValue);
       
        // The death check runs after aggro is added, so the attacker's aggro is recorded even on a
        // killing blow.
        if (CurHP <= 0)
            ArenaDie();

        return true;
    }

    /// <summary>
    /// Heal amount is skillSplit.value times stackCount, truncated to int. Only the part that fits
    /// under MaxHP changes HP. isShield changes only the colour and font; both cases go through
    /// ChangeHP. For example, value 40 and 3 stacks give 120, but with MaxHP 1000 and CurHP 950
    /// only 50 is applied, while 120 is displayed.
    /// </summary>
    private bool OnAdjustHeal(AggroActionData aggroActionData, GiantSkillSplit skillSplit, int stackCount = 1)
    {
        if (!isPlayingGame) return false;
        CharacterBase from = aggroActionData.character;

        // SKILL_FUNCTION_BUFF_TYPE의 BIT OP과 같음 (실드, 힐 여부)
        bool isShield = ((skillSplit.type & (int)SKILL_FUNCTION_BUFF_TYPE.NORMAL_SHIELD) > 0);

        int fixedHealValue = (int)skillSplit.value * stackCount;
        int realAdjustValue = Mathf.Min(fixedHealValue, (int)(MaxHP - CurHP));
        ChangeHP(from.gameSlotIndex, realAdjustValue);

        { //UI 출력
            DamageFontColorType colorType =
                (DamageFontColorType)((from.gameCharType == GameCharacterType.MyCharacter) ?
                    isShield ? (int)DamageFontColorType.BATTLE_DAMAGE_GREEN_SHIELD : (int)DamageFontColorType.BATTLE_DAMAGE_GREEN :
                    isShield ? (int)DamageFontColorType.BATTLE_DAMAGE_ORANGE_SHIELD : (int)DamageFontColorType.BATTLE_DAMAGE_ORANGE);
            PreGameUIHandler.Inst.ShowDamageNumber(this,
                (DamageFontType)(isShield ? (int)DamageFontType.BUFF_BATTLE_DAMAGE_SHIELD : (int)DamageFontType.BUFF_BATTLE_DAMAGE),
                colorType,
                fixedHealValue);
        }

        // Aggro is based on the HP actually restored, not the displayed amount. For example, 50
        // restored with aggroRate 2 and aggroAdd 5 gives 105.
        int aggroValue = (int)(realAdjustValue * aggroActionData.aggroRate) + aggroActionData.aggroAdd;                                              // 실제 어그로 증가치
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(enemyType);
        {
            // 모든 '적군' 캐릭터들에게, 힐 & 실드를 준 캐릭터에 대한 어그로를 추가함
            for (int i = 0; i < characters.Count; i++)
            {
                CharacterBase c = characters[i];
                // Null entries and characters no longer in play are skipped, so they get no aggro
                // toward the healer.
                if (c == null) continue;
                if (!c.isPlayingGame) continue;

                c.OnAddAggro(from, aggroValue);
            }
        }

        return true;
    }   

    #endregion
    
    #region. 전투 계산 결과 - 버프
    
    /// <summary>
    /// Debuffs stop at immunity without creating data. A buff already present is moved to the front
    /// of arenaBuffDatas, so the list runs from most recently applied to oldest, and gains one
    /// stack up to MaxStack. A new buff takes a pooled data object. In both cases StartBuff then
    /// resets its timer and elements.
    /// </summary>
    private void OnAdjustBuff(AggroActionData aggroActionData, Datatable.ActiveSkillFunction function, ArenaBattleSplit battleSplit)
    {
        int idBuff = function.BuffID;
        if (!isPlayingGame) return;

        bool isBuff = (function.Function == (int)SKILL_FUNCTION.BUFF);             // false면 디버프계열
        if (!isBuff && IsImmune(aggroActionData.attackType))
        {
            PlayImmune();                                                          // 자기 자신에게 면역 이펙트 출력
            return;
        }

        // The aura flag comes from the caster's skill use type. StartBuff uses it to skip visual
        // effects for aura buffs.
        bool isAura = aggroActionData.character.activeSkillDatas[aggroActionData.skillIndex].UseType == ((int)SKILL_USE_TYPE.AURA);
        Datatable.Buff buff = Datatable.Inst.dtBuff[idBuff];

        ArenaBuffData arenaBuffData = arenaBuffDatas.Find(data => data.idBuff == idBuff);
        if (arenaBuffData != null)                                                  // 이미 버프가 적용 중 이라면.
        {
            // The icon uses the stack count before the increment, capped at MaxStack - 1. For
            // example, with MaxStack 3 and count 3, the icon gets 2 and count stays 3.
            ShowBuffIcon(idBuff, isBuff, Mathf.Min(arenaBuffData.count, buff.MaxStack - 1));
            arenaBuffDatas.Remove(arenaBuffData);
            arenaBuffDatas.Insert(0, arenaBuffData);

            if (arenaBuffData.count < buff.MaxStack)
                arenaBuffData.count++;
        }
        else
        {
            ShowBuffIcon(idBuff, isBuff);

            { // 데이터 관련
                // Pooled objects keep values from their previous use, so every field that
                // StartBuff does not overwrite is reset here.
                arenaBuffData = PopData(arenaBuffStackDataPool);
                arenaBuffData.idBuff = idBuff;
                arenaBuffData.count = 1;
                arenaBuffData.isAura = isAura;
                arenaBuffData.isBuff = isBuff;
                arenaBuffData.isShow = false;
                arenaBuffData.isEnd = false;
                arenaBuffData.effect1 = arenaBuffData.effect2 = null;
                arenaBuffData.buffElementDatas.Clear();
            }

            arenaBuffDatas.Insert(0, arenaBuffData);
            ArenaBattleHandler.Inst.AddBuffData(arenaBuffData);
        }

        StartBuff(arenaBuffData, aggroActionData, function, buff, battleSplit);
    }    
    #endregion   

    #region. 전투 계산 결과 - 소환
    /// <summary>
    /// Counts this character's existing summons with the same data id and remembers the index of
    /// the first match. When that count has reached summonLimits[idData], the first match is killed
    /// before a new summon is made. The summon inherits the summoner's level, evolution and rank.
    /// </summary>
    private void OnSummon(CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkillFunction function, GiantSkillSplit skillSplit)
    {
        if (!isPlayingGame) return;

        int idData = function.SummonID;
        int count = 0;
        int overflowIndex = -1;
        {
            for (int i = 0; i < summons.Count; i++)
            {
                if (summons[i].idData == idData)
                {
                    if (count == 0) overflowIndex = i;
                    count++;
                }
            }

            // For example, a limit of 2 with two matching summons makes the earlier-listed one
            // die. A limit of 3 with the same two leaves both alive.
            if (count >= summonLimits[idData]) summons[overflowIndex].ArenaDie();
        }

        // The summon's stat value is skillSplit.value * (Param1 + (skillLv - 1) * Param2). For
        // example, value 2, Param1 100, Param2 10 and skill level 3 give 2 * (100 + 20) = 240.
        CharacterBase summon = PreGameHandler.Inst.SummonCharacter(idData, statCalculator.lv, statCalculator.evo, statCalculator.rank,
                Datatable.Inst.GetSummonMainStat(idData), skillSplit.value * (function.Param1 + (aggroActionData.skillLv - 1) * function.Param2), aggroActionData.character, target);

        // A failed summon returns null and is not tracked.
        if (summon != null)
            summons.Add(summon);
    }

    private void OnSummonKill(CharacterBase target)
    {
        target.ArenaDie();
    }
    #endregion

    #region. 전투 계산 결과 - (상태 이상 아이콘 제거) CLEAR_BUFF / CLEAR_DEBUFF 
    /// <summary>
    /// Removes up to count stacks in total. It walks arenaBuffDatas from the most recent entry and
    /// only touches dispellable entries of the requested kind, buff or debuff. Emptied entries are
    /// queued and removed after the loop, so the indices stay valid while iterating.
    /// </summary>
    private void OnDispelBuff(bool isBuff, int count)
    {
        if (!isPlayingGame) return;

        {
            int countProc = 0;
            for (int i = 0; countProc < count && i < arenaBuffDatas.Count; i++)
            {
                ArenaBuffData data = arenaBuffDatas[i];
                
                // 스택을 줄이고, 남은 스택이 없으면 지우도록 요청
                if (data.isPossibleDispel && data.isBuff == isBuff)
                {
                    // For example, with count 3 and matching entries of 2 and then 4 stacks, the
                    // first loses 2 and is queued for removal. The second loses 1 and keeps 3,
                    // which are recalculated by ChangeBuffStack.
                    int v = Mathf.Min(data.count, count - countProc);
                    data.count -= v;
                    countProc += v;
                    if (data.count > 0)
                    {
                        ChangeBuffStack(data);
                    }
                    else
                    {
                        tempRemoveArenaBuffDatas.Add(data);
                    }
                }
            }
        }

        RequestRemoveArenaBuffDatas();
    }
    #endregion

    #region. 전투 계산 결과 - 공용

    //기사단전 사망 처리.
    public void ArenaDie()
    {
        // Acts only while the game is in Play or EndWait. Characters without an owner report their
        // death once, guarded by isSendDead, with their side flag and their index in the character
        // list. Die runs at once only for MyCharacter or owned characters; other characters send
        // the request but are not killed here.
        if ((PreGameHandler.Inst.gameState == GameState.Play || PreGameHandler.Inst.gameState == GameState.EndWait) && !isSendDead)
        {
            if (owner == null)
            {
                GiantArenaBattleDieReq reqData = new GiantArenaBattleDieReq();
                reqData.isMyChar = gameCharType == GameCharacterType.MyCharacter;
                reqData.charIndex = PreGameHandler.Inst.GetCharacterListIndex(this);

                GiantHandler.Inst.doArenaBattleDie(reqData);
                isSendDead = true;
            }
            
            if (gameCharType == GameCharacterType.MyCharacter || owner != null)
                Die();
        }
    }

    /// <summary>
    /// Sets the buff's timing, source and attack value. It then ends and recycles any previous
    /// elements, so a restack fully rebuilds them with the new stack count. It starts up to two new
    /// elements and finally shows effects unless the buff is an aura or every element was blocked
    /// by immunity.
    /// </summary>
    private void StartBuff(ArenaBuffData arenaBuffData, AggroActionData aggroActionData, Datatable.ActiveSkillFunction function, Datatable.Buff buff, ArenaBattleSplit battleSplit)
    {
        arenaBuffData.from = aggroActionData.character;
        arenaBuffData.target = this;
        // Duration is multiplied by 1000 and divided by battleSpeed. For example, Duration 5 at
        // battleSpeed 2 gives resultTime + 2500.
        arenaBuffData.endTime = battleSplit.resultTime + (long)(1000 * buff.Duration / PreGameHandler.Inst.battleSpeed);
        arenaBuffData.idFunction = function.Key;
        arenaBuffData.skillLv = aggroActionData.skillLv;
        arenaBuffData.atk = battleSplit.skillSplit.value;

        // When neither end effect is available in the pool, endEffectTime is long.MaxValue so it
        // is never reached. Otherwise it falls 1000 / battleSpeed before endTime, for example 500
        // earlier at speed 2.
        if ((string.IsNullOrEmpty(buff.EndEffect1) || !GameObjectPool.ContainsKey(buff.EndEffect1)) &&
            (string.IsNullOrEmpty(buff.EndEffect2) || !GameObjectPool.ContainsKey(buff.EndEffect2)))
            arenaBuffData.endEffectTime = long.MaxValue;
        else
            arenaBuffData.endEffectTime = arenaBuffData.endTime - (long)(1000 / PreGameHandler.Inst.battleSpeed);
        {
            // Results from the previous application are flagged as removed before the new results
            // from this split replace them.
            if (arenaBuffData.buffResults != null)
                for (int i = 0; i < arenaBuffData.buffResults.Count; i++)
                    arenaBuffData.buffResults[i].isRemoved = true;                                                              // 이전 버프 결과 제거 처리
            arenaBuffData.buffResults = battleSplit.buffResults;
        }


        for (int i = 0; i < arenaBuffData.buffElementDatas.Count; i++)
        {
            EndBuffElement(arenaBuffData.buffElementDatas[i], isStopCoroutine: true);
            PushData(buffElementDataPool, arenaBuffData.buffElementDatas[i]);
        }
        arenaBuffData.buffElementDatas.Clear();

        CharacterBase from = aggroActionData.character;
        from.AdjustSkillTargetEffectAndSound(this, null, from.FindTargetEffectInfoIndex(aggroActionData.skillIndex, function.EffectSubjectNum));

        {
            // ElementID1 is paired with Param1 and Param2, and ElementID2 with Param3 and Param4.
            // ChangeBuffStack relies on the same pairing.
            StartBuffElement(arenaBuffData, buff.ElementID1, function.Param1, function.Param2, aggroActionData.skillLv, aggroActionData.skillIndex);
            StartBuffElement(arenaBuffData, buff.ElementID2, function.Param3, function.Param4, aggroActionData.skillLv, aggroActionData.skillIndex);
        }
        // The text is shown before immune elements are stripped, so it receives the full element
        // list including those flagged isImmune.
        ShowBuffText(arenaBuffData.isBuff, arenaBuffData.buffElementDatas);

        // Walks backward so that RemoveAt does not shift entries that have not been checked yet.
        // Each immune element goes back to the pool.
        for (int i = arenaBuffData.buffElementDatas.Count - 1; i >= 0 ; i--)
        {
            if (arenaBuffData.buffElementDatas[i].isImmune)
            {
                PushData(buffElementDataPool, arenaBuffData.buffElementDatas[i]);
                arenaBuffData.buffElementDatas.RemoveAt(i);
            }
        }

        //오라 버프일 경우 이펙트를 보여주지않음
        if (arenaBuffData.buffElementDatas.Count > 0 && !arenaBuffData.isAura)       // buffElementDatas.Count > 0 -> 면역 시, 이펙트를 보여주지 않음.
        {
            // Stops the old effects of a reapplied buff first so the new effects do not stack on
            // top of them.
            if (arenaBuffData.isShow)
                StopBuffEffect(arenaBuffData);
            arenaBuffData.isShow = true;
            // Only the first effect can carry the symbol material; the second always plays without
            // one.
            Material symbolMaterial = buff.IsSymbol ? GameObjectPool.GetPrefab(buff.Texture) as Material : null;
            arenaBuffData.symbolMaterial = symbolMaterial;
            PlayBuffEffect(buff.StartEffect1, buff.LoopEffect1, buff.Layer1, buff.IsSymbol, symbolMaterial, arenaBuffData, effect => arenaBuffData.effect1 = effect, arenaBuffData.from);
            PlayBuffEffect(buff.StartEffect2, buff.LoopEffect2, buff.Layer2, false, null, arenaBuffData, effect => arenaBuffData.effect2 = effect, arenaBuffData.from);
        }
    }
        
    /// <summary>
    /// Does nothing when the element id is not in the table, for example an unused second element
    /// slot. The element is added to the buff before the immunity check; StartBuff later removes
    /// immune entries. Continuous elements get a fresh uid and a computed param and are registered
    /// in contBuffElementDatas. One-shot elements are applied immediately.
    /// </summary>
    private void StartBuffElement(ArenaBuffData arenaBuffData, int idBuffElement, float buffParam1, float buffParam2, int skillLv, int skillIndex)
    {
        if (!Datatable.Inst.dtBuffElement.TryGetValue(idBuffElement, out Datatable.BuffElement be)) return;

        BuffElementData buffElementData = PopData(buffElementDataPool);
        // -1 marks an element without a continuous registration. Only the CONT branch assigns a
        // real uid.
        buffElementData.uid = -1;
        buffElementData.idBuff = arenaBuffData.idBuff;
        buffElementData.idBuffElement = idBuffElement;
        buffElementData.skillIndex = skillIndex;
        buffElementData.from = arenaBuffData.from;
        arenaBuffData.buffElementDatas.Add(buffElementData);

        if (be.TypeGroup == (int)BUFF_TYPE.ABNORMAL_STATE && DatatableExtensions.IsImmuneAbnormalState(charData, be.Value))
            buffElementData.isImmune = true;
        else
        {
            buffElementData.isImmune = false;

            switch ((BUFF_TIME)be.Time)
            {
                case BUFF_TIME.CONT:
                    buffElementData.uid = ++uidNext;
                    buffElementData.param = CalcBuffElementParam(be, arenaBuffData.atk, skillLv, arenaBuffData.count, buffParam1, buffParam2);
                    // contBuffElementDatas holds a list per element id, so several buffs sharing
                    // one element are tracked side by side.
                    if (!contBuffElementDatas.ContainsKey(idBuffElement))
                        contBuffElementDatas.Add(idBuffElement, new List<BuffElementData>());
                    contBuffElementDatas[idBuffElement].Add(buffElementData);
                    StartBuffElementCont(arenaBuffData.from, be);
                    break;
                case BUFF_TIME.ONCE:
                    StartBuffElementOnce(buffElementData, be, buffParam1, buffParam2);
                    break;
            }
        }
    }

    /// <summary>
    /// When the buff ends early rather than at its end time, its server results are flagged as
    /// removed. The icon, effects and elements are then torn down, elements go back to the pool,
    /// and the data leaves arenaBuffDatas.
    /// </summary>
    public void EndBuff(ArenaBuffData arenaBuffData, bool isByEndTime)
    {
        if (!isByEndTime && arenaBuffData.buffResults != null)
            for (int i = 0; i < arenaBuffData.buffResults.Count; i++)
                arenaBuffData.buffResults[i].isRemoved = true;
        HideBuffIcon(arenaBuffData.idBuff, arenaBuffData.isBuff, 1);   // [1]아이콘(버프)을 제거
        if (arenaBuffData.isShow)
            StopBuffEffect(arenaBuffData);                          // [2]버프에 따른 이펙트를 제거 처리를 하는 부분임.

        for (int i = 0; i < arenaBuffData.buffElementDatas.Count; i++)
        {
            EndBuffElement(arenaBuffData.buffElementDatas[i], true);   // [3]버프 요소 종료 처리
            PushData(buffElementDataPool, arenaBuffData.buffElementDatas[i]);
        }
        arenaBuffData.buffElementDatas.Clear();

        arenaBuffDatas.Remove(arenaBuffData);
    }

    // 버프 스택에 대한 업데이터 입니다.
    private void ChangeBuffStack(ArenaBuffData arenaBuffData)
    {
        // After a stack count change, recomputes param only for continuous elements in the MOVE,
        // DAMAGE or HEAL groups, using the current count. All other elements keep their values.
        Datatable.Buff buff = Datatable.Inst.dtBuff[arenaBuffData.idBuff];
        Datatable.ActiveSkillFunction func = Datatable.Inst.dtActiveSkillFunction[arenaBuffData.idFunction];
        int idBeValue;
        Datatable.BuffElement beValue;

        for (int i = 0; i < arenaBuffData.buffElementDatas.Count; i++)
        {
            // BuffElement 종류에 따른 count 적용
            BuffElementData buffElementData = arenaBuffData.buffElementDatas[i];

            idBeValue = buffElementData.idBuffElement;
            beValue = Datatable.Inst.dtBuffElement[idBeValue];

            if (beValue.Time == (int)BUFF_TIME.CONT && (beValue.TypeGroup == (int)BUFF_TYPE.MOVE ||
                beValue.TypeGroup == (int)BUFF_TYPE.DAMAGE || beValue.TypeGroup == (int)BUFF_TYPE.HEAL))
            {
                // Uses the same parameter pairing as StartBuff: the main element uses Param1 and
                // Param2, any other uses Param3 and Param4.
                bool mainBuffElement = idBeValue == buff.ElementID1;
                float buffParam1 = mainBuffElement ? func.Param1 : func.Param3;
                float buffParam2 = mainBuffElement ? func.Param2 : func.Param4;
                buffElementData.param = CalcBuffElementParam(beValue, arenaBuffData.atk, arenaBuffData.skillLv, arenaBuffData.count, buffParam1, buffParam2);
                StartBuffElementCont(arenaBuffData.from, beValue);
            }
        }
    }

    // 지우도록 요청된 버프 데이터들을 한번에 제거함.
    private void RequestRemoveArenaBuffDatas()
    {
        // Passes every queued buff data to ArenaBattleHandler, then clears the queue so later
        // results start with an empty list.
        for (int i = 0; i < tempRemoveArenaBuffDatas.Count; i++)
            ArenaBattleHandler.Inst.RemoveBuffData(tempRemoveArenaBuffDatas[i]);
        tempRemoveArenaBuffDatas.Clear();
    }

    private void SetSoundEffectSpeed(float speed)
    {
        // The stored speed also applies to sources started later by PlaySoundEffect(AudioClip).
        soundEffectSpeed = speed;

        foreach (var audioSource in _effectAudioSources)
            audioSource.SetSpeed(soundEffectSpeed);
    }

    private void PlaySoundEffect(string soundName)
    {
        if (string.IsNullOrEmpty(soundName))
            return;

        // A cache hit plays at once. Otherwise the clip is loaded asynchronously and cached only
        // if the load succeeds, so a failed load is retried on the next call.
        if (_effectAudioClipCache.ContainsKey(soundName) && _effectAudioClipCache[soundName] != null)
        {
            PlaySoundEffect(_effectAudioClipCache[soundName]);
            return;
        }

        AssetBundleManager.Inst.LoadAssetBundle<AudioClip>(soundName, (audioClip) =>
        {
            if (audioClip != null)
            {
                _effectAudioClipCache[soundName] = audioClip;
                PlaySoundEffect(_effectAudioClipCache[soundName]);
            }
        });
    }

    private void PlaySoundEffect(AudioClip clip)
    {
        // Sources are tracked only while they play; the end callback removes them, so speed
        // changes reach just the active sounds.
        SoundManagerAudioSource source = SoundManager.instance.PlayBattleEffect(clip, OnEndPlaySoundEffect);
        if (source != null)
        {
            source.SetSpeed(soundEffectSpeed);
            _effectAudioSources.Add(source);
        }
    }

    private void OnEndPlaySoundEffect(SoundManagerAudioSource audioSource)
    {
        _effectAudioSources.Remove(audioSource);
    }

    public void OnPlaySoundEffect(string soundName)
    {
        PlaySoundEffect(soundName);
    }

    #endregion

    #endregion

    #region. Extension Function
    private Datatable.ActiveSkill GetCurActiveSkill(bool isByAnim)
    {
        // Returns null for any index outside activeSkillDatas, including negative values.
        int skillIndex = isByAnim ? curSkillIndex : animator.GetInteger(AnimParam.SkillIndex);

        if (skillIndex < 0 || skillIndex >= activeSkillDatas.Count) return null;
        return activeSkillDatas[skillIndex];
    }

    // 근딜, 원딜의 예약한 좌표값을 가져옴
    public bool GetReservedPosByRangeType(bool rangeType, int index, ref Vector3 reservedPos)
    {
        // Returns false when the index is negative, charData is missing, no reserved position id
        // is set, or the index exceeds the chosen list. On success, the table offset's X and Z are
        // rotated by initialRot, placed at this character's position, and given this character's
        // height.
        if (index >= 0 && charData != null && charData.ReservedPos > 0)
        {
            Datatable.ReservedPos values = Datatable.Inst.dtReservedPos[charData.ReservedPos];
            if (rangeType && index < values.RangePositionsXYZ().Count)                // TRUE == 원딜, FALSE == 근딜
            {
                Matrix4x4 m = Matrix4x4.TRS(transformRef.position, initialRot, Vector3.one);
                reservedPos = m.MultiplyPoint3x4(
                     new Vector3(values.RangePositionsXYZ()[index][0], 0, values.RangePositionsXYZ()[index][2]));
                reservedPos.y = transformRef.position.y;

                return true;
            }
            else if(!rangeType && index < values.MeleePositionsXYZ().Count)
            {
                Matrix4x4 m = Matrix4x4.TRS(transformRef.position, initialRot, Vector3.one);
                reservedPos = m.MultiplyPoint3x4(
                     new Vector3(values.MeleePositionsXYZ()[index][0], 0, values.MeleePositionsXYZ()[index][2]));
                reservedPos.y = transformRef.position.y;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Horizontal distance minus both capsule radii, so it can be negative when the capsules
    /// overlap. For example, centres 5 apart with radii 0.5 and 0.5 give 4.
    /// </summary>
    private float GetDistanceExcludeRadius(CharacterBase character)
    {
        Vector3 direction = character.transformRef.position - transformRef.position;
        direction.y = 0;
        float distance = direction.magnitude - character.capsuleRadius - this.capsuleRadius;  // 두 객체의 Capsule 충돌체 크기를 뺀 실거리
        return distance;
    }

    // 사거리 적정성 체크
    private bool CheckRange(CharacterBase character, float range, ref Vector3 closestPos)
    {
        // A character is always in range of itself.
        if (this.Equals(character)) return true;
        bool checkRangeInBattle = GetDistanceExcludeRadius(character) <= range + 0.1f;

        // Against an enemy-side target that has a reserved slot for this attacker's range type and
        // index, closestPos becomes that slot. The check then passes only when the target is in
        // range and the attacker stands within 0.1 of the slot horizontally.
        if (!isCheckReservedPos && enemyType == character.gameCharType &&
            character.GetReservedPosByRangeType(charData.Attack_RangeType, reservedPosIndex, ref closestPos))
        {
            Vector3 distToReservedPos = closestPos - transformRef.position;
            distToReservedPos.y = 0;
            return checkRangeInBattle && distToReservedPos.magnitude <= 0.1f;
        }
        else
        {
            // When out of range, closestPos is placed on the line from the target toward this
            // character, at both radii plus range minus 0.1 from the target centre. For example,
            // radii 0.5 and range 3 give 3.9, which is a surface distance of 2.9, inside the 3.1
            // allowance.
            if (!checkRangeInBattle)                                                                                                //사거리를 벗어났을 경우
                closestPos = character.transformRef.position + Vector3.Normalize(transformRef.position - character.transformRef.position) *
                    (character.capsuleRadius + this.capsuleRadius + range - 0.1f);

            return checkRangeInBattle;
        }
    }

    private void FindSkillObjective(SKILL_OBJECTIVE objectiveType)
    {
        // Cleared first, so an unlisted objective type or a failed search leaves no target.
        skillObjective = null;
        switch (objectiveType)
        {
            case SKILL_OBJECTIVE.SELF:                                              //약초
                skillObjective = this;
                break;
            case SKILL_OBJECTIVE.ALLY_MAXLOSSHP:                                    //치유, 결계
                // Starting from -1 lets an ally with no missing HP still be chosen when nobody is
                // hurt.
                skillObjective = FindObjectiveByHP(isCheckProvoked: false, colleagueType,
                    initialHP: -1, (character, hp) => character.MaxHP - character.CurHP > hp, (character) => character.MaxHP - character.CurHP);
                break;
            case SKILL_OBJECTIVE.ALLY_MINLOSSHP:                                    //구원의 손길
                skillObjective = FindObjectiveByHP(isCheckProvoked: false, colleagueType,
                    initialHP: int.MaxValue, (character, hp) => character.MaxHP - character.CurHP < hp, (character) => character.MaxHP - character.CurHP);
                break;
            case SKILL_OBJECTIVE.ALLY_CLOSEST:                                      //유연한 방패
                skillObjective = FindObjectiveByDistance(isCheckProvoked: false, colleagueType,
                    initialDist: float.MaxValue, (dist, character) => dist < character, exceptCharacterList: null);
                break;
            case SKILL_OBJECTIVE.ALLY_FARTHEST:                                     //향유
                skillObjective = FindObjectiveByDistance(isCheckProvoked: false, colleagueType,
                    initialDist: float.MinValue, (dist, character) => dist > character, exceptCharacterList: null);
                break;
            case SKILL_OBJECTIVE.ALLY_RANDOM:                                       //권능의 박수
                skillObjective = FindObjectiveByRandom(isCheckProvoked: false, colleagueType, isExceptMe: false);
                break;
            case SKILL_OBJECTIVE.ALLY_RANDOMEXCEPTME:                               //숨은 원조
                skillObjective = FindObjectiveByRandom(isCheckProvoked: false, colleagueType, isExceptMe: true);
                break;
            case SKILL_OBJECTIVE.ALLY_MAXAGGRO:                                     //수확
                // Two steps: first the character at the top of this character's aggro list, then
                // whoever tops that character's own aggro list.
                skillObjective = FindObjectiveByAggro(isCheckProvoked: true);
                if (skillObjective != null)
                    skillObjective = skillObjective.FindObjectiveByAggro(isCheckProvoked: true);
                break;
            case SKILL_OBJECTIVE.ALLY_SMARTHEAL:                                    //소생
                skillObjective = FindObjectiveBySmartHeal(colleagueType);
                break;
            case SKILL_OBJECTIVE.ENEMY_MAXAGGRO:                                    //돌진, 헌신
                skillObjective = FindObjectiveByAggro(isCheckProvoked: true);
                break;
            case SKILL_OBJECTIVE.ENEMY_MINHP:                                       //발자취
                skillObjective = FindObjectiveByHP(isCheckProvoked: true, enemyType,
                    initialHP: int.MaxValue, (character, hp) => character.GetHpRatio() < hp, (character) => character.GetHpRatio());
                break;
            case SKILL_OBJECTIVE.ENEMY_MAXHP:                                       //정의
                skillObjective = FindObjectiveByHP(isCheckProvoked: true, enemyType,
                    initialHP: 0, (character, hp) => character.GetHpRatio() > hp, (character) => character.GetHpRatio());
                break;
            case SKILL_OBJECTIVE.ENEMY_CLOSEST:                                     //침투
                skillObjective = FindObjectiveByDistance(isCheckProvoked: true, enemyType,
                    initialDist: float.MaxValue, (dist, character) => dist < character, exceptCharacterList: null);
                break;
            case SKILL_OBJECTIVE.ENEMY_FARTHEST:                                    //첼린지
                // Starting from 0 means an enemy whose measured distance is 0 or less is never
                // chosen. The ally version starts from float.MinValue instead.
                skillObjective = FindObjectiveByDistance(isCheckProvoked: true, enemyType,
                    initialDist: 0, (dist, character) => dist > character, exceptCharacterList: null);
                break;
            case SKILL_OBJECTIVE.ENEMY_RANDOM:                                      //비난
                skillObjective = FindObjectiveByRandom(isCheckProvoked: true, enemyType, isExceptMe: false);
                break;
            case SKILL_OBJECTIVE.ENEMY_SMARTDAMAGE:                                 //마력의 폭주
                skillObjective = FindObjectiveBySmartDamage(enemyType);
                break;
            case SKILL_OBJECTIVE.ENEMY_SMARTPROVOKED:                               //조롱
                skillObjective = FindObjectiveBySmartProvoked(enemyType);
                break;
            case SKILL_OBJECTIVE.ALLY_MAXDEBUFF:
                skillObjective = FindObjectiveByMaxBuff(colleagueType, false);      // 과부하
                break;
            case SKILL_OBJECTIVE.ENEMY_MAXBUFF:
                skillObjective = FindObjectiveByMaxBuff(enemyType, true);           // 디스펠
                break;
        }
    }

    private void RefindSkillObjective(SKILL_OBJECTIVE objectiveType)
    {
        // The ally check relies on the enum order, treating every value from ALLY_MAXLOSSHP up to,
        // but not including, ENEMY_MAXAGGRO as an ally type. skillObjective must be non-null here.
        // Ally targets are kept while still in play. Other types first switch to any provoke or
        // provoked target, then keep the current target if it is still playing, and search again
        // otherwise.
        if (objectiveType >= SKILL_OBJECTIVE.ALLY_MAXLOSSHP && objectiveType < SKILL_OBJECTIVE.ENEMY_MAXAGGRO)     // 아군타입 일 경우
        {
            if (skillObjective.isPlayingGame) return;
        }
        else                                                                                                    // 그 외의 경우, 조롱 & 도발 대상을 우선으로 처리
        {
            CharacterBase c = FindObjectiveByProvokedAndProvoke();
            if (c != null)
            {
                skillObjective = c;
                return;
            }
            if (skillObjective.isPlayingGame) return;
        }

        FindSkillObjective(objectiveType);
    }

    private bool IsInvalidSkillObjective(CharacterBase character)
    {
        // Towers and invincible characters are never valid targets, in addition to null or
        // inactive ones.
        return character == null || !character.isPlayingGame || character.charType == CHARACTER_TYPE.TOWER || character.IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE_TYPE.INVINCIBLE);
    }

    /// <summary>
    /// Higher aggro wins, and equal aggro goes to the nearer character. Returns true only when the
    /// result changes. A maxAggroValue starting at -1 lets a character with zero aggro qualify.
    /// </summary>
    private bool CompareAggro(CharacterBase character, long aggroValue, ref long maxAggroValue, ref float minDistance, ref CharacterBase resultCharacter)
    {
        if (IsInvalidSkillObjective(character) || aggroValue < maxAggroValue) return false;

        float distance = GetDistanceExcludeRadius(character);
        if (aggroValue == maxAggroValue)
        {
            if (distance < minDistance)
            {
                minDistance = distance;
                resultCharacter = character;
            }
            else
                return false;
        }
        else
        {
            maxAggroValue = aggroValue;
            minDistance = distance;
            resultCharacter = character;
        }

        return true;
    }

    private CharacterBase FindObjectiveByProvokedAndProvoke()
    {
        CharacterBase cProvoked = FindObjectiveByProvoked();
        CharacterBase cProvoke = FindObjectiveByProvoke();
        if (cProvoked == null) return cProvoke;
        if (cProvoke == null) return cProvoked;

        // 도발, 조롱 중에 어그로가 더 높은 캐릭터를 스킬 타겟으로 선정함.
        long aggroValueProvoked = GetAggroValue(cProvoked);                                         // 조롱
        long aggroValueProvoke = GetAggroValue(cProvoke);                                           // 도발

        // A tie in aggro goes to the provoked target.
        return aggroValueProvoked >= aggroValueProvoke ? cProvoked : cProvoke;                      // provoked를 우선으로 고려됨.
    }
    // 조롱 -> 나에게 조롱 버프를 건 캐릭터를 스킬의 타겟으로 선정
    private CharacterBase FindObjectiveByProvoked()
    {
        CharacterBase result = null;

        // Looks at this character's own continuous provoked elements and takes each element's
        // caster. Casters missing from this character's aggro list are ignored; among the rest,
        // the best by CompareAggro is chosen.
        List<int> buffElementIDs = Datatable.Inst.GetBuffElementIDs(BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE_TYPE.PROVOKED);
        if (buffElementIDs != null)
        {
            float minDistance = 0;
            long maxAggroValue = -1;

            for (int i = 0; i < buffElementIDs.Count; i++)
            {
                if (contBuffElementDatas.ContainsKey(buffElementIDs[i]))
                {
                    List<BuffElementData> buffElementDatas = contBuffElementDatas[buffElementIDs[i]];
                    for (int j = 0; j < buffElementDatas.Count; j++)
                    {
                        if (IsInvalidSkillObjective(buffElementDatas[j].from)) continue;
                        AggroData data = FindAggroData(buffElementDatas[j].from);
                        if (data != null)
                            CompareAggro(data.character, data.aggroValue, ref maxAggroValue, ref minDistance, ref result);
                    }
                }
            }
        }

        return result;
    }

    // 도발 -> 적군 중 도발 버프 상태인 캐릭터를 스킬의 타겟으로 선정
    private CharacterBase FindObjectiveByProvoke()
    {
        CharacterBase result = null;

        // Considers enemies that carry any provoke element and picks the best of them by this
        // character's aggro toward them.
        List<int> buffElementIDs = Datatable.Inst.GetBuffElementIDs(BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE_TYPE.PROVOKE);
        if (buffElementIDs != null)
        {
            List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(enemyType);
            CharacterBase a;
            float minDistance = 0;
            long maxAggroValue = -1;

            for (int i = 0; i < characters.Count; i++)
            {
                a = characters[i];
                if (IsInvalidSkillObjective(a)) continue;
                if (a.IsBuffOn(buffElementIDs))
                {
                    AggroData aggroData = FindAggroData(a);
                    if (aggroData != null)
                        CompareAggro(aggroData.character, aggroData.aggroValue, ref maxAggroValue, ref minDistance, ref result);
                }
            }
        }

        return result;
    }

    private CharacterBase FindObjectiveByAggro(bool isCheckProvoked)
    {
        // When provoke checking is on, a provoke or provoked target overrides the aggro list
        // entirely.
        CharacterBase result = isCheckProvoked ? FindObjectiveByProvokedAndProvoke() : null;
        if (result != null) return result;

        float minDistance = 0;
        long maxAggroValue = -1;

        {
            AggroData data;
            for (int i = 0; i < aggroDatas.Count; i++)
            {
                data = aggroDatas[i];
                CompareAggro(data.character, data.aggroValue, ref maxAggroValue, ref minDistance, ref result);
            }
        }

        return result;
    }
    
    /// <summary>
    /// Generic best-by-HP scan in which checkHPFunc compares against the best value so far and
    /// setHPFunc supplies the next one. Both comparisons used by callers are strict, so on a tie
    /// the earlier character in the list is kept.
    /// </summary>
    private CharacterBase FindObjectiveByHP(bool isCheckProvoked, GameCharacterType gameCharType, float initialHP, Func<CharacterBase, float, bool> checkHPFunc, Func<CharacterBase, float> setHPFunc)
    {
        CharacterBase result = isCheckProvoked ? FindObjectiveByProvokedAndProvoke() : null;
        if (result != null) return result;

        float hp = initialHP;

        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        {
            CharacterBase c;
            for (int i = 0; i < characters.Count; i++)
            {
                c = characters[i];
                if (IsInvalidSkillObjective(c)) continue;
                if (checkHPFunc(c, hp))
                {
                    hp = setHPFunc(c);
                    result = c;
                }
            }
        }

        return result;
    }

    private CharacterBase FindObjectiveByDistance(bool isCheckProvoked, GameCharacterType gameCharType, float initialDist, Func<float, float, bool> checkDistFunc, List<CharacterBase> exceptCharacterList)
    {
        CharacterBase result = isCheckProvoked ? FindObjectiveByProvokedAndProvoke() : null;
        if (result != null) return result;

        float dist = initialDist;
        float d;
        Vector3 transformPosition = this.transformRef.position;
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        {
            CharacterBase character;
            for (int i = 0; i < characters.Count; i++)
            {
                character = characters[i];
                if (IsInvalidSkillObjective(character)) continue;
                if (this.Equals(character)) continue;
                if (exceptCharacterList != null && exceptCharacterList.Contains(character)) continue;

                Vector3 direction = character.transformRef.position - transformPosition;
                direction.y = 0;
                // Only the target's radius is subtracted, unlike GetDistanceExcludeRadius. The
                // caller's strict comparison keeps the earlier character on a tie.
                d = direction.magnitude - character.capsuleRadius;

                if (checkDistFunc(d, dist))
                {
                    dist = d;
                    result = character;
                }
            }
        }
        return result;
    }

    private CharacterBase FindObjectiveByRandom(bool isCheckProvoked, GameCharacterType gameCharType, bool isExceptMe)
    {
        CharacterBase result = isCheckProvoked ? FindObjectiveByProvokedAndProvoke() : null;
        if (result != null) return result;

        // Works on a copy so that discarding invalid picks does not change the handler's list.
        // Random indices are drawn until a valid character is found; if none remains, the result
        // is null.
        List<CharacterBase> characters = new List<CharacterBase>(PreGameHandler.Inst.GetCharacterList(gameCharType));
        while (characters.Count > 0)
        {
            int randIndex = UnityEngine.Random.Range(0, characters.Count);
            CharacterBase c = characters[randIndex];

            if (IsInvalidSkillObjective(c) || (isExceptMe && this.Equals(c)))
                characters.RemoveAt(randIndex);
            else
                return c;
        }

        return null;
    } 

    #endregion
}
