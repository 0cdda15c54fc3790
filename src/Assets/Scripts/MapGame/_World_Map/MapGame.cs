// 월드 맵 게임: 탐색 지역의 던전 (Datatable.GetIDDungeon 의 아이디)
public static class MapGame
{
	public struct Dungeon
	{
		public int id;

		public static implicit operator Dungeon(int id)
		{
			return new Dungeon { id = id };
		}
	}
}
