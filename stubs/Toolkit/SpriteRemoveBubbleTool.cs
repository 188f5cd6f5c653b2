// Replacement for the sprite toolkit's SpriteRemoveBubbleTool: while the SpriteDrag on this object
// drags, the bubbles of bubbleTool within radius (world units) of the drag's point (its triggerPos,
// else its target) are removed; each move that removes some calls onProgress with the fraction of
// the bubbles gone, or onComplete instead when none is left (the game ends its step on either: a
// full bar, or the rinse done).
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteRemoveBubbleTool : MonoBehaviour
{
    public SpriteAddBubbleTool bubbleTool;
    public Action<float> onProgress;
    public Action onComplete;
    public float radius = 0.5f;

    void Start()
    {
        GetComponent<SpriteDrag>().OnDragAction += OnDrag;
    }

    void OnDrag(SpriteDrag drag)
    {
        if (!enabled || !bubbleTool) return;
        Vector2 point = SpriteTouch.DragPoint(drag);
        List<GameObject> bubbles = bubbleTool.bubbles;
        bool removed = false;
        int gone = 0;
        foreach (GameObject bubble in bubbles)
        {
            if (bubble && bubble.activeSelf && ((Vector2)bubble.transform.position - point).magnitude <= radius)
            {
                // Hidden at once, so that it counts as gone before Destroy takes effect.
                bubble.SetActive(false);
                Destroy(bubble);
                removed = true;
            }
            if (!bubble || !bubble.activeSelf) gone++;
        }
        if (!removed) return;
        if (gone < bubbles.Count)
        {
            if (onProgress != null) onProgress(gone / (float)bubbles.Count);
        }
        else if (onComplete != null) onComplete();
    }
}
