using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 5. Prefabs "IapPopUp" and
// "MiniIapPopup"; the buttons call OnClickBuy, OnClickVideo and OnClickClose.
public class IapPopUp : MonoBehaviour
{
    public enum IapShopType { Full_Decora, Full_Level }

    public IapShopType shopType;

    public void SetVideoUnlockCallback(string id, Action callback) { throw new NotImplementedException(); }
    public void OnClickBuy() { throw new NotImplementedException(); }
    public void OnClickVideo() { throw new NotImplementedException(); }
    public void OnClickClose() { throw new NotImplementedException(); }
}
