/// <summary>
/// Holds hero IDs and auto-skill flags in two arrays, both null until assigned.
/// </summary>
public class GameFormData
{
    public int[] idHeroes;
    public bool[] isAutoSkillEnables;
}
