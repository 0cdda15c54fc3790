/// <summary>
/// Records a reward count together with a flag marking it lost.
/// </summary>
public class PlantLostRewardData
{
    public int count;
    public bool lost;
}
