using UnityEngine;
using System.Collections.Generic;

// PLACEHOLDER so that the build passes; written for real in issue 4.
public abstract class BasePageManager : MonoBehaviour
{
    public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
    public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();
}
