/*
 * Runs the bedtime scene. Once loading ends, it records module entry and passes through the scene
 * lock and a rate-us counter kept in PlayerPrefs, then shows the task tip and the first drag hint.
 * Diaper changing is a second view reached by sliding a shared container sideways.
 * StartChangeDiaper slides it out and BackView slides it back, with the UI controller's bars
 * hidden and re-shown around each move.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BedTimeManager : GamePageManager 
{
	public static BedTimeManager Instance;

	[Space]
	public BedTimeUIController uiController;
	public BedTimeViewController viewController;
	public DiaperViewController diaperViewController;

	public Transform container;

	void Awake()
	{
		// The static reference always points at the most recently awakened instance.
		Instance = this;
	}

	protected override void Init ()
	{
		viewController.StartCoroutine (viewController.Init ());
	}


	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_core_baby_sleep", !PluginManager.Instance.IsAdRemovedByIAP);


		// add lock
		ShowSceneLock ("BedTime", () => {
			// rateus
			if(!UnlockManager.instance.GetRateused())
			{
				// A stored value of 0 leaves the counter untouched. From 1 it climbs by one per
				// visit, and at 6 the popup shows and the counter resets to 1: visits at 1, 2, 3,
				// 4 and 5 pass, and the visit at 6 shows it.
				int rateUsTime = PlayerPrefs.GetInt("RateusTime", 0);
				if(rateUsTime > 0)
				{
					if(rateUsTime == 6)
					{
						RateUsPopUp popup = Instantiate (Resources.Load<RateUsPopUp> ("RateUsPopUp"));
						popup.transform.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
						popup.transform.localScale = Vector3.one;
						popup.transform.localPosition = Vector3.zero;

						PlayerPrefs.SetInt ("RateusTime", 1);
						PlayerPrefs.Save ();

						// On this path the game starts only once the popup is closed.
						popup.OnClose = () => {
							StartGame();
						};
					}
					else
					{
						print ("rateus time:" + rateUsTime);
						PlayerPrefs.SetInt ("RateusTime", ++rateUsTime);
						PlayerPrefs.Save ();

						StartGame();
					}
				}
				else
				{
					StartGame();
				}
			}
			else
			{
				StartGame();
			}
		});
	}

	void StartGame()
	{		
		GameTipAlertPopController.CreateAlert ().Show ("Task 4 Coax the babies to sleep.", () => {
			viewController.ShowIKDragTip();
			AudioManager.Instance.PlaySoundEffect("VO/bedroom/1 - They slept like angles", 1.0f, 0.5f);
		});
	}

	public void StartChangeDiaper(bool boyOrGirl)
	{
		uiController.HideBottomBar ();

		diaperViewController.Init (boyOrGirl);

		// Sliding the container to x = -11.2 over 2.5 s, after a 0.5 s delay, brings the diaper
		// view in, and diaper play starts only when the slide finishes.
		container.DOLocalMoveX (-11.2f, 2.5f).SetDelay(0.5f).SetEase (Ease.InOutCubic).OnComplete(()=>{
			diaperViewController.StartGame ();
		});
	}

	public void BackView()
	{
		viewController.StartCoroutine (viewController.RandomCry (12));
		container.DOLocalMoveX (0, 2.5f).SetDelay(0.5f).SetEase (Ease.InOutCubic).OnComplete (() => {
			uiController.ShowFirstIconBar ();
			uiController.ShowSecondIconBar (null);

		});
	}

	protected override void OnUnlockContents ()
	{
		uiController.UnlockIcons ();
	}

	protected override void OnUnlockLevels ()
	{
		uiController.UnlockLevels ();
	}
}
