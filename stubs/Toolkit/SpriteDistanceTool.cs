// Replacement for the sprite toolkit's SpriteDistanceTool: when a drag of the SpriteDrag on this
// object ends with its target within distance (x/y, world) of target (or, with no target, of the
// dragEndPos of the SpriteDragLine here), it shows usedSprite (when set) on this SpriteRenderer and
// sends OnSpriteDistanceToolArrived(this) to the receivers.
using UnityEngine;

public class SpriteDistanceTool : MonoBehaviour
{
    public Transform target;
    public float distance = 0.5f;
    public Sprite usedSprite;
    public GameObject[] receivers;

    void Start()
    {
        GetComponent<SpriteDrag>().OnEndDragAction += OnEndDrag;
    }

    void OnEndDrag(SpriteDrag drag)
    {
        SpriteDragLine line = GetComponent<SpriteDragLine>();
        Transform goal = target ? target : line ? line.dragEndPos : null;
        if (!enabled || !goal) return;
        if (((Vector2)(drag.dragTarget.position - goal.position)).magnitude > distance) return;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (usedSprite && sr) sr.sprite = usedSprite;
        SpriteTouch.Send(receivers, "OnSpriteDistanceToolArrived", this);
    }
}
