// Stand-in for the native plug-in bridge (store, rewarded video, ads, quitting). Nothing is sold,
// no video is shown and no store page opens (a request for one is only counted): the store
// answers unpaid and the video "not watched", and ads count as not removed, unless a test's own
// call says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginManager : MonoBehaviour
{
    static PluginManager m_instance;
    readonly HashSet<string> m_paid = new HashSet<string>();
    bool m_videoWatched;

    public static PluginManager Instance
    {
        get
        {
            if (!m_instance)
            {
                m_instance = new GameObject("PluginManager").AddComponent<PluginManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public bool IsAdRemovedByIAP { get; private set; }

    public void QuitGame() { Application.Quit(); }

    /// <summary>How often the game's page in the store was asked for.</summary>
    public int storePageRequests { get; private set; }

    public void OpenStorePage() { storePageRequests++; }

    /// <summary>Asks the store for the product; the answer is whether it was paid.</summary>
    public void BuyProduct(string productId, Action<bool> onResult) { onResult(m_paid.Contains(productId)); }

    /// <summary>Shows a rewarded video; the answer is whether it was watched to the end.</summary>
    public void ShowRewardedVideo(Action<bool> onResult) { onResult(m_videoWatched); }

    /// <summary>For tests: the store will answer paid for this product.</summary>
    public void SetProductPaid(string productId) { m_paid.Add(productId); }

    /// <summary>For tests: the rewarded video will answer watched.</summary>
    public void SetVideoWatched(bool watched) { m_videoWatched = watched; }

    /// <summary>For tests: the remove-ads purchase is owned.</summary>
    public void SetAdRemoved(bool removed) { IsAdRemovedByIAP = removed; }
}
