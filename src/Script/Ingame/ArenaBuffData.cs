/*
 * Plain data holders for battle buffs. BuffStackData keeps lists of BuffData and of BuffData to
 * remove, plus a start frame, flags and float end times. BuffData carries a uid, a source
 * character, atk and element data. ArenaBuffData keeps elements, a count, long end times, a symbol
 * material, caster, target, function id, skill level and split results.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffStackData : BasicBuffData
{
    public List<BuffData> buffDatas = new List<BuffData>();
    public List<BuffData> removeBuffDatas = new List<BuffData>();
    public int startFrame;
    public bool isAura;
    public bool isBuff;
    public float endTime;
    public float endEffectTime;
}

public class BuffData
{
    public int uid = 0;
    public CharacterBase from;
    public double atk;
    public List<BuffElementData> buffElementDatas = new List<BuffElementData>();
}

public class ArenaBuffData : BasicBuffData
{
    public List<BuffElementData> buffElementDatas = new List<BuffElementData>();
    public int count;
    public bool isAura;
    public bool isBuff;
    public long endTime;
    public long endEffectTime;
    public UnityEngine.Material symbolMaterial;

    public CharacterBase from = null;
    public CharacterBase target = null;
    public int idFunction;
    public int skillLv;
    public double atk;
    public List<ArenaBattleSplit> buffResults;
}
