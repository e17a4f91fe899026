using UnityEngine;

public static class FileUtil
{
    /// <summary>
    /// The StreamingAssets folder as an address WWW can read, ending in '/'. On Android the path is
    /// already an address.
    /// </summary>
    public static string streamingAssetPath
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
                return Application.streamingAssetsPath + "/";
            return "file://" + Application.streamingAssetsPath + "/";
        }
    }
}
