// Replacement for the sprite toolkit's SpriteCollisionTriggerTool: while the SpriteDrag on this
// object drags and this tool is enabled, each move that brings the drag's point (its triggerPos,
// else its target) over one of cols sends OnToolHover to the receivers.
using UnityEngine;

public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Collider2D[] cols;
    public GameObject[] receivers;

    void Start()
    {
        GetComponent<SpriteDrag>().OnDragAction += OnDrag;
    }

    void OnDrag(SpriteDrag drag)
    {
        if (enabled && SpriteTouch.Over(cols, SpriteTouch.DragPoint(drag))) SpriteTouch.Send(receivers, "OnToolHover", null);
    }
}
