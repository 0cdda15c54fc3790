/*
 * Covers part of a battle character's behaviour: starting skill input, finding and checking a
 * skill target, returning side tags, and changing the render layer. SetCheckInputSkill reads the
 * skill index from the animator. It resets the skill after 5 seconds or when control is lost.
 * Otherwise it may first call CheckSkill, then either simulates the skill or starts its animation
 * through StartInputSkill. CheckSkill picks a target, notifies a listener, tracks whether the
 * reserved position has been reached, and moves the character when the target is out of range. The
 * fields hold skill, buff, aggro, summon and effect state used across the class.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class CharacterBase : MonoBehaviour
{
    private HashSet<SoundManagerAudioSource> _effectAudioSources = new HashSet<SoundManagerAudioSource>();
    private float soundEffectSpeed = 1f;
    private List<int> skillLvs = new List<int>();
    private List<CharacterBase> summons = new List<CharacterBase>();

    private StatCalculator statCalculator = new StatCalculator();
    private bool isAllowAction = true;

    private List<AggroData> aggroDatas = new List<AggroData>();

    private List<Datatable.ActiveSkill> activeSkillDatas = new List<Datatable.ActiveSkill>();
    private List<int> activeSkillIndices = new List<int>();
    private int curSkillIndex = -1;

    private Dictionary<int, float> dicDangerSkillInfos = new Dictionary<int, float>();

    private Dictionary<SKILL_CONDITION, List<ConditionSkillData>> conditionSkillDatas = new Dictionary<SKILL_CONDITION, List<ConditionSkillData>>();

    private Dictionary<int, int> summonLimits = new Dictionary<int, int>();

    private List<Material> characterMaterials = new List<Material>();

    private float runAnimSpeed = 1f;
    private Transform[] boneRefs = new Transform[3];
    private List<Transform> projectileBones = new List<Transform>();

    private List<CharacterBase> skillTargets = new List<CharacterBase>();

    private AggroActionData tempAggroActionData = new AggroActionData();
    private AggroActionData tempConditionAggroActionData = new AggroActionData();

    private List<ArenaBuffData> arenaBuffDatas = new List<ArenaBuffData>();
    private List<BuffStackData> buffStackDatas = new List<BuffStackData>();
    private Dictionary<int, BasicBuffData> buffLayerDatas = new Dictionary<int, BasicBuffData>();
    private Dictionary<int, List<BuffElementData>> contBuffElementDatas = new Dictionary<int, List<BuffElementData>>();
    private List<SkillEffect> skillMyEffects = new List<SkillEffect>();
    private List<int> uidRemoveBuffs = new List<int>();
    private List<int> uidRemoveBuffElements = new List<int>();
    private List<ArenaBuffData> tempRemoveArenaBuffDatas = new List<ArenaBuffData>();

    /// <summary>
    /// Static, so every character instance shares this one request object.
    /// </summary>
    private static GiantArenaBattleSkillReq skillReq = new GiantArenaBattleSkillReq();
    /// <summary>
    /// Static, so every character instance shares this one cache, keyed by string.
    /// </summary>
    private static Dictionary<string, AudioClip> _effectAudioClipCache = new Dictionary<string, AudioClip>();

    private void SetCheckInputSkill(bool isCheckSkill)
    {
        int skillIndex = animator.GetInteger(AnimParam.SkillIndex);

        // For example, input that started at time 10.0 is reset by any call at 15.0 or later,
        // whether or not the target is valid.
        if (Time.time - startSkillTime >= 5.0f || !IsCanControl(skillIndex))
        {
            ResetSkill(skillIndex);
        }
        else if (!isCheckSkill || CheckSkill(skillIndex, true))
        {
            // The player's own character in a real arena battle simulates the skill instead of
            // starting animation input.
            if (PreGameHandler.Inst.isArenaRealBattle && gameCharType == GameCharacterType.MyCharacter)
            {
                isSimulateSkill = true;
                SimulateSkill(skillIndex, skillObjective);
            }
            else
            {
                StartInputSkill();
            }
        }
    }

    private void StartInputSkill()
    {
        // The character turns toward its target unless the target is itself.
        if (this.Equals(skillObjective) == false)
        {
            Turn(skillObjective);
        }
        animator.SetBool(AnimParam.IsInputSkill, true);
        // The NoTransition trigger is set only while a skill clip is already playing. Otherwise it
        // is reset, so a leftover trigger cannot fire on a later skill.
        if (IsPlayingSkillAnimationClip())
        {
            animator.SetTrigger(AnimParam.NoTransition);
        }
        else
        {
            animator.ResetTrigger(AnimParam.NoTransition);
        }
        nextSkillTime = Time.time + 1.0f;
        curProjectilePrefab = null;
    }

    private bool CheckSkill(int skillIndex, bool refind, bool isFirstCheck = false)
    {
        Datatable.ActiveSkill activeSkillData = activeSkillDatas[skillIndex];
        // Either branch is expected to set skillObjective, which is tested for null just below. A
        // null target resets the skill and fails the check.
        if (refind)
        {
            RefindSkillObjective((SKILL_OBJECTIVE)activeSkillData.Objective);
        }
        else
        {
            FindSkillObjective((SKILL_OBJECTIVE)activeSkillData.Objective);
        }
        if (skillObjective == null)
        {
            ResetSkill(skillIndex);
            return false;
        }

        if (checkSkillObjectiveAction != null)
        {
            // The listener gets the target only when it is on the enemy side, and null otherwise.
            if (skillObjective.colleagueType == enemyType)
            {
                checkSkillObjectiveAction(skillObjective);
            }
            else
            {
                checkSkillObjectiveAction(null);
            }
        }

        Vector3 endPosition = Vector3.zero;
        if (isFirstCheck)
        {
            // On the first check only the immunity flag is set, and UseType 1 or 2 turns it on.
            // Later checks instead test the reserved position until it is reached.
            isDamageImmunity = activeSkillData.UseType == 1 || activeSkillData.UseType == 2;
        }
        else if(isCheckReservedPos == false)
        {
            Vector3 reservedPosition = Vector3.zero;
            if(skillObjective.GetReservedPosByRangeType(charData.Attack_RangeType, reservedPosIndex, ref reservedPosition))
            {
                Vector3 difference = reservedPosition - transformRef.position;
                // Height is ignored. For example, an offset of (0.06, 3, 0.08) has a flat length
                // of 0.1 and counts as reached.
                difference.y = 0f;
                isCheckReservedPos = difference.magnitude <= 0.1f;
            }
        }
        // CheckRange fills endPosition through the ref argument. When the target is in range, the
        // method returns true without moving.
        if (CheckRange(skillObjective, activeSkillData.Range, ref endPosition) == false)
        {
            // Under silence, an out-of-range skill is reset instead of moving toward the target.
            if (IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)ABNORMAL_STATE_BUFF_TYPE.SILENCE))
            {
                ResetSkill(skillIndex);
                return false;
            }

            // If CheckMove fails, the check fails but the skill is not reset here.
            if (CheckMove(activeSkillData.MoveType, endPosition, skillIndex, skillObjective) == false)
            {
                return false;
            }
        }
        return true;
    }

    public string GetColleagueTag()
    {
        // Only the two character sides have tags. Any other type gets an empty string.
        switch (gameCharType)
        {
            case GameCharacterType.MyCharacter:
                {
                    return "MyCharacter";
                }
            case GameCharacterType.EnemyCharacter:
                {
                    return "EnemyCharacter";
                }
            default:
                {
                    return string.Empty;
                }
        }
    }

    public string GetEnemyTag()
    {
        // Returns the opposite side's tag from GetColleagueTag.
        switch (gameCharType)
        {
            case GameCharacterType.MyCharacter:
                {
                    return "EnemyCharacter";
                }
            case GameCharacterType.EnemyCharacter:
                {
                    return "MyCharacter";
                }
            default:
                {
                    return string.Empty;
                }
        }
    }

    public void SetLayer(int layer)
    {
        // If the layer already matches, the method returns before walking the renderers and
        // effects.
        if (gameObject.layer == layer)
        {
            return;
        }
        gameObject.layer = layer;
        // Each renderer's object and each of the character's own skill effects are moved to the
        // same layer as the root object.
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].gameObject.layer = layer;
        }
        for (int i = 0; i < skillMyEffects.Count; ++i)
        {
            skillMyEffects[i].SetLayer(layer);
        }
    }

    public void ResetLayer()
    {
        // Moves the character and its effects back to the layer named "Default".
        SetLayer(LayerMask.NameToLayer("Default"));
    }
}
