using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issues 4 and 5.
public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    protected abstract void Init();
    protected abstract void OnLoadingRemoved();
    protected virtual void OnUnlockContents() { }
    protected virtual void OnUnlockLevels() { }

    /// <summary>
    /// An open scene calls back at once. A locked one offers the levels purchase and calls back
    /// once the pop-up closes on an unlock; closed without one, it leads home.
    /// </summary>
    public void ShowSceneLock(string sceneId, Action onUnlocked)
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(sceneId))
        {
            onUnlocked();
            return;
        }
        IapPopUp.Create("IapPopUp", IapPopUp.IapShopType.Full_Level).OnClose = () =>
        {
            if (UnlockManager.instance.GetMapSceneUnlockStatus(sceneId))
            {
                onUnlocked();
            }
            else
            {
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "HomePage";
            }
        };
    }
    public void PlayAudio(string path, bool interrupt) { throw new NotImplementedException(); }
    public void PlayRandomSound() { throw new NotImplementedException(); }
    public void PlayRandomSoundImmediately() { throw new NotImplementedException(); }
    public void PlayRandomSoundEffect() { throw new NotImplementedException(); }

    /// <summary>
    /// A purchase reaches the open page: decorations its OnUnlockContents, levels its
    /// OnUnlockLevels.
    /// </summary>
    public static void OnPurchased(IapPopUp.IapShopType shopType)
    {
        if (!gamePageInstance)
        {
            return;
        }
        if (shopType == IapPopUp.IapShopType.Full_Decora)
        {
            gamePageInstance.OnUnlockContents();
        }
        else
        {
            gamePageInstance.OnUnlockLevels();
        }
    }
}
