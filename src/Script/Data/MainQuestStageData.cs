/// <summary>
/// Pairs a main quest ID with a stage ID.
/// </summary>
public class MainQuestStageData
{
    public int idMainQuest;
    public int idStage;
}
