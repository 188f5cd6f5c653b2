/*
 * Runs the baby-food minigame as a step machine: the player picks milk, juice or gruel, and
 * MakingStep then moves through that food's steps to FeedBaby. The touch handlers OnDown, OnMove
 * and OnUp act on whatever the current step is. Update drives the timed work (milk temperature,
 * juice mixing, cooking, gruel mixing) and pushes progress values to FeedUIController. A step ends
 * when CurrentStepDone is called; it tidies the scene through FeedViewController and starts
 * GotoNextStep, which moves the step on and prepares the next one. Flags such as _chosed,
 * _couldShake and _isHeaterOn are shared by the handlers, Update and tween callbacks, so repeated
 * taps are ignored and completion callbacks act only once.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Feed manager.
/// </summary>
public class FeedManager : GamePageManager
{
	#region

    /// <summary>
    /// Keys passed to UnlockManager and to the video unlock popup to record whether gruel and juice
    /// are unlocked; milk is never checked against a key.
    /// </summary>
    public const string JUICE_CONTENT = "JuiceContent";
    public const string GRUEL_CONTENT = "GruelContent";

	/// <summary>
	/// Values are chosen so that (int)type * 10 is the step just before that food's first step:
	/// None gives -10 (ChooseFood is -9), MilkPowder gives 0 (ShowBottle is 1), FruitJuice gives 10
	/// (ShowMixer is 11) and Gruel gives 20 (ChooseVegetable is 21).
	/// </summary>
	public enum FoodType
	{
		None = -1,
		MilkPowder = 0,     // 奶粉
		FruitJuice,         // 果汁
		Gruel               // 米糊
	}

	/// <summary>
	/// GotoNextStep advances with ++, so each food's steps must stay consecutive. The gaps between
	/// the milk (1-5), juice (11-14) and gruel (21-25) runs are never entered, because HeatMilk,
	/// GetJuice and GetGruel jump straight to FeedBaby.
	/// </summary>
	public enum MakingStep
	{
		ChooseFood            = -9,
        ShowBottle            = 1,      // 预先步骤：显示奶瓶
		PutMilkPowder         = 2,      // 放奶粉
		GetWater              = 3,      // 倒水
		ShakeBottle           = 4,      // 摇奶
		HeatMilk              = 5,      // 热奶
		ShowMixer             = 11,     // 预先步骤：显示搅拌器
		ChooseFruit           = 12,     // 选水果
		MakeJuice             = 13,     // 果汁加工
		GetJuice              = 14,     // 倒果汁
		ChooseVegetable       = 21,     // 选蔬菜
		Cook                  = 22,     // 煮米糊
		PutInMixer            = 23,     // 放进搅拌机
		Mix                   = 24,     // 搅拌米糊
		GetGruel              = 25,     // 倒米糊
		FeedBaby              = 26,     // 喂宝宝
	}

	/// <summary>
	/// The max temperature.
	/// </summary>
	private const float MAX_TEMPERATURE = 1f;
	/// <summary>
	/// 奶的合适温度范围
	/// </summary>
	private const float MAX_SUITTEMPERATURE = 0.61f;
	/// <summary>
	/// Update treats the milk as ready only strictly between the two bounds. At 0.002 per frame
	/// from 0, the temperature enters the range after about 200 frames and passes the top after
	/// about 305.
	/// </summary>
	private const float MIN_SUITTEMPERATURE = 0.4f;
	/// <summary>
	/// Fruit mix time.
	/// </summary>
	public const float FRUIT_MIX_TIME = 5;

	/// <summary>
	/// Cooking time.
	/// </summary>
	public const float COOKING_TIME = 5;

	/// <summary>
	/// Gruel mix time.
	/// </summary>
	public const float GRUEL_MIX_TIME = 5;
		
	#endregion	

	/// <summary>
	/// The instance.
	/// </summary>
	public static FeedManager Instance;

	[Space]
	/// <summary>
	/// The view controller.
	/// </summary>
	public FeedViewController ViewController;
	/// <summary>
	/// The user i controller.
	/// </summary>
	public FeedUIController UIController;

	/// <summary>
	/// _progress and _elapseTime are shared by all timed steps, so each such step zeroes the ones
	/// it uses before it runs. _chosed, _couldClick and _couldOpen block repeated taps while an
	/// animation or choice is pending.
	/// </summary>
	private FoodType _currentType;
	private MakingStep _currentStep;
	private bool _couldClick;
	private bool _chosed;
	private bool _couldShake;
	private float _progress;
	private bool _lidOpened;
	private bool _boiling;
	private float _temperature;
	private bool _jucieDone;
	private bool _mixingJuice;
	private float _elapseTime;
	private bool _isHeaterOn;
	private bool _isHeating;
	private bool _isGruelMixerOn;
	private bool _mixingGruel;
	/// <summary>
	/// Starts true so the first tap in ShowBottle can open the cap.
	/// </summary>
	private bool _couldOpen = true;


	/////////////////////
	// ==== Public ==== //
	/// <summary>
	/// Gets the type of the current.
	/// </summary>
	/// <value>The type of the current.</value>
	public FoodType CurrentType
	{
		get
		{
			return _currentType;
		}
	}
	#region
	/// <summary>
	/// Gets the current step of the feed process.
	/// </summary>
	/// <value>The step of the current.</value>
	public MakingStep CurrentStep
	{
		get
		{
			return _currentStep;
		}
	}

	#endregion

	/// <summary>
	/// Reset the process.
	/// </summary>
	public void Reset()
	{
		_currentType        = FoodType.None;
		// -1 * 10 gives -10, one below ChooseFood, so the increment in GotoNextStep lands on
		// ChooseFood and the food choice is offered again.
		_currentStep        = (MakingStep)( (int)_currentType * 10 );
		StartCoroutine( GotoNextStep( 0 ) );
	}

	/// <summary>
	/// Currents the step done.
	/// </summary>
	public void CurrentStepDone( float delay, Action cb = null )
	{
		// RunDone waits delay seconds, runs cb if given, then finishes the step through the
		// overload without parameters.
		StartCoroutine( RunDone( delay, cb ) );
	}

	/// <summary>
	/// At FeedBaby the round is over, so the step is not advanced and the player is asked about
	/// another food. Otherwise, a few steps remove their scene objects before GotoNextStep runs.
	/// </summary>
	public void CurrentStepDone()
	{
		float delay = 0;
		if( _currentStep == MakingStep.FeedBaby )
		{
			UIController.ShowDoneBtn( true );
            ConfirmPopUpController.CreateAlert().Show("Do you wanna try another food?", (bool result) =>
            {
                if (result)
                {
                    // Accepting restarts at ChooseFood. Declining calls AllDone, which hides the
                    // done button and starts Loading with "Dressup".
                    Reset();
                }
                else
                {
                    UIController.AllDone();
                }
            });
		}
		else
		{
			switch( _currentStep )
			{
			case MakingStep.ShowBottle:
				ViewController.MoveMilkBottleToSide( true );
				break;
			case MakingStep.PutMilkPowder:
				ViewController.ShowMilkPowderCan( false );
				break;
			// HeatMilk is the last milk step, so the bowl is removed and the bottle is brought
			// back before FeedBaby. The step change then waits 2 seconds instead of starting at
			// once.
			case MakingStep.HeatMilk:
				ViewController.ShowBowl( false, ()=>
				{
					ViewController.MoveMilkBottleToSide( false );
					AudioManager.Instance.PlaySoundEffect("VO/kitchen/Give");
				});
				ViewController.StopGestureAnim();
				delay = 2f;
				break;
			case MakingStep.ChooseFruit:
				ViewController.HideAllArrow( false );
				break;
			}

			StartCoroutine( GotoNextStep( delay ) );
		}

	}


	/// <summary>
	/// 煮奶前准备
	/// </summary>
	public void PreBoilMilk()
	{
		// Temperature restarts at 0, and the rise in Update only begins once the thermograph has
		// finished sliding in.
		_temperature = 0;
		UIController.ShowThermograph( true, ()=>
		{
			_boiling = true;
		});
	}

	/// <summary>
	/// 煮完奶
	/// </summary>
	public void AfterBoilMilk()
	{
		// Stops the temperature rise in Update; the thermograph slides away with an empty
		// callback.
		_boiling = false;

		UIController.ShowThermograph( false, ()=>
		{
			
		});
	}

	/// <summary>
	/// Begins mix juice.
	/// </summary>
	public void BeginMixJuice()
	{
		// Starts the juice timer in Update; with FRUIT_MIX_TIME of 5, progress reaches 1 after 5
		// seconds.
		_mixingJuice = true;
		_elapseTime = 0;
		_progress = 0;
	}


	////////////////////////
	// ==== Unity api ==== //
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		Instance = this;
	}

	#region GamePageManager
	protected override void Init ()
	{
		Instance = this;
		// Both controllers are initialised before any step runs, because FeedUIController looks up
		// its child objects in Init.
		ViewController.Init();
		UIController.Init();

		_currentType        = FoodType.None;
		// Uses the same -10 start as Reset, but nothing advances here; StartGame does that after
		// the intro tip.
		_currentStep        = (MakingStep)( (int)_currentType * 10 );
	}

	private IEnumerator RunDone( float delay, Action cb)
	{
		yield return new WaitForSeconds( delay );
		if(cb!=null)
			cb();
		CurrentStepDone();
	}

	/// <summary>
	/// Used when the milk overheats: stops boiling, hides the thermograph and lets the view set the
	/// bottle up so heating can be tried again.
	/// </summary>
	private void ResetForBoil()
	{
		_boiling = false;
		UIController.ShowThermograph( false, null );
		ViewController.ResetForBoilMilk();
	}

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_baby_feed", !PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("Feed", () => {

            // RateusTime counts page entries only while GetRateused is false and the counter is
            // above 0. Values 1 to 5 are incremented; at 6 the popup is shown and the counter
            // returns to 1, so from 1 the popup appears on every sixth entry. A counter of 0 is
            // never changed here.
            if (!UnlockManager.instance.GetRateused())
            {
                int rateUsTime = PlayerPrefs.GetInt("RateusTime", 0);
                if (rateUsTime > 0)
                {
                    if (rateUsTime == 6)
                    {
                        RateUsPopUp rateus = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
                        rateus.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                        rateus.transform.localScale = Vector3.one;
                        rateus.transform.localPosition = Vector3.zero;
                        PlayerPrefs.SetInt("RateusTime", 1);
                        PlayerPrefs.Save();
                        rateus.OnClose = delegate{
                            StartGame();
                        };
                        // Skips the StartGame call below; the game starts when the popup closes
                        // instead.
                        return;
                    }
                    else
                    {
                        print("rateus time:" + rateUsTime);
                        PlayerPrefs.SetInt("RateusTime", ++rateUsTime);
                        PlayerPrefs.Save();
                    }                    
                }
            }
            StartGame();
        });
    }

    private void StartGame()
    {
        // ChooseFood starts only after the tip is dismissed, because _currentStep is still -10
        // from Init here.
        GameTipAlertPopController.CreateAlert().Show("Task 2 Babies are hungry,make food for them.", () => {
            StartCoroutine(GotoNextStep(0));
        });
    }

    protected override void OnUnlockContents()
    {
        
    }

    protected override void OnUnlockLevels()
    {
        ViewController.HideFoodLock();
    }

    void ShowVideoAlert( string id, Action cb )
    {
        // Builds the popup under the object tagged Canvas, at unit scale and centred. It is given
        // the content id and the callback, which is registered through SetVideoUnlockCallback.
        Transform popup = Instantiate( Resources.Load<Transform>( "MiniIapPopup" ) );
        popup.SetParent( GameObject.FindGameObjectWithTag( "Canvas" ).transform );
        popup.localScale = Vector3.one;
        popup.localPosition = Vector3.zero;
        IapPopUp iap = popup.GetComponent<IapPopUp>();
        iap.shopType = IapPopUp.IapShopType.Full_Level;
        iap.SetVideoUnlockCallback( id, cb );
    }
    #endregion
    
    private void OnDown( SpriteLayerInputManager.TouchEvent evt )
	{
        // A press that hit no object is ignored; every case below works on the pressed object's
        // transform.
        if( evt.pressObject == null)
        {
            return;
        }
        Transform trans = evt.pressObject.transform;
        switch( _currentStep )
        {
        case MakingStep.ChooseFood:
            // A locked food returns before _chosed is set, so the player can tap it again after
            // unlocking. A chosen food sets _chosed, so further taps are ignored until ChooseFood
            // is entered again.
            if( !_chosed && _couldClick)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/comm_pick"); 
                switch( trans.name )
                {
                case "Gruel":
                    {
                        if( UnlockManager.instance.GetFoodContentUnlockStatus( GRUEL_CONTENT ) )
                        {
                            ModuleManager.Instance.EnterModule("dailycare1.0_none_core_make_babyfood", false);
                            AudioManager.Instance.PlaySoundEffect("VO/Kitchen/Gruel");
                        }
                        else
                        {
                            // The unlock callback clears the lock overlay and saves the unlock,
                            // but it does not choose the food.
                            ShowVideoAlert( GRUEL_CONTENT, delegate
                            {
                                trans.FindChild( "lock" ).gameObject.SetActive( false );
                                UnlockManager.instance.SaveFoodContentUnlock( GRUEL_CONTENT );
                            } );
                            return;
                        }
                    }
                    break;
                case "Juice":
                    {
                        if( UnlockManager.instance.GetFoodContentUnlockStatus( JUICE_CONTENT ) )
                        {
                            ModuleManager.Instance.EnterModule("dailycare1.0_none_core_make_juice", false);
                            AudioManager.Instance.PlaySoundEffect("VO/Kitchen/juice");
                        }
                        else
                        {
                            ShowVideoAlert( JUICE_CONTENT, delegate
                            {
                                trans.FindChild( "lock" ).gameObject.SetActive( false );
                                UnlockManager.instance.SaveFoodContentUnlock( JUICE_CONTENT );
                            } );
                            return;
                        }
                    }
                    break;
                case "Milk":
                    {
                        ModuleManager.Instance.EnterModule("dailycare1.0_none_core_make_milk", false);
                        AudioManager.Instance.PlaySoundEffect("VO/Kitchen/Milk");
                    }
                    break;
                }
                
                _chosed = true;
                // The food type is set only after the choose animation ends. Its step base then
                // puts GotoNextStep on that food's first step: for Juice, 1 * 10 = 10, incremented
                // to ShowMixer (11).
                ViewController.AfterChooseFood( trans, ()=> 
                {
                    switch( trans.name )
                    {
                    case "Gruel":
                        {
                            _currentType = FoodType.Gruel;
                        }
                        break;
                    case "Juice":
                        {
                            _currentType = FoodType.FruitJuice;
                        }
                        break;
                    case "Milk":
                        {
                            _currentType = FoodType.MilkPowder;
                        }
                        break;
                    }

                    _currentStep = (MakingStep)( (int)_currentType * 10 );
                    StartCoroutine( GotoNextStep( 0 ) );
                } );
            }
            break;

        case MakingStep.ShowBottle:
            // Blocks new taps until the cap animation reports back.
            if( _couldOpen )
            {
                _couldOpen = false;
                ViewController.OpenBottleCap( trans, ()=> 
                {
					_couldOpen = true;
				} );
            }
            break;

		case MakingStep.ShakeBottle:
			// The first tap picks the bottle and resets progress. Dragging counts as shaking only
			// once ChooseBottle's animation has finished.
			if( !_chosed )
			{
				_chosed = true;
                AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
				ViewController.ChooseBottle( trans, ()=> 
				{
					_couldShake = true;
				} );
				UIController.ShowProgress( true );
				_progress = 0;
			}
			break;

		case MakingStep.HeatMilk:
			{
				ViewController.GetBottleOutofHotWater( trans );
			}
			break;

		case MakingStep.ShowMixer:
			{
                AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
				ViewController.DealJuiceMixerLid( true, trans );
			}
			break;

		case MakingStep.ChooseFruit:
			{
				ViewController.PrePutLidBack();
			}
			break;
			
		case MakingStep.MakeJuice:
			{
				// Before the juice is done, a tap starts the mixer and shows the bar; after Update
				// marks it done, a tap switches the mixer off.
				if( !_jucieDone )
				{
					ViewController.TurnOnJucieMixer();
					UIController.ShowProgress( true );
				}
				else
				{
					ViewController.TurnOffJucieMixer();
				}
			}
			break;

		case MakingStep.ChooseVegetable:
			if( !_chosed )
			{
				_chosed = true;
                AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
				ViewController.ChooseVegetable( trans );
			}
			break;

		case MakingStep.Cook:
			{
				// The first tap starts heating and shows the bar, and taps during heating are
				// ignored. Once Update's timer clears _isHeating, a tap switches the heater off
				// and hides the bar; this handler never changes the step.
				if( !_isHeaterOn )
				{
					_isHeating = true;
					UIController.ShowProgress( true );
					ViewController.TurnOnHeater();
					_isHeaterOn = true;
				}
				else if( _isHeaterOn && !_isHeating )
				{
					ViewController.TurnOffHeater();
					UIController.ShowProgress( false );
				}
			}
			break;

		case MakingStep.PutInMixer:
			// Only the object named lid reacts, and only once per PutInMixer step; _lidOpened is
			// cleared when that step begins.
			if( trans.name.CompareTo( "lid" ) == 0 && !_lidOpened )
			{
				_lidOpened = true;
                AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
				ViewController.OpenGruelMixerLid( trans, ()=> 
				{
                    ViewController.PreAddVegetableToMixer();
				} );
			}
			break;

		case MakingStep.Mix:
			{
				// Follows the same pattern as Cook: first tap starts the timed mix, taps during it
				// are ignored, and a tap after Update clears _mixingGruel switches the mixer off.
				if( !_isGruelMixerOn )
				{
					_isGruelMixerOn = true;
					UIController.ShowProgress( true );
					ViewController.TurnOnGruelMixer();
					_mixingGruel = true;
				}
				else if( _isGruelMixerOn && !_mixingGruel )
				{
					ViewController.TurnOffGruelMixer();
					UIController.ShowProgress( false );
				}
			}
			break;

		case MakingStep.GetGruel:
			{
                AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
				ViewController.OpenGruelMixerLid( trans, ()=> 
				{
					ViewController.PrePourGruelToBowl();
				} );
			}
			break;
		}
	}

	private void OnMove( SpriteLayerInputManager.TouchEvent evt )
	{
        if (evt.pressObject == null)
        {
            return;
        }
        switch ( _currentStep )
        {
		case MakingStep.ShakeBottle:
			{
				if( _couldShake )
				{
					// Each move event while shaking adds 0.005, so about 200 move events fill the
					// bar.
					_progress += 0.005f;
					UIController.SetProgress( _progress, ()=> 
					{
						// SetProgress can complete again on later moves, so _couldShake makes the
						// finish run once. Clearing _chosed and _couldShake stops any further
						// shaking from counting.
						if( _couldShake )
						{
							_chosed = false;
							_couldShake = false; 
							ViewController.AfterShakeBottle( evt.pressObject.transform );
							UIController.ShowProgress( false );
						}
					} );
					ViewController.ShakeBottle( evt.pressObject.transform );
				}
			}
			break;
		}
	}

	private void OnUp( SpriteLayerInputManager.TouchEvent evt )
	{
        if (evt.pressObject == null)
        {
            return;
        }
		switch ( _currentStep )
		{
		case MakingStep.ShakeBottle:
			{
				// Releasing stops the shake animation but keeps _progress, so the next drag
				// continues from the same point.
				if( _couldShake )
				{
					ViewController.StopShakeBottle( evt.pressObject.transform );
				}
			}
			break;
		}
	}

	private IEnumerator GotoNextStep( float delay )
	{
		yield return new WaitForSeconds( delay );
		// The last step of each food jumps to FeedBaby and every other step moves up by one; the
		// switch below resets the flags of the new step and prepares its objects. For example,
		// ShakeBottle (4) becomes HeatMilk (5), and HeatMilk (5) becomes FeedBaby (26).
		if( _currentStep == MakingStep.HeatMilk || _currentStep == MakingStep.GetJuice || _currentStep == MakingStep.GetGruel)
		{
			_currentStep = MakingStep.FeedBaby;
		}
		else
		{
			_currentStep++;
		}

		switch( _currentStep )
		{
		case MakingStep.ChooseFood:
			{
                _chosed = false;
				// Stays false until the choose animation ends, so taps made during it are ignored.
				_couldClick = false;
                AudioManager.Instance.PlaySoundEffect("VO/kitchen/Oh");
				ViewController.PreChooseFood( ()=> 
				{
					_couldClick = true;
				} );
			}
			break;


		case MakingStep.ShowBottle:
			{
				ViewController.ShowMilkBottle( true, ()=> 
				{
					ViewController.ShowMilkBottleArrow();
				} );
			}
			break;

		case MakingStep.PutMilkPowder:
			{
                AudioManager.Instance.PlaySoundEffect("VO/Kitchen/milkpowder");
				ViewController.ShowMilkPowderCan( true, ()=> 
				{
					ViewController.PreScoopPowder();
				} );
			}
			break;

		case MakingStep.GetWater:
			{
				ViewController.ShowWaterBottle( true, ()=> 
				{
					ViewController.PrePourWater();
				} );
			}
			break;

		case MakingStep.ShakeBottle:
			{
				_chosed = false;
                AudioManager.Instance.PlaySoundEffect("VO/Kitchen/Mix");
				ViewController.PreShakeBottle();
			}
			break;

		case MakingStep.HeatMilk:
			{
				ViewController.ShowKettle( true );
				ViewController.ShowBowl( true, ()=> 
				{
					ViewController.PrePourHotWater();
				} );
			}
			break;

		case MakingStep.ShowMixer:
			{
				ViewController.ShowJuiceMixer( true, ()=> 
				{
					ViewController.PreUseJuiceMixer();
				} );
			}
			break;


		case MakingStep.ChooseFruit:
			{
                AudioManager.Instance.PlaySoundEffect("VO/kitchen/Choosefruit");
				ViewController.PreAddFruit();
			}
			break;



		case MakingStep.MakeJuice:
			{
				// Cleared so that the first tap in MakeJuice turns the mixer on.
				_jucieDone = false;
				ViewController.PreUseSwitch();
			}
			break;


		case MakingStep.GetJuice:
			{
				ViewController.ShowCup( true, ()=> 
				{
					ViewController.PrePourJuiceToCup();
				} );
			}
			break;


		case MakingStep.ChooseVegetable:
			{
				_chosed = false;
                AudioManager.Instance.PlaySoundEffect("VO/kitchen/Choosevegetable");
				ViewController.ShowVegetables();
			}
			break;



		case MakingStep.Cook:
			{
				// Heater flags and shared timers are cleared so the first tap in Cook starts a
				// fresh 5-second heat.
				_isHeaterOn = false;
				_isHeating = false;
				_progress = 0;
				_elapseTime = 0;
				ViewController.PrePutVegetableInPot();
			}
			break;

		case MakingStep.PutInMixer:
			{
				_lidOpened = false;
                AudioManager.Instance.PlaySoundEffect("VO/kitchen/Make");
				ViewController.ShowGruelMixer( true, ()=> 
				{
					ViewController.PreUseGruelMixerLid();
				} );
			}
			break;

		case MakingStep.Mix:
			{
				// Mixer flags and shared timers are cleared so the first tap in Mix starts a fresh
				// 5-second mix.
				_isGruelMixerOn = false;
				_mixingGruel = false;
				_progress = 0;
				_elapseTime = 0;
				ViewController.PreMixing();
			}
			break;

		case MakingStep.GetGruel:
			{
				ViewController.PreUseGruelMixerLid();
			}
			break;

		case MakingStep.FeedBaby:
			{
				ViewController.PreFeedBaby();
			}
			break;
		}
	}

	/// <summary>
	/// Only one timed activity advances per frame, checked in the order boiling, juice, cooking,
	/// gruel. Temperature rises by a fixed amount per frame, while the other three use
	/// Time.deltaTime and so run in seconds.
	/// </summary>
	void Update()
	{
		// 奶温度上升
		if( _boiling )
		{
			_temperature += 0.002f;
			_temperature = _temperature > MAX_TEMPERATURE ? MAX_TEMPERATURE : _temperature;
			UIController.SetTemperature( _temperature );
			// Inside the window the view is told every frame to prompt taking the bottle out. Past
			// 0.61, boiling stops at once, and ResetForBoil runs after the alert closes. Exactly
			// 0.4 or exactly 0.61 matches neither branch.
			if( _temperature > MIN_SUITTEMPERATURE && _temperature < MAX_SUITTEMPERATURE )
			{
				ViewController.PromptGetBottleOutOfHotWater();
			}
			else if( _temperature > MAX_SUITTEMPERATURE)
			{
                GameTipAlertPopController.CreateAlert().Show("The milk is too hot to feed baby, let's do it again.", () => {
                    ResetForBoil();
                });

				_boiling = false;
				ViewController.StopPromptGetBottleOutOfHotWater();
			}
		}
		// 果汁搅拌
		else if( _mixingJuice )
		{
			_elapseTime += Time.deltaTime;
			// For example, after 2.5 s, 2.5 / 5 = 0.5, which is half the bar. The completion
			// callback can arrive on several frames, so _mixingJuice makes the finish run once.
			_progress = _elapseTime / FRUIT_MIX_TIME;

			ViewController.MakingJuice( _progress );
			UIController.SetProgress( _progress, ()=> 
			{
				if( _mixingJuice )
				{
					UIController.ShowProgress( false );
					_mixingJuice = false;
					_jucieDone = true;
					ViewController.AfterMixingDone();
				}
			} );
		}
		// 煮甜品
		else if( _isHeating )
		{
			_elapseTime += Time.deltaTime;
			_progress = _elapseTime / COOKING_TIME;
			UIController.SetProgress( _progress, ()=> 
			{
				// _isHeating makes the finish run once even if several progress tweens complete.
				if( _isHeating )
				{
					_isHeating = false;
					ViewController.PreTurnOffHeater();
				}
			} );
		}
		// 搅拌米糊
		else if( _mixingGruel )
		{
			_elapseTime += Time.deltaTime;
			_progress = _elapseTime / GRUEL_MIX_TIME;

			ViewController.MixingSauce( _progress );
			UIController.SetProgress( _progress, ()=> 
			{
				// _mixingGruel makes the finish run once even if several progress tweens complete.
				if( _mixingGruel )
				{
					_mixingGruel = false;
					ViewController.PreTurnOffMixer();
				}
			} );
		}
	}
}
