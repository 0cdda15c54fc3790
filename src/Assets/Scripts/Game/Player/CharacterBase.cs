/*
 * Chooses skill objectives and target sets for a character, works out and applies damage and
 * healing from per-mille stats, fires condition-triggered skills, and plays death and fade-out.
 * The FindObjectiveBy* methods each scan one side's list from PreGameHandler and return a single
 * character, which FindSkillTargets can then grow into a random, capped set of targets.
 * OnAdjustDamage is the central path: miss and immunity checks, then CalcDamage, CalcShield,
 * ChangeHP, stats, aggro, death, vampiric healing, condition skills and thorns reflection.
 * OnAdjustHeal follows the same pattern for healing. Die stops the character, resolves its summons
 * or its owner, and starts the Disappear coroutine, which StopDisappear can cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public partial class CharacterBase : MonoBehaviour
{
    /// <summary>
    /// Returns the valid character with the lowest absolute CurHP when the side as a whole is below
    /// half its total HP, and otherwise the one with the lowest hpPercent. Example: A has 800/1000
    /// (80%) and B has 3000/4000 (75%); the totals are 3800/5000, which is not below 2500, so B is
    /// chosen by percent even though A has less HP. Because the comparisons are strict, ties keep
    /// the earlier character in the list. Returns null if every character is skipped.
    /// </summary>
    private CharacterBase FindObjectiveBySmartHeal(GameCharacterType gameCharType)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        CharacterBase lowestHPTarget = null;
        CharacterBase lowestPercentTarget = null;
        float totalMaxHP = 0f;
        float totalCurHP = 0f;
        float lowestHP = float.MaxValue;
        float lowestPercent = float.MaxValue;
        // The totals only count characters that pass IsInvalidSkillObjective, so the half-HP test
        // covers valid characters only.
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (IsInvalidSkillObjective(character))
            {
                continue;
            }
            totalMaxHP += character.MaxHP;
            totalCurHP += character.CurHP;
            if (lowestHP > character.CurHP)
            {
                lowestHP = character.CurHP;
                lowestHPTarget = character;
            }
            float percent = character.hpPercent;
            if (lowestPercent > percent)
            {
                lowestPercent = percent;
                lowestPercentTarget = character;
            }
        }
        // This is a strict comparison, so a side at exactly half of its total HP still picks by
        // percent.
        if (totalCurHP < totalMaxHP * 0.5f)
        {
            return lowestHPTarget;
        }
        return lowestPercentTarget;
    }

    /// <summary>
    /// Returns the valid character with the most CurHP among those whose charData.Role is not 1.
    /// Role-1 characters are returned only when no other valid character qualifies. Both maxima
    /// start at 0 and use a strict comparison, so a character with 0 or less CurHP is never chosen,
    /// and ties keep the earlier one.
    /// </summary>
    private CharacterBase FindObjectiveBySmartDamage(GameCharacterType gameCharType)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        CharacterBase highestHPTarget = null;
        CharacterBase highestHPRoleTarget = null;
        float highestHP = 0f;
        float highestRoleHP = 0f;
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (IsInvalidSkillObjective(character))
            {
                continue;
            }
            if (character.charData.Role == 1)
            {
                if (highestRoleHP < character.CurHP)
                {
                    highestRoleHP = character.CurHP;
                    highestHPRoleTarget = character;
                }
            }
            else if (highestHP < character.CurHP)
            {
                highestHP = character.CurHP;
                highestHPTarget = character;
            }
        }
        // The Role-1 fallback is used only when there is no non-Role-1 candidate, whatever the HP
        // of the Role-1 characters.
        if (highestHPTarget == null)
        {
            return highestHPRoleTarget;
        }
        return highestHPTarget;
    }

    /// <summary>
    /// Sorts valid characters into two groups. The first holds characters already aimed at some
    /// character outside gameCharType other than this one. The second holds characters with no
    /// objective, aimed at this character, or aimed at their own side. The first group wins: the
    /// chosen character is the one whose objective has the lowest hpPercent. The second group is
    /// used only when the first is empty, and then the character with the highest GetAggroRank
    /// toward this character is chosen.
    /// </summary>
    private CharacterBase FindObjectiveBySmartProvoked(GameCharacterType gameCharType)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        CharacterBase provokedTarget = null;
        CharacterBase highestAggroTarget = null;
        float lowestObjectivePercent = float.MaxValue;
        // Starting at -1 lets a character with aggro rank 0 still be chosen.
        int highestAggroRank = -1;
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (IsInvalidSkillObjective(character))
            {
                continue;
            }
            CharacterBase objective = character.skillObjective;
            // Equals(objective) is this character's Equals, so a character already targeting this
            // one falls into the aggro-rank group.
            if (objective == null || Equals(objective) || objective.gameCharType == gameCharType)
            {
                int aggroRank = character.GetAggroRank(this);
                if (highestAggroRank < aggroRank)
                {
                    highestAggroRank = aggroRank;
                    highestAggroTarget = character;
                }
            }
            else
            {
                float objectivePercent = objective.hpPercent;
                if (lowestObjectivePercent > objectivePercent)
                {
                    lowestObjectivePercent = objectivePercent;
                    provokedTarget = character;
                }
            }
        }
        if (provokedTarget == null)
        {
            return highestAggroTarget;
        }
        return provokedTarget;
    }

    /// <summary>
    /// Picks the valid character with the highest GetBuffCount(isBuff, false, true). Ties go to
    /// whichever is nearest by GetDistanceExcludeRadius. Starting maxBuffCount at -1 makes the
    /// first valid character win even with a count of 0, so the result is null only when no valid
    /// character exists.
    /// </summary>
    private CharacterBase FindObjectiveByMaxBuff(GameCharacterType gameCharType, bool isBuff)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        CharacterBase target = null;
        float maxBuffCount = -1f;
        float nearestDistance = 0f;
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (IsInvalidSkillObjective(character))
            {
                continue;
            }
            float buffCount = character.GetBuffCount(isBuff, false, true);
            if (maxBuffCount < buffCount)
            {
                maxBuffCount = buffCount;
                target = character;
                // The distance is stored whenever a new maximum is found, so later ties are
                // compared against the current leader's distance.
                nearestDistance = GetDistanceExcludeRadius(character);
            }
            else if (maxBuffCount == buffCount)
            {
                float distance = GetDistanceExcludeRadius(character);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    target = character;
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Fills skillTargets with up to targetNum characters taken from the candidate set for
    /// targetType. The circle cases are centred on the objective and widened by its capsule radius.
    /// The line cases run from this character toward the objective. The *_ALL cases take a whole
    /// side. Target types not listed here leave the candidate list empty, so skillTargets ends up
    /// cleared.
    /// </summary>
    private void FindSkillTargets(CharacterBase objective, SKILL_TARGET targetType, float targetArea, int targetNum, List<CharacterBase> skillTargets)
    {
        List<CharacterBase> candidates = new List<CharacterBase>();
        switch (targetType)
        {
            case SKILL_TARGET.OBJ_SINGLE:
                // Only the single-objective and self cases check validity here; the helper methods
                // filter their own results.
                if (!IsInvalidSkillObjective(objective))
                {
                    candidates.Add(objective);
                }
                break;
            case SKILL_TARGET.OBJ_CIRCLE_ALLY:
                FindTargetsByCircle(colleagueType, targetArea, objective.transformRef.position, objective.capsuleRadius, candidates);
                break;
            case SKILL_TARGET.OBJ_CIRCLE_ENEMY:
                FindTargetsByCircle(enemyType, targetArea, objective.transformRef.position, objective.capsuleRadius, candidates);
                break;
            case SKILL_TARGET.OBJ_LINE_ALLY:
                FindTargetsByLine(colleagueType, transformRef.position, objective.transformRef.position, targetArea, candidates);
                break;
            case SKILL_TARGET.OBJ_LINE_ENEMY:
                FindTargetsByLine(enemyType, transformRef.position, objective.transformRef.position, targetArea, candidates);
                break;
            case SKILL_TARGET.ALLY_ALL:
                FindTargetsByCharacterType(colleagueType, candidates);
                break;
            case SKILL_TARGET.SELF:
                if (!IsInvalidSkillObjective(this))
                {
                    candidates.Add(this);
                }
                break;
            case SKILL_TARGET.ENEMY_ALL:
                FindTargetsByCharacterType(enemyType, candidates);
                break;
            case SKILL_TARGET.ALLY_SUMMON_ALL:
                FindTargetsBySummon(colleagueType, candidates);
                break;
            case SKILL_TARGET.ENEMY_SUMMON_ALL:
                FindTargetsBySummon(enemyType, candidates);
                break;
            case SKILL_TARGET.ALLY_DEAD_ALL:
                FindTargetsByDead(colleagueType, candidates);
                break;
            case SKILL_TARGET.ENEMY_DEAD_ALL:
                FindTargetsByDead(enemyType, candidates);
                break;
        }
        // skillTargets is cleared only after the candidates are built, so the caller's list is
        // replaced rather than added to.
        skillTargets.Clear();
        // When there are no more candidates than allowed, all of them are taken in list order with
        // no randomness. A targetNum of 0 or less with any candidates yields an empty result.
        if (candidates.Count <= targetNum)
        {
            skillTargets.AddRange(candidates);
            return;
        }
        // Samples without replacement. Removing each picked index means no character is added
        // twice. Example: with 5 candidates and targetNum 2, the first pick is from 5 and the
        // second from the remaining 4.
        for (int i = 0; i < targetNum; i++)
        {
            int index = UnityEngine.Random.Range(0, candidates.Count);
            skillTargets.Add(candidates[index]);
            candidates.RemoveAt(index);
        }
    }

    /// <summary>
    /// Adds each valid character whose edge-to-edge horizontal gap to the circle centre is within
    /// range. Both capsule radii are subtracted, and height is ignored. Example: centres 5 apart
    /// with radii 0.5 and 1 leave a gap of 3.5, so the character is hit when range is 3.5 or more.
    /// </summary>
    private void FindTargetsByCircle(GameCharacterType gameCharType, float range, Vector3 pos, float capsuleRadius, List<CharacterBase> targets)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (IsInvalidSkillObjective(character))
            {
                continue;
            }
            Vector3 offset = character.transformRef.position - pos;
            offset.y = 0f;
            if (offset.magnitude - character.capsuleRadius - capsuleRadius <= range)
            {
                targets.Add(character);
            }
        }
    }

    /// <summary>
    /// Treats the area as a half-infinite strip that starts at pos1 and points toward pos2, with
    /// range measured sideways from its centre line. The strip is not cut off at pos2, so
    /// characters beyond the objective on the same line also qualify. All vectors are flattened to
    /// the ground plane.
    /// </summary>
    private void FindTargetsByLine(GameCharacterType gameCharType, Vector3 pos1, Vector3 pos2, float range, List<CharacterBase> targets)
    {
        Vector3 direction = pos2 - pos1;
        direction.y = 0f;
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (IsInvalidSkillObjective(character))
            {
                continue;
            }
            Vector3 offset = character.transformRef.position - pos1;
            offset.y = 0f;
            // A negative dot product means the character is behind pos1 relative to the direction,
            // so it is skipped.
            if (Vector3.Dot(direction, offset) < 0f)
            {
                continue;
            }
            // The perpendicular component is the sideways distance from the line. Example: a
            // sideways distance of 1.3 with a capsule radius of 0.5 gives 0.8, which is inside a
            // range of 1.
            Vector3 projected = Vector3.Project(offset, direction);
            Vector3 perpendicular = offset - projected;
            perpendicular.y = 0f;
            if (perpendicular.magnitude - character.capsuleRadius <= range)
            {
                targets.Add(character);
            }
        }
    }

    /// <summary>
    /// Adds every character on the side that passes IsInvalidSkillObjective, keeping list order.
    /// </summary>
    private void FindTargetsByCharacterType(GameCharacterType gameCharType, List<CharacterBase> targets)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (!IsInvalidSkillObjective(character))
            {
                targets.Add(character);
            }
        }
    }

    /// <summary>
    /// Summons are identified only by having a non-null owner. Characters without an owner are
    /// never added, even if otherwise valid.
    /// </summary>
    private void FindTargetsBySummon(GameCharacterType gameCharType, List<CharacterBase> targets)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (!IsInvalidSkillObjective(character) && character.owner != null)
            {
                targets.Add(character);
            }
        }
    }

    /// <summary>
    /// Does not call IsInvalidSkillObjective. Only a null check and isCanResurrect decide
    /// inclusion, so this selection works on characters the other filters may skip.
    /// </summary>
    private void FindTargetsByDead(GameCharacterType gameCharType, List<CharacterBase> targets)
    {
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(gameCharType);
        for (int i = 0; i < characters.Count; i++)
        {
            CharacterBase character = characters[i];
            if (character != null && character.isCanResurrect)
            {
                targets.Add(character);
            }
        }
    }

    /// <summary>
    /// Counts one occurrence of condition for each matching condition skill and fires a skill once
    /// its count reaches ConVal. In an arena real battle only MyCharacter processes conditions. A
    /// character that is not playing still handles DIE, so death triggers can fire. Example: with
    /// ConVal 3 and CoolTime 10, the third qualifying event fires the skill. Events in the next 10
    /// seconds are skipped entirely, not counted, because ExecuteConditionSkill resets lastTime and
    /// count.
    /// </summary>
    public void UpdateConditionSkill(SKILL_CONDITION condition)
    {
        if ((PreGameHandler.Inst.isArenaRealBattle && gameCharType != GameCharacterType.MyCharacter)
            || (!isPlayingGame && condition != SKILL_CONDITION.DIE)
            || !conditionSkillDatas.ContainsKey(condition))
        {
            return;
        }
        List<ConditionSkillData> datas = conditionSkillDatas[condition];
        for (int i = 0; i < datas.Count; i++)
        {
            ConditionSkillData data = datas[i];
            // While cooling down the event is dropped before the count increments, so events
            // during the cooldown never count toward the next trigger.
            if (PreGameHandler.Inst.gameTime - data.lastTime < activeSkillDatas[data.skillIndex].CoolTime)
            {
                continue;
            }
            data.count++;
            if (data.count >= activeSkillDatas[data.skillIndex].ConVal)
            {
                ExecuteConditionSkill(data);
            }
        }
    }

    /// <summary>
    /// Runs a condition skill and then restarts its cooldown and count. An arena real battle only
    /// simulates the skill against the current skillObjective. Otherwise the skill picks its own
    /// objective, applies its result, and then restores the previous objective and target list, so
    /// a trigger in the middle of another skill leaves that skill's targeting as it was.
    /// </summary>
    private void ExecuteConditionSkill(ConditionSkillData data)
    {
        if (PreGameHandler.Inst.isArenaRealBattle)
        {
            SimulateSkill(data.skillIndex, skillObjective, false);
        }
        else if (GetAggroActionData(tempConditionAggroActionData, data.skillIndex))
        {
            CharacterBase prevObjective = skillObjective;
            // ToList makes a separate copy, so the FindSkillObjective call below cannot change the
            // list that is restored afterwards.
            List<CharacterBase> prevTargets = skillTargets.ToList();
            FindSkillObjective((SKILL_OBJECTIVE)activeSkillDatas[data.skillIndex].Objective);
            SkillEventResult(skillObjective, tempConditionAggroActionData, activeSkillDatas[data.skillIndex]);
            skillObjective = prevObjective;
            skillTargets = prevTargets;
        }
        // lastTime and count are reset in every branch, including when GetAggroActionData fails
        // and nothing is applied.
        data.lastTime = PreGameHandler.Inst.gameTime;
        data.count = 0;
    }

    /// <summary>
    /// A negative delta is damage and a positive one is healing. The callback and _totalDamage both
    /// work with the negated value, so damage adds to them and healing subtracts. Example: a delta
    /// of -120 sends 120 to updateDamageAction, raises _totalDamage by 120, and lowers CurHP by
    /// 120.
    /// </summary>
    private void ChangeHP(int slotIndex, long delta)
    {
        if (updateDamageAction != null)
        {
            updateDamageAction(slotIndex, -delta);
        }
        _totalDamage -= delta;
        SetCurHP(CurHP + delta);
    }

    /// <summary>
    /// Applies one hit from aggroActionData.character to this character. Returns false when the
    /// target is not playing, the hit misses, or the damage type is immune, and true otherwise.
    /// isByBuff marks damage from buffs such as thorns, which does not raise DODGE, DAMAGED or
    /// ATTACK conditions or trigger further thorns. isHPRate takes attackPower as the final damage.
    /// isThorns, like isHPRate, disables vampiric healing.
    /// </summary>
    private bool OnAdjustDamage(AggroActionData aggroActionData, int idFunction, bool isByBuff = false, bool isHPRate = false, bool isThorns = false)
    {
        if (!isPlayingGame)
        {
            return false;
        }
        CharacterBase attacker = aggroActionData.character;
        int attackerIndex = attacker.characterIndex;
        // Attempt counters are recorded before the miss check, so they include misses.
        PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.DamageCount, 1L);
        PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.DamagedCount, 1L);
        DAMAGE_TYPE damageType = aggroActionData.attackType;
        // A miss still counts as an attempt but not as a hit. Only a non-buff miss raises the
        // DODGE condition.
        if (IsMiss(aggroActionData))
        {
            PreGameUIHandler.Inst.ShowDamageMsgText(this, UITextEnum.BATTLE_PLAY_DAMAGE_MISS);
            if (!isByBuff)
            {
                UpdateConditionSkill(SKILL_CONDITION.DODGE);
            }
            PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.DodgeCount, 1L);
            return false;
        }
        PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.HitCount, 1L);
        if (IsImmune(damageType))
        {
            PlayImmune();
            return false;
        }

        bool isCritical;
        bool isIgnoreDef;
        long defDamage;
        // CalcDamage also reports whether the hit was critical, whether defense was ignored, and
        // how much damage defense removed. These feed the stats below.
        long damage = CalcDamage(aggroActionData, isByBuff, isHPRate, out isCritical, out isIgnoreDef, out defDamage);
        if (isCritical)
        {
            PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.CriticalDamageCount, 1L);
            PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.CriticalDamagedCount, 1L);
        }
        if (isIgnoreDef)
        {
            PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.IgnoreDefCount, 1L);
        }
        PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.DefDamage, defDamage);

        // Reports this player's hero skill damage to GiantHandler when idFunction is positive and
        // PreGameHandler allows it. split.type is a bit set: 1 for critical and 8 for ignored
        // defense. The damage value is taken before shields are applied.
        if (damage > 0L && idFunction > 0 && attacker.IsMyHero() && PreGameHandler.Inst.CheckPveSkillDamage())
        {
            GiantSkillSplitMini split = new GiantSkillSplitMini();
            split.type = 0;
            if (isCritical)
            {
                split.type |= 1;
            }
            if (isIgnoreDef)
            {
                split.type |= 8;
            }
            split.value = damage;
            split.power = aggroActionData.attackPower;
            GiantCheckStat attackerStat = new GiantCheckStat();
            StatCalculator attackerCalculator = attacker.statCalculator;
            attackerStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, damageType), attackerCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, damageType));
            attackerStat.AddIndependent(16, attackerCalculator.independentStats[16]);
            attackerStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, damageType), attackerCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, damageType));
            attackerStat.AddIndependent(20, attackerCalculator.independentStats[20]);
            GiantCheckStat defenderStat = new GiantCheckStat();
            defenderStat.AddChild(statCalculator.statIndex(CHILD_STAT.PHYSICAL_DEF, damageType), statCalculator.childStat(CHILD_STAT.PHYSICAL_DEF, damageType));
            defenderStat.AddIndependent(13, statCalculator.independentStats[13]);
            defenderStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY, damageType), statCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY, damageType));
            defenderStat.AddIndependent(19, statCalculator.independentStats[19]);
            GiantHandler.Inst.doCheckSkill(attacker.idData, idFunction, split, attackerStat, defenderStat);
        }

        // CalcShield lowers damage in place. Each shield element it uses up is queued once in
        // uidRemoveBuffElements, and the IndexOf check stops duplicates.
        long shieldAmount = CalcShield(ref damage, data =>
        {
            if (uidRemoveBuffElements.IndexOf(data.uid) < 0)
            {
                uidRemoveBuffElements.Add(data.uid);
            }
        });
        // HP loss is capped at CurHP, so overkill never drives HP below zero and the stats record
        // only the HP actually lost.
        long hpDamage = Math.Min(damage, CurHP);
        ChangeHP(attacker.gameSlotIndex, -hpDamage);
        DamageFontColorType colorType;
        if (attacker.gameCharType == GameCharacterType.MyCharacter)
        {
            colorType = isCritical ? DamageFontColorType.MyCritical : DamageFontColorType.MyDamage;
        }
        else
        {
            colorType = isCritical ? DamageFontColorType.EnemyCritical : DamageFontColorType.EnemyDamage;
        }
        // The number shown is the damage after shields but before the HP cap, so an overkill hit
        // shows its full size.
        PreGameUIHandler.Inst.ShowDamageNumber(this, isCritical ? DamageFontType.CriticalDamage : DamageFontType.Damage, colorType, damage);

        // Damage stats and aggro count shield absorption as dealt damage. Example: 500 damage
        // against a 200 shield and 100 CurHP leaves damage at 300 after the shield, hpDamage at
        // 100, a displayed 300, and totalDamage of 100 + 200 = 300.
        long totalDamage = hpDamage + shieldAmount;
        PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.Damage, totalDamage);
        PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.NormalSkillDamage, aggroActionData.skillIndex, totalDamage);
        PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.Damaged, totalDamage);
        switch (damageType)
        {
            case DAMAGE_TYPE.PHYSICAL_DAMAGE:
                PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.PhysicalDamage, totalDamage);
                break;
            case DAMAGE_TYPE.MAGICAL_DAMAGE:
                PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.MagicalDamage, totalDamage);
                break;
        }

        // Aggro is totalDamage times aggroRate plus aggroAdd, truncated. Example: 300 × 1.5 + 20
        // gives 470.
        long aggro = (long)(totalDamage * aggroActionData.aggroRate + aggroActionData.aggroAdd);
        OnAddAggro(attacker, aggro);

        // Only the death of a character with no owner counts as a Kill for the attacker; killing a
        // summon does not.
        if (CurHP <= 0L)
        {
            Die();
            if (owner == null)
            {
                PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.Kill, 1L);
            }
        }
        else if (!isDamageImmunity && curAnimState != AnimState.Damage && hpDamage >= MaxHP * 0.1f && PreGameHandler.Inst.gameTime > deadlyHitImmunityEndTime)
        {
            PrepareAnyState(AnimState.Damage);
            animator.SetTrigger(AnimParam.Damage);
        }

        // Vampiric healing is based on totalDamage, so shield absorption counts too. Healing is
        // capped at the attacker's missing HP, but the displayed number is the uncapped amount.
        if (attacker.isPlayingGame && !isHPRate && !isThorns)
        {
            long vampiric = CalcVampiric(aggroActionData, totalDamage);
            if (vampiric > 0L)
            {
                long healAmount = Math.Min(vampiric, attacker.MaxHP - attacker.CurHP);
                attacker.ChangeHP(attacker.gameSlotIndex, healAmount);
                colorType = attacker.gameCharType == GameCharacterType.MyCharacter ? DamageFontColorType.MyHeal : DamageFontColorType.EnemyHeal;
                PreGameUIHandler.Inst.ShowDamageNumber(attacker, DamageFontType.Heal, colorType, vampiric);
                PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.Heal, healAmount);
                PreGameHandler.Inst.UpdateGameStat(attackerIndex, GameStatType.Healed, healAmount);
            }
        }

        // This check runs after the death step, so the DAMAGED conditions and the hit effect
        // depend on whether the character is still playing at this point.
        if (isPlayingGame)
        {
            if (!isByBuff)
            {
                UpdateConditionSkill(SKILL_CONDITION.DAMAGED);
                if (isCritical)
                {
                    UpdateConditionSkill(SKILL_CONDITION.CRITICAL_DAMAGED);
                }
            }
            StartHitEffect();
        }

        // Attack conditions and thorns apply only to direct hits, not to buff damage.
        if (!isByBuff)
        {
            attacker.UpdateConditionSkill(SKILL_CONDITION.ATTACK);
            if (isCritical)
            {
                attacker.UpdateConditionSkill(SKILL_CONDITION.CRITICAL_ATTACK);
            }
            ABNORMAL_STATE thornsState = ABNORMAL_STATE.NONE;
            switch (damageType)
            {
                case DAMAGE_TYPE.PHYSICAL_DAMAGE:
                    thornsState = ABNORMAL_STATE.THORNS_PHYSICAL;
                    break;
                case DAMAGE_TYPE.MAGICAL_DAMAGE:
                    thornsState = ABNORMAL_STATE.THORNS_MAGICAL;
                    break;
            }
            // Thorns reflect only when the attacker is not on this character's own side. Each
            // active thorns element makes its source build aggro data from that element's skill,
            // with attackPower set to the element's param. The attacker is then damaged with
            // isByBuff and isThorns set, which skips this block in the nested call so reflections
            // cannot chain back and forth.
            if (thornsState != ABNORMAL_STATE.NONE && colleagueType != attacker.gameCharType)
            {
                List<int> buffElementIds = Datatable.Inst.GetBuffElementIDs(BUFF_TYPE.ABNORMAL_STATE, (int)thornsState);
                for (int i = 0; i < buffElementIds.Count; i++)
                {
                    if (!contBuffElementDatas.ContainsKey(buffElementIds[i]))
                    {
                        continue;
                    }
                    List<BuffElementData> buffElements = contBuffElementDatas[buffElementIds[i]];
                    for (int j = 0; j < buffElements.Count; j++)
                    {
                        CharacterBase from = buffElements[j].from;
                        from.GetAggroActionData(from.tempAggroActionData, buffElements[j].skillIndex);
                        from.tempAggroActionData.attackPower = buffElements[j].param;
                        attacker.OnAdjustDamage(from.tempAggroActionData, 0, true, false, true);
                    }
                }
            }
        }

        // Every landed hit charges this character's side by 1 × (1 + FATAL_CHARGE/1000). Example:
        // a FATAL_CHARGE of 250 adds 1.25. Misses and immune hits return earlier and add nothing.
        PreGameHandler.Inst.AddFatalSkillPoint(gameCharType, 1f * (1f + statCalculator.independentStatF(INDEPENDENT_STAT.FATAL_CHARGE) * 0.001f));
        return true;
    }

    /// <summary>
    /// Only physical damage can miss. Hit chance is 1 + (attacker HIT_RATE − defender DODGE)/1000,
    /// clamped to 0–1. Example: HIT_RATE 100 against DODGE 300 gives 0.8, so about one physical hit
    /// in five misses.
    /// </summary>
    private bool IsMiss(AggroActionData aggroActionData)
    {
        if (aggroActionData.attackType == DAMAGE_TYPE.PHYSICAL_DAMAGE)
        {
            StatCalculator attackerCalculator = aggroActionData.character.statCalculator;
            float hitChance = Mathf.Clamp01(1f + (attackerCalculator.independentStatF(INDEPENDENT_STAT.HIT_RATE) - statCalculator.independentStatF(INDEPENDENT_STAT.DODGE)) * 0.001f);
            if (UnityEngine.Random.Range(0f, 1f) >= hitChance)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns final damage before shields. Stats are per-mille values. With isHPRate, attackPower
    /// is used directly with no critical, defense or amplification, so all out values stay false or
    /// zero. A negative critical-chance index for the damage type skips critical, defense and
    /// type-specific amplification, and leaves only the generic amplify stats.
    /// </summary>
    private long CalcDamage(AggroActionData aggroActionData, bool isByBuff, bool isHPRate, out bool isCritical, out bool isIgnoreDef, out long defDamage)
    {
        isCritical = false;
        isIgnoreDef = false;
        defDamage = 0L;
        long damage;
        double criticalRate = 1d;
        double defRate = 0d;
        double damageRate = 1d;
        if (isHPRate)
        {
            damage = (long)aggroActionData.attackPower;
        }
        else
        {
            double amplifyRate;
            double extraAmplifyRate;
            DAMAGE_TYPE damageType = aggroActionData.attackType;
            StatCalculator attackerCalculator = aggroActionData.character.statCalculator;
            float worldBossAmplify = aggroActionData.character.worldBossDamageAmplify;
            int criticalChanceIndex = statCalculator.statIndex(CHILD_STAT.PHYSICAL_CRITICAL_CHANCE, damageType);
            if (criticalChanceIndex >= 0)
            {
                // Critical chance is the attacker's critical chance minus the defender's
                // DEF_MASTERY, divided by 1000. A critical multiplies by 2 + critical damage/1000.
                // Example: 300 chance against 100 mastery gives 20%, and critical damage of 500
                // gives 2.5×.
                float nonCriticalChance = Mathf.Clamp01(1f - (attackerCalculator.childStatF((CHILD_STAT)criticalChanceIndex) - statCalculator.independentStatF(INDEPENDENT_STAT.DEF_MASTERY)) * 0.001f);
                if (UnityEngine.Random.Range(0f, 1f) >= nonCriticalChance)
                {
                    isCritical = true;
                    criticalRate = 2d + Math.Max(attackerCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, damageType) * 0.001, 0d);
                }
                // Defense is skipped with a chance of IGNORE_PHYSICAL_DEF/1000. Otherwise defRate
                // is defense divided by (defense + 50 × attacker level), clamped to 0–1, so
                // higher-level attackers lose less to the same defense.
                float nonIgnoreDefChance = Mathf.Clamp01(1f - attackerCalculator.independentStatF(INDEPENDENT_STAT.IGNORE_PHYSICAL_DEF, damageType) * 0.001f);
                if (UnityEngine.Random.Range(0f, 1f) < nonIgnoreDefChance)
                {
                    int defIndex = statCalculator.statIndex(CHILD_STAT.PHYSICAL_DEF, damageType);
                    defRate = STExtensions.DoubleExtensions.Clamp(statCalculator.childStats[defIndex] / (statCalculator.childStats[defIndex] + 50 * attackerCalculator.lv), 0d, 1d);
                }
                else
                {
                    isIgnoreDef = true;
                }
                double attackAmplify = (attackerCalculator.independentStats[16] + attackerCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, damageType)) * 0.001;
                double damagedAmplify = (statCalculator.independentStats[13] + statCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY, damageType)) * 0.001;
                // The amplify rate multiplies attacker amplification, worldBossDamageAmplify and
                // defender damaged-amplification. It is floored at 0 so strong negative stats
                // cannot make damage negative.
                amplifyRate = Math.Max((1d + attackAmplify) * worldBossAmplify * (1d + damagedAmplify), 0d);
            }
            else
            {
                amplifyRate = Math.Max((1d + attackerCalculator.independentStats[16] * 0.001) * worldBossAmplify * (1d + statCalculator.independentStats[13] * 0.001), 0d);
            }
            extraAmplifyRate = Math.Max((1d + attackerCalculator.independentStats[20] * 0.001) * (1d + statCalculator.independentStats[19] * 0.001), 0d);
            damageRate = criticalRate * amplifyRate * extraAmplifyRate;
            long rawDamage = (long)(aggroActionData.attackPower * damageRate);
            // defDamage is the part removed by defense. Example: attackPower 1000, damageRate 2.5
            // and defRate 0.4 give a raw value of 2500, damage of 1500, and defDamage of 1000.
            damage = (long)(aggroActionData.attackPower * (1d - defRate) * damageRate);
            defDamage = rawDamage - damage;
        }
        return damage;
    }

    /// <summary>
    /// Uses up the buff elements listed under ABNORMAL_STATE id 10 in table order, treating each
    /// one's param as remaining capacity. Absorbed damage is taken off damageOriginal in place and
    /// returned as the total absorbed. Any element reduced to 0 or less is passed to
    /// removeBuffElementAction. Example: 500 damage against capacities 200 and 400 uses up the
    /// first, leaves 100 in the second, and returns 500 with damageOriginal at 0.
    /// </summary>
    private long CalcShield(ref long damageOriginal, Action<BuffElementData> removeBuffElementAction)
    {
        long absorbed = 0L;
        List<int> shieldIds = Datatable.Inst.GetBuffElementIDs(BUFF_TYPE.ABNORMAL_STATE, 10);
        // Non-positive damage or a missing id list absorbs nothing and returns 0.
        if (damageOriginal > 0L && shieldIds != null)
        {
            for (int i = 0; i < shieldIds.Count; i++)
            {
                if (!contBuffElementDatas.ContainsKey(shieldIds[i]))
                {
                    continue;
                }
                List<BuffElementData> shields = contBuffElementDatas[shieldIds[i]];
                for (int j = 0; j < shields.Count; j++)
                {
                    long amount = Math.Min(damageOriginal, (long)shields[j].param);
                    absorbed += amount;
                    damageOriginal -= amount;
                    shields[j].param -= amount;
                    if (shields[j].param <= 0d)
                    {
                        removeBuffElementAction(shields[j]);
                    }
                    // Once damage reaches zero the ABSORB message shows and the inner loop stops.
                    if (damageOriginal <= 0L)
                    {
                        PreGameUIHandler.Inst.ShowDamageMsgText(this, UITextEnum.BATTLE_PLAY_ABSORB);
                        break;
                    }
                }
            }
        }
        return absorbed;
    }

    /// <summary>
    /// Lifesteal is dealt damage × stat 10/1000 × (1 + stat 12/1000), using the attacker's stats.
    /// Example: 1000 damage with 50 and 200 gives 1000 × 0.05 × 1.2 = 60.
    /// </summary>
    private long CalcVampiric(AggroActionData aggroActionData, long statDamage)
    {
        StatCalculator attackerCalculator = aggroActionData.character.statCalculator;
        return (long)(statDamage * (attackerCalculator.independentStats[10] * 0.001) * (1d + attackerCalculator.independentStats[12] * 0.001));
    }

    /// <summary>
    /// Applies one heal from aggroActionData.character to this character. Returns false only when
    /// the target is not playing. The heal cannot raise HP above MaxHP, and each playing enemy
    /// gains aggro toward the healer based on the HP actually restored.
    /// </summary>
    private bool OnAdjustHeal(AggroActionData aggroActionData, int idFunction, bool isHPRate = false)
    {
        if (!isPlayingGame)
        {
            return false;
        }
        CharacterBase healer = aggroActionData.character;
        int healerIndex = healer.characterIndex;
        PreGameHandler.Inst.UpdateGameStat(healerIndex, GameStatType.HealCount, 1L);
        PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.HealedCount, 1L);
        bool isCritical;
        long heal = CalcHeal(aggroActionData, isHPRate, out isCritical);
        if (isCritical)
        {
            PreGameHandler.Inst.UpdateGameStat(healerIndex, GameStatType.CriticalHealCount, 1L);
        }

        // Reports heals of at least 1 to GiantHandler under the same conditions as damage reports.
        // Bit 1 marks a critical heal, and the target's stat 12 is included only when it is
        // non-zero.
        if (heal >= 1L && idFunction > 0 && healer.IsMyHero() && PreGameHandler.Inst.CheckPveSkillHeal())
        {
            GiantSkillSplitMini split = new GiantSkillSplitMini();
            split.type = 0;
            if (isCritical)
            {
                split.type |= 1;
            }
            split.value = heal;
            split.power = aggroActionData.attackPower;
            GiantCheckStat healerStat = new GiantCheckStat();
            DAMAGE_TYPE damageType = aggroActionData.attackType;
            StatCalculator healerCalculator = healer.statCalculator;
            healerStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, damageType), healerCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, damageType));
            healerStat.AddIndependent(statCalculator.statIndex(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, damageType), healerCalculator.independentStat(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, damageType));
            healerStat.AddIndependent(21, healerCalculator.independentStats[21]);
            GiantCheckStat targetStat = new GiantCheckStat();
            if (statCalculator.independentStats[12] != 0d)
            {
                targetStat.AddIndependent(12, statCalculator.independentStats[12]);
            }
            GiantHandler.Inst.doCheckSkill(healer.idData, idFunction, split, healerStat, targetStat);
        }

        // The displayed number below is the uncapped heal, while the stats and aggro use the
        // capped healAmount.
        long healAmount = Math.Min(heal, MaxHP - CurHP);
        ChangeHP(healer.gameSlotIndex, healAmount);
        DamageFontColorType colorType;
        if (healer.gameCharType == GameCharacterType.MyCharacter)
        {
            colorType = isCritical ? DamageFontColorType.MyCritical : DamageFontColorType.MyHeal;
        }
        else
        {
            colorType = isCritical ? DamageFontColorType.EnemyCritical : DamageFontColorType.EnemyHeal;
        }
        PreGameUIHandler.Inst.ShowDamageNumber(this, isCritical ? DamageFontType.CriticalHeal : DamageFontType.Heal, colorType, heal);
        PreGameHandler.Inst.UpdateGameStat(healerIndex, GameStatType.Heal, healAmount);
        PreGameHandler.Inst.UpdateGameStat(healerIndex, GameStatType.NormalSkillHeal, aggroActionData.skillIndex, healAmount);
        PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.Healed, healAmount);

        // Aggro from healing goes to every living enemy, not just one. Example: restoring 400 HP
        // with aggroRate 0.5 and aggroAdd 10 gives each playing enemy 210 aggro toward the healer.
        long aggro = (long)(healAmount * aggroActionData.aggroRate + aggroActionData.aggroAdd);
        List<CharacterBase> enemies = PreGameHandler.Inst.GetCharacterList(enemyType);
        for (int i = 0; i < enemies.Count; i++)
        {
            CharacterBase enemy = enemies[i];
            if (enemy != null && enemy.isPlayingGame)
            {
                enemy.OnAddAggro(healer, aggro);
            }
        }
        return true;
    }

    /// <summary>
    /// Heal is attackPower × critical multiplier × amplification. Unlike damage, the critical
    /// chance is not reduced by the target's DEF_MASTERY. isHPRate uses attackPower directly with
    /// no critical. Example: 800 power, a 2.0 critical, damage amplify 100 and healed amplify 200
    /// give 800 × 2 × 1.1 × 1.2 = 2112.
    /// </summary>
    private long CalcHeal(AggroActionData aggroActionData, bool isHPRate, out bool isCritical)
    {
        isCritical = false;
        double criticalRate = 1d;
        double amplifyRate = 1d;
        long heal;
        if (isHPRate)
        {
            heal = (long)aggroActionData.attackPower;
        }
        else
        {
            DAMAGE_TYPE damageType = aggroActionData.attackType;
            StatCalculator healerCalculator = aggroActionData.character.statCalculator;
            int criticalChanceIndex = statCalculator.statIndex(CHILD_STAT.PHYSICAL_CRITICAL_CHANCE, damageType);
            if (criticalChanceIndex >= 0)
            {
                float nonCriticalChance = Mathf.Clamp01(1f - healerCalculator.childStatF((CHILD_STAT)criticalChanceIndex) * 0.001f);
                if (UnityEngine.Random.Range(0f, 1f) >= nonCriticalChance)
                {
                    isCritical = true;
                    criticalRate = 2d + Math.Max(healerCalculator.independentStatF(INDEPENDENT_STAT.PHYSICAL_CRITICAL_DAMAGE, damageType) * 0.001, 0d);
                }
            }
            // The three factors are the healer's damage amplify, the target's HEALED_AMPLIFY and
            // the healer's EVO_HEAL. Their product is floored at 0.
            amplifyRate = Math.Max((1d + healerCalculator.independentStatF(INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY, damageType) * 0.001)
                * (1d + statCalculator.independentStatF(INDEPENDENT_STAT.HEALED_AMPLIFY) * 0.001)
                * (1d + healerCalculator.independentStatF(INDEPENDENT_STAT.EVO_HEAL) * 0.001), 0d);
            heal = (long)(aggroActionData.attackPower * criticalRate * amplifyRate);
        }
        return heal;
    }

    /// <summary>
    /// Called on the shooter when a projectile reaches target. A chaining projectile goes to the
    /// chain handler instead of a direct result. If the shooter has stopped playing, isChain is
    /// cleared so the chain ends.
    /// </summary>
    public void OnCheckProjectileHit(CharacterBase target, AggroActionData aggroActionData)
    {
        if (!isPlayingGame)
        {
            aggroActionData.isChain = false;
            return;
        }
        Datatable.ActiveSkill skillData = activeSkillDatas[aggroActionData.skillIndex];
        if (aggroActionData.isChain)
        {
            SkillEventFunctionsForProjectileChain(target, aggroActionData, skillData);
            return;
        }
        SkillEventResult(target, aggroActionData, skillData);
    }

    /// <summary>
    /// Runs the skill's event functions against target only while this character is still playing.
    /// </summary>
    public void OnCheckSkillEventFunctions(CharacterBase target, AggroActionData aggroActionData)
    {
        if (!isPlayingGame)
        {
            return;
        }
        Datatable.ActiveSkill skillData = activeSkillDatas[aggroActionData.skillIndex];
        SkillEventFunctions(target, aggroActionData, skillData);
    }

    /// <summary>
    /// Death only proceeds from a playing state. HP is forced to 0 before StopGame and the death
    /// animation. In an arena real battle the arena death is sent once, guarded by isSendDead.
    /// </summary>
    private void Die()
    {
        if (!isPlayingGame)
        {
            return;
        }
        SetCurHP(0L);
        StopGame();
        isDead = true;
        PrepareAnyState(AnimState.Dead);
        animator.SetBool(AnimParam.IsDead, true);
        if (PreGameHandler.Inst.isArenaRealBattle && !isSendDead)
        {
            ArenaDie();
        }
        ArenaBattleHandler.Inst.DieCharacter(this);
        PreGameHandler.Inst.CheckGameState(this);
        // A character with no owner reports its slot's death and kills each of its summons. A
        // summon whose owner is still playing asks the owner to drop it from its summons list.
        if (owner == null)
        {
            PreGameHandler.Inst.gameHandler.DieCharacter(gameSlotIndex);
            for (int i = 0; i < summons.Count; i++)
            {
                summons[i].Die();
            }
        }
        else if (owner.isPlayingGame)
        {
            owner.NotifySummonDie(this);
        }
        // Started by name so that StopDisappear can stop it by the same string.
        StartCoroutine("Disappear");
    }

    /// <summary>
    /// Removes only the first entry equal to character. An unknown character leaves summons
    /// unchanged.
    /// </summary>
    private void NotifySummonDie(CharacterBase character)
    {
        int index = summons.FindIndex(obj => obj.Equals(character));
        if (index >= 0)
        {
            summons.RemoveAt(index);
        }
    }

    /// <summary>
    /// Waits for the death clip plus 0.5 s, or 3 s for charData.Role 6. It then fades the alpha of
    /// every material with a _Color property from 1 to 0 over one second before asking
    /// PreGameHandler to remove this character.
    /// </summary>
    private IEnumerator Disappear()
    {
        float delay = charData.Role == 6 ? 3f : 0.5f;
        yield return new WaitForSeconds(GetDieAnimationClipLength() + delay);
        for (float duration = 1f, elapsedTime = 0f; elapsedTime <= duration; elapsedTime += Time.deltaTime)
        {
            float alpha = Mathf.Lerp(1f, 0f, elapsedTime / duration);
            for (int i = 0; i < renderers.Length; i++)
            {
                foreach (Material material in renderers[i].materials)
                {
                    if (material.HasProperty("_Color"))
                    {
                        Color color = material.color;
                        color.a = alpha;
                        material.color = color;
                    }
                }
            }
            yield return null;
        }
        PreGameHandler.Inst.RemoveCharacter(this);
    }

    /// <summary>
    /// Cancels a pending or running fade, so RemoveCharacter is not reached through Disappear, and
    /// stops this character's own skill effects.
    /// </summary>
    public void StopDisappear()
    {
        StopCoroutine("Disappear");
        StopSkillMyEffect();
    }
}
