/*
 * Keeps unlock and progress state in PlayerPrefs behind a lazily created single instance. Static
 * strings name the purchase keys, which LaunchManager overwrites with store product ids at
 * startup. Purchase flags are stored as int 1, while per-item unlocks are stored as a tick
 * timestamp and only count for 24 hours. The Get methods check broader unlocks first, so a
 * full-version purchase returns true before any item key is read.
 */
using System;
using UnityEngine;

public class UnlockManager
{
    private static UnlockManager m_instance;

    public static string downloadLink = "http://";


    /// <summary>
    /// These key names are only defaults: reads and writes before LaunchManager.Start use them,
    /// later ones use the assigned product ids.
    /// </summary>
    public static string full_version = "full_version";

    public static string all_dressup = "all_dressup";

    public static string all_makeup = "all_makeup";

    public static string no_ads = "no_ads";

    public static string all_caracter = "all_caracter";
    public const string Level1 = "lv1";
    public const string Level2 = "lv2";
    public const string Level3 = "lv3";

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

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    public void SetMapLevel(int value)
    {
        int level = GetUnlockMapLevel();
        // The stored level only ever rises; a lower or equal value is ignored.
        if (level < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    public void ResetMapLevel()
    {
        // Leaves UnlockMapLevel untouched.
        PlayerPrefs.SetInt("SelectMap", 1);
        PlayerPrefs.SetInt("DoneMap", 0);
        PlayerPrefs.SetInt("GetMap", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 全系列解锁
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockFullVersion()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        // Owning all three packs plus ad removal bought through IAP counts as the full version
        // even without the full_version key.
        if (PlayerPrefs.GetInt(all_makeup, 0) == 1 &&
            PlayerPrefs.GetInt(all_dressup, 0) == 1 &&
            PlayerPrefs.GetInt(all_caracter, 0) == 1 &&
            PluginManager.Instance.IsAdRemovedByIAP)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllDressUp()
    {
        //判断是否解锁了全系列
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_dressup, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllDressUp()
    {
        PlayerPrefs.SetInt(all_dressup, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllCaracter()
    {
        //判断是否解锁了全系列
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_caracter, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllCaracter()
    {
        PlayerPrefs.SetInt(all_caracter, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllMakeUp()
    {
        //判断是否解锁了全系列
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_makeup, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllMakeUp()
    {
        PlayerPrefs.SetInt(all_makeup, 1);
        PlayerPrefs.Save();
    }

    ///地图中额外的美食解锁判断

    public bool GetMapSceneUnlockStatus(string id)
    {
        ///判断是否解锁了全系列
        if (GetUnlockFullVersion())
        {
            return true;
        }
        // Either the makeup pack or the dress-up pack alone unlocks every map item.
        if (GetUnlockAllMakeUp() || GetUnlockAllDressUp())
        {
            return true;
        }
        if (PlayerPrefs.HasKey(id + "Lv"))
        {
            // long.Parse throws if the stored value is not a whole number; SaveSideIconUnlockByLv
            // writes it as tick text.
            var saveTime = long.Parse(PlayerPrefs.GetString(id + "Lv"));
            //记录的时间和当前的时间差除以10000000（这是后获得1秒） 再除以3600（这是换算成小时）
            var value = ((DateTime.Now.Ticks - saveTime) * 0.0000001f) / 3600;
            // Example: a timestamp saved 30 hours ago gives 1.08e12 ticks, which is 108000 seconds
            // or 30 hours, so the item reads as locked.
            if (value < 24)
            {
                // Inside the window the item still needs its int flag from SaveMapSceneUnlocked;
                // after 24 hours it is locked even if that flag is set.
                return PlayerPrefs.GetInt(id, 0) > 0;
            }
            else { return false; }
        }
        // Without a timestamp key, the int flag counts with no time limit.
        return PlayerPrefs.GetInt(id, 0) > 0;
    }


    public void SaveSideIconUnlockByLv(string id)
    {
        if (!string.IsNullOrEmpty(id + "Lv") && !string.IsNullOrEmpty(id + "Lv"))
        {
            // Stores the current tick count as text, opening the 24-hour window for this id.
            PlayerPrefs.SetString(id + "Lv", DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    public void SaveMapSceneUnlocked(string id)
    {
        PlayerPrefs.SetInt(id, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Checks the same conditions as GetSideIconUnlockStatusByUi, for ToolIconButton instances.
    /// </summary>
    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        ///判断是否解锁了全系列
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        ///判断是否解锁了美妆区的全部内容
        if (icon.iapShopType == IapPopUp.IapShopType.Full_MakeUp)
        {
            // Each pack flag counts only for icons whose iapShopType names that pack; other shop
            // types fall through to the per-icon timestamp check.
            if (PlayerPrefs.GetInt(all_makeup, 0) == 1)
            {
                return true;
            }
        }
        ///判断是否解锁了试衣间的全部内容
        if (icon.iapShopType == IapPopUp.IapShopType.Full_DressUp)
        {
            if (PlayerPrefs.GetInt(all_dressup, 0) == 1)
            {
                return true;
            }
        }
        ///判断是否解锁了全部角色的全部内容
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Caracters)
        {
            if (PlayerPrefs.GetInt(all_caracter, 0) == 1)
            {
                return true;
            }
        }
        ///防止修改materIds问题
        if (!string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
        {
            // The per-icon key holds a tick timestamp from SaveSideIconUnlock and counts for 24
            // hours; a non-numeric value makes long.Parse throw.
            var saveTime = long.Parse(PlayerPrefs.GetString(icon.id));
            //记录的时间和当前的时间差除以10000000（这是后获得1秒） 再除以3600（这是换算成小时）
            var value = ((DateTime.Now.Ticks - saveTime) * 0.0000001f) / 3600;
            if (value < 24)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        // A null or empty id stores nothing, so such an icon can only be unlocked through a
        // purchased pack or the full version.
        if (!string.IsNullOrEmpty(icon.id) && !string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Decides whether Start in UIToolIconButton shows the lock. It checks the full version first,
    /// then the pack matching iapShopType, then the icon's own 24-hour timestamp.
    /// </summary>
    public bool GetSideIconUnlockStatusByUi(UIToolIconButton icon)
    {
        ///判断是否解锁了全系列
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        ///判断是否解锁了美妆区的全部内容
        if (icon.iapShopType == IapPopUp.IapShopType.Full_MakeUp)
        {
            if (PlayerPrefs.GetInt(all_makeup, 0) == 1)
            {
                return true;
            }
        }
        ///判断是否解锁了试衣间的全部内容
        if (icon.iapShopType == IapPopUp.IapShopType.Full_DressUp)
        {
            if (PlayerPrefs.GetInt(all_dressup, 0) == 1)
            {
                return true;
            }
        }
        ///判断是否解锁了全部角色的全部内容
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Caracters)
        {
            if (PlayerPrefs.GetInt(all_caracter, 0) == 1)
            {
                return true;
            }
        }
        ///防止修改materIds问题
        if (!string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
        {
            var saveTime = long.Parse(PlayerPrefs.GetString(icon.id));
            //记录的时间和当前的时间差除以10000000（这是后获得1秒） 再除以3600（这是换算成小时）
            var value = ((DateTime.Now.Ticks - saveTime) * 0.0000001f) / 3600;
            // Example: 23 hours after saving, value is about 23 and the icon stays unlocked; at 24
            // hours or more it locks again.
            if (value < 24)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveSideIconUnlockByUi(UIToolIconButton icon)
    {
        if (!string.IsNullOrEmpty(icon.id) && !string.IsNullOrEmpty(icon.id))
        {
            // Overwrites any earlier timestamp, so unlocking again restarts the 24 hours.
            PlayerPrefs.SetString(icon.id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        // True only after SaveRateused has stored 1.
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }
}
