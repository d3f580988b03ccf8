/*
 * Keeps one shared video quality setting, read from the PlayerPrefs key "VideoQuality" (default 0)
 * when first created, and written back and saved by SetVideoQuality.
 */
using UnityEngine;

public class LocalDataStore
{
    static public LocalDataStore Instance { get; } = new LocalDataStore();
    public int videoQuality;
    private LocalDataStore()
    {
        videoQuality = PlayerPrefs.GetInt("VideoQuality", 0);
        
    }

    public void SetVideoQuality(int quality)
    {
        videoQuality = quality;
        PlayerPrefs.SetInt("VideoQuality", quality);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        
    }
}
