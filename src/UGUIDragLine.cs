/*
 * Keeps a dragged object on the straight segment between two transforms. After each drag move it
 * clamps the object along the segment's longer axis and interpolates the other coordinate, so the
 * object slides along the line.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUIDragLine : MonoBehaviour {

	private UGUIDrag m_Drag;

	public Transform dragStartPos;
	public Transform dragEndPos;

	void Start ()
	{
		m_Drag = GetComponent<UGUIDrag> ();
		m_Drag.OnDragMoveAction += OnDragAction;
	}

	void OnDragAction (UGUIDrag obj)
	{
		// Both ends must be assigned; otherwise the drag stays unconstrained.
		if (dragStartPos && dragEndPos) {
			Vector3 pos = m_Drag.dragTarget.position;
			// Example: ends at (0,0) and (10,100) span more in y, so a target at y=150 clamps to
			// 100 and x becomes 10*100/100+0 = 10.
			if (Mathf.Abs (dragStartPos.position.y - dragEndPos.position.y) > Mathf.Abs (dragStartPos.position.x - dragEndPos.position.x)) {
				Transform tmpdragStartPos = dragStartPos.position.y < dragEndPos.position.y ? dragStartPos : dragEndPos;
				Transform tmpdragEndPos = dragStartPos.position.y > dragEndPos.position.y ? dragStartPos : dragEndPos;

				float targetY = Mathf.Clamp (m_Drag.dragTarget.position.y, tmpdragStartPos.position.y, tmpdragEndPos.position.y);
				if(tmpdragEndPos.position.y - tmpdragStartPos.position.y != 0)
					pos.x = (tmpdragEndPos.position.x - tmpdragStartPos.position.x) * (targetY - tmpdragStartPos.position.y) / (tmpdragEndPos.position.y - tmpdragStartPos.position.y) + tmpdragStartPos.position.x;
				pos.y = targetY;
				m_Drag.dragTarget.position = pos;
			} else {
				Transform tmpdragStartPos = dragStartPos.position.x < dragEndPos.position.x ? dragStartPos : dragEndPos;
				Transform tmpdragEndPos = dragStartPos.position.x > dragEndPos.position.x ? dragStartPos : dragEndPos;

				float targetX = Mathf.Clamp (m_Drag.dragTarget.position.x, tmpdragStartPos.position.x, tmpdragEndPos.position.x);
				// When both ends coincide the span is zero, so y is kept as dragged and only x
				// snaps to the shared point.
				if(tmpdragEndPos.position.x - tmpdragStartPos.position.x != 0)
					pos.y = (tmpdragEndPos.position.y - tmpdragStartPos.position.y) * (targetX - tmpdragStartPos.position.x) / (tmpdragEndPos.position.x - tmpdragStartPos.position.x) + tmpdragStartPos.position.y;
				pos.x = targetX;
				m_Drag.dragTarget.position = pos;
			}
		}
	}
}
