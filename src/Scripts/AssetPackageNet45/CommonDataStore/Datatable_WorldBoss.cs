/*
 * Resolves a world boss season to its boss row through the season's WorldBossID, then reads the
 * name, images and options for that boss. Each accessor calls GetWorldBoss and, when the result is
 * null, passes an empty fallback to ErrorObject.
 */
using System.Collections.Generic;

public partial class Datatable
{
	public WorldBoss GetWorldBoss(int idSeason)
	{
		WorldBossSeason worldBossSeason;
		if (dtWorldBossSeason.TryGetValue(idSeason, out worldBossSeason) == false) return ErrorObject<WorldBoss>(null, "GetWorldBoss", idSeason);

		WorldBoss worldBoss;
		// Logs both the season id and the missing boss id, so a broken link from season to boss
		// can be traced.
		if (dtWorldBoss.TryGetValue(worldBossSeason.WorldBossID, out worldBoss) == false) return ErrorObject<WorldBoss>(null, "GetWorldBoss", idSeason, worldBossSeason.WorldBossID);

		return worldBoss;
	}

	public string GetWorldBossName(int idSeason)
	{
		var worldBoss = GetWorldBoss(idSeason);
		if (worldBoss == null) return ErrorObject(string.Empty, "GetWorldBossName", idSeason);

		return GetStageEnemyName(worldBoss.WorldBossStageID);
	}

	public string GetWorldBossImage(int idSeason)
	{
		var worldBoss = GetWorldBoss(idSeason);
		if (worldBoss == null) return ErrorObject(string.Empty, "GetWorldBossImage", idSeason);

		return GetStageWorldBossImage(worldBoss.WorldBossStageID);
	}

	public string GetWorldBossFaceImage(int idSeason)
	{
		var worldBoss = GetWorldBoss(idSeason);
		if (worldBoss == null) return ErrorObject(string.Empty, "GetWorldBossFaceImage", idSeason);

		return GetStageEnemyFaceImage(worldBoss.WorldBossStageID);
	}

	public List<WorldBossOption> GetWorldBossOptions(int idSeason)
	{
		var worldBoss = GetWorldBoss(idSeason);
		if (worldBoss == null) return ErrorObject(default(List<WorldBossOption>), "GetWorldBossOptions", idSeason);

		// Options are keyed by the WorldBoss object itself, and a boss without an entry throws
		// KeyNotFoundException.
		return dtWorldBossOptions[worldBoss];
    }
}
