using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the images a page reads while it sets up, loaded from StreamingAssets and keyed by their
/// path there.
/// </summary>
public abstract class BasePageManager : MonoBehaviour
{
    public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
    public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();

    // The images each page reads from the caches in its Init.
    static readonly Dictionary<Type, string[]> m_cacheKeys = new Dictionary<Type, string[]>
    {
        { typeof(BathManager), new string[] { "Bath/bathtub_dirty.png" } },
        { typeof(BedTimeManager), new string[] { "BedTime/Pillow/pillow_1.png", "BedTime/Bed/bed_1.png", "BedTime/Blanket/blanket3_1.png", "BedTime/Blanket/blanket1_1.png" } },
    };

    /// <summary>
    /// Loads this page's images again on every visit: a page may destroy a texture it replaces.
    /// </summary>
    protected IEnumerator LoadCache()
    {
        string[] keys;
        if (!m_cacheKeys.TryGetValue(GetType(), out keys))
            yield break;

        foreach (string key in keys)
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + key);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.textureNonReadable;
                cacheTexture2D[key] = tex;
                cacheSprite[key] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                Debug.LogError(www.error);
            }
            www.Dispose();
        }
    }
}
