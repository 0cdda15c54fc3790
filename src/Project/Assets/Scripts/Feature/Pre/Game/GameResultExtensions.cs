namespace EnumExtensions
{
	public static class GameResultExtensions
	{
		// The result the arena bot and duel requests send ("win" / "lose" / "draw").
		public static string GetServerResult(this GameResult gameResult)
		{
			switch (gameResult)
			{
				case GameResult.Win:
					return ArenaResult.win;
				case GameResult.Draw:
					return ArenaResult.draw;
				default:
					return ArenaResult.lose;
			}
		}
	}
}
