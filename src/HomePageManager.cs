/*
 * Runs the home screen. Once the loading screen is gone it enters the home module, waits six
 * seconds, then starts the title music and slides in the side buttons. Escape asks for
 * confirmation before quitting.
 */
using UnityEngine;
using System.Collections;

public class HomePageManager : GamePageManager {

	public HomePageUIController uiController;
	
	protected override void Init ()
	{
        
    }
	
	#region Callback from parent
	protected override void OnLoadingRemoved ()
	{
		// The second argument is true only while ads have not been removed by an in-app purchase.
		ModuleManager.Instance.EnterModule ("dailycare1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);

        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(6);

        AudioManager.Instance.PlayMusic("UI/title");
        uiController.ShowOtherButtons();
    }
	#endregion

	void Update()
    {
        if (Loading.current != null)
            return;

        // Checking for an existing popup instance keeps repeated Escape presses from stacking
        // several quit dialogs.
        if(Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            ConfirmPopUpController _alert = ConfirmPopUpController.CreateAlert();
            _alert.Show("Are you sure you want to quit this game?",
                (result) =>
                {
                    if (result)
                        PluginManager.Instance.QuitGame();
                });
        }
    }
}
