// Replacement for the sprite toolkit's UGUIDrag: on each OnDrag from the event system it moves
// dragTarget (this transform unless set) to the pointer (eventData.position: in this stand-in the
// screen is in UI world units), keeping its z, and then raises OnDragMoveAction, so that a
// handler's correction of the position stands.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IDragHandler
{
    public event Action<UGUIDrag> OnDragMoveAction;
    public Transform dragTarget;

    void Awake()
    {
        if (!dragTarget) dragTarget = transform;
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragTarget.position = new Vector3(eventData.position.x, eventData.position.y, dragTarget.position.z);
        if (OnDragMoveAction != null) OnDragMoveAction(this);
    }
}
