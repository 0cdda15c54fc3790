/*
 * Maps a battle type to the kind of saved hero form it uses, and builds an empty form of that
 * kind. The form has one hero id and one auto-skill flag per slot, and its slot count comes from
 * Datatable.Inst.settingData.
 */
namespace EnumExtensions
{
	// Which saved hero form a battle uses, and a new empty form of a kind.
	public static class GameFormExtensions
	{
		public static GameFormType GetGameFormType(this GameFormBattleType battleType)
		{
			switch (battleType)
			{
				// Normal has the same value as None, so a battle type of None also gets Deck5.
				case GameFormBattleType.Normal:
				case GameFormBattleType.Stage5:
					return GameFormType.Deck5;
				case GameFormBattleType.Stage10:
				case GameFormBattleType.BaseRaid:
				case GameFormBattleType.WorldBoss:
				case GameFormBattleType.GuildBattle:
					return GameFormType.Deck10;
				case GameFormBattleType.Pvp:
					return GameFormType.Pvp;
				case GameFormBattleType.GroupBattle:
					return GameFormType.GroupBattle;
				case GameFormBattleType.Arena:
					return GameFormType.Arena;
				case GameFormBattleType.Duel:
					return GameFormType.Duel;
				// Every named battle type is listed above, so only a number without a name, such
				// as (GameFormBattleType)1, falls back to Normal.
				default:
					return GameFormType.Normal;
			}
		}

		public static GameFormData GetNewGameFormData(this GameFormBattleType battleType)
		{
			return GetNewGameFormData(battleType.GetGameFormType());
		}

		// As many slots as DeckSettingPanel shows for the kind: the elite heroes and the supporters.
		public static GameFormData GetNewGameFormData(GameFormType gameFormType)
		{
			// Every kind starts from the elite count and only Deck10 and Arena add supporter
			// slots; e.g. 5 elite slots plus 5 supporter slots would give Deck10 a length of 10.
			int count = Datatable.Inst.settingData.MaxEliteHeroNum;
			switch (gameFormType)
			{
				case GameFormType.Deck10:
					count += Datatable.Inst.settingData.MaxSupportHeroNum;
					break;
				case GameFormType.Arena:
					count += Datatable.Inst.settingData.MaxArenaSupportHeroNum;
					break;
			}

			GameFormData data = new GameFormData();
			data.idHeroes = new int[count];
			data.isAutoSkillEnables = new bool[count];
			for (int i = 0; i < count; i++)
			{
				data.isAutoSkillEnables[i] = true;
			}
			return data;
		}
	}
}
