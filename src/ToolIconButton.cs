using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 5.
public class ToolIconButton : MonoBehaviour
{
    public enum LockType { None, Video }

    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType;

    public void Unlock() { throw new NotImplementedException(); }
}
