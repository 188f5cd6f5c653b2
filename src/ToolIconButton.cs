using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 5. The members below are the
// contract the level tests use: a click arrives as OnPointerClick, the Inspector wires onClick
// to the views' ChangeX(GameObject) handlers, and lockType None means the icon is free.
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public enum LockType { None, Iap, Video }

    [Serializable]
    public class IconClickEvent : UnityEvent<GameObject> { }

    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType;
    public GameObject lockIcon;
    public IconClickEvent onClick = new IconClickEvent();

    public void OnPointerClick(PointerEventData eventData) { throw new NotImplementedException(); }

    public void Unlock() { throw new NotImplementedException(); }
}
