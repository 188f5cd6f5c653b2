/*
 * Keeps unlock and purchase state in PlayerPrefs behind a lazily created shared instance. The
 * full-version flag makes the content, level, scene, food and icon checks return true. Full
 * version also counts as owned when both the content and level flags are set and ads were removed
 * by purchase. Single items can be unlocked for one day by storing the minute they were unlocked.
 */
using UnityEngine;

public class UnlockManager
{
    public const string Level1 = "Bath";
    public const string Level2 = "Feed";
    public const string Level3 = "Dressup";
    public const string Level4 = "BedTime";

    #region inner static class instance property
    static UnlockManager m_instance;

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }
    #endregion

    /// <summary>
    /// This value is static and held in memory only, and ResetMapLevel sets it back to 1.
    /// </summary>
    public static int currentLv = 1;

    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";
    public static string no_ads = "no_ads";

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    /// <summary>
    /// Only raises the stored level; a value at or below the current one writes nothing.
    /// </summary>
    public void SetMapLevel(int value)
    {
        if (GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    public void ResetMapLevel()
    {
        // MapInited is cleared along with the level, so the map is also marked as not initialised.
        PlayerPrefs.SetInt("MapInited", 0);
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.Save();

        currentLv = 1;
    }

    /// <summary>
    /// Gets the unlock full version.
    /// </summary>
    /// <returns><c>true</c>, if unlock full version was gotten, <c>false</c> otherwise.</returns>
    public bool GetUnlockFullVersion()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;

        if(PlayerPrefs.GetInt(all_content,0) == 1 && PlayerPrefs.GetInt(all_level,0) == 1 && PluginManager.Instance.IsAdRemovedByIAP)
            return true;

        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllContent()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if (PlayerPrefs.GetInt(all_content, 0) == 1)
            return true;
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

	public bool GetUnlockAllLevel()
	{
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;
        return false;
	}
    
	public void SaveUnlockAllLevel()
	{
        PlayerPrefs.SetInt(all_level, 1);
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Per-scene keys matter only when neither the full version nor the all-level unlock is owned,
    /// and any stored value above zero counts.
    /// </summary>
    public bool GetMapSceneUnlockStatus(string id)
    {
        if (GetUnlockFullVersion())
            return true;

        if (GetUnlockAllLevel())
            return true;

        return PlayerPrefs.GetInt(id, 0) > 0;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        PlayerPrefs.SetInt(id, 1);
        PlayerPrefs.Save();
    }

    public bool GetFoodContentUnlockStatus(string content)
    {
        // Apart from the full version, only the all-level flag unlocks every food item here.
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;

        if (PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;

        if (!string.IsNullOrEmpty(content))
        {//用于解锁单个内容
            // Ticks are 100 ns units, so ticks × 1e-7 gives seconds and /60 gives minutes. A
            // missing key defaults to 2880 minutes ago, outside the 1440-minute window, so items
            // never unlocked stay locked; one saved 100 minutes ago gives 100 < 1440 and reads as
            // unlocked.
            int currentTime = (int)((System.DateTime.Now.Ticks * 0.0000001f) / 60);
            int unlockTime = PlayerPrefs.GetInt(content, currentTime - 2880);
            if (currentTime - unlockTime < 1440)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveFoodContentUnlock(string content)
    {
        if (!string.IsNullOrEmpty(content))
        {
            int currentTime = (int)((System.DateTime.Now.Ticks * 0.0000001f) / 60);

            PlayerPrefs.SetInt(content, currentTime);
            PlayerPrefs.Save();
        }
    }

    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;

        // A purchase covers an icon only when the icon's shop type matches it: all-content for
        // Full_Decora and all-level for Full_Level.
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }


        // Only Video-locked icons use the timed one-day unlock, which is read the same way as food
        // content.
        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {//用于解锁单个内容
            int currentTime = (int)((System.DateTime.Now.Ticks * 0.0000001f) / 60);
            int unlockTime = PlayerPrefs.GetInt(icon.id, currentTime - 2880);
            if (currentTime - unlockTime < 1440)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        // The minute is recorded for any icon with an id, but GetSideIconUnlockStatus reads it
        // only for Video-locked icons.
        if(!string.IsNullOrEmpty(icon.id))
        {
            int currentTime = (int)((System.DateTime.Now.Ticks * 0.0000001f) / 60);
            
            PlayerPrefs.SetInt(icon.id, currentTime);
            PlayerPrefs.Save();
        }
    }

	public void SaveRateused()
	{
		PlayerPrefs.SetInt ("rate_us", 1);
		PlayerPrefs.Save ();
	}

	public bool GetRateused()
	{
		return (PlayerPrefs.GetInt ("rate_us", 0) == 1);
	}
}
