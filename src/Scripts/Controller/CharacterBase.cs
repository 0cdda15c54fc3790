/*
 * Holds the aggro tables, animation state callbacks and skill execution for a battle character.
 * Each character keeps a list of aggro entries toward enemies: MakeAggroDatas seeds it, OnAddAggro
 * and OnSetAggro change it, and GetAggroRank ranks an entry by counting larger values.
 * OnStateEnterAnimState runs exit logic for the previous state, then entry logic for Skill, Dead
 * and Damage. Skill animation events either spawn a projectile or resolve a melee hit through the
 * skill function table, and AdjustSkillFunction sends each function to damage, heal, buff, summon,
 * dispel, chain, repeat or resurrect handling. Effects and projectiles come from GameObjectPool.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static PreGameHandler;

/// <summary>
/// 캐릭터 기본 클래스
/// </summary>
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
public partial class CharacterBase : MonoBehaviour
{
    /// <summary>
    /// Searched by FindTargetEffectInfoIndex on skill type (skill index + 1) plus effect subject
    /// number. The index it returns is passed along to play hit effects and sounds on targets.
    /// </summary>
    public TargetEffectInfo[] targetEffectInfos;
    /// <summary>
    /// Searched by FindObjectiveEffectPrefabName. When an entry matches, a melee hit is handed to
    /// the spawned effect instead of running the skill functions at once.
    /// </summary>
    public ObjectiveEffectInfo[] objectiveEffectInfos;

    /// <summary>
    /// Gates the focus touch skill start and end calls made on skill state entry and exit and from
    /// the skill time and action end events.
    /// </summary>
    private bool isMyElite = false;              // 내 정예 캐릭터 여부
    /// <summary>
    /// A non-null owner marks a summon. Touch skill UI is not started for it, and only characters
    /// with an owner are killed by SUMMON_KILL.
    /// </summary>
    private CharacterBase owner = null;         // 소유자
    /// <summary>
    /// Passed to the game handler so it can start the fatal and touch skill animations for this
    /// slot.
    /// </summary>
    private int gameSlotIndex = -1;             // 인게임 슬롯 인덱스
    private int uiSlotIndex = -1;               // UI 슬롯 인덱스
    private float worldBossDamageAmplify = 1f;  // 월드 보스 데미지 증폭

    // HP
    private long CurHP = 0;
    private long MaxHP = 0;
    private long _totalDamage = 0;
    private long initHP = 0;

    // ++++++++++++++[ GLOBAL STATE ]++++++++++++++++
    private bool isExceptGame = false;              // 전투 제외 상태
    private bool isMoving = false;

    // ++++++++++++[ ANIMATION STATE ]+++++++++++++++
    private bool isRush = false;                    // 돌진 상태
    private bool isCheckReservedPos = false;        // 예약 위치 체크 여부
    private bool isCheckingAutoSkill = false;       // 자동 스킬 체크 여부
    /// <summary>
    /// Set on entering a fatal or touch skill and cleared for cooldown skills. It is also cleared
    /// when a skill state exits into any state other than another skill.
    /// </summary>
    private bool isDamageImmunity = false;          // 스킬 무적 상태 여부
    private bool isSimulateSkill = false;           // 스킬 시뮬레이션 유무
    /// <summary>
    /// When set, the next fatal skill entry clears the flag and skips StartFatalSkillAnim.
    /// </summary>
    private bool isInstantlyUseFatal = false;       // 필살기 즉시 사용 여부

    // ++++++++[ DEADLY HIT IMMUNITY ]++++++++
    // 필살기 체크 횟수
    private int deadlyHitCheckCount = 0;            // 5초 체크 횟수
    /// <summary>
    /// Game time of the latest damage state entry. StateEnterDamage compares it with the next
    /// entry.
    /// </summary>
    private float deadlyHitCheckTime = 0f;          // 체크 시간
    // 면역 상태 종료 시간 설정
    private float deadlyHitImmunityEndTime = 0f;    // 면역 상태 종료_시간

    /// <summary>
    /// Skill timing fields, kept beside the danger skill state that StateExitSkill ends.
    /// </summary>
    private float startSkillTime = 0f;              // 스킬 시작 시간
    private float nextSkillTime = 0f;               // 다음 스킬 시간
    private DangerSkillData dangerSkillData;        // 위험스킬 데이터

    // ++++++++++++[ ANIMATION ]+++++++++++++++
    private AnimationClipPairs clipPairs;           // 애니메이션 클립 쌍
    /// <summary>
    /// Renderer list for the character's visual parts.
    /// </summary>
    private Renderer[] renderers;                   // Renderer 리스트

    /// <summary>
    /// Disabled together with the collider when the Dead state is entered.
    /// </summary>
    private UnityEngine.AI.NavMeshAgent nvAgent;    // 네비게이션 메시 에이전트
    private Animator animator = null;               // 애니메이터

    /// <summary>
    /// Compared with each entered state so exit logic runs only on a real change, except Skill to
    /// Skill.
    /// </summary>
    private AnimState curAnimState = AnimState.None;    // 현재 애니메이션 상태
    /// <summary>
    /// Cleared on every state entry.
    /// </summary>
    private AnimState nextAnimState = AnimState.None;   // 다음 애니메이션 상태

    /// <summary>
    /// NonSerialized keeps Unity from saving or showing this public field. Effects and projectiles
    /// take their position, rotation and parent from it.
    /// </summary>
    [System.NonSerialized]
    public Transform transformRef = null;
    /// <summary>
    /// Time used when checking whether the character has moved.
    /// </summary>
    private float checkMoveTime = 0f;   //움직인지 체크할 시간

    // ++++++++++++[ COLLIDER ]+++++++++++++++
    private float _capsuleRadius = 0;
    /// <summary>
    /// Capsule size values stored beside the collider reference.
    /// </summary>
    private float _capsuleHeight = 0;
    /// <summary>
    /// Disabled when the Dead state is entered.
    /// </summary>
    private CapsuleCollider capsuleCollider = null; // CapsuleCollider 참조
    private Transform towerMoveRef = null; // 움직이는 타겟 참조

    // ++++++++++++[ SKILL ]+++++++++++++++
    private UnityEngine.Object curProjectilePrefab = null;

    // 스킬 타격 횟수
    private int skillHitCount = 0;

    // 다음 행동 타입
    private NextActionType nextActionType = NextActionType.None;

    // --------------------------------------------[ BUFF ]--------------------------------------------
    // 소환 버프 데이터
    private BuffElementData buffElementDataForSummon = null;

    // 정예 집중 타격 스킬 데이터
    private FocusTouchSkillData focusTouchSkillData = new FocusTouchSkillData();

    // --------------------------------------------[ SKILL OBJECTIVE ]--------------------------------------------
    public System.Action<CharacterBase> checkSkillObjectiveAction = null;

    // --------------------------------------------[ UPDATE HP ]--------------------------------------------
    public System.Action<int, float> updateHPGaugeAction = null;
    /// <summary>
    /// HP callbacks for outside listeners. The numbers in each delegate's type are its arguments.
    /// </summary>
    public System.Action<long> updateHPTotalDamageAction = null;
    public System.Action<long, int, float> updateHPMultiplierAction = null;
    public System.Action<int, long> updateDamageAction = null;

    // --------------------------------------------[ 넉백 ]--------------------------------------------
    private Coroutine startKnockbackCoroutine = null;

    // --------------------------------------------[ 이펙트 ]--------------------------------------------
    private const string GroupBirthEffect = "Eff_Summon_appear01";  // 그룹 소환 이펙트
    private const string RushEffect = "Eff_rush_001";               // 돌진 이펙트

    // --------------------------------------------[ 속도 ]--------------------------------------------
    private const float RushMoveSpeedRate = 10.0f;  // 돌진 속도 배율

    // --------------------------------------------[ POOL ]--------------------------------------------
    private static Stack<ArenaBuffData> arenaBuffStackDataPool = null;
    /// <summary>
    /// Static, so a single set of pools is shared by every character instance.
    /// </summary>
    private static Stack<BuffStackData> buffStackDataPool = null;
    private static Stack<BuffData> buffDataPool = null;
    private static Stack<BuffElementData> buffElementDataPool = null;

    // --------------------------------------------[ 유니크 ID ]--------------------------------------------
    private static int uidNext = 0;

    /// <summary>
    /// Gives the starting aggro that enemies hold toward this character. Only TANK and MELEE_DEAL
    /// roles get a bonus: the sum of two child stats times that role's factor from the bonus aggro
    /// table. Every other role, and a character with no data, gets 0. The cast to long truncates,
    /// so a stat sum of 1000 with a factor of 0.55 gives 550.
    /// </summary>
    private long GetInitBonusAggroValue()
    {
        if (charData == null)
        {
            return 0;
        }

        long bonus = 0;
        double stat = statCalculator.childStats[2] + statCalculator.childStats[5];
        switch ((ROLE)charData.Role)
        {
            case ROLE.TANK: bonus = (long)(stat * Datatable.Inst.dtBonusAggro[1].Param); break;
            case ROLE.MELEE_DEAL: bonus = (long)(stat * Datatable.Inst.dtBonusAggro[2].Param); break;
        }
        return bonus;
    }

    /// <summary>
    /// 어그로 데이터를 생성한다.
    /// </summary>
    private void MakeAggroDatas()
    {
        // Clearing first means a repeated call rebuilds the list and does not duplicate entries,
        // since AddAggroData itself never checks for duplicates.
        RemoveAggroDatas();

        CharacterBase character;
        // Scans the active objects with the enemy tag on every call. Only enemies still in the
        // game get an entry, each seeded with that enemy's own initial bonus.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(GetEnemyTag()))
        {
            character = go.GetComponent<CharacterBase>();
            if (character != null && character.isPlayingGame)
            {
                AddAggroData(character, character.GetInitBonusAggroValue());
            }
        }
    }

    /// <summary>
    /// 타겟들에 나에 대한 어그로 수치를 추가한다.
    /// </summary>
    private void AddAggroDataToTargets(long aggroValue)
    {
        CharacterBase character;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(GetEnemyTag()))
        {
            character = go.GetComponent<CharacterBase>();
            if (character != null && character.isPlayingGame)
            {
                character.OnAddAggro(this, aggroValue);
            }
        }
    }

    /// <summary>
    /// 어그로 데이터를 모두 제거한다.
    /// </summary>
    private void RemoveAggroDatas()
    {
        aggroDatas.Clear();
    }

    /// <summary>
    /// 타겟들에 나에 대한 어그로 정보를 제거한다.
    /// </summary>
    private void RemoveAggroDataToTargets()
    {
        // Walks the handler's list for the enemy type instead of a tag scan and has no in-game
        // filter, so this character's entry is removed from every listed enemy.
        List<CharacterBase> characters = PreGameHandler.Inst.GetCharacterList(enemyType);
        CharacterBase character;
        for (int i = 0; i < characters.Count; i++)
        {
            character = characters[i];
            if (character != null)
            {
                character.RemoveAggroData(this);
            }
        }
    }

    /// <summary>
    /// 주어진 어그로 데이터를 추가한다.
    /// </summary>
    private void AddAggroData(CharacterBase character, long aggroValue)
    {
        if (character == null)
        {
            return;
        }

        // Always appends a new entry. Callers that must avoid duplicates check FindAggroData
        // first.
        AggroData aggroData = new AggroData();
        aggroData.character = character;
        aggroData.aggroValue = aggroValue;
        aggroDatas.Add(aggroData);
    }

    /// <summary>
    /// 주어진 캐릭터의 어그로 데이터를 삭제한다.
    /// </summary>
    private void RemoveAggroData(CharacterBase character)
    {
        if (character == null)
        {
            return;
        }

        AggroData aggroData = FindAggroData(character);
        if (aggroData != null)
        {
            aggroDatas.Remove(aggroData);
        }
    }

    /// <summary>
    /// 해당 캐릭터에 대한 어그로 데이터를 찾는다.
    /// </summary>
    private AggroData FindAggroData(CharacterBase character)
    {
        if (character == null)
        {
            return null;
        }

        for (int i = 0; i < aggroDatas.Count; i++)
        {
            // Linear scan that returns the first entry whose character equals the given one,
            // skipping entries whose character is null.
            if (aggroDatas[i].character != null && aggroDatas[i].character.Equals(character))
            {
                return aggroDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 어그로 증가
    /// </summary>
    private void OnAddAggro(CharacterBase character, long aggroValue)
    {
        // Ignored when either side is out of the game or both share the same character type.
        if (!isPlayingGame || !character.isPlayingGame || gameCharType == character.gameCharType) return;

        // 도발 상태 체크
        CharacterBase characterOfProvoked = FindObjectiveByProvoked();
        if (characterOfProvoked == null)
        {
            // 도발 상태가 아니면 자신을 공격한 상대에 대한 어그로 수치를 증가시킨다.
            characterOfProvoked = character;
        }
        else if(FindAggroData(character) == null)
        {
            AddAggroData(character, 0);
        }

        AggroData aggroData = FindAggroData(characterOfProvoked);
        if (aggroData != null)
        {
            // Rank before the increase lets the code detect a move into first place.
            int oldAggroRank = GetAggroRank(characterOfProvoked);

            aggroData.aggroValue += aggroValue;

            // 어그로 순위 1위 갱신
            if (GetAggroRank(characterOfProvoked) == 0 && oldAggroRank > 0)
            {
                PreGameHandler.Inst.UpdateGameStat(characterOfProvoked.characterIndex, GameStatType.Aggro1Count, 1);
            }
        }
        else
        {
            // A character with no entry gets one holding the full value, without the first-place
            // stat update.
            AddAggroData(characterOfProvoked, aggroValue);
        }
    }

    /// <summary>
    /// 어그로 설정
    /// </summary>
    private void OnSetAggro(CharacterBase character, long aggroValue)
    {
        // Same guards as OnAddAggro, but the value replaces the existing one and no provoke
        // redirection is applied.
        if (!isPlayingGame || !character.isPlayingGame || gameCharType == character.gameCharType) return;

        AggroData aggroData = FindAggroData(character);
        if (aggroData != null)
        {
            aggroData.aggroValue = aggroValue;
        }
        else
        {
            AddAggroData(character, aggroValue);
        }
    }

    /// <summary>
    /// 어그로 수치를 반환한다.
    /// </summary>
    private long GetAggroValue(CharacterBase character)
    {
        AggroData aggroData = FindAggroData(character);
        return aggroData == null ? 0 : aggroData.aggroValue;
    }

    /// <summary>
    /// 해당 캐릭터에 대한 해당 캐릭터의 어그로 순위를 얻는다.
    /// </summary>
    public int GetAggroRank(CharacterBase character)
    {
        AggroData aggroData = FindAggroData(character);
        if (aggroData == null)
        {
            // A character with no entry ranks after every real entry.
            return int.MaxValue;
        }

        // Rank is the number of entries with a strictly larger value, so ties share a rank. For
        // values 80, 80 and 50, both 80s rank 0 and the 50 ranks 2.
        long aggroValue = aggroData.aggroValue;
        int rank = 0;
        for (int i = 0; i < aggroDatas.Count; i++)
        {
            if (aggroValue < aggroDatas[i].aggroValue)
            {
                rank++;
            }
        }
        return rank;
    }
    // --------------------------------------------[ STATE ]--------------------------------------------
    public void OnStateEnterAnimState(AnimState animState)
    {
        // Exit logic runs only when the state changes. Re-entering Skill from Skill still runs the
        // skill exit, so the previous skill's own effects stop before the next one starts.
        nextAnimState = AnimState.None;

        if (curAnimState != animState)
        {
            StateExit(curAnimState, animState);
            curAnimState = animState;
        }
        else if (curAnimState == AnimState.Skill)
        {
            StateExitSkill(animState);
        }

        // Action is allowed by default. Skill entry leaves it allowed, while Dead, Damage,
        // Knockback and Stun turn it off.
        isAllowAction = true;
        switch (animState)
        {
            case AnimState.Skill: StateEnterSkill(); break;
            case AnimState.Dead: StateEnterDead(); break;
            case AnimState.Damage: StateEnterDamage(); break;
            case AnimState.Knockback: case AnimState.Stun: isAllowAction = false; break;
        }
    }

    /// <summary>
    /// Leaving Run stops movement, and leaving Skill runs the skill exit with the state being
    /// entered.
    /// </summary>
    private void StateExit(AnimState curAnimState, AnimState nextAnimState)
    {
        switch (curAnimState)
        {
            case AnimState.Run:
                StopMove(false);
                break;
            case AnimState.Skill:
                StateExitSkill(nextAnimState);
                break;
        }
    }

    private void StateExitSkill(AnimState nextAnimState)
    {
        // Skill to skill only stops this character's own effects, so immunity and the focus touch
        // state carry over.
        if (nextAnimState == AnimState.Skill)
        {
            StopSkillMyEffect();
        }
        else
        {
            isDamageImmunity = false;

            // 정예 캐릭터 집중 타격관련 상태 초기화
            if (isMyElite)
            {
                EndFocusTouchSkill();
            }

            // Only a return to Idle switches the skill objective back to normal.
            if (nextAnimState == AnimState.Idle)
            {
                TurnToNormalSkillObjective();
            }
        }

        // not update skillIndex with AnimPlayCheck
        if (dangerSkillData.isStarted)
        {
            StopCoroutine("PlayDangerSkill");
            EndDangerSkill();
        }
    }

    private void StateEnterSkill()
    {
        // The input flag is cleared on entry, and the skill index is read back from the animator.
        // A negative index returns before any fatal points, stats or cooldowns are applied.
        animator.SetBool(AnimParam.IsInputSkill, false);
        curSkillIndex = animator.GetInteger(AnimParam.SkillIndex);
        if (curSkillIndex < 0)
        {
            return;
        }

        // Fatal point gain is 1 × (1 + FATAL_CHARGE × 0.001). For example, a stat of 250 gives
        // 1.25 points.
        PreGameHandler.Inst.AddFatalSkillPoint(gameCharType, 1f * (1f + statCalculator.independentStatF(INDEPENDENT_STAT.FATAL_CHARGE) * 0.001f));
        PreGameHandler.Inst.UpdateGameStat(characterIndex, GameStatType.NormalSkillCount, curSkillIndex, 1);

        switch ((SKILL_USE)activeSkillDatas[curSkillIndex].UseType)
        {
            case SKILL_USE.FATAL:
                isDamageImmunity = true;

                // 정예 캐릭터 집중타격 필살기 관련 세팅
                if (isMyElite)
                {
                    StartFocusTouchSkill(true);
                }

                // A fatal skill started instantly consumes the flag here instead of starting the
                // fatal skill animation.
                if (isInstantlyUseFatal)
                {
                    isInstantlyUseFatal = false;
                }
                else
                {
                    PreGameHandler.Inst.gameHandler.StartFatalSkillAnim(gameSlotIndex);
                }
                break;
            case SKILL_USE.TOUCH:
                isDamageImmunity = true;

                // 정예 캐릭터 집중타격 터치 스킬 관련 세팅
                if(isMyElite)
                {
                    StartFocusTouchSkill(false);
                }


                // 버프에 의해 사라지는 효과를 가진 소환체가 아니라면 터치스킬 사용, 터치 스킬 UI 갱신
                if (owner == null)
                {
                    PreGameHandler.Inst.gameHandler.StartTouchSkillAnim(gameSlotIndex);
                }
                break;
            case SKILL_USE.COOL:
                isDamageImmunity = false;

                // Each cooldown skill gets its own cooldown coroutine. The auto skill checker
                // starts only if it is not already running.
                StartCoroutine(CheckSkillCooltime(curSkillIndex, activeSkillDatas[curSkillIndex]));

                if (!isCheckingAutoSkill)
                {
                    StartCoroutine(CheckingAutoSkill());
                }
                break;
        }

        // Reset on every skill entry. OnSkillEvent compares it with the allowed hit count.
        skillHitCount = 0;

        if (dicDangerSkillInfos.ContainsKey(curSkillIndex))
        {
            StartDangerSkill();
        }

        // 보스 스킬UI 재생
        if (curSkillIndex > 0 && charData.Role == (int)ROLE.BOSS)
        {
            PreGameUIHandler.Inst.StartBossSkill(activeSkillDatas[curSkillIndex]);
        }
    }

    /// <summary>
    /// Disabling the collider and nav agent takes the dead character out of physics and pathing.
    /// </summary>
    private void StateEnterDead()
    {
        isAllowAction = false;
        capsuleCollider.enabled = false;
        nvAgent.enabled = false;
    }

    /// <summary>
    /// Two damage entries within 5 seconds grant 10 seconds of immunity. Example: a hit at t=0
    /// makes the count 1. A hit at t=3 is within the window, so immunity runs until t=13 and the
    /// count resets to 0. A second hit at t=8 instead would fall outside the window, so the count
    /// stays 1 and the window restarts from t=8.
    /// </summary>
    private void StateEnterDamage()
    {
        //필살면역 체크
        isAllowAction = false;
        float curTime = PreGameHandler.Inst.gameTime;
        if (this.deadlyHitCheckCount > 0)
        {
            if (curTime - this.deadlyHitCheckTime <= 5.0f)
            {
                this.deadlyHitImmunityEndTime = curTime + 10f;
                this.deadlyHitCheckCount = 0;
            }
            else
            {
                this.deadlyHitCheckCount = 1;
            }
        }
        else
        {
            this.deadlyHitCheckCount++;
        }

        this.deadlyHitCheckTime = curTime;
    }

    // --------------------------------------------[ SKILL ]--------------------------------------------
    private void OnSkillEvent(int boneIndex)
    {
        // Hit events do nothing out of game or in an arena real battle.
        if (!isPlayingGame || PreGameHandler.Inst.isArenaRealBattle) return;

        skillHitCount++;

        // Every event increments the hit count. Events beyond the action data's hit count, or with
        // no action data for the current skill, apply nothing.
        if (!GetAggroActionData(this.tempAggroActionData, curSkillIndex) || this.skillHitCount > this.tempAggroActionData.skillHitCount)
        {
            return;
        }

        Datatable.ActiveSkill activeSkill = GetCurActiveSkill(true);
        if (activeSkill == null)
        {
            return;
        }

        // 근접 스킬
        if (activeSkill.Projectile == 0)
        {
            SkillEventResult(skillObjective, this.tempAggroActionData, activeSkill);
        }
        // 원거리 스킬
        else
        {
            SkillEventProjectile(boneIndex, activeSkill.Projectile);
        }
    }

    /// <summary>
    /// For elite fatal or touch skills, the end of the skill time ends the focus time only.
    /// OnSkillActionEnd below ends the focus skill entirely.
    /// </summary>
    private void OnSkillTimeEnd()
    {
        if (!isMyElite)
        {
            return;
        }

        SKILL_USE skillUse = (SKILL_USE)activeSkillDatas[curSkillIndex].UseType;
        switch (skillUse)
        {
            case SKILL_USE.FATAL:
            case SKILL_USE.TOUCH:
                EndFocusTouchSkillTime();
                break;
        }
    }

    private void OnSkillActionEnd()
    {
        if (!isMyElite)
        {
            return;
        }

        SKILL_USE skillUse = (SKILL_USE)activeSkillDatas[curSkillIndex].UseType;
        switch (skillUse)
        {
            case SKILL_USE.FATAL:
            case SKILL_USE.TOUCH:
                EndFocusTouchSkill();
                break;
        }
    }

    private void OnSkillMyEffect(string prefabName)
    {
        // Own effects are tracked so StopSkillMyEffect and SetSkillMyEffectSpeed can reach them.
        // During a fatal skill they take the character's layer.
        SkillEffect skillEffect = PlayEffect(this, this, skillObjective, prefabName, true, false);
        if (skillEffect != null)
        {
            skillMyEffects.Add(skillEffect);

            if (focusTouchSkillData.isFatalSkill)
            {
                skillEffect.SetLayer(gameObject.layer);
            }
        }
    }

    private void RegisterProjectile(string prefabName)
    {
        // Cached for the next SkillEventProjectile, which spawns nothing while this is null.
        this.curProjectilePrefab = GameObjectPool.GetPrefab(prefabName);
    }

    private void OnConditionSkillDie()
    {
        UpdateConditionSkill(SKILL_CONDITION.DIE);
    }

    private void SetSkillMyEffectSpeed(float speed)
    {
        for (int i = 0; i < skillMyEffects.Count; i++)
        {
            skillMyEffects[i].SetSpeed(speed);
        }
    }

    private void StopSkillMyEffect()
    {
        for (int i = 0; i < skillMyEffects.Count; i++)
        {
            skillMyEffects[i].StopEffect();
        }
        // The list is cleared after stopping, so finished effects are not stopped twice.
        skillMyEffects.Clear();
    }

    public void NotifySkillEffectEnd(SkillEffect effect)
    {
        // Restores the effect's layer and removes it from the tracked list once it ends by itself.
        effect.ResetLayer();
        skillMyEffects.Remove(effect);
    }

    /// <summary>
    /// 스킬 이펙트 프리팹 이름을 반환한다.
    /// </summary>
    private string FindObjectiveEffectPrefabName(int skillIndex)
    {
        // Skill types are offset by one from skill indices, so index 0 matches type value 1. The
        // first match wins, and null makes SkillEventResult run the functions directly.
        SKILL_TYPE skillType = (SKILL_TYPE)(skillIndex + 1);
        ObjectiveEffectInfo objectiveEffectInfo;
        for (int i = 0; i < objectiveEffectInfos.Length; i++)
        {
            objectiveEffectInfo = objectiveEffectInfos[i];
            if (objectiveEffectInfo.skillType == skillType)
            {
                return objectiveEffectInfo.effectPrefabName;
            }
        }
        return null;
    }

    /// <summary>
    /// 주어진 스킬 정보에 해당하는 TargetEffectInfo 배열 인덱스를 찾는다.
    /// </summary>
    private int FindTargetEffectInfoIndex(int skillIndex, int effectSubjectNum)
    {
        // A negative subject number means the function has no hit effect.
        if (effectSubjectNum < 0)
        {
            return -1;
        }

        SKILL_TYPE skillType = (SKILL_TYPE)(skillIndex + 1);
        TargetEffectInfo targetEffectInfo;
        for (int i = 0; i < targetEffectInfos.Length; i++)
        {
            targetEffectInfo = targetEffectInfos[i];
            if (targetEffectInfo.skillType == skillType && targetEffectInfo.effectSubjectNum == effectSubjectNum)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 이펙트를 출력한다.
    /// </summary>
    SkillEffect PlayEffect(CharacterBase from, CharacterBase target, CharacterBase connectTarget, string effectPrefabName, bool isMyEffect, bool isObjectiveEffect)
    {
        UnityEngine.Object effectPrefab = GameObjectPool.GetPrefab(effectPrefabName);
        return PlayEffect(from, target, connectTarget, effectPrefab, isMyEffect, isObjectiveEffect);
    }

    /// <summary>
    /// 이펙트를 출력한다.
    /// </summary>
    SkillEffect PlayEffect(CharacterBase from, CharacterBase target, CharacterBase connectTarget, UnityEngine.Object effectPrefab, bool isMyEffect, bool isObjectiveEffect)
    {
        if (effectPrefab == null)
        {
            return null;
        }

        // The effect spawns at the target and faces from the target toward the source. When source
        // and target are the same character, it keeps the target's own rotation.
        Transform parent = target.transformRef;

        // 자신에게 출력하는 경우 자신의 방향으로.
        Quaternion dirRot = from.Equals(target) ? parent.rotation : Quaternion.LookRotation(from.transformRef.position - parent.position, Vector3.up);

        // Pooled effects are parented under this character's parent, not the target.
        GameObject go = GameObjectPool.Pop(effectPrefab, true, parent.position, dirRot, false, transformRef.parent);
        if (go == null)
        {
            return null;
        }

        SkillEffect skillEffect = go.GetComponent<SkillEffect>();
        if (skillEffect != null)
        {
            Transform goTrans = go.transform;

            // Bones named by the effect override the spawn position and rotation when the target
            // has them.
            Transform posTrans = target.GetBoneTransform(skillEffect.posBoneType);
            Transform rotTrans = target.GetBoneTransform(skillEffect.rotBoneType);

            if (posTrans != null)
            {
                goTrans.position = posTrans.position;
            }
            if (rotTrans != null)
            {
                goTrans.rotation = rotTrans.rotation;
            }

            // Own effects run at this character's animation speed and its x scale. Other effects
            // get speed 1 and an EffectScale from the caster for objective effects or from the
            // target otherwise, falling back to 1 when the data is missing.
            if (isMyEffect)
            {
                skillEffect.Initialize(this, this, GetAnimSpeedWithTimeScale(), transformRef.localScale.x, posTrans, rotTrans);
            }
            else
            {
                float effectScale = isObjectiveEffect ? (charData != null ? charData.EffectScale : 1) : (target.charData != null ? target.charData.EffectScale : 1);
                skillEffect.Initialize(null, target, 1, effectScale, posTrans, rotTrans);
            }

            // 1. 연출 대상 캐릭터를 향하도록 회전 조절
            // 2. 연결된 대상에 연결 처리
            if (connectTarget != null && skillEffect.isConnectingTarget)
            {
                // For hit effects on a different character, the effect turns to point from the
                // connected character toward the target.
                if (!isMyEffect && !target.Equals(connectTarget))
                {
                    skillEffect.transform.rotation = Quaternion.LookRotation(target.transformRef.position - connectTarget.transformRef.position, Vector3.up);
                }

                // 연결 처리. 상대방 몸통 위치에 연결
                Transform objectiveTrans = connectTarget.boneRefs[(int)BONE_TYPE.BODY] != null ? connectTarget.boneRefs[(int)BONE_TYPE.BODY] : connectTarget.transformRef;
                skillEffect.SetConnectToPos(objectiveTrans);
            }
        }
        return skillEffect;
    }

    /// <summary>
    /// 원거리 스킬 투사체를 조절한다.
    /// </summary>
    private void SkillEventProjectile(int boneIndex, int projectileType)
    {
        if (this.curProjectilePrefab == null)
        {
            return;
        }

        // boneIndex 범위 체크
        if (boneIndex < 0 || boneIndex >= this.projectileBones.Count)
        {
            return;
        }

        GameObject go = GameObjectPool.Pop(this.curProjectilePrefab, true, this.projectileBones[boneIndex].position, this.transformRef.rotation, false, transformRef.parent);
        if (go == null)
        {
            return;
        }

        Projectile projectile = go.GetComponent<Projectile>();
        if (projectile == null)
        {
            return;
        }

        // The projectile takes the shared action data and objective and resolves the hit when it
        // lands.
        projectile.Initialize(this.tempAggroActionData, this.skillObjective, projectileType);
    }

    private void SkillEventResult(CharacterBase objective, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill)
    {
        string objectiveEffectPrefabName = FindObjectiveEffectPrefabName(aggroActionData.skillIndex);
        // With an objective effect, the effect receives the action data and the target, and no
        // functions run here.
        if (!string.IsNullOrEmpty(objectiveEffectPrefabName))
        {
            SkillEffect skillEffect = PlayEffect(this, objective, this, objectiveEffectPrefabName, false, true);
            if (skillEffect != null)
            {
                skillEffect.SetInvokeInfo(aggroActionData, objective);
                return;
            }
        }
        else
        {
            SkillEventFunctions(objective, aggroActionData, activeSkill);
        }
    }

    /// <summary>
    /// 스킬 아이디에 해당하는 펑션을 실행한다.
    /// 펑션 : 타겟팅 -> 사운드 -> 펑션 실행 -> 적용 이펙트 출력
    /// </summary>
    private void SkillEventFunctions(CharacterBase objective, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill)
    {
        if (!Datatable.Inst.dtActiveSkillFunctionByID.ContainsKey(activeSkill.ID))
        {
            return;
        }

        List<Datatable.ActiveSkillFunction> functions = Datatable.Inst.dtActiveSkillFunctionByID[activeSkill.ID];
        Datatable.ActiveSkillFunction function;
        // A negative stat index makes attack power 0 for every function.
        int atkIndex = statCalculator.statIndex(CHILD_STAT.PHYSICAL, aggroActionData.attackType);

        // 펑션 루프
        for (int i = 0; i < functions.Count; i++)
        {
            function = functions[i];
            // Functions not enabled at the current skill level are skipped.
            if (function.CheckFuncLevel(aggroActionData.skillLv) == false)
            {
                continue;
            }

            // Fills the shared skillTargets list. A function with no targets is skipped.
            FindSkillTargets(objective, (SKILL_TARGET)function.TargetType, function.TargetArea, function.TargetNum, skillTargets);
            if (skillTargets.Count <= 0)
            {
                continue;
            }

            // 타겟 루프
            int targetEffectInfoIndex = FindTargetEffectInfoIndex(aggroActionData.skillIndex, function.EffectSubjectNum);
            // Attack power is stat × (Param1 + (level − 1) × Param2). For example, stat 1000,
            // Param1 1.5, Param2 0.1 and level 3 give 1700.
            aggroActionData.attackPower = atkIndex < 0 ? 0 : statCalculator.childStats[atkIndex] * (function.Param1 + (aggroActionData.skillLv - 1) * function.Param2);

            // 공유 피해 스킬은 타겟 수로 나누어 조정
            if (function.Function == (int)SKILL_FUNCTION.DAMAGE_TOGETHER)
            {
                // Shared damage splits the total, so 1700 over 4 targets gives 425 each.
                aggroActionData.attackPower /= skillTargets.Count;
            }

            for (int j = 0; j < skillTargets.Count; j++)
            {
                // The same action data object goes to every target. Chain functions multiply its
                // attack power, so later targets see the changed value.
                AdjustSkillFunction(skillTargets[j], this, aggroActionData, activeSkill, function, atkIndex, targetEffectInfoIndex);
            }
        }
    }

    /// <summary>
    /// 원거리스킬 체인 설정
    /// </summary>
    private void SkillEventFunctionsForProjectileChain(CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill)
    {
        if (!Datatable.Inst.dtActiveSkillFunctionByID.ContainsKey(activeSkill.ID))
        {
            return;
        }

        List<Datatable.ActiveSkillFunction> functions = Datatable.Inst.dtActiveSkillFunctionByID[activeSkill.ID];
        for(int i = 0; i < functions.Count; i++)
        {
            switch((SKILL_FUNCTION)functions[i].Function)
            {
                case SKILL_FUNCTION.DAMAGE_CHAIN:
                    if(target.OnAdjustDamage(aggroActionData, functions[i].Key, false, false, false))
                    {
                        if(OnFunctionProjectileNextChain(target, aggroActionData, functions[i]))
                        {
                            return;
                        }
                    }

                    aggroActionData.isChain = false;
                    return;
                case SKILL_FUNCTION.HEAL_CHAIN:
                    if (target.OnAdjustHeal(aggroActionData, functions[i].Key, false))
                    {
                        if (OnFunctionProjectileNextChain(target, aggroActionData, functions[i]))
                        {
                            return;
                        }
                    }

                    aggroActionData.isChain = false;
                    return;
            }
        }
    }

    /// <summary>
    /// 스킬 펑션을 조정한다.
    /// </summary>
    private void AdjustSkillFunction(CharacterBase target, CharacterBase connectTarget, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, 
                                        Datatable.ActiveSkillFunction function, int atkIndex, int targetEffectInfoIndex = -1)
    {
        // isAdjused records whether the function took effect. isPlayed records whether the hit
        // effect and sound should follow.
        bool isAdjused = true;  //펑션 조정 여부
        bool isPlayed = true;   //이펙트, 사운드 재생 여부
        switch ((SKILL_FUNCTION)function.Function)
        {
            case SKILL_FUNCTION.DAMAGE:
            case SKILL_FUNCTION.DAMAGE_TOGETHER:
                isAdjused = target.OnAdjustDamage(aggroActionData, function.Key, false, false, false);
                break;
            case SKILL_FUNCTION.HEAL:
                isAdjused = target.OnAdjustHeal(aggroActionData, function.Key, false);
                break;
            case SKILL_FUNCTION.DEBUFF:
            case SKILL_FUNCTION.BUFF:
                // Buffs play no hit effect here. The buff coroutine runs on the target with the
                // caster's attack stat, or 0 when there is none.
                isPlayed = false;

                if (function.BuffID > 0)
                {
                    target.StartCoroutine(target.StartBuff(this, aggroActionData.skillLv, aggroActionData.skillIndex, aggroActionData.attackType, function, atkIndex < 0 ? 0 : statCalculator.childStats[atkIndex]));
                }
                break;
            case SKILL_FUNCTION.DAMAGE_RATE:
                //Param2 추가 피해 계수 * (2f - target.hpPercent) 타격 대상 체력이 낮을 수록 피해량 증가
                aggroActionData.attackPower = atkIndex < 0 ? 0 : statCalculator.childStats[atkIndex] * (function.Param1 + (aggroActionData.skillLv - 1) * function.Param2 * (2f - target.hpPercent));
                isAdjused = target.OnAdjustDamage(aggroActionData, function.Key, false, false, false);
                break;
            case SKILL_FUNCTION.SUMMON:
                OnSummon(target, aggroActionData, function);
                break;
            case SKILL_FUNCTION.DISPEL_DEBUFF:
            case SKILL_FUNCTION.DISPEL_BUFF:
                target.OnDispelBuff(function);
                break;
            case SKILL_FUNCTION.DAMAGE_CHAIN:
                isAdjused = target.OnAdjustDamage(aggroActionData, function.Key, false, false, false);
                if (isAdjused)
                {
                    OnFunctionChain(target, aggroActionData, activeSkill, function, targetEffectInfoIndex);
                }
                break;
            case SKILL_FUNCTION.HEAL_CHAIN:
                isAdjused = target.OnAdjustHeal(aggroActionData, function.Key, false);
                if (isAdjused)
                {
                    OnFunctionChain(target, aggroActionData, activeSkill, function, targetEffectInfoIndex);
                }
                break;
            case SKILL_FUNCTION.SUMMON_KILL:
                // Only summons, meaning characters with an owner, are killed.
                if (target.owner != null)
                {
                    target.Die();
                }
                break;
            case SKILL_FUNCTION.DAMAGE_REPEAT:
            case SKILL_FUNCTION.HEAL_REPEAT:
                isPlayed = false;
                // The repeat coroutine runs on the target, so it also stops if the target is
                // disabled.
                target.StartCoroutine(target.OnFunctionRepeat(aggroActionData, activeSkill, function, atkIndex, targetEffectInfoIndex));
                break;
            case SKILL_FUNCTION.RESURRECT:
                // Attack power is truncated to long and used as the resurrect amount.
                PreGameHandler.Inst.ResurrectCharacter(target, (long)aggroActionData.attackPower, function.Param3);
                break;
            default:
                isPlayed = false;
                break;
        }

        // 이펙터 재생
        if (isAdjused && isPlayed)
        {
            AdjustSkillTargetEffectAndSound(target, connectTarget, targetEffectInfoIndex);
        }
    }

    /// <summary>
    /// 스킬 타겟의 효과음/이펙트 재생
    /// </summary>
    private void AdjustSkillTargetEffectAndSound(CharacterBase target, CharacterBase connectTarget, int targetEffectInfoIndex)
    {
        // Without a matching effect info index, neither effect nor sound plays.
        if (targetEffectInfoIndex < 0)
        {
            return;
        }

        // 이펙트
        UnityEngine.Object baseEffectPrefab = GameObjectPool.GetPrefab(targetEffectInfos[targetEffectInfoIndex].effectPrefabName);
        if (baseEffectPrefab != null)
        {
            PlayEffect(this, target, connectTarget, baseEffectPrefab, false, false);
        }

        // 효과음
        PlaySoundEffect(targetEffectInfos[targetEffectInfoIndex].soundEffectName);
    }

    /// <summary>
    /// 소환 처리. 소환 제한 수를 넘으면 가장 먼저 소환된 캐릭터를 제거한다.
    /// </summary>
    private void OnSummon(CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkillFunction function)
    {
        if (!isPlayingGame)
        {
            return;
        }

        int summonID = function.SummonID;
        int summonCount = 0;
        int firstSummonIndex = -1;
        CHILD_STAT mainStat;
        CharacterBase summon;

        // Counts existing summons of this id and remembers the earliest one in the list.
        for (int i = 0; i < summons.Count; i++)
        {
            if (summons[i].idData == summonID)
            {
                if (summonCount == 0)
                {
                    firstSummonIndex = i;
                }
                summonCount++;
            }
        }

        // At the limit, the earliest summon dies first. With a limit of 2 and a list of [A(5),
        // B(7), C(5)], summoning id 5 kills A.
        if (summonCount >= summonLimits[summonID])
        {
            summons[firstSummonIndex].Die();
        }

        mainStat = Datatable.Inst.GetSummonMainStat(summonID);
        // The summon's main stat is this character's matching stat × (Param1 + (level − 1) ×
        // Param2). It also receives this character's level, evolution and rank.
        summon = PreGameHandler.Inst.SummonCharacter(summonID, statCalculator.lv, statCalculator.evo, statCalculator.rank, mainStat,
                    statCalculator.childStats[(int)mainStat] * (function.Param1 + (aggroActionData.skillLv - 1) * function.Param2), aggroActionData.character, target);
        // Only summons that were actually created are tracked toward the limit.
        if (summon != null)
        {
            summons.Add(summon);
        }
    }

    /// <summary>
    /// 해제 가능한 버프/디버프를 해제 목록에 추가한다.
    /// </summary>
    private void OnDispelBuff(Datatable.ActiveSkillFunction function)
    {
        // Buffs are only marked by uid in uidRemoveBuffs, not removed here. Up to Param1
        // (truncated) entries are marked across stacks in list order. Only stacks that allow
        // dispel and match the buff or debuff side are used, and uids already marked do not count
        // again.
        bool isDispelBuff = function.Function == (int)SKILL_FUNCTION.DISPEL_BUFF;
        BuffStackData buffStackData;
        int dispelCount = 0;
        int maxDispelCount = (int)function.Param1;
        for (int i = 0; dispelCount < maxDispelCount && i < buffStackDatas.Count; i++)
        {
            buffStackData = buffStackDatas[i];
            if (buffStackData.isPossibleDispel && buffStackData.isBuff == isDispelBuff)
            {
                for (int j = 0; dispelCount < maxDispelCount && j < buffStackData.buffDatas.Count; j++)
                {
                    int uid = buffStackData.buffDatas[j].uid;
                    if (uidRemoveBuffs.IndexOf(uid) < 0)
                    {
                        uidRemoveBuffs.Add(uid);
                        dispelCount++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 연계 일 경우, 다음 연계 타격
    /// </summary>
    private void OnFunctionChain(CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, Datatable.ActiveSkillFunction function, int targetEffectInfoIndex)
    {
        // 연계 횟수 없음
        if (function.Param3 <= 0)
        {
            return;
        }

        // 근접
        if (activeSkill.Projectile == 0)
        {
            bool isDamageChain = function.Function == (int)SKILL_FUNCTION.DAMAGE_CHAIN;

            CharacterBase character, lastTarget;
            List<CharacterBase> chainTargets;
            int chain;

            lastTarget = target;

            chainTargets = new List<CharacterBase>();
            chainTargets.Add(target);
            // Each hop picks the nearest character of the target's colleague type that has not
            // been hit yet, starting from the last hit, and multiplies power by 1 + Param4.
            // Example: 1000 with Param4 0.2 gives 1200, then 1440. A negative Param4 lowers the
            // power. A hop that does not apply ends the chain.
            for (chain = 0; chain < function.Param3; chain++)
            {
                character = lastTarget.FindObjectiveByDistance(false, target.colleagueType, float.MaxValue, (charDist, baseDist) => charDist < baseDist, chainTargets);
                if (character == null)
                {
                    break;
                }

                aggroActionData.attackPower *= (1.0f + function.Param4);

                if (isDamageChain)
                {
                    if (!character.OnAdjustDamage(aggroActionData, function.Key, false, false, false))
                    {
                        return;
                    }
                }
                else
                {
                    if (!character.OnAdjustHeal(aggroActionData, function.Key, false))
                    {
                        break;
                    }
                }

                chainTargets.Add(character);

                // The hop's effect links from the previous target to the new one.
                AdjustSkillTargetEffectAndSound(character, lastTarget, targetEffectInfoIndex);

                lastTarget = character;
            }
        }
        // 원거리
        else
        {
            // A ranged chain only prepares the data here: the target list becomes [first target,
            // next target] with raised power, and the projectile then resolves each hop through
            // SkillEventFunctionsForProjectileChain.
            CharacterBase character = target.FindObjectiveByDistance(false, target.colleagueType, float.MaxValue, (charDist, baseDist) => charDist < baseDist, null);
            if (character != null)
            {
                aggroActionData.isChain = true; // 투사물 생성후 펑션 실행 분리 (체인 펑션에서는 타겟의 여부에 따라 다음 체인이 결정됨)
                if(aggroActionData.targets == null)
                {
                    aggroActionData.targets = new List<CharacterBase>();
                }
                else
                {
                    aggroActionData.targets.Clear();
                }
                aggroActionData.attackPower *= (1.0f + function.Param4); // 체인 상승률 1.0f + 0.1 마이너스 시 체인 감소
                aggroActionData.targets.Add(target);
                aggroActionData.targets.Add(character);
            }
        }
    }

    private bool OnFunctionProjectileNextChain(CharacterBase target, AggroActionData aggroActionData, Datatable.ActiveSkillFunction function)
    {
        int targetEffectInfoIndex = FindTargetEffectInfoIndex(aggroActionData.skillIndex, function.EffectSubjectNum);
        // Plays the hit effect on the reached target, linked from the second-to-last entry, which
        // assumes at least two entries.
        AdjustSkillTargetEffectAndSound(target, aggroActionData.targets[aggroActionData.targets.Count - 2], targetEffectInfoIndex);

        // The list may grow while its count is at most Param3. Starting from two entries with
        // Param3 = 3, it grows to 3 and then 4 and then stops, giving Param3 hops like the melee
        // chain.
        if (aggroActionData.targets.Count <= function.Param3)
        {
            CharacterBase character = target.FindObjectiveByDistance(false, target.colleagueType, float.MaxValue, (charDist, baseDist) => charDist < baseDist, aggroActionData.targets);
            if (character != null)
            {
                aggroActionData.attackPower *= (1.0f + function.Param4);
                aggroActionData.targets.Add(character);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 지속 체력 변화 처리
    /// </summary>
    IEnumerator OnFunctionRepeat(AggroActionData aggroActionData, Datatable.ActiveSkill activeSkill, Datatable.ActiveSkillFunction function, int atkIndex, int targetEffectInfoIndex)
    {
        AggroActionData newAggroActionData = new AggroActionData();
        // Works on a copy so later changes to the shared action data do not affect the ticks.
        newAggroActionData.CopyFrom(aggroActionData);

        float nextTime = Time.time;
        // Ticks are the duration divided by the interval, plus one for the immediate first tick.
        // With Param3 = 5 and Param4 = 1, that is 6 ticks.
        int count = (int)(function.Param3 / function.Param4) + 1;
        bool isDamage = function.Function == (int)SKILL_FUNCTION.DAMAGE_REPEAT;
        CharacterBase from = newAggroActionData.character;
        // IncRef is paired with the DecRef after the loop.
        from.IncRef();
        for (int i = 0; i < count; i++)
        {
            // 액션 목록을 마무리하기 전에 공격자 사망, 스턴, 타겟 사망 시 종료
            if (!isPlayingGame || !from.isPlayingGame || IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)BUFF_ABNORMAL_TYPE.STUN))
            {
                break;
            }

            bool isAdjused;
            if (isDamage)
            {
                isAdjused = OnAdjustDamage(newAggroActionData, function.Key, false, false, false);
            }
            else
            {
                isAdjused = OnAdjustHeal(newAggroActionData, function.Key, false);
            }

            // 이펙터 재생
            if (isAdjused)
            {
                // Played through the attacker so its effect info tables are used.
                from.AdjustSkillTargetEffectAndSound(this, this, targetEffectInfoIndex);
            }

            // The next tick time is accumulated from the start, so frame timing does not make
            // ticks drift. Time.time follows the time scale.
            nextTime += function.Param4;
            while (Time.time < nextTime)
            {
                // 액션 목록을 마무리하기 전에 공격자 사망, 스턴, 타겟 사망 시 종료
                if (!isPlayingGame || !from.isPlayingGame || IsBuffOn(BUFF_TYPE.ABNORMAL_STATE, (int)BUFF_ABNORMAL_TYPE.STUN))
                {
                    // This break only leaves the wait. The same check at the top of the next
                    // iteration then ends the loop before another tick.
                    break;
                }
                yield return null;
            }
        }
        from.DecRef();
    }

    /// <summary>
    /// 타격 효과 출력
    /// </summary>
    private void StartHitEffect()
    {
        // Only enemy characters flash on hit.
        if (gameCharType != GameCharacterType.EnemyCharacter) return;
        StartCoroutine("PlayHitEffect");
    }

    IEnumerator PlayHitEffect()
    {
        // Tints for 0.15 seconds and then restores the original colors.
        ChangeColor(new Color(0.6f, 0.6f, 0.6f, 1f), new Color(0.5f, 0, 0, 1));
        yield return new WaitForSeconds(0.15f);
        ResetColor();
    }

}
