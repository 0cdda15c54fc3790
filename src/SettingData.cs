/*
 * Player settings, split into sound and game parts and encoded to JSON through
 * AL.Util.JsonEncode2. The GameSettingData constructor calls Reset, which enables alerts and sleep
 * prevention, clears the language, sets fpsGrade to 2 and sets alert keys 1 to 3 to true.
 */
using System.Collections.Generic;

public class SettingData
{
    public SoundSettingData soundData = new SoundSettingData();
    public GameSettingData gameData = new GameSettingData();

    public string ToJson()
    {
        return AL.Util.JsonEncode2(this);
    }
}

public class GameSettingData
{
    public bool isAllAlert;
    public bool isPreventSleep;
    public int fpsGrade;
    public string currentLanguage;
    public long savedMidNightTime;
    public bool isShopCrmOff;

    public Dictionary<int, bool> gameAlerts = new Dictionary<int, bool>();

    public GameSettingData()
    {
        Reset();
    }

    public void Reset()
    {
        isAllAlert = true;
        isPreventSleep = true;
        currentLanguage = string.Empty;
        isShopCrmOff = false;
        fpsGrade = 2;
        for (int i = 1; i < 4; i++)
        {
            gameAlerts[i] = true;
        }
    }
}
