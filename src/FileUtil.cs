using UnityEngine;

/// <summary>
/// Paths of the files shipped beside the game.
/// </summary>
public class FileUtil
{
    /// <summary>
    /// The StreamingAssets folder as a URL for WWW, ending in '/'.
    /// </summary>
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath.Replace('\\', '/') + "/"; }
    }
}
