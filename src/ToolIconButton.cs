using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// A selectable item icon. An open icon hands its own GameObject to the handler the Inspector
/// wires on onClick (the views' ChangeX(GameObject)); a locked one offers the purchase behind
/// iapShopType and, for LockType.Video, a rewarded video that opens it for a day.
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public enum LockType { None, Iap, Video }

    [Serializable]
    public class IconClickEvent : UnityEvent<GameObject> { }

    /// <summary>
    /// PlayerPrefs key of the video unlock's time.
    /// </summary>
    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType;
    public GameObject lockIcon;
    public IconClickEvent onClick = new IconClickEvent();

    /// <summary>
    /// A purchase or a video unlock still in time opens the icon.
    /// </summary>
    void Start()
    {
        if (lockType != LockType.None && UnlockManager.instance.GetSideIconUnlockStatus(this))
        {
            Unlock();
        }
    }

    /// <summary>
    /// A disabled icon ignores clicks.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        if (lockType == LockType.None)
        {
            onClick.Invoke(gameObject);
        }
        else if (lockType == LockType.Video)
        {
            IapPopUp.Create("MiniIapPopup", iapShopType).SetVideoUnlockCallback(id, () =>
            {
                UnlockManager.instance.SaveSideIconUnlock(this);
                Unlock();
            });
        }
        else
        {
            IapPopUp.Create("IapPopUp", iapShopType);
        }
    }

    public void Unlock()
    {
        lockType = LockType.None;
        if (lockIcon)
        {
            lockIcon.SetActive(false);
        }
    }
}
