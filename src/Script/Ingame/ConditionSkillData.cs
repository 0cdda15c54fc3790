/// <summary>
/// Tracks a skill index with a float last time and a count.
/// </summary>
public class ConditionSkillData
{
    public int skillIndex;
    public float lastTime;
    public int count;
}
