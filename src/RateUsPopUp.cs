using UnityEngine;
using System;

/// <summary>
/// Asks for a rating. Either button closes it: OnClose runs, if one was given, and the pop-up is
/// destroyed.
/// </summary>
public class RateUsPopUp : MonoBehaviour
{
    public Action OnClose;

    /// <summary>
    /// Saves the rate-us flag, so that no page asks again, and opens the game's page in the store.
    /// </summary>
    public void OnClickRate()
    {
        UnlockManager.instance.SaveRateused();
        PluginManager.Instance.OpenStorePage();
        OnClickClose();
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
