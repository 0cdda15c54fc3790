/*
 * Extension methods that play a voice clip named in a character or active-skill data row through
 * the shared SoundManager instance. Each one plays only when its clip field is non-empty, returns
 * whether it did, and passes back the playing source.
 */
using UnityEngine;

using DG.Tweening;
using AL;

#region Util Game Sound Helper

public static class GameSoundHelper
{
	//음성
	public static bool Play_Voice_Get(this Datatable.CharData charData, out SoundManagerAudioSource sound)
	{
		// The out value must be set on every path, so a caller that gets false also gets null.
		sound = null;

		if (string.IsNullOrEmpty(charData.Voice_Get) == false)
		{
			sound = SoundManager.instance.PlayEffect(charData.Voice_Get, 0f, 1f);
			return true;
		}

		return false;
	}

	public static bool Play_Voice_Win(this Datatable.CharData charData, out SoundManagerAudioSource sound)
	{
		sound = null;

		if (string.IsNullOrEmpty(charData.Voice_Win) == false)
		{
			sound = SoundManager.instance.PlayEffect(charData.Voice_Win, 0f, 1f);
			return true;
		}

		return false;
	}

	public static bool Play_Voice_Lose(this Datatable.CharData charData, out SoundManagerAudioSource sound)
	{
		sound = null;

		if (string.IsNullOrEmpty(charData.Voice_Lose) == false)
		{
			sound = SoundManager.instance.PlayEffect(charData.Voice_Lose, 0f, 1f);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Unlike the character voices, which always start at 0, this one lets the caller delay
	/// playback.
	/// </summary>
	public static bool Play_Voice_Skill(this Datatable.ActiveSkill skillData, out SoundManagerAudioSource sound, float delay = 0f)
	{
		sound = null;

		if (string.IsNullOrEmpty(skillData.Voice_Skill) == false)
		{
			sound = SoundManager.instance.PlayEffect(skillData.Voice_Skill, delay, 1f);
			return true;
		}

		return false;
	}
}

#endregion
