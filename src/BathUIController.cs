/*
 * Drives the bath scene's on-screen UI: the tool-selection bar at the bottom, the progress bar and
 * thermograph at the top, the done button, the temperature scale, the guide arrows and the
 * drag-gesture hint. Awake caches child transforms by name from the inspector-assigned anchors, so
 * the other methods rely on that hierarchy being in place. Most visuals slide between a show and a
 * hide position with DOTween, and each is set active before it enters or deactivated when its exit
 * ends. A "EVENT_UIEVENT_SET_PROGRESS" message feeds SetProgress, whose full bar calls
 * BathManager.CurrentStepDone, and BathManager.CurrentStep decides which arrows and tool icons
 * apply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Define;

public class BathUIController : MonoBehaviour {

    /// <summary>
    /// Bar width in UI units at 100% progress; SetProgress multiplies its fraction by this, so 0.5
    /// gives a width of 190.
    /// </summary>
    private const float BAR_FULL_LENGTH = 380;
    /// <summary>
    /// Distance the thermograph pointer moves for a temperature of 1; SetTemperature scales by it
    /// and negates it, so 0.5 puts the pointer at x = -90.
    /// </summary>
    private const float TEMPERATURE_LENGTH = 180;
    /// <summary>
    /// Height the scale pointer rises for a value of 1; SetScale maps 0.5 to y = 150.
    /// </summary>
    private const float SCALE_LENGTH = 300;

    private Transform _transform;

    private GameObject _gameObject;

    public Transform AnchorBottom;

    public Transform AnchorTop;

    public Transform Arrow;

    public Transform AnchorTopRight;

    public Transform AnchorLeft;

    public Transform Gesture;

    /// <summary>
    /// The moving hand sprite, a child of Gesture; the three positions below come from marker
    /// children of the same parent.
    /// </summary>
    private Transform _gesture;

    private Vector3 _gestureBottomPos;

    private Vector3 _gestureBoyPos;

    private Vector3 _gestureGirlPos;

    /// <summary>
    /// Resting positions of the hot and cold tap arrows, taken at start so ShowTapArrow can put
    /// them back after a jump tween is killed.
    /// </summary>
    private Vector3 _tapLeftArrowOriginPos;

    private Vector3 _tapRightArrowOriginPos;

    // choose tool panel
    private Transform _selectUI;

    private Transform _selectUIHidePos;

    private Transform _1stSelectPanel;

    private Transform _2ndSelectPanel;

    private Transform _viewPort;

    private Transform _2ndSelectPanelShowPos;

    /// <summary>
    /// Maps a step to its guide arrow; only the five steps added in InitTransRef have one, and
    /// ShowArrow ignores the rest.
    /// </summary>
    private Dictionary<BathManager.BathStep, Transform> _arrows = new Dictionary<BathManager.BathStep, Transform>();

    /// <summary>
    /// Maps a step to its icon group for the second panel; only ChangeTub, ChangeToy and
    /// ChangeBlanket have one.
    /// </summary>
    private Dictionary<BathManager.BathStep, Transform> _2ndPanelItems = new Dictionary<BathManager.BathStep, Transform>();

    /// <summary>
    /// Last requested visibility of the bottom bar and of the second panel, used to ignore a
    /// request for the state already set.
    /// </summary>
    private bool _isShowSelectUI = false;

    private bool _isShow2ndPanel = false;

    // thermograph
    private Transform _thermograph;

    private Transform _pointer;

    // the progressBar
    private Transform _progress;

    private RectTransform _progressBar;

    // the fraction (0..1) the bar is filling to: the end of its latest tween
    private float _progressTarget;

    // the showPos of progress and thermograph
    private Transform _topshowPos;

    // the hidePos of progress and thermograph
    private Transform _topHidePos;

    // done btn right top
    private Transform _doneBtn;

    private Transform _doneShowPos;

    private Transform _doneHidePos;

    /// <summary>
    /// True only once the done button's show tween has finished; set false as soon as hiding
    /// starts.
    /// </summary>
    private bool _canClickDoneBtn = true;

    // temperature scale
    private Transform _scalePointer;

    private Vector3 _scaleShowPos;

    private Vector3 _scaleHidePos;

    /// <summary>
    /// Start position of the arrow beside the done button, the centre point its yoyo swing is reset
    /// to.
    /// </summary>
    private Vector3 _arrowPos;

    private Transform _arrowAtDoneBtn;

    private RectTransform _bathtubIcons;

    private RectTransform _blanketIcons;

    private RectTransform _toyIcons;

    /// <summary>
    /// Caches this object's transform and game object, then resolves all child references before
    /// any other method runs.
    /// </summary>
    void Awake()
    {
        _transform          = transform;
        _gameObject         = gameObject;

        InitTransRef();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled controller gets no progress
    /// messages.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<float>("EVENT_UIEVENT_SET_PROGRESS", SetProgress);
    }

    /// <summary>
    /// Each lookup is by child name under an anchor; a missing name yields null, and only the
    /// progress bar is checked for that, so the other branches need their children present.
    /// </summary>
    void InitTransRef()
    {
        _thermograph            = AnchorTop.FindChild("thermograph");
        _pointer                = _thermograph.FindChild("Pointer");

        _progress               = AnchorTop.FindChild("Progress");
        if (_progress)
        {
            _progressBar            = _progress.FindChild("Bar").GetComponent<RectTransform>();
        }

        _topshowPos             = AnchorTop.FindChild("ShowPos");
        _topHidePos             = AnchorTop.FindChild("HidePos");

        _selectUI               = AnchorBottom.FindChild("UIBar");
        _selectUIHidePos        = AnchorBottom.FindChild("HidePos");

        _1stSelectPanel         = _selectUI.FindChild("1stSelectPanel");
        _2ndSelectPanel         = _selectUI.FindChild("2ndSelectPanel");

        _viewPort               = _2ndSelectPanel.FindChild("ScrollView/Viewport");

        _2ndSelectPanelShowPos  = _selectUI.FindChild("ShowPos");

        _arrows.Add(BathManager.BathStep.CleanTub,        Arrow.FindChild("Tub"));
        _arrows.Add(BathManager.BathStep.ChangeTub,       AnchorBottom.FindChild("Arrow/ChangeTub"));
        _arrows.Add(BathManager.BathStep.SetWaterTemperature, Arrow.FindChild("Tap"));
        _arrows.Add(BathManager.BathStep.ChangeToy,       AnchorBottom.FindChild("Arrow/ChangeToy"));
        _arrows.Add(BathManager.BathStep.ChangeBlanket,   AnchorBottom.FindChild("Arrow/ChangeBlanket"));

        // The tap arrow for SetWaterTemperature has "hot" and "cold" children; their start
        // positions are saved before any tween moves them.
        _tapLeftArrowOriginPos   = _arrows[BathManager.BathStep.SetWaterTemperature].FindChild("hot").localPosition;
        _tapRightArrowOriginPos  = _arrows[BathManager.BathStep.SetWaterTemperature].FindChild("cold").localPosition;

        // The three icon groups start as children of the bar itself; Show2ndSelectPanel moves one
        // at a time into the scroll viewport.
        _bathtubIcons           = _selectUI.FindChild("bathtub") as RectTransform;
        _blanketIcons           = _selectUI.FindChild("blanket") as RectTransform;
        _toyIcons               = _selectUI.FindChild("toy") as RectTransform;

        _2ndPanelItems.Add(BathManager.BathStep.ChangeTub,      _bathtubIcons);
        _2ndPanelItems.Add(BathManager.BathStep.ChangeToy,      _toyIcons);
        _2ndPanelItems.Add(BathManager.BathStep.ChangeBlanket,  _blanketIcons);

        _doneBtn                = AnchorTopRight.FindChild("Done");
        _doneShowPos            = AnchorTopRight.FindChild("DoneShowPos");
        _doneHidePos            = AnchorTopRight.FindChild("DoneHidePos");

        _gesture                = Gesture.FindChild("gesture");
        _gestureBottomPos       = Gesture.FindChild("BottomPos").localPosition;
        _gestureBoyPos          = Gesture.FindChild("BoyPos").localPosition;
        _gestureGirlPos         = Gesture.FindChild("GirlPos").localPosition;

        _scalePointer           = AnchorLeft.FindChild("Scale/Pointer");
        _scaleShowPos           = AnchorLeft.FindChild("ShowPos").localPosition;
        _scaleHidePos           = AnchorLeft.FindChild("HidePos").localPosition;

        _arrowAtDoneBtn         = AnchorTopRight.FindChild("Arrow");
        _arrowPos               = _arrowAtDoneBtn.localPosition;
    }

    /// <summary>
    /// Shows or hides the second panel, filling it with the icon group for the step; a show request
    /// for a step with no group, or for the state already set, does nothing.
    /// </summary>
    void Show2ndSelectPanel(bool isShow, BathManager.BathStep step)
    {
        if (isShow && !_2ndPanelItems.ContainsKey(step))
        {
            return;
        }

        if (isShow == _isShow2ndPanel)
        {
            return ;
        }

        _isShow2ndPanel = isShow;

        Transform trans = null;
        Vector3 pos;
        if (isShow)
        {
            _2ndSelectPanel.gameObject.SetActive(true);

            // Only the first viewport child is handed back: it is hidden and returned to the bar
            // so the group for the new step can take its place.
            if (_viewPort.childCount > 0)
            {
                // move the current icon group out
                trans = _viewPort.GetChild(0);
                if (trans != null)
                {
                    trans.gameObject.SetActive(false);
                    trans.SetParent(_selectUI);
                }
            }

            // The new group becomes the ScrollRect content and starts at x = -220, then slides to
            // x = 220 once the panel has finished moving in.
            trans = _2ndPanelItems[step];
            _viewPort.parent.GetComponent<ScrollRect>().content = trans.GetComponent<RectTransform>();
            trans.SetParent(_viewPort);
            trans.gameObject.SetActive(true);
            pos = new Vector3(-220f, 0f);
            trans.localPosition = pos;
        }
            
        // Hiding moves the panel to its local origin and deactivates it when the tween ends; the
        // icon group stays in the viewport until the next show swaps it out.
        pos = isShow ? _2ndSelectPanelShowPos.localPosition : Vector3.zero;

        // Killing first stops an earlier show or hide tween from finishing after this one and
        // toggling the panel's active state.
        _2ndSelectPanel.DOKill();
        _2ndSelectPanel.DOLocalMove(pos, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (isShow)
            {
                trans.DOLocalMove(new Vector3(220f, 0f), 0.7f);
            }
            else
            {
                _2ndSelectPanel.gameObject.SetActive(false);
            }
        });
    }

    void Show1stSelectPanel()
    {
        Show1stSelectPanel(BathManager.Instance.CurrentStep);
    }

    /// <summary>
    /// Greys out, locks or marks done each tool button from the step's integer value: maxId is the
    /// ceiling of its base-3 logarithm. For a value of 9 that gives 2, so buttons 0 and 1 show
    /// their done mark and are disabled, button 2 stays clickable, and later ones are grey. A value
    /// of 10 gives ceil(2.096) = 3.
    /// </summary>
    void Show1stSelectPanel(BathManager.BathStep step)
    {
        Transform content = _1stSelectPanel.FindChild("content");
        int childCount = content.childCount;

        Transform trans;
        bool isDone;
        int maxId;
        
        maxId = Mathf.CeilToInt(Mathf.Log((int)step, 3));
        for (int i = 0; i < childCount; ++i)
        {
            trans = content.GetChild(i);

            if (i <= maxId)
            {
                trans.FindChild("bg").GetComponent<Image>().color = Color.white;
                trans.FindChild("Icon").GetComponent<Image>().color = Color.white;

                isDone = i < maxId;
                trans.GetComponent<UITouchScale>().enabled = !isDone;
                trans.GetComponent<ToolIconButton>().enabled = !isDone;
                trans.FindChild("done").gameObject.SetActive(isDone);
            }
            else
            {
                trans.FindChild("bg").GetComponent<Image>().color = Color.gray;
                trans.FindChild("Icon").GetComponent<Image>().color = Color.gray;
                trans.GetComponent<UITouchScale>().enabled = false;
                trans.GetComponent<ToolIconButton>().enabled = false;
                trans.FindChild("done").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Puts the hand at beginPos and moves it to endPos every 2 seconds with restart loops,
    /// repeating until hidden; hiding kills the loop and deactivates it.
    /// </summary>
    void ShowDragGesture(bool isShow, Vector3 beginPos, Vector3 endPos)
    {
        if (isShow)
        {
            _gesture.DOKill();
            _gesture.localPosition = beginPos;
            _gesture.gameObject.SetActive(true);
            _gesture.DOLocalMove(endPos, 2f).SetLoops(-1);
        }
        else
        {
            _gesture.DOKill();
            _gesture.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loops the hand horizontally from pos, 100 units to the right for a boy and 500 for a girl,
    /// once per second.
    /// </summary>
    void ShowHorizontalDragGesture(bool isBoy, Vector3 pos)
    {
        _gesture.DOKill();
        _gesture.localPosition = pos;
        _gesture.gameObject.SetActive(true);
        if (isBoy) { _gesture.DOLocalMoveX(pos.x + 100, 1f).SetLoops(-1); } 
        else { _gesture.DOLocalMoveX(pos.x + 500, 1f).SetLoops(-1); }
        
    }

    /// <summary>
    /// Plays the close sound, slides the done button out over one second, and starts loading "Feed"
    /// with 1.5f.
    /// </summary>
    public void AllDone()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1f, 0f);
        _doneBtn.DOLocalMove(_doneHidePos.localPosition, 1);
        Loading.Create("Feed", 1.5f);
    }

    /// <summary>
    /// Reports the flag set by ShowDoneBtn, so it is false while the button is sliding in or out.
    /// </summary>
    public bool CheckIsDoneBtnShowing()
    {
        return _canClickDoneBtn;
    }

    public void SetProgress(float progress)
    {
        // The fraction the bar is filling to, not its width mid-tween, so a value sent again before
        // the tween ends, or once the bar is full, is not taken for a larger one.
        // The bar only ever grows. A lower or equal value is ignored, so it cannot shrink
        // mid-step, and a repeated value starts no tween.
        if (progress > _progressTarget)
        {
            // A value above 1 is clamped, so 1.3 fills the bar to 380 and, once the tween ends,
            // completes the step.
            if (progress > 1f) { progress = 1f; }
            _progressTarget = progress;

            // The tween runs from the bar's current width, not from the previous target, so a new
            // value continues smoothly from wherever an earlier tween had reached.
            DOTween.To((float x) =>
            {
                _progressBar.sizeDelta = new Vector2(x, _progressBar.sizeDelta.y);
            }, _progressBar.sizeDelta.x, progress * BAR_FULL_LENGTH, 0.15f).OnComplete(() =>
            {
                // The one-unit tolerance absorbs float error at the end of the tween. A full bar
                // finishes the current step.
                if (_progressBar.sizeDelta.x >= BAR_FULL_LENGTH - 1)
                {
                    BathManager.Instance.CurrentStepDone();
                }
            });
        }
    }

    /// <summary>
    /// Shows the drag hint from the bottom marker to the boy's or girl's marker.
    /// </summary>
    public void ShowPlaceBabyGesture(bool isBoy)
    {
        if (isBoy)
        {
           ShowDragGesture(true, _gestureBottomPos, _gestureBoyPos);
        }
        else
        {
            ShowDragGesture(true, _gestureBottomPos, _gestureGirlPos);
        }
    }

    /// <summary>
    /// Starts the horizontal hint at the boy's or girl's marker; ShowHorizontalDragGesture picks
    /// the travel distance.
    /// </summary>
    public void ShowTakeBabyGesture(bool isBoy)
    {
        if (isBoy)
        {
            ShowHorizontalDragGesture(isBoy, _gestureBoyPos);
        }
        else
        {
            ShowHorizontalDragGesture(isBoy, _gestureGirlPos);
        }
    }

    public void HideGesture()
    {
        ShowDragGesture(false, Vector3.zero, Vector3.zero);
    }

    public void Reset2ndSelect()
    {
        Toggle[] toggles = _viewPort.GetComponentsInChildren<Toggle>();
        int count = toggles.Length;
        for (int i = 0; i < count; ++i)
        {
            if (toggles[i].isOn) { return; }
        }
    }

    /// <summary>
    /// Ignores repeat requests; otherwise it shows or hides the done button with the bar, refreshes
    /// the first panel on show, and closes the second panel on hide before sliding the bar to its
    /// local origin or to its hide position.
    /// </summary>
    public void ShowSelectUI(bool isShow)
    {
        if (isShow == _isShowSelectUI)
        { return; }

        ShowDoneBtn(isShow);

        _isShowSelectUI = isShow;

        Vector3 pos = isShow ? Vector3.zero : _selectUIHidePos.localPosition;
        if (isShow) { Show1stSelectPanel(); }
        else { Show2ndSelectPanel(false, BathManager.BathStep.None); }
        
        _selectUI.DOLocalMove(pos, 0.7f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Plays the done button's particle effect each time it is shown; hiding stops the arrow swing
    /// and deactivates the arrow but leaves the particles alone.
    /// </summary>
    public void ShowArrowAtDoneBtn(bool isShow)
    {
        if (isShow)
        {
            _doneBtn.GetComponentInChildren<ParticleSystem>().Play();

            // The arrow goes back to the place it had at start, and the yoyo swings 10 units left
            // of it; a swing still running is killed first.
            _arrowAtDoneBtn.DOKill();
            _arrowAtDoneBtn.localPosition = _arrowPos;
            _arrowAtDoneBtn.gameObject.SetActive(true);
            _arrowAtDoneBtn.DOLocalMoveX(_arrowPos.x - 10f, 1f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            _arrowAtDoneBtn.DOKill();
            _arrowAtDoneBtn.gameObject.SetActive(false);
        }
    }

    public void ShowArrow(bool isShow)
    {
        ShowArrow(isShow, BathManager.Instance.CurrentStep);
    }

    /// <summary>
    /// Shown arrows jump 10 units once per second around their current spot, looping until hidden,
    /// when the tween is killed and the arrow deactivated.
    /// </summary>
    public void ShowArrow(bool isShow, BathManager.BathStep step)
    {
        if (!_arrows.ContainsKey(step))
        {
            return;
        }

        if (isShow)
        {
            _arrows[step].gameObject.SetActive(true);
            _arrows[step].DOLocalJump(_arrows[step].localPosition, 10f, 1, 1f).SetLoops(-1);
        }
        else
        {
            _arrows[step].DOKill();
            _arrows[step].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// state 0 shows both tap arrows, 1 only the hot one, 2 only the cold one, and any other value
    /// none; hiding always clears both.
    /// </summary>
    public void ShowTapArrow(bool isShow, int state)
    {
        Transform leftArrow  = _arrows[BathManager.BathStep.SetWaterTemperature].FindChild("hot");
        Transform rightArrow = _arrows[BathManager.BathStep.SetWaterTemperature].FindChild("cold");

        if (isShow)
        {
            System.Action<Transform> _showArrow = (trans) =>
            {
                // An arrow that is already active keeps its running jump, so repeated calls do not
                // stack tweens on it.
                if (trans.gameObject.activeSelf)
                {
                    return;
                }

                trans.gameObject.SetActive(true);
                trans.DOLocalJump(trans.localPosition, 10f, 1, 1f).SetLoops(-1);
            };

            if (state == 0)
            {
                _showArrow(leftArrow);
                _showArrow(rightArrow);
            }
            else if (state == 1)
            {
                _showArrow(leftArrow);
            }
            else if (state == 2)
            {
                _showArrow(rightArrow);
            }
        }
        else
        {
            // A killed jump may stop mid-air, so each arrow is put back at its saved position
            // before it is hidden.
            leftArrow.DOKill();
            leftArrow.localPosition = _tapLeftArrowOriginPos;
            leftArrow.gameObject.SetActive(false);

            rightArrow.DOKill();
            rightArrow.localPosition = _tapRightArrowOriginPos;
            rightArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the second panel: it opens for the step if closed and closes if open, whatever the
    /// step.
    /// </summary>
    public void Show2ndSelectPanel(BathManager.BathStep step)
    {
        Show2ndSelectPanel(!_isShow2ndPanel, step);
    }

    /// <summary>
    /// Unlocks every tool button in all three icon groups, inactive ones included.
    /// </summary>
    public void UnlockIcons()
    {
        ToolIconButton[] _tools;

        _tools = _bathtubIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (ToolIconButton b in _tools)
        {
            b.Unlock();
        }

        _tools = _blanketIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (ToolIconButton b in _tools)
        {
            b.Unlock();
        }

        _tools = _toyIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (ToolIconButton b in _tools)
        {
            b.Unlock();
        }
    }

    /// <summary>
    /// The group normally forbids having no toggle on, so switch-off is allowed just long enough to
    /// turn off the first toggle found on, inactive children included, and then forbidden again.
    /// </summary>
    public void ResetBathubIcons()
    {
        var toggleGroup = _bathtubIcons.GetComponent<ToggleGroup>();
        toggleGroup.allowSwitchOff = true;

        Toggle[] toggles = _bathtubIcons.GetComponentsInChildren<Toggle>(true);
        foreach (Toggle _toggle in toggles)
        {
            if (_toggle.isOn)
            {
                _toggle.isOn = false;
                break;
            }
        }

        toggleGroup.allowSwitchOff = false;
    }

    /// <summary>
    /// Same clearing as ResetBathubIcons, applied to the toy group.
    /// </summary>
    public void ResetToyIcons()
    {
        var toggleGroup = _toyIcons.GetComponent<ToggleGroup>();
        toggleGroup.allowSwitchOff = true;

        Toggle[] toggles = _toyIcons.GetComponentsInChildren<Toggle>(true);
        foreach (Toggle _toggle in toggles)
        {
            if (_toggle.isOn)
            {
                _toggle.isOn = false;
                break;
            }
        }

        toggleGroup.allowSwitchOff = false;
    }

    /// <summary>
    /// Same clearing as ResetBathubIcons, applied to the blanket group.
    /// </summary>
    public void ResetBlanketIcons()
    {
        var toggleGroup = _blanketIcons.GetComponent<ToggleGroup>();
        toggleGroup.allowSwitchOff = true;

        Toggle[] toggles = _blanketIcons.GetComponentsInChildren<Toggle>(true);
        foreach (Toggle _toggle in toggles)
        {
            if (_toggle.isOn)
            {
                _toggle.isOn = false;
                break;
            }
        }

        toggleGroup.allowSwitchOff = false;
    }


    /// <summary>
    /// Showing empties the bar and sets _progressTarget to 0 before sliding in from the hide
    /// position, so the next SetProgress fills from zero; hiding deactivates it after the slide
    /// out.
    /// </summary>
    public void ShowProgress(bool isShow)
    {
        _progress.DOKill();

        if (isShow)
        {
            _progress.localPosition = _topHidePos.localPosition;
            _progress.gameObject.SetActive(true);

            Vector3 barSize = _progressBar.sizeDelta;
            barSize.x = 0;
            _progressBar.sizeDelta = barSize;
            _progressTarget = 0;

            _progress.DOLocalMove(_topshowPos.localPosition, 0.5f).OnComplete(() =>
            {
            });
        }
        else
        {
            _progress.DOLocalMove(_topHidePos.localPosition, 0.5f).OnComplete(() =>
            {
                _progress.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Clickability returns only when the show tween completes, while hiding blocks clicks at once.
    /// </summary>
    public void ShowDoneBtn(bool isShow)
    {
        if (isShow)
        {
            _doneBtn.DOKill();
            _doneBtn.DOLocalMove(_doneShowPos.localPosition, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                _canClickDoneBtn = true;
            });
        }
        else
        {
            _canClickDoneBtn = false;
            _doneBtn.DOKill();
            _doneBtn.DOLocalMove(_doneHidePos.localPosition, 0.5f).SetEase(Ease.InCubic);
        }
    }

    /// <summary>
    /// Slides the thermograph in from the top hide position, or out and then deactivates it; unlike
    /// the progress bar, running tweens are not killed first.
    /// </summary>
    public void ShowThermograph(bool isShow)
    {
        if (isShow)
        {
            _thermograph.localPosition = _topHidePos.localPosition;
            _thermograph.gameObject.SetActive(true);
            _thermograph.DOLocalMove(_topshowPos.localPosition, 0.7f).OnComplete(() =>
            {
            });
        }
        else
        {
            _thermograph.DOLocalMove(_topHidePos.localPosition, 0.7f).OnComplete(() =>
            {
                _thermograph.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Only x changes: a temperature of 1 moves the pointer 180 units left, and 0 puts it at x = 0.
    /// </summary>
    public void SetTemperature(float temperature)
    {
        Vector3 pos = _pointer.localPosition;
        pos.x = temperature * TEMPERATURE_LENGTH;
        pos.x *= -1f;
        _pointer.localPosition = pos;
    }

    /// <summary>
    /// The scale is the pointer's parent; it enters from its hide position and is deactivated after
    /// sliding back out.
    /// </summary>
    public void ShowScale(bool isShow)
    {
        Transform scale = _scalePointer.parent;

        if (isShow)
        {
            scale.localPosition = _scaleHidePos;
            scale.gameObject.SetActive(true);
            scale.DOLocalMove(_scaleShowPos, 0.7f).OnComplete(() =>
            {
            });
        }
        else
        {
            scale.DOLocalMove(_scaleHidePos, 0.7f).OnComplete(() =>
            {
                scale.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Only y changes: 0 puts the pointer at the bottom and 1 raises it 300 units.
    /// </summary>
    public void SetScale(float progress)
    {
        Vector3 pos = _scalePointer.localPosition;
        pos.y = progress * SCALE_LENGTH;
        _scalePointer.localPosition = pos;
    }
}
