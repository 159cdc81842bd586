/*
 * Holds the saved player state as a singleton loaded on first use. The first read of Instance
 * deserializes the save file in persistentDataPath, or creates a new object if there is no file.
 * SaveToDisk writes the whole object back. SoldCount also serves as a general int store through
 * getIntForKey and setIntForKey, and the no-ads flag is kept there.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class UserProgress
{
    private static UserProgress __instance = null;
    /// <summary>
    /// Computed once, when the class is first used, from Unity's persistent data path.
    /// </summary>
    private static string __fileName = UnityEngine.Application.persistentDataPath + "/progress5.gd";

    public static UserProgress Instance
    {
        get
        {
            if (__instance == null)
            {
                if (File.Exists(__fileName))
                {
                    BinaryFormatter binary = new BinaryFormatter();
                    using (FileStream fs = File.Open(__fileName, FileMode.Open))
                    {
                        __instance = (UserProgress)binary.Deserialize(fs);
                    }
                }
                else
                {
                    __instance = new UserProgress();
                }
            }
            
            return __instance;
        }
    }

    public void SaveToDisk()
    {
        BinaryFormatter binary = new BinaryFormatter();
        // File.Create replaces any existing file, so each save holds only the current object.
        using (FileStream file = File.Create(__fileName))
        {
            binary.Serialize(file, this);
        }
    }

    public int PenLevel = 0;
    public int SpeedLevel = 0;
    public int WidthLevel = 0;
    public int RewardLevel = 0;
    public int SellLevel = 0;
    public int CurrentLevel = 0;
    public int CurrentLevelValue = 0;
	public int LastSeenPicture = 0;
    /// <summary>
    /// DateTime.MinValue stands for no recorded close time, and clear resets it to that.
    /// </summary>
    public DateTime LastClosedTime = DateTime.MinValue;
    public double Money = 0;
    public Dictionary<string, int> SoldCount = new Dictionary<string, int>();
    public void incrementSoldCount(string name)
    {
        // A name's first sale stores 0 and then increments it, so the count starts at 1.
        if (!SoldCount.ContainsKey(name))
        {
            SoldCount[name] = 0;
        }
        SoldCount[name]++;
    }

    public void clear()
    {
        PenLevel = 0;
        SpeedLevel = 0;
        WidthLevel = 0;
        RewardLevel = 0;
        SellLevel = 0;
        CurrentLevel = 0;
        CurrentLevelValue = 0;
		LastSeenPicture = 0;
        Money = 0;

        LastClosedTime = DateTime.MinValue;

        SoldCount.Clear();
        PicStarted?.Clear();
    }

    public int getSoldCount(string name)
    {
        return SoldCount.ContainsKey(name) ? SoldCount[name] : 0;
    }

    public Dictionary<string, bool> PicStarted = new Dictionary<string, bool>();
    public bool getIsStarted(string name)
    {
        // Recreates the dictionary when it is null, so reads and writes never hit a null map.
        // clear uses ?. for the same case.
        if (PicStarted == null)
        {
            PicStarted = new Dictionary<string, bool>();
        }
        return PicStarted.ContainsKey(name) ? PicStarted[name] : false;
    }
    public void setIsStarted(string name, bool value)
    {
        if (PicStarted == null)
        {
            PicStarted = new Dictionary<string, bool>();
        }
        if (!PicStarted.ContainsKey(name))
        {
            PicStarted[name] = false;
        }
        PicStarted[name] = value;
    }

    public int getIntForKey(string key)
    {
        return SoldCount.ContainsKey(key) ? SoldCount[key] : 0;
    }

    public void setIntForKey(string key, int value)
    {
        SoldCount[key] = value;
    }

    /// <summary>
    /// Stored as 1 or 0 under "no_ads". A missing key reads as 0, so GetNoAds is false until
    /// SetNoAds(true) is called.
    /// </summary>
    public void SetNoAds(bool value)
    {
        setIntForKey("no_ads", value ? 1 : 0);
    }

    public bool GetNoAds()
    {
        return getIntForKey("no_ads") == 1;
    }
}
