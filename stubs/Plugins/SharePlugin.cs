// Stand-in for the native plugin SDK: photo saving into a local folder and share calls that only log.
using System;
using System.IO;
using UnityEngine;

public class SharePlugin
{
    /// <summary>
    /// Where SaveImage writes: a folder under Application.persistentDataPath.
    /// </summary>
    public string photoFolder = Path.Combine(Application.persistentDataPath, "Photos");

    PluginManager m_manager;

    public SharePlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    /// <summary>
    /// Writes the bytes as a new file in photoFolder, then raises OnImageSaveSuccessed, or
    /// OnImageSaveFailed when writing fails.
    /// </summary>
    public void SaveImage(string name, byte[] bytes, int length)
    {
        bool saved = true;
        try
        {
            Directory.CreateDirectory(photoFolder);
            string path = Path.Combine(photoFolder, name + ".jpg");
            for (int i = 1; File.Exists(path); i++)
                path = Path.Combine(photoFolder, name + "_" + i + ".jpg");
            using (FileStream file = new FileStream(path, FileMode.CreateNew))
                file.Write(bytes, 0, length);
            Debug.Log("Image saved: " + path);
        }
        catch (Exception e)
        {
            Debug.Log("Image not saved: " + e.Message);
            saved = false;
        }
        m_manager.ImageSaved(saved);
    }

    public void ShareToFacebook(string text, string file)
    {
        Debug.Log("Share to Facebook: " + text + " " + file);
    }

    public void ShareToTwitter(string text, string file)
    {
        Debug.Log("Share to Twitter: " + text + " " + file);
    }

    public void ShareToEmail(string subject, string body, string file)
    {
        Debug.Log("Share by email: " + subject + " " + body + " " + file);
    }
}
