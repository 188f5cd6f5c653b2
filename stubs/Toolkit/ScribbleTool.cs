// Replacement for the sprite toolkit's ScribbleTool: holds the texture it would scribble with.
using UnityEngine;

public class ScribbleTool : MonoBehaviour
{
    public Texture2D sourceTex;
}
