/*
 * Adds derived views to one guild-battle giant slot, whose stored fields come from _GiantSlot. It
 * derives the slot's status from status and idGiant, and checks whether any tower is empty. It
 * also makes a field-by-field copy, compares the slot's owner with the current user, and looks up
 * the giant's char data, experience row and skill level. Every table lookup runs on each access.
 */
using UnityEngine;
using Giant;

public class GiantSlot : _GiantSlot
{
	public GiantSlotStatus GetSlotStatus()
	{
		// A positive status wins over an empty idGiant, so a defeated slot reports Defeat even
		// when idGiant is 0.
		if (status > 0)
		{
			return GiantSlotStatus.Defeat;
		}
		if (idGiant == 0)
		{
			return GiantSlotStatus.Empty;
		}
		return GiantSlotStatus.Alive;
	}
	public bool HasEmptyTower()
	{
		foreach (var towerData in tower)
		{
			// Any tower whose idTower is 0 or negative counts as empty.
			if (towerData.Value.idTower <= 0)
			{
				return true;
			}
		}
		return false;
	}
	public GiantSlot Clone()
	{
        GiantSlot dest = new GiantSlot();
		dest.idGiant = idGiant;
		dest.hp = hp;
		dest.maxHp = maxHp;
		dest.uidUser = uidUser;
		dest.nickname = nickname;
		dest.authority = authority;
		dest.level = level;
		dest.status = status;
		// The tower map is cleared before copying. The research entries are added onto whatever
		// the new slot's researchSkill already holds.
		dest.tower.Clear();
		foreach (var towerData in tower)
		{
			dest.tower.Add(towerData.Key, towerData.Value);
		}
		foreach (var research in researchSkill)
		{
			dest.researchSkill.Add(research.Key, research.Value);
		}
		return dest;
	}
	public bool IsMySlot()
	{
		return GiantHandler.Inst.GetUidUser() == uidUser;
	}
	
	public int idCharData
	{
		get
		{
			if( charData == null )
				return 0;
			else
				return charData.ID;
		}
	}
	public Datatable.CharData charData
	{
		get
		{
			return Datatable.Inst.GetCharData( CHARACTER_TYPE.GIANT, idGiant );
		}
	}
	/// <summary>
	/// Returns null when no experience row exists for the current level.
	/// </summary>
	public Datatable.GiantExp giantExp
	{
		get
		{
			if( Datatable.Inst.dtGiantExp.ContainsKey( level ) )
				return Datatable.Inst.dtGiantExp[level];
			return null;
		}
	}
	public int skillLevel
	{
		get
		{
			return Datatable.Inst.GetGiantSkillLevel( level );
		}
	}
	
	/// <summary>
	/// faceImage and prefabName return an empty string instead of failing when char data is
	/// missing.
	/// </summary>
	public string faceImage
	{
		get
		{
			Datatable.CharData cd = charData;
			if( cd == null )
				return string.Empty;
			else
				return cd.FaceImage;
		}
	}
	
	public string prefabName
	{
		get
		{
			Datatable.CharData cd = charData;
			if( cd == null )
				return string.Empty;
			else
				return cd.PrefabName;
		}
	}
}
