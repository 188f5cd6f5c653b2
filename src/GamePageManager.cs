using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The base of every page: loads the page's images, then calls Init while the loading screen still
/// covers the scene, then OnLoadingRemoved once it has gone. Driven from Start, since pages declare
/// their own Awake and Update.
/// </summary>
public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    // The voice started last by PlayAudio, so the next one can cut it off.
    string m_voiceId;

    protected abstract void Init();
    protected abstract void OnLoadingRemoved();
    protected virtual void OnUnlockContents() { }
    protected virtual void OnUnlockLevels() { }

    IEnumerator Start()
    {
        gamePageInstance = this;

        yield return LoadCache();
        Init();

        // The Loading that brought the page removes itself once the scene is up.
        while (Loading.current != null)
            yield return null;
        OnLoadingRemoved();
    }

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

    /// <summary>
    /// Plays a baby voice; with interrupt the voice played before stops.
    /// </summary>
    public void PlayAudio(string path, bool interrupt)
    {
        if (interrupt)
            AudioManager.Instance.StopMusicByGUID(m_voiceId);
        m_voiceId = AudioManager.Instance.PlayMusic(path, 1f, false, false);
    }

    /// <summary>
    /// A random baby voice, a second later, as the story plays them.
    /// </summary>
    public void PlayRandomSound()
    {
        AudioManager.Instance.PlaySoundEffect(RandomVoice(), 1f, 1f);
    }

    public void PlayRandomSoundImmediately()
    {
        AudioManager.Instance.PlaySoundEffect(RandomVoice());
    }

    /// <summary>
    /// The baby laughs when a new item lands.
    /// </summary>
    public void PlayRandomSoundEffect()
    {
        AudioManager.Instance.PlaySoundEffect("Voices/laughing_" + UnityEngine.Random.Range(1, 4));
    }

    string RandomVoice()
    {
        return "Voices/common " + UnityEngine.Random.Range(1, 9);
    }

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
