// Stand-in for the Unity engine's UI, events and event-system types: they hold their state and
// draw nothing. Toggle.isOn raises onValueChanged on a change and keeps its ToggleGroup's rule.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneWith(Func<object, object> remap);

        internal static List<D> Remap<D>(List<D> calls, Func<object, object> remap) where D : Delegate
        {
            return calls.Select(d => d.Target == null ? d : (D)Delegate.CreateDelegate(typeof(D), remap(d.Target), d.Method)).ToList();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
        internal override UnityEventBase CloneWith(Func<object, object> remap)
        {
            var e = (UnityEvent)MemberwiseClone();
            e.calls = Remap(calls, remap);
            return e;
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
        internal override UnityEventBase CloneWith(Func<object, object> remap)
        {
            var e = (UnityEvent<T0>)MemberwiseClone();
            e.calls = Remap(calls, remap);
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text { get; set; }
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool m_isOn;

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (value == m_isOn) return;
                if (group && !value && !group.allowSwitchOff) return;
                m_isOn = value;
                if (group && value)
                {
                    // Only toggles under the group's own object are switched off, while Unity's
                    // group turns off every toggle registered with it, wherever that toggle sits
                    // in the hierarchy.
                    foreach (Toggle t in group.GetComponentsInChildren<Toggle>(true))
                        if (t != this && t.group == group && t.m_isOn) { t.m_isOn = false; t.onValueChanged.Invoke(false); }
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff { get; set; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
    }
}
