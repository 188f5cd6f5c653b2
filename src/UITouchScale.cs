/*
 * Plays a short scale bounce on a target when it is pressed, raising onTouchDown first. A press is
 * ignored while this component is disabled, or while a Button or Toggle on the target is disabled
 * or not interactable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour , IPointerDownHandler {
    public Transform target;
    Button m_btn;
    Toggle m_Toggle;

    public UnityEvent onTouchDown;

    public bool onlyScale = false;
    public float changeScale = 0.07f;
    public float during = 0.5f;

    public Vector3 baseScale = Vector3.one;

    void Start () {
        // The target defaults to this object's own transform, and the Button and Toggle are looked
        // up on the target, not on this object.
        if (!target)
            target = transform;
        m_btn = target.GetComponent<Button>();
        m_Toggle = target.GetComponent<Toggle>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            onTouchDown.Invoke();
            Anim();
        }
    }

    bool CheckEnable()
    {
        if (!enabled)
            return false;

        if (m_Toggle != null)
        {
            if (!m_Toggle.IsInteractable() || !m_Toggle.enabled)
                return false;
        }

        if (m_btn != null)
        {
            if (!m_btn.IsInteractable() || !m_btn.enabled)
                return false;
        }

        return true;
    }

    public void Anim()
    {
        // Uniform pulse: every axis, z included, scales by 1 + changeScale, then x and y return to
        // base with z set to 1.
        if(onlyScale)
        {
            Sequence sqe = DOTween.Sequence();
            sqe.Append(target.DOScale(baseScale * (1 + changeScale), during / 2));
            sqe.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1f), during / 2));
            sqe.Play();
        }
        else
        {
            Sequence sqe = DOTween.Sequence();

            // A product of zero or below means one axis is mirrored or flat (for example x = -1),
            // and that case takes the other branch, where both axes move the same way.
            if(baseScale.x*baseScale.y > 0f)
            {
                sqe.Append(target.DOScale(new Vector3(baseScale.x +changeScale, baseScale.y - changeScale, 1f), during / 4));
                sqe.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1f), during / 4));
            }
            else
            {
                sqe.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1f), during / 4));
                sqe.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1f), during / 4));
            }
            // Example: during 0.5 gives 0.125 + 0.125 + 0.167, about 0.42 s in all, which is
            // shorter than during itself.
            sqe.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1f), during / 3));
            sqe.Play();
        }
        
    }
}
