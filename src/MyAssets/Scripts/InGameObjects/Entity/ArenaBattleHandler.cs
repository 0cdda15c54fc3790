/*
 * Replays arena battle events on a timeline keyed by server time. Incoming battle infos and queued
 * actions are stored as timed records. UpdateData takes every record whose result time has passed,
 * sorts them with ArenaBattleData.Sort and executes them in order, expiring buffs in the gaps
 * between distinct result times. A skill info is expanded when it arrives into per-hit split
 * records, timed from battle speed and animation timing. Buffs, dead characters and cancellable
 * actions sit in shared collections, so a death can end buffs and cancel pending actions; Init
 * resets them between battles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ArenaBattleHandler
{
    /// <summary>
    /// Records waiting for their result time. UpdateData(long) removes each one as it becomes due.
    /// </summary>
    private List<ArenaBattleData> m_BattleDatas = new List<ArenaBattleData>();
    /// <summary>
    /// Actions added with isCheck; DieCharacter flags those of a dying character as isRemoved so
    /// they are skipped.
    /// </summary>
    private List<ArenaBattleAction> m_CheckDatas = new List<ArenaBattleAction>();
    /// <summary>
    /// Scratch list of records due in the current pass; cleared at the start of each
    /// UpdateData(long).
    /// </summary>
    private List<ArenaBattleData> m_TempBattleDatas = new List<ArenaBattleData>();
    private List<ArenaBuffData> m_BuffDatas = new List<ArenaBuffData>();
    /// <summary>
    /// Maps a dead character to the result time of its Die record. Skill infos for a character in
    /// this map are not expanded into split records.
    /// </summary>
    private Dictionary<CharacterBase, long> m_DieCharacters = new Dictionary<CharacterBase, long>();

    private int m_idNext;
    /// <summary>
    /// Result time of the record being executed, set before Execute so StartDie can stamp the death
    /// time.
    /// </summary>
    private long m_CurResultTime = 0;

    #region Singleton

    public static ArenaBattleHandler Inst { get { return _inst; } }
    private static ArenaBattleHandler _inst = new ArenaBattleHandler();

    #endregion

    /// <summary>
    /// Pre-increment, so the first id after Init is 1.
    /// </summary>
    public int GetNextID()
    {
        return ++m_idNext;
    }

    public long GetResultTime()
    {
        return m_CurResultTime;
    }

    public void Init()
    {
        m_idNext = 0;
        m_CurResultTime = 0;
        m_BattleDatas.Clear();
        m_CheckDatas.Clear();
        m_BuffDatas.Clear();
        m_DieCharacters.Clear();
    }

    /// <summary>
    /// Buff end effects are played against the current server time before due records are
    /// processed.
    /// </summary>
    public void UpdateData()
    {
        long serverTime = GiantHandler.Inst.serverTime;
        UpdateBuffEndEffect(serverTime);
        UpdateData(serverTime);
    }

    public void UpdateData(long serverTime)
    {
        m_TempBattleDatas.Clear();
        
        {
            ArenaBattleData data;
            for (int i = 0; i < m_BattleDatas.Count; ++i)
            {
                data = m_BattleDatas[i];

                // Due records move to the scratch list; RemoveAt(i--) keeps the index on the
                // element that slid into slot i.
                if (data.resultTime <= serverTime)
                {
                    m_TempBattleDatas.Add(data);
                    m_BattleDatas.RemoveAt(i--);
                }
            }
        }

        m_TempBattleDatas.Sort(ArenaBattleData.Sort);

        // Expires buffs ending before the first due record. With a first result time of 1000 the
        // range is [0, 999), so a buff ending at 998 ends now while one ending at 999 survives
        // this pass. With nothing due the range is [0, serverTime).
        UpdateBuffData(0, m_TempBattleDatas.Count > 0 ? m_TempBattleDatas[0].resultTime - 1 : serverTime);

        for (int i = 0; i < m_TempBattleDatas.Count; ++i)
        {
            // Cancelled actions, for example those of a character that died earlier in this same
            // pass, are dropped without running.
            if (m_TempBattleDatas[i].isRemoved)
            {
                m_TempBattleDatas.RemoveAt(i--);
                continue;
            }

            m_CurResultTime = m_TempBattleDatas[i].resultTime;
            
            Execute(m_TempBattleDatas[i]);
            // After the last due record, buffs ending between its time and serverTime are expired.
            if (i == m_TempBattleDatas.Count - 1)
            {
                UpdateBuffData(m_TempBattleDatas[i].resultTime, serverTime);
            }
            else if (m_TempBattleDatas[i].resultTime != m_TempBattleDatas[i + 1].resultTime)
            {
                // Records sharing a result time run together before any buff expiry. For times
                // 1000, 1000, 1500, buffs with end times in [1000, 1499) expire after the second
                // 1000 record.
                UpdateBuffData(m_TempBattleDatas[i].resultTime, m_TempBattleDatas[i + 1].resultTime - 1);
            }
        }
    }

    /// <summary>
    /// Ends every buff whose endTime lies in [startTime, endTime) with isByEndTime true. Buffs are
    /// handled in list order, not by end time.
    /// </summary>
    public void UpdateBuffData(long startTime, long endTime)
    {
        {
            long endTimeTemp;
            for(int i = 0; i < m_BuffDatas.Count ; ++i)
            {
                endTimeTemp = m_BuffDatas[i].endTime;

                if (endTimeTemp >= startTime && endTimeTemp < endTime)
                {
                    EndBuffData(m_BuffDatas[i], true);
                    m_BuffDatas.RemoveAt(i--);
                }
            }
        }
    }

    /// <summary>
    /// Plays end effects for shown, not yet ended buffs while serverTime is in [endEffectTime,
    /// endTime). Because this runs on every update, a buff in that window gets the call each time.
    /// </summary>
    public void UpdateBuffEndEffect(long serverTime)
    {
        {
            ArenaBuffData data;
            for (int i = 0; i < m_BuffDatas.Count; ++i)
            {
                data = m_BuffDatas[i];

                if (data.isShow == false ||
                    data.isEnd == true ||
                    serverTime >= data.endTime ||
                    serverTime < data.endEffectTime)
                    continue;

                data.target.PlayBuffEndEffects(data);
            }
        }
    }

    public void AddBattleData(long time, GiantArenaBattleInfo info)
    {
        ArenaBattleInfo data = new ArenaBattleInfo();
        data.resultTime = time;
        data.info = info;

        m_BattleDatas.Add(data);

        // A skill info first runs all records due up to its arrival time, then generates its split
        // records. It is skipped if the character is missing or already dead.
        if (info.type == (int)ArenaBattleInfoType.Skill)
        {
            CharacterBase character = PreGameHandler.Inst.GetCharacter(info.isMyCharacter, info.charIndex);
            if (character == null || m_DieCharacters.ContainsKey(character))
                return;

            UpdateData(time);
            GenerateBattleData(character, (GiantArenaBattleSkillAns)info, time);
        }
    }

    /// <summary>
    /// Queues a callback to run at the given time. isCheck lets the character's death cancel it.
    /// </summary>
    public void AddBattleData(long time, CharacterBase character, System.Action action, bool isCheck = false)
    {
        ArenaBattleAction data = new ArenaBattleAction();
        data.resultTime = time;
        data.character = character;
        data.action = action;

        m_BattleDatas.Add(data);

        if (isCheck == true)
        {
            m_CheckDatas.Add(data);
        }
    }

    private void Execute(ArenaBattleData data)
    {
        // True when no finish time is set (zero or less) or the record is due no later than it.
        // Records after the finish time are skipped.
        Func<bool> isPlayingBattleResult = () =>
        {
            long serverFinishTime = PreGameHandler.Inst.serverFinishTime;
            return serverFinishTime <= 0 || data.resultTime <= serverFinishTime;
        };

        switch (data.type)
        {
            case ArenaBattleDataType.Info:
                // Die infos run even past the finish time.
                if (isPlayingBattleResult() || ((ArenaBattleInfo)data).info.type == (int)ArenaBattleInfoType.Die)
                    Execute((ArenaBattleInfo)data);
                break;

            case ArenaBattleDataType.Split:
                if (isPlayingBattleResult())
                    Execute((ArenaBattleSplit)data);
                break;

            case ArenaBattleDataType.Action:
                if (isPlayingBattleResult())
                    Execute((ArenaBattleAction)data);
                break;
        }
    }

    private void Execute(ArenaBattleInfo data)
    {
        GiantArenaBattleInfo ans = data.info;

        // Infos whose character cannot be found are dropped.
        CharacterBase character = PreGameHandler.Inst.GetCharacter(ans.isMyCharacter, ans.charIndex);
        if (character == null)
            return;

        switch ((ArenaBattleInfoType)ans.type)
        {
            case ArenaBattleInfoType.Placement:
                StartPlacement(character, (GiantArenaBattlePlacementAns)ans);
                break;
            case ArenaBattleInfoType.Move:
                StartMove(character, (GiantArenaBattleMoveAns)ans);
                break;
            case ArenaBattleInfoType.Skill:
                StartSkill(character, (GiantArenaBattleSkillAns)ans);
                break;
            case ArenaBattleInfoType.Die:
                StartDie(character, (GiantArenaBattleDieAns)ans);
                break;
        }
    }

    private void Execute(ArenaBattleSplit data)
    {
        GiantArenaBattleSkillAns ans = data.ans;

        CharacterBase character = PreGameHandler.Inst.GetCharacter(ans.isMyCharacter, ans.charIndex);
        if (character == null)
            return;

        character.AdjustBattleSplit(data);
    }

    private void Execute(ArenaBattleAction data)
    {
        data.action();
    }

    private void StartPlacement(CharacterBase character, GiantArenaBattlePlacementAns ans)
    {
        // The character is hidden before PreGameHandler takes over its placement.
        character.gameObject.SetActive(false);
        PreGameHandler.Inst.StartArenaPlacement(character, ans);
    }

    private void StartMove(CharacterBase character, GiantArenaBattleMoveAns ans)
    {
        character.StartMove(ans);
    }

    private void StartSkill(CharacterBase character, GiantArenaBattleSkillAns ans)
    {
        character.StartSkill(ans);
    }

    private void StartDie(CharacterBase character, GiantArenaBattleDieAns ans)
    {
        // The death is stored at the current result time before the die animation starts.
        AddDieCharacter(m_CurResultTime, character);
        character.StartDie();
    }

    /// <summary>
    /// Builds split records for each hit index below skillData.Count that has results. Instant
    /// skills land 500 ms scaled by battle speed after the start: speed 2 gives start + 250. Other
    /// skills use GetSkillResultTime in seconds: 0.6 s at battle speed 2 and animation speed 1.5
    /// gives start + 200. Each hit's results are then split per skill function in table order, by
    /// function Key.
    /// </summary>
    private void GenerateBattleData(CharacterBase character, GiantArenaBattleSkillAns ans, long startTime)
    {
        var skillData = character.GetSkillData(ans.skillIndex, SKILL_USE.NONE);
        if (skillData == null)
            return;
        // A skill with no function rows in the table produces no split records.
        if (!Datatable.Inst.dtActiveSkillFunctionByID.ContainsKey(skillData.ID))
            return;

        long resultTime;

        float battleSpeed = PreGameHandler.Inst.battleSpeed;
        float animSpeed = character.GetAnimSpeed();
        var functions = Datatable.Inst.dtActiveSkillFunctionByID[skillData.ID];

        Dictionary<int, List<GiantSkillSplit>> resultsByHit;
        List<GiantSkillSplit> resultsByFunction;
        for (int i = 0; i < skillData.Count; ++i)
        {
            if(ans.results.TryGetValue(i, out resultsByHit))
            {
                SKILL_USE useType = (SKILL_USE)skillData.UseType;
                if (useType == SKILL_USE.INSTANT || useType == SKILL_USE.INSTANT_ALL)
                    resultTime = startTime + (long)(500f / battleSpeed);
                else
                    resultTime = startTime + (long)(1000f * character.GetSkillResultTime(ans.skillIndex, ans.skillAniIndex, i) / battleSpeed / animSpeed);

                for (int j = 0; j < functions.Count; ++j)
                {
                    if (resultsByHit.TryGetValue(functions[j].Key, out resultsByFunction))
                    {
                        GenerateBattleData(i, functions[j], resultsByFunction, resultTime, ans);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates one split record per result entry at the hit time. Buff functions add timed
    /// follow-up records, chain functions link each target to the one before, and repeat functions
    /// stagger entries.
    /// </summary>
    private void GenerateBattleData(int hitIndex, Datatable.ActiveSkillFunction function, List<GiantSkillSplit> resultsByFunction, long resultTime, GiantArenaBattleSkillAns ans)
    {
        float battleSpeed = PreGameHandler.Inst.battleSpeed;
        int cycleStart = 0;

        for (int i = 0; i < resultsByFunction.Count; ++i)
        {
            ArenaBattleSplit battleData = new ArenaBattleSplit();
            battleData.resultTime = resultTime;
            battleData.idFunction = function.Key;
            // -1 means no previous target; only chain functions set it.
            battleData.prevCharIndex = -1;
            battleData.ans = ans;
            battleData.skillSplit = resultsByFunction[i];

            m_BattleDatas.Add(battleData);
            
            switch ((SKILL_FUNCTION)function.Function)
            {
                case SKILL_FUNCTION.DEBUFF:
                case SKILL_FUNCTION.BUFF:
                    // continue moves to the next result entry; the base record is already queued.
                    if (ans.buffResults == null)
                        continue;
                    int uid = battleData.skillSplit.uid;
                    if (!ans.buffResults.ContainsKey(uid))
                        continue;

                    foreach (var pair in ans.buffResults[uid])
                    {
                        int idBuffElement = pair.Key;
                        List<GiantSkillSplit> resultsByBuff = pair.Value;

                        if (battleData.buffResults == null)
                            battleData.buffResults = new List<ArenaBattleSplit>();

                        for (int j = 0; j < resultsByBuff.Count; ++j)
                        {
                            ArenaBattleSplit buffData = new ArenaBattleSplit();
                            // Buff ticks fall 1 s, 2 s, ... after the hit, scaled by battle speed;
                            // at speed 2 that is +500 and +1000 ms.
                            buffData.resultTime = resultTime + (long)(1000f * (1f + j) / battleSpeed);
                            buffData.idFunction = function.Key;
                            buffData.idBuffElement = idBuffElement;
                            buffData.ans = ans;
                            buffData.skillSplit = resultsByBuff[j];

                            m_BattleDatas.Add(buffData);
                            battleData.buffResults.Add(buffData);
                        }
                    }
                    break;

                case SKILL_FUNCTION.DAMAGE_CHAIN:
                case SKILL_FUNCTION.HEAL_CHAIN:
                    // The first chain entry keeps prevCharIndex at -1.
                    if (i <= 0)
                        continue;
                    battleData.prevCharIndex = resultsByFunction[i - 1].charIndex;
                    break;

                case SKILL_FUNCTION.DAMAGE_REPEAT:
                case SKILL_FUNCTION.HEAL_REPEAT:
                    // Consecutive entries for the same charIndex form a cycle, each delayed by
                    // Param4 seconds times its position in it. With Param4 0.5, speed 1 and
                    // targets A, A, B the offsets are 0, 500 and 0.
                    if (i > 0 && resultsByFunction[i - 1].charIndex != resultsByFunction[i].charIndex)
                        cycleStart = i;
                    battleData.resultTime += (long)(1000f * function.Param4 * (i - cycleStart) / battleSpeed);
                    break;
            }
        }
    }

    public void AddBuffData(ArenaBuffData data)
    {
        m_BuffDatas.Add(data);
    }

    /// <summary>
    /// The buff is ended, with isByEndTime false, only if it was still tracked.
    /// </summary>
    public void RemoveBuffData(ArenaBuffData data)
    {
        if (!m_BuffDatas.Remove(data))
            return;

        EndBuffData(data, false);
    }

    private void EndBuffData(ArenaBuffData data, bool isByEndTime)
    {
        data.target.EndBuff(data, isByEndTime);
    }

    public void DieCharacter(CharacterBase character)
    {
        {
            ArenaBuffData data;
            for (int i = 0; i < m_BuffDatas.Count; ++i)
            {
                data = m_BuffDatas[i];
                // && binds tighter than ||, so this ends auras cast by the character and every
                // buff whose target is the character.
                if (data.isAura && data.from == character || data.target == character)
                {
                    EndBuffData(data, false);
                    m_BuffDatas.RemoveAt(i--);
                }
            }
        }

        // Pending checked actions of the character are flagged as removed so UpdateData skips
        // them.
        for (int i = 0; i < m_CheckDatas.Count; ++i)
        {
            if (m_CheckDatas[i].character == character)
            {
                m_CheckDatas[i].isRemoved = true;
                m_CheckDatas.RemoveAt(i--);
            }
        }
    }

    private void AddDieCharacter(long serverTime, CharacterBase character)
    {
        m_DieCharacters[character] = serverTime;
    }

    /// <summary>
    /// Once removed, later skill infos for the character are expanded again.
    /// </summary>
    public void RemoveDieCharacter(CharacterBase character)
    {
        m_DieCharacters.Remove(character);
    }
}
