/*
 * Runs the dressup page through a static Instance. Once the loading screen is removed it enters
 * the module and waits for the scene lock, may show a rate-us popup, and then starts the game tip
 * that reveals the UI.
 */
using UnityEngine;

public class DressupManager : GamePageManager
{

    public static DressupManager Instance;

    [Space]
    public DressupUIController uiController;
    public DressupViewController viewController;

    void Awake()
    {
        // The most recently awakened DressupManager becomes Instance.
        Instance = this;
    }

    protected override void Init()
    {

    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_baby_dressup", !PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("Dressup", () =>
        {
            if(!UnlockManager.instance.GetRateused()){
                int rateUsTime = PlayerPrefs.GetInt("RateusTime",0);
                // A stored count of 0 leaves counting off. From 1, each entry adds one, and at 6
                // the popup shows and the count resets to 1: counts 1 to 5 reach 6 over five
                // entries, and the sixth entry shows the popup.
                if(rateUsTime>0){
                    //Time to Rate US

                    if(rateUsTime==6){
                        RateUsPopUp pop = GameObject.Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
                        // Needs an object tagged Canvas in the scene; StartGame is deferred to the
                        // popup's OnClose, hence the early return.
                        pop.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                        pop.transform.localScale = Vector3.one;
                        pop.transform.localPosition= Vector3.zero;
                        PlayerPrefs.SetInt("RateusTime",1);
                        PlayerPrefs.Save();
                        pop.OnClose = ()=>    {
                            StartGame();
                        };

                        return;
                    }
                    else
                    {
                        print("rateus time:"+rateUsTime);
                        PlayerPrefs.SetInt("RateusTime",++rateUsTime);
                        PlayerPrefs.Save();
                    }
                }
            }
            StartGame();
        });
    }

    void StartGame()
    {
        GameTipAlertPopController.CreateAlert().Show("Task 3 Style the babies~Make them happy.", () =>
        {
            uiController.ShowFinishBtn();
            uiController.ShowFirstIconBar();
        });
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockIcons();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }
}
