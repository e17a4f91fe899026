/*
 * Keeps unlock state in PlayerPrefs behind a lazily created singleton. The full_version flag
 * implies all content, the all_content flag unlocks everything else, and a ticks timestamp stored
 * under "New_" plus an id unlocks that item for 24 hours.
 */
using System;
using UnityEngine;

public class UnlockManager
{

    public static string full_version = "all";
    public static string all_content = "content";

    private static UnlockManager m_instance;
    public static UnlockManager instance
    {
        get {
            if(m_instance == null) 
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public bool GetUnlockFullVersion()
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1) return true;
        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version,1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllContent()
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1) return true;
        if(PlayerPrefs.GetInt(all_content, 0) == 1) return true;
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content,1);
        PlayerPrefs.Save();
    }

    public bool GetVideoUnlockStatusById(string id)
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1) return true;
        if(PlayerPrefs.GetInt(all_content, 0) == 1) return true;
        if(!string.IsNullOrEmpty(id) && PlayerPrefs.HasKey("New_" + id))
        {
            var longTime = long.Parse(PlayerPrefs.GetString("New_" + id));
            // Ticks are 100 ns, so times 1e-7 gives seconds and divided by 3600 gives hours: saved
            // 72,000,000,000 ticks ago is 2 hours and still unlocked, while 30 hours is locked
            // again. long.Parse throws if the stored string is not an integer.
            if((DateTime.Now.Ticks - longTime)*1e-7F/3600F < 24)
                return true;
        }
        return false;
    }

    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1) return true;
        if(PlayerPrefs.GetInt(all_content, 0) == 1) return true;
        // Only the Video lock type can be unlocked per icon; any other type needs a global flag.
        if(icon.lockType == ToolIconButton.LockType.Video)
        {
            return GetVideoUnlockStatusById(icon.id);
        }

        return false;
    }
    
    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        SaveUnlockById(icon.id);
    }

    /// <summary>
    /// A null or empty id is ignored; saving again restarts the 24-hour window.
    /// </summary>
    public void SaveUnlockById(string id)
    {
        if(!string.IsNullOrEmpty(id))
        {
            PlayerPrefs.SetString("New_" + id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
        
    }
}
