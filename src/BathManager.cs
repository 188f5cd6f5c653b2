/*
 * Runs the baby bath mini-game as a fixed sequence of steps. Each step is started by GetToNextStep
 * and ended by CurrentStepDone, which clears that step's UI and schedules the next advance.
 * Clicks, presses and drags arrive through OnClick, OnDown and OnMove and act only on the step
 * currently active. During the water step, tap clicks set the tap state and Update fills the tub
 * frame by frame while moving a temperature value. The whole sequence runs twice, once for each
 * baby, before AllDone ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;

public class BathManager : GamePageManager
{
    /// <summary>
    /// The order of the members matters: GetToNextStep moves forward by incrementing the value, and
    /// OnClick1stItem casts a button index straight to this type.
    /// </summary>
    public enum BathStep
    {
        None = -1,
        CleanTub,
        ChangeTub,
        SetWaterTemperature,
        ChangeToy,
        PlaceBaby,
        WashHair,
        WashBubble,
        Bath,
        ChangeBlanket,
        TakeBady,
        Packbady
    }

    public enum TapState
    {
        Stop,
        Hot,
        Cold
    }

    public enum WaterState
    {
        Suitable,
        TooCold,
        TooHot
    }

    /// <summary>
    /// Temperature runs from -1 to 1, and only the band from -0.22 to 0.22 counts as suitable;
    /// MOVE_DIS is how far the background moves for each drag event.
    /// </summary>
    private const float MAX_SPEED = 0.005f;
    private const float MAX_POSITIVE_TEMPERATURE = 1f;
    private const float MIN_NEGATIVE_TEMPERATURE = -1f;
    private const float MAX_SUITABLE_TEMPERTURE = 0.22f;
    private const float MIN_SUITABLE_TEMPERTURE = -0.22f;
    private const float MOVE_DIS = 0.2f;

    public static BathManager Instance;
    [Space]
    public BathViewController ViewController;
    public BathUIController UIController;

    private BathStep _currentStep;

    private bool _isWashHair = true;
    /// <summary>
    /// The value starts at the cold end of the range, so filling always begins too cold and the hot
    /// tap must be used to reach the suitable band.
    /// </summary>
    private float _currentTemperature = MIN_NEGATIVE_TEMPERATURE;

    private bool _arrowShowing;
    private bool _isBoy;

    /// <summary>
    /// Counts finished TakeBady steps; a count of 1 sends Packbady back to TakeBady for the second
    /// baby.
    /// </summary>
    private int _takeBabyTimes;

    public bool HaveDealedOneBaby;
    public bool AllDone;

    private bool _pouringWater;

    // for set water temperature
    private TapState _currentTapState;
    private TapState _lastTapState;
    private WaterState _currentWaterState;
    private bool _isShowingTapArrow;
    private bool _couldShowTapArrow;
    private bool _isShowingSteam;
    private bool _shouldImpound;
    private float _currentWaterProgress;
    private float _speed;
    private float _acceleration = 0.00005f;
    /// <summary>
    /// Keyed by tap object name and true while that tap's turning animation plays, so repeated
    /// clicks on the same tap are ignored until it finishes.
    /// </summary>
    private Dictionary<string,bool> _tapTurning = new Dictionary<string, bool>();
    private bool _needResetSpeed;
    private bool _setWaterTemperatureDone;

    // for take baby
    private Vector3 _lastPosition;
    private bool _isDragging;
    private bool _voPlayed;
    private bool _isPlayingToySound;

    void Awake()
    {
        Instance = this;
    }

    public bool IsWashHair
    {
        get { return _isWashHair; }
    }

    public BathStep CurrentStep
    {
        get { return _currentStep; }
    }

    protected override void Init()
    {
        // Instance is set here as well as in Awake, so it points at this object whichever runs
        // first.
        Instance = this;

        ViewController.Init(cacheTexture2D["Bath/bathtub_dirty.png"]);

        // GetToNextStep increments the step, so starting from None makes the first advance land on
        // CleanTub.
        _currentStep = BathStep.None;
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_baby_bath", !PluginManager.Instance.IsAdRemovedByIAP);

        if (!UnlockManager.instance.GetRateused())
        {
            // The stored count is only advanced once it is above 0; a count of 0 is left as it is.
            // For example, 5 is stored as 6 and the game starts, and on the next visit 6 shows the
            // popup and stores 1.
            int rateUsTime = PlayerPrefs.GetInt("RateusTime", 0);
            if (rateUsTime > 0)
            {
                if (rateUsTime == 6)
                {
                    RateUsPopUp rateUspop = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
                    rateUspop.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                    rateUspop.transform.localScale = Vector3.one;
                    rateUspop.transform.localPosition = Vector3.zero;
                    PlayerPrefs.SetInt("RateusTime",1);
                    PlayerPrefs.Save();
                    rateUspop.OnClose = ()=>
                    {
                        StartGame();
                    };
                    // With the popup showing, the game starts from the popup's close callback
                    // rather than straight away.
                    return;
                } else {
                    print("rateus time:" + rateUsTime);
                    PlayerPrefs.SetInt("RateusTime", ++rateUsTime);
                    PlayerPrefs.Save();
                }
            }
        }
        StartGame();
    }

    private void StartGame()
    {
        GameTipAlertPopController.CreateAlert().Show("Task 1 Clean up the bath tub and help the baby take a nice shower~", ()=>
        {
            // A delay of 0 moves from None to CleanTub as soon as the alert's callback runs.
            StartCoroutine(GetToNextStep(0));
        });
    }

    protected override void OnUnlockContents()
    {
        UIController.UnlockIcons();
    }

    protected override void OnUnlockLevels()
    {
        
    }

    /// <summary>
    /// Only the four steps below can be restarted; any other step is left as it is.
    /// </summary>
    public void Reset()
    {
        switch (_currentStep)
        {
            case BathStep.ChangeTub:
                ViewController.ChangeTub(8);
                UIController.ResetBathubIcons();
                break;
            case BathStep.SetWaterTemperature:
                // Besides showing the first tap arrow, InitForSetWaterTemperature puts
                // temperature, fill level, speed and tap states back to their starting values.
                UIController.ShowTapArrow(true, 0);
                InitForSetWaterTemperature();
                break;
            case BathStep.ChangeToy:
                UIController.ResetToyIcons();
                ViewController.ResetToy();
                break;
            case BathStep.ChangeBlanket:
                ViewController.ChangeBlanket(1);
                UIController.ResetBlanketIcons();
                break;
        }
    }

    public void InitForSetWaterTemperature()
    {
        _currentTapState = TapState.Stop;
        _lastTapState = TapState.Stop;
        _currentWaterState = WaterState.Suitable;
        _isShowingTapArrow = false;
        _couldShowTapArrow = false;
        _shouldImpound = false;
        _currentWaterProgress = 0;
        _currentTemperature = MIN_NEGATIVE_TEMPERATURE;
        _speed = 0;
        _acceleration = 0.00005f;
        _needResetSpeed = false;
        UIController.SetTemperature(_currentTemperature);
        UIController.SetScale(0);
        ViewController.ResetWater();
    }

    public void OnClick1stItem(int index)
    {
        if (_arrowShowing)
        {
            UIController.ShowArrow(false);
            _arrowShowing = false;
        }
        // Button indexes above 8 are shifted down by one before the cast, so both 8 and 9 give
        // ChangeBlanket (8). The second panel opens only when the result matches the current step.
        index = index > 8 ? index - 1 : index;
        BathManager.BathStep s = (BathManager.BathStep) index;

        if (s == Instance.CurrentStep)
        {
            UIController.Show2ndSelectPanel(s);
        }
    }

    public void ShowGesture(bool isBoy)
    {
        if (_currentStep == BathStep.PlaceBaby)
        {
            UIController.ShowPlaceBabyGesture(isBoy);
        }
        else if(_currentStep == BathStep.TakeBady)
        {
            UIController.ShowTakeBabyGesture(isBoy);
        }
    }

    public void HideGesture()
    {
        UIController.HideGesture();
    }

    public void ShowDoneBtnArrow(bool isShow)
    {
        UIController.ShowArrowAtDoneBtn(isShow);
    }

    IEnumerator ResetChecker()
    {
        yield return new WaitForSeconds(0.5f);
        _isPlayingToySound = false;
    }

    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pointerOnObject == null)
        {
            return;
        }
        var name = evt.pointerOnObject.name;
        // Tapping the toy plays its sound at most once in any 0.5 second window; ResetChecker
        // clears the flag.
        if (!_isPlayingToySound && name.CompareTo("bathtub_toy") == 0)
        {
            ViewController.ClickToy(evt.pointerOnObject.transform);
            _isPlayingToySound = true;
            StartCoroutine(ResetChecker());
        }
        switch (_currentStep)
        {
            case BathStep.SetWaterTemperature:
            {
                // A tap that is still turning ignores clicks, so a double tap cannot flip the
                // state twice during one animation.
                if (_tapTurning.ContainsKey(name) && _tapTurning[name])
                {
                    return;
                }
                AudioManager.Instance.PlaySoundEffect("Tools/TurnSwitch");

                UIController.ShowTapArrow(false, 0);
                _isShowingTapArrow = false;
                
                // Once the tub is full at a good temperature, the next tap click ends the step and
                // only turns the switch.
                if (_setWaterTemperatureDone)
                {
                    CurrentStepDone();
                    _tapTurning[name] = true;
                    ViewController.RotateSwitch(evt.pointerOnObject.transform, ()=>
                    {
                        _tapTurning[name] = false;
                    });
                    return;
                }

                // Clicking the tap that is already running stops it; clicking the other tap, or a
                // tap when both are stopped, makes the clicked one the only running tap.
                _lastTapState = _currentTapState;
                var isHot = name.Contains("hot");
                if ((isHot && _currentTapState == TapState.Hot) || (!isHot && _currentTapState == TapState.Cold))
                {
                    if (_lastTapState != TapState.Stop)
                    {
                        // Filling stops 0.5 seconds after the tap is turned off, so the fill level
                        // keeps rising for that short time while the temperature stays where it
                        // is.
                        StartCoroutine(SetImpoundState(false));
                    }
                    _currentTapState = TapState.Stop;
                    AudioManager.Instance.StopMusicByPath("Tools/water", 0.5f);
                    ViewController.ShowPouringWater(false);
                }
                else
                {
                    // Switching straight from hot to cold leaves filling running; filling is only
                    // scheduled to start when coming from a stopped tap.
                    if (_lastTapState == TapState.Stop)
                    {
                        StartCoroutine(SetImpoundState(true));
                    }

                    _currentTapState = isHot ? TapState.Hot : TapState.Cold;


                    AudioManager.Instance.PlayMusic("Tools/water", 1, true, false);
                    ViewController.ShowPouringWater(true);
                }
                // Any change of tap state sets the speed back to 0 on the next frame, so the new
                // direction starts slowly again.
                if (_lastTapState != _currentTapState)
                {
                    _needResetSpeed = true;
                }
                _tapTurning[name] = true;
                ViewController.RotateSwitch(evt.pointerOnObject.transform, ()=>
                {
                    _tapTurning[name] = false;
                });
            }
                break;
            case BathStep.Packbady:
                ViewController.PackBaby();
                break;
        }
    }

    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        switch (_currentStep)
        {
            case BathStep.TakeBady:
                // A drag starts only when the press lands on the baby object named Boy or Girl,
                // and the chosen baby is remembered for later gestures.
                if (evt.pressObject.name.CompareTo("Boy") == 0 || evt.pressObject.name.CompareTo("Girl") == 0)
                {
                    if (!_isDragging)
                    {

                        _isDragging = true;
                        _lastPosition = evt.position;
                        _isBoy = evt.pressObject.name.CompareTo("Boy") == 0;
                        ViewController.PreDragBaby(_isBoy);
                    }
                }
                break;
        }
    }

    void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
        switch (_currentStep)
        {
            case BathStep.TakeBady:
                if (_isDragging)
                {
                    // _lastPosition is set only on press, so each move event to the right of where
                    // the press started moves the background left by MOVE_DIS.
                    if (_lastPosition.x < evt.position.x)
                    {
                        ViewController.MoveBG(-MOVE_DIS);
                    }
                }
                break;
        }
    }

    private IEnumerator SetImpoundState(bool isOn)
    {
        yield return new WaitForSeconds(0.5f);
        _shouldImpound = isOn;
    }

    public void ClickDoneBtn()
    {
        if (!UIController.CheckIsDoneBtnShowing())
            return;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        CurrentStepDone();
    }

    public void CurrentStepDone()
    {
        // After the final step, further calls only show the end UI and advance nothing.
        if (AllDone)
        {
            UIController.AllDone();
            return;
        }
        // The congratulations sound plays for every finished step except PlaceBaby.
        if (_currentStep != BathStep.PlaceBaby)
        {
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        }
        float delay = 0f;
        switch (_currentStep)
        {
            case BathStep.CleanTub:
                UIController.ShowArrow(false);
                UIController.ShowProgress(false);
                ViewController.ShowTool(false);
                ViewController.ShowParticle();
                break;
            case BathStep.ChangeTub:
                UIController.ShowSelectUI(false);
                UIController.ShowArrow(false);
                UIController.ShowArrowAtDoneBtn(false);
                break;
            case BathStep.SetWaterTemperature:
                ViewController.EnableTap(false);
                UIController.ShowThermograph(false);
                UIController.ShowScale(false);
                AudioManager.Instance.StopMusicByPath("Tools/water", 0.5f);
                ViewController.ShowPouringWater(false);
                break;
            case BathStep.ChangeToy:
                UIController.ShowSelectUI(false);
                UIController.ShowArrow(false);
                UIController.ShowArrowAtDoneBtn(false);
                break;
            case BathStep.PlaceBaby:
                ViewController.AfterPlaceBaby();
                break;
            case BathStep.WashHair:
                ViewController.ShowTool(false);
                UIController.ShowProgress(false);
                ViewController.ShowHairWater();
                break;
            case BathStep.WashBubble:
                UIController.ShowProgress(false);
                ViewController.ShowTool(false);
                // This is true only on the second WashBubble pass, which follows Bath. The 2.33
                // second delay holds the next step until the happy animation has played.
                if (!_isWashHair)
                {
                    PlayRandomSoundImmediately();
                    ViewController.PlayBothBabyAnim ("diapers_happyclean");
                    delay = 2.33f;
                }
                break;

            case BathStep.Bath:
                ViewController.ShowBodyWater();
                ViewController.ShowTool(false);
                UIController.ShowProgress(false);
                break;
            case BathStep.ChangeBlanket:
                UIController.ShowSelectUI(false);
                UIController.ShowArrow(false);
                UIController.ShowArrowAtDoneBtn(false);
                ViewController.ShowBedRoom(false, ()=>
                {

                });
                break;
            case BathStep.TakeBady:
                // The count is raised before the advance, so after the first TakeBady and Packbady
                // pass the count is 1 and the Packbady branch in GetToNextStep sends play back to
                // TakeBady.
                _takeBabyTimes++;
                _isDragging = false;
                delay = 1;
                ViewController.AfterDragBaby();
                UIController.HideGesture();
                break;
            case BathStep.Packbady:
                ViewController.AfterPackBaby();
                // The first Packbady only sets HaveDealedOneBaby; the second one finds it already
                // set and ends the game.
                if (HaveDealedOneBaby)
                {
                    AllDone = true;
                    ViewController.AllDone();
                    UIController.ShowDoneBtn(true);
                }
                HaveDealedOneBaby = true;
                break;
        }
        // Every finished step moves the game forward; the delay is 0 except for the cases set
        // above.
        StartCoroutine(GetToNextStep(delay));
    }

    private IEnumerator GetToNextStep(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Order of steps: CleanTub, ChangeTub, SetWaterTemperature, ChangeToy, PlaceBaby,
        // WashHair, WashBubble, Bath, WashBubble again, then ChangeBlanket, TakeBady, Packbady,
        // and TakeBady, Packbady once more. After the second Packbady the value moves past the
        // last member and matches no case below.
        if (_currentStep == BathStep.Bath)
            _currentStep = BathStep.WashBubble;
        else if (_currentStep == BathStep.WashBubble && !_isWashHair)
            _currentStep = BathStep.ChangeBlanket;
        else if (_currentStep == BathStep.Packbady && _takeBabyTimes == 1)
            _currentStep = BathStep.TakeBady;
        else 
            _currentStep++;

        switch (_currentStep)
        {
            case BathStep.CleanTub:
                UIController.ShowArrow(true);
                UIController.ShowProgress(true);
                ViewController.PreShowTowel();
                ViewController.ShowTool(true);
                break;
            case BathStep.ChangeTub:
                _arrowShowing = true;
                UIController.ShowArrow(true);
                UIController.ShowSelectUI(true);
                break;
            case BathStep.SetWaterTemperature:
                GameTipAlertPopController.CreateAlert().Show("Babies need warm water for bathing." +
                                                            "Keep the temprature of the water at green range while filling up the bathtub.", 30,
                    () =>
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/bath/Adjust");
                        ViewController.EnableTap(true);
                        UIController.ShowTapArrow(true, 0);
                        UIController.ShowThermograph(true);
                        UIController.ShowScale(true);
                    });
                break;
            case BathStep.ChangeToy:
                _arrowShowing = true;
                UIController.ShowArrow(true);
                UIController.ShowSelectUI(true);
                break;
            case BathStep.PlaceBaby:
                ViewController.PrePlaceBaby();
                break;
            case BathStep.WashHair:
                AudioManager.Instance.PlaySoundEffect("VO/bath/They");
                PlayRandomSoundImmediately ();
                UIController.ShowProgress(true);
                ViewController.ShowTool(true);
                ViewController.AfterShowBathTool();
                break;
            case BathStep.WashBubble:
                // The first WashBubble pass has _isWashHair still true, so the breath animation
                // plays only on the pass after Bath.
                if (!_isWashHair)
                    ViewController.PlayBothBabyAnim ("breath");
                UIController.ShowProgress(true);
                ViewController.ShowTool(true);
                ViewController.InitRemoveBubbleTool();
                // Progress and completion of the bubble tool report back to this class, so the
                // step ends when the view calls CurrentStepDone.
                ViewController.InitRemoveBubbleProgress(UIController.SetProgress);
                ViewController.InitRemoveBubbleComplete(CurrentStepDone);
                break;
            case BathStep.Bath:
                // Clearing this flag changes the next WashBubble pass: it goes to ChangeBlanket
                // afterwards and plays the happy animation when it finishes.
                _isWashHair = false;
                AudioManager.Instance.PlaySoundEffect("VO/bath/Woops");
                UIController.ShowProgress(true);
                ViewController.ShowTool(true);
                ViewController.AfterShowBathTool();

                StringBuilder sb = new StringBuilder();
                sb.Append("Voices/upset_");
                // Random.Range with int arguments leaves out the upper bound, so one of upset_1 to
                // upset_3 is played.
                sb.Append(Random.Range(1, 4));
                PlayAudio(sb.ToString(),true);
                ViewController.PlayBothBabyAnim ("diapers_stink");

                break;
            case BathStep.ChangeBlanket:
                ViewController.ShowBedRoom(true, ()=>
                {
                    _arrowShowing = true;
                    UIController.ShowArrow(true);
                    UIController.ShowSelectUI(true);
                });
                break;
            case BathStep.TakeBady:
                if (!_voPlayed)
                {
                    AudioManager.Instance.PlaySoundEffect("VO/bath/Gently");
                    _voPlayed = true;
                }
                ViewController.PreTakeBaby(()=>
                {
                    UIController.ShowTakeBabyGesture(!_isBoy);
                });
                break;
            case BathStep.Packbady:
                ViewController.PrePackBaby(true);
                break;
        }
    }

    public void OnBubbleToolChange(SpriteAddBubbleTool tool)
    {
        ViewController.DoneShowBathTool();
        UIController.SetProgress(tool.progress);
    }

    void Update()
    {
        if (_shouldImpound)
        {
            // The fill level rises by 0.001 each frame while filling, so a full tub takes 1000
            // frames of filling.
            _currentWaterProgress += 0.001f;

            // The reset happens here, inside the filling branch, so a tap change made while
            // filling is stopped takes effect on the first frame of the next fill.
            if (_needResetSpeed)
            {
                _speed = 0;
                _needResetSpeed = false;
            }
            // Speed rises by the acceleration each frame and is capped at MAX_SPEED; with 0.00005
            // the cap of 0.005 is reached in 100 frames.
            _speed += _acceleration;
            _speed = _speed > MAX_SPEED ? MAX_SPEED : _speed;
            if (_currentTapState == TapState.Hot)
            {
                _currentTemperature += _speed;
            }
            else if (_currentTapState == TapState.Cold)
            {
                _currentTemperature -= _speed;
            }

            // Example with the hot tap from -1: the first 100 frames add 0.00005 × 5050 = 0.2525,
            // and the remaining 0.5275 at 0.005 per frame takes about 106 frames, so the value
            // reaches -0.22 after about 206 frames.
            if (_currentTemperature < MIN_SUITABLE_TEMPERTURE)
            {
                _currentWaterState = WaterState.TooCold;
            }
            else if (_currentTemperature > MAX_SUITABLE_TEMPERTURE)
            {
                _currentWaterState = WaterState.TooHot;
            }
            else 
            {
                _currentWaterState = WaterState.Suitable;
                // Leaving the band only shows a tap arrow after the band has been reached at least
                // once, so the cold start does not show a warning at once.
                _couldShowTapArrow = true;
            }
            
            // The arrow index is the water state, 1 for too cold and 2 for too hot. It shows once
            // and stays until the next tap click clears it.
            if (!_isShowingTapArrow && _couldShowTapArrow && _currentWaterState != WaterState.Suitable)
            {
                UIController.ShowTapArrow(true, (int)_currentWaterState);
                _isShowingTapArrow = true;
                _couldShowTapArrow = false;
            }

            if (!_isShowingSteam && _currentWaterState == WaterState.TooHot)
            {
                ViewController.ShowSteam(true);
                _isShowingSteam = true;
            }
            else if(_isShowingSteam && _currentWaterState != WaterState.TooHot)
            {
                ViewController.ShowSteam(false);
                _isShowingSteam = false;
            }
            // The clamp comes after the state check; both limits lie outside the suitable band, so
            // the state found is the same either way.
            _currentTemperature = _currentTemperature > MAX_POSITIVE_TEMPERATURE ? MAX_POSITIVE_TEMPERATURE : _currentTemperature;
            _currentTemperature = _currentTemperature < MIN_NEGATIVE_TEMPERATURE ? MIN_NEGATIVE_TEMPERATURE : _currentTemperature;
            
        
            UIController.SetTemperature(_currentTemperature);
            UIController.SetScale(_currentWaterProgress);
            ViewController.Impound(_currentWaterProgress);
            // The result is judged only on the temperature at the frame where the tub becomes
            // full, not on its earlier history.
            if (_currentWaterProgress >= 1f)
            {
                _shouldImpound = false;
                if (_currentWaterState != WaterState.Suitable)
                {
                    // An unsuitable result restarts the step through Reset, which refills from
                    // empty and cold.
                    GameTipAlertPopController.CreateAlert().Show("The temperature is not suitable for baby, let's do it again.", ()=>
                    {
                        Reset();
                    });
                }
                else
                {
                    // On success the arrow index is the tap state (1 hot, 2 cold, 0 stopped),
                    // pointing at the tap to click to finish the step.
                    ViewController.DisableTap(_currentTapState);
                    UIController.ShowTapArrow(true, (int)_currentTapState);
                    _setWaterTemperatureDone = true;
                }
            }
        }
    }
}
