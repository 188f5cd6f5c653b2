using UnityEngine;
using System;

/// <summary>
/// Offers the purchase behind shopType and, where a caller asks for it, a rewarded video instead.
/// Prefabs "IapPopUp" and "MiniIapPopup"; the buttons call OnClickBuy, OnClickVideo and
/// OnClickClose.
/// </summary>
public class IapPopUp : MonoBehaviour
{
    public enum IapShopType { Full_Decora, Full_Level }

    public IapShopType shopType;

    /// <summary>
    /// Runs when the pop-up closes, whether or not anything was unlocked; may stay null.
    /// </summary>
    public Action OnClose;

    private Action m_videoCallback;

    /// <summary>
    /// Puts the prefab under the object tagged "Canvas", centred at unit scale.
    /// </summary>
    public static IapPopUp Create(string prefab, IapShopType shopType)
    {
        Transform popup = Instantiate(Resources.Load<Transform>(prefab));
        popup.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popup.localScale = Vector3.one;
        popup.localPosition = Vector3.zero;
        IapPopUp iap = popup.GetComponent<IapPopUp>();
        iap.shopType = shopType;
        return iap;
    }

    /// <summary>
    /// The callback saves the unlock of the item named by id and shows it; it runs only after a
    /// video watched to the end.
    /// </summary>
    public void SetVideoUnlockCallback(string id, Action callback)
    {
        m_videoCallback = callback;
    }

    /// <summary>
    /// Decorations are the all_content product, levels the all_level one. Only a paid answer saves
    /// the purchase, tells the open page and closes the pop-up.
    /// </summary>
    public void OnClickBuy()
    {
        bool decora = shopType == IapShopType.Full_Decora;
        PluginManager.Instance.BuyProduct(decora ? UnlockManager.all_content : UnlockManager.all_level, (paid) =>
        {
            if (paid)
            {
                if (decora)
                {
                    UnlockManager.instance.SaveUnlockAllContent();
                }
                else
                {
                    UnlockManager.instance.SaveUnlockAllLevel();
                }
                GamePageManager.OnPurchased(shopType);
                OnClickClose();
            }
        });
    }

    public void OnClickVideo()
    {
        PluginManager.Instance.ShowRewardedVideo((watched) =>
        {
            if (watched && m_videoCallback != null)
            {
                m_videoCallback();
                OnClickClose();
            }
        });
    }

    public void OnClickClose()
    {
        if (OnClose != null)
        {
            OnClose();
        }
        Destroy(gameObject);
    }
}
