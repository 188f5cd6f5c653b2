// Replacement for the sprite toolkit's SpriteAddBubbleTool: while the SpriteDrag on this object
// drags, each move that brings the drag's point (its triggerPos, else its target) over one of
// targets adds a bubble there (an empty child object of that target) until there are BubbleCount;
// each one sends OnBubbleToolChange(this) to the receivers, and the last OnBubbleComplete(this).
using System.Collections.Generic;
using UnityEngine;

public class SpriteAddBubbleTool : MonoBehaviour
{
    const int BubbleCount = 10;

    public Collider2D[] targets;
    public GameObject[] receivers;

    /// <summary>Every bubble added; SpriteRemoveBubbleTool rinses them.</summary>
    internal readonly List<GameObject> bubbles = new List<GameObject>();

    public float progress { get { return bubbles.Count / (float)BubbleCount; } }

    void Start()
    {
        GetComponent<SpriteDrag>().OnDragAction += OnDrag;
    }

    void OnDrag(SpriteDrag drag)
    {
        Vector3 point = SpriteTouch.DragPoint(drag);
        Collider2D target = SpriteTouch.Over(targets, point);
        if (!enabled || !target || bubbles.Count >= BubbleCount) return;
        var bubble = new GameObject("bubble");
        bubble.transform.SetParent(target.transform, false);
        bubble.transform.position = new Vector3(point.x, point.y, target.transform.position.z);
        bubbles.Add(bubble);
        SpriteTouch.Send(receivers, "OnBubbleToolChange", this);
        if (bubbles.Count == BubbleCount) SpriteTouch.Send(receivers, "OnBubbleComplete", this);
    }
}
