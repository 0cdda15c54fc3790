/*
 * A guild-war statue-slot tower: it stores a table id and level, and re-reads its char data and
 * upgrade cost from Datatable on each access.
 */
using UnityEngine;

// 길드전 석상 슬롯의 타워 (GiantSlot.tower: 순서 -> 타워)
public class GuildTowerData : GiantNetElement
{
	public int idTower;
	public int level;

	public int idCharData => charData == null ? 0 : charData.ID;

	public Datatable.CharData charData => Datatable.Inst.GetCharData(CHARACTER_TYPE.TOWER, idTower);

	/// <summary>
	/// A level of 0 or below uses the level-1 row, and a level missing from the table yields null.
	/// </summary>
	public Datatable.TowerUpCost towerUpCost => Datatable.Inst.dtTowerUpCost.ContainsKey(Mathf.Max(level, 1)) ? Datatable.Inst.dtTowerUpCost[Mathf.Max(level, 1)] : null;
}
