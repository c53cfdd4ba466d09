/// <summary>
/// The player's settings for the session; each level runs from 0 to 1.
/// </summary>
public static class SaveData
{
    public static float bgmVolume = 1f;
    public static float sfxVolume = 1f;
    public static float VolVoice = 1f;
}
