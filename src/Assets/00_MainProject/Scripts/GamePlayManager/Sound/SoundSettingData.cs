// 소리 설정 (SettingData.soundData, 기기에 저장)
public class SoundSettingData
{
	public bool isMuteSoundBGM;
	public bool isMuteSoundEft;
	public float volumeBGM;
	public float volumeEffect;

	public SoundSettingData()
	{
		Reset();
	}

	/// <summary>
	/// Both the constructor and Reset give unmuted sound with both volumes at the full value of 1.
	/// </summary>
	public void Reset()
	{
		isMuteSoundBGM = false;
		isMuteSoundEft = false;
		volumeBGM = 1f;
		volumeEffect = 1f;
	}
}
