// Replacement for the sprite toolkit's SpriteMask: holds the clip rectangle (local units) of the
// sprite on its object; nothing is drawn.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
    public Rect maskSize;
}
