/*
 * Starts the app: it sets the frame rate and touch mode, picks the in-app purchase ids for the
 * running store and copies them into UnlockManager. It then enters a module, applies the saved
 * audio volume and, after a short wait, creates the loading screen that goes to HomePage.
 */
using UnityEngine;
using System.Collections;

public class LaunchManager : MonoBehaviour
{
    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;
    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;
    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;
    [HeaderAttribute("Other")]
    [Range(.1f, 1f)]
    public float bgVolume = 1f;

    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        // The iOS ids are the default; Trim removes stray spaces typed in the Inspector.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();

        if (Application.platform == RuntimePlatform.Android)
        {
            int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            // A platform code of 32 selects the Google Play ids; on Android, any other code
            // selects the Amazon ids.
            if (platformCode == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }


        yield return new WaitForSeconds(0.12f);

        ModuleManager.Instance.EnterModule("dailycare1.0_studio", false);

        // The saved int defaults to 1, so sound is on unless the setting was stored as 0.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;

        yield return new WaitForSeconds(4f);
        // The loading prefab is created after about 4.12 seconds of waiting in total.
        Loading loading = Instantiate<Loading>(Resources.Load<Loading>("Loading2"));
        loading.showLoadingAlways = false;
        loading.nextScene = "HomePage";

    }
}
