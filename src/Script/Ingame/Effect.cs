/*
 * Serializable records that tie a skill type to an effect prefab; the target form adds a subject
 * number and a sound.
 */
using System;
using UnityEngine;

[Serializable]
public class TargetEffectInfo
{
    public SKILL_TYPE skillType;
    public int effectSubjectNum;
    public string effectPrefabName;
    public string soundEffectName;
}

[Serializable]
public class ObjectiveEffectInfo
{
    public SKILL_TYPE skillType;
    public string effectPrefabName;
}
