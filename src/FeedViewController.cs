/*
 * Runs the on-screen side of a feeding mini-game for two babies, Boy and Girl: a zoomed food menu,
 * then a milk-powder, fruit-juice or gruel sequence of sliding tools, drag targets, pours and
 * eating animations. Methods named Pre… arm a step, usually by enabling colliders or SpriteDrag
 * components, showing an arrow or hand gesture, and attaching a drag-check handler. When the
 * dragged item comes within range, the handler detaches and starts a DOTween chain. That chain's
 * last OnComplete usually re-arms the step for the other baby or calls
 * FeedManager.Instance.CurrentStepDone. _currentStatue records which baby is done within a step,
 * _needDragCheck gates the handlers, and _arrows maps each target to its arrow. Init must run
 * before any other call, because every method uses the transforms and positions it looks up by
 * child name.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Boy, Girl and the three food-group roots are the only references set from outside. Everything
/// else is found beneath them by name in Init, and Update acts only while juice pours into the
/// bottle.
/// </summary>
public class FeedViewController : MonoBehaviour 
{
    /// <summary>
    /// Mask travel for the juice in the mixer: progress 0..1 moves the mask rect's y by up to 0.3,
    /// so progress 0.5 raises it from -0.9 to -0.75. ShowShakeGesture also uses it as the time for
    /// each swing.
    /// </summary>
    private const float JUICE_LENGTH = 0.3f;
    /// <summary>
    /// Mask travel for the gruel sauce over the 20%–100% part of mixing; at progress 1 the rect's y
    /// has risen the full 0.5, from -1.0 to -0.5.
    /// </summary>
    private const float GRUEL_LENGTH = 0.5f;
    /// <summary>
    /// Seconds the mixer takes to pour into the water bottle; Update divides elapsed time by it, so
    /// 1.5 s in gives progress 0.5.
    /// </summary>
    private const float POURING_TIME = 3f;
    /// <summary>
    /// Number of mix frames read from the boy bottle's milk/0 to milk/3 children. Frame 0 is shown
    /// after an interrupted shake, 1 and 2 alternate while shaking, and 3 follows a finished shake,
    /// so the count must stay at least 4.
    /// </summary>
    private const int MIX_SPRITE_COUNT = 4;
    /// <summary>
    /// Compared against squared distances, so an item counts as arrived within about 0.894 units
    /// (the square root of 0.8) of its target.
    /// </summary>
    private const float DISTANCE_CHECK = 0.8f;
    /// <summary>
    /// Delay handed to CurrentStepDone when the last offer of a step is eaten; BabyEat's happy
    /// animation starts 2 or 3 s in, inside this window.
    /// </summary>
    private const float WAIT_TIME_AFTER_EACH_COMPLETE = 4f;
    /// <summary>
    /// Shorter delay handed to CurrentStepDone when the last offer of a step is refused.
    /// </summary>
    private const float WAIT_TIME_AFTER_EACH_COMPLETE2 = 2f;
    /// <summary>
    /// Baby roots: each needs an Animator and a MousePos child, whose world position InitPos
    /// captures as the feeding target.
    /// </summary>
    public Transform Boy;
    public Transform Girl;
    /// <summary>
    /// Food-group roots searched by child name in InitTransRef and InitPos; FruitJuice itself is
    /// also the tool that ShowJuiceMixer slides in and out.
    /// </summary>
    public Transform MilkPowder;
    public Transform FruitJuice;
    public Transform Gruel;
    /// <summary>
    /// Filled once by InitTransRef with MIX_SPRITE_COUNT frames, indexed 0 to 3 by the shake code.
    /// </summary>
    private List<Sprite> _mixSprite = new List<Sprite>();
    #region 生成时间

    /// <summary>
    /// Order matters: InitPos reads _bowl, _juiceMixer, _pot and _gruelMixer, which InitTransRef
    /// assigns, and CheckLockState needs _choice.
    /// </summary>
    public void Init()
    {
        InitTransRef();
        InitPos();
        CheckLockState();
    }

    #endregion

    #region 准备阶段

    /// <summary>
    /// Hides the lock icon on each food-menu entry; entries without a lock child are skipped.
    /// </summary>
    public void HideFoodLock()
    {
        Transform lockIcon = null;
        int count = _choice.childCount;
        for (int i = 0; i < count; ++i)
        {
            lockIcon = _choice.GetChild(i).FindChild("lock");
            if (lockIcon != null)
            {
                lockIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Zooms _zoomZone to the scale and local position of the ZoomInfo marker, then slides the menu
    /// in from the juice hide position to its local origin. cb runs first, and then each entry gets
    /// a downward arrow 0.6 below its ArrowPos child. No ArrowPos may already carry an arrow.
    /// </summary>
    public void PreChooseFood(System.Action cb)
    {
        _zoomZone.DOScale(_zoomInfo.localScale, 1f);
        _zoomZone.DOLocalMove(_zoomInfo.localPosition, 1f).OnComplete(() =>
            {
                _choice.gameObject.SetActive(true);
                _choice.localPosition = _juiceMixerHidePos;
                _choice.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
                    {
                        if (cb != null)
                        {
                            cb();
                        }
                        for (int i = 0, count = _choice.childCount; i < count; ++i)
                        {
                            ShowArrowAtSth(_choice.GetChild(i).FindChild("ArrowPos"), 0.6f, 4);
                        }
                    });
            });
    }

    /// <summary>
    /// Clears every arrow, plays the chosen entry's particle effect and pops it to 1.2, then yoyos
    /// it to 1.1 and back to 1.2. Next, the zoom returns to scale 1 at the origin and the menu
    /// slides out and is deactivated. The entry then gets its rotation zeroed and its pre-pop scale
    /// back before cb runs.
    /// </summary>
    public void AfterChooseFood(Transform food, System.Action cb)
    {
        HideAllArrow();
        // Captured before the pop tweens so the entry can be restored to its starting size.
        Vector3 orginScale = food.localScale;
        food.GetComponentInChildren<ParticleSystem>().Play();
        food.DOScale(1.2f, 0.2f).OnComplete(() =>
            {
                food.DOScale(1.1f, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                    {
                        _zoomZone.DOScale(1f, 1f);
                        _zoomZone.DOLocalMove(Vector3.zero, 1f).OnComplete(() =>
                            {
                                _choice.DOLocalMove(_juiceMixerHidePos, 1f).OnComplete(() =>
                                    {
                                        _choice.gameObject.SetActive(false);
                                        food.localEulerAngles = Vector3.zero;
                                        food.localScale = orginScale;
                                        if (cb != null)
                                        {
                                            cb();
                                        }
                                    });
                            });
                    });
            });
    }
    #endregion

    #region 奶粉流程
    /// <summary>
    /// Adds upward arrows 1.5 above both bottles; OpenBottleCap removes them by bottle and treats
    /// an empty arrow map as both caps being open.
    /// </summary>
    public void ShowMilkBottleArrow()
    {
        ShowArrowAtSth(_boyBottle, 1.5f, 3);
        ShowArrowAtSth(_girlBottle, 1.5f, 3);
    }

    /// <summary>
    /// Show: snaps the bottle group to the hide position, empties and re-homes both bottles, sets
    /// the group to the center marker's scale and slides it in. Hide: slides to the hide position
    /// and deactivates. cb runs after either slide.
    /// </summary>
    public void ShowMilkBottle(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            _bottles.localPosition = _milkToolHidePos;
            _bottles.gameObject.SetActive(true);
            ResetMilkBottle(_boyBottle);
            _boyBottle.localPosition = _boyBottlePos.localPosition;
            ResetMilkBottle(_girlBottle);
            _girlBottle.localPosition = _girlBottlePos.localPosition;
            _bottles.localScale = _bottleShowPos.localScale;
            _bottles.DOLocalMove(_bottleShowPos.localPosition, 1f).OnComplete(() =>
                {
                    // ResetMilkBottle disabled the cap colliders, so the caps only become tappable
                    // here, once the bottles are in place.
                    _boyBottle.FindChild("Cap").GetComponent<BoxCollider2D>().enabled = true;
                    _girlBottle.FindChild("Cap").GetComponent<BoxCollider2D>().enabled = true;
                    if (cb != null)
                    {
                        cb();
                    }
                });
        }
        else
        {
            _bottles.DOLocalMove(_milkToolHidePos, 1f).OnComplete(() =>
                {
                    _bottles.gameObject.SetActive(false);
                    if (cb != null)
                    {
                        cb();
                    }
                });
        }
    }

    /// <summary>
    /// Moves and rescales the bottle group between the center marker (false) and the side marker
    /// (true). Both tweens last 1 s, so cb fires as both end.
    /// </summary>
    public void MoveMilkBottleToSide(bool moveTo, System.Action cb = null)
    {
        if (moveTo)
        {
            _bottles.DOScale(_bottleShowPos2.localScale, 1f);
            _bottles.DOLocalMove(_bottleShowPos2.localPosition, 1f).OnComplete(() =>
                {
                    if (cb != null)
                    {
                        cb();
                    }
                });
        }
        else
        {
            _bottles.DOScale(_bottleShowPos.localScale, 1f);
            _bottles.DOLocalMove(_bottleShowPos.localPosition, 1f).OnComplete(() =>
                {
                    if (cb != null)
                    {
                        cb();
                    }
                });
        }
    }

    /// <summary>
    /// trans is a cap whose parent is its bottle, which is the key its arrow was stored under. The
    /// cap lifts 0.2 in half a second, cb runs, then the cap slides to the bottle's CapPos marker.
    /// </summary>
    public void OpenBottleCap(Transform trans, System.Action cb)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/openbottle");
        trans.GetComponent<BoxCollider2D>().enabled = false;
        // The ContainsKey test avoids HideArrow's delayed retry when the bottle has no arrow.
        if (_arrows.ContainsKey(trans.parent))
        {
            HideArrow(trans.parent);
        }
        trans.DOLocalMoveY(trans.localPosition.y + 0.2f, 0.5f).OnComplete(() =>
            {
                if (cb != null)
                {
                    cb();
                }
                trans.DOLocalMove(trans.parent.FindChild("CapPos").localPosition, 1f).OnComplete(() =>
                    {
                        
                    });
            });
        // Evaluated at once, not after the lift. When the second cap's arrow is removed the map is
        // empty and the step ends after 1.5 s; any other arrow still in the map keeps the step
        // open.
        if (_arrows.Count == 0)
        {
            FeedManager.Instance.CurrentStepDone(1.5f);
        }
    }

    /// <summary>
    /// Gruel goes straight to the spoon sequence. Milk and juice pick the pair of drinks and the
    /// matching drag check, then branch on _currentStatue. In state 0 both drinks are enabled and
    /// subscribed, and the gesture leads from the boy's drink to his mouth. In states 1 and 2 only
    /// the gesture and the waiting baby's animation change, because the handlers added in state 0
    /// are still attached to the remaining drink.
    /// </summary>
    public void PreFeedBaby()
    {
        var type = FeedManager.Instance.CurrentType;
        if (type == FeedManager.FoodType.Gruel)
        {
            ShowSpoon(true, () => { PreUseSpoon(); });
        }
        else
        {
            Transform boyDrink = null;
            Transform girlDrink = null;
            System.Action<SpriteDrag> DragCheck = null;
            switch (type)
            {
                case FeedManager.FoodType.MilkPowder:
                    boyDrink = _boyBottle;
                    girlDrink = _girlBottle;
                    DragCheck = DragMilkBottleCheck;
                    break;
                case FeedManager.FoodType.FruitJuice:
                    boyDrink = _boyCup;
                    girlDrink = _girlCup;
                    DragCheck = DragCupCheck;
                    break;
            }
            System.Action<Transform> EnableCheck = (Transform target) =>
            {
                target.GetComponent<BoxCollider2D>().enabled = true;
                target.GetComponent<SpriteDrag>().enabled = true;
                target.GetComponent<SpriteDrag>().OnDragAction += DragCheck;
            };
            _needDragCheck = true;
            switch (_currentStatue)
            {
                case 0:
                    EnableCheck(boyDrink);
                    EnableCheck(girlDrink);
                    ShowDragGesture(boyDrink.position, _boyMousePos);
                    Boy.GetComponent<Animator>().Play("boybaby_eat_beforeeat");
                    Girl.GetComponent<Animator>().Play("girlbaby_eat_beforeeat");
                    break;
                case 1:
                    ShowDragGesture(girlDrink.position, _girlMousePos);
                    Girl.GetComponent<Animator>().Play("girlbaby_eat_beforeeat");
                    break;
                case 2:
                    ShowDragGesture(boyDrink.position, _boyMousePos);
                    Boy.GetComponent<Animator>().Play("boybaby_eat_beforeeat");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The scoop spoon goes back to its SpoonInitPos marker before the can slides in; hiding slides
    /// the can from where it stands to the hide position.
    /// </summary>
    public void ShowMilkPowderCan(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            _milkPowderCan.FindChild("Spoon").localPosition = _milkPowderCan.FindChild("SpoonInitPos").localPosition;
            ShowTool(_milkPowderCan, isShow, _canShowPos, _milkToolHidePos, cb);
        }
        else
        {
            ShowTool(_milkPowderCan, isShow, _milkToolHidePos, _milkPowderCan.localPosition, cb);
        }
    }

    /// <summary>
    /// Both directions reset _currentStatue to 0. StopPouringWater hides the bottle before
    /// PrePutOnCap reads the state, so the cap gesture starts at the boy cap.
    /// </summary>
    public void ShowWaterBottle(bool isShow, System.Action cb = null)
    {
        _currentStatue = 0;
        if (isShow)
        {
            ShowTool(_waterBottle, isShow, _canShowPos, _milkToolHidePos, cb);
        }
        else
        {
            ShowTool(_waterBottle, isShow, _milkToolHidePos, _waterBottle.localPosition, cb);
        }
    }

    /// <summary>
    /// Also resets _currentStatue to 0 in both directions, before StopPouringHotWater arms the
    /// bottles for the bowl.
    /// </summary>
    public void ShowKettle(bool isShow, System.Action cb = null)
    {
        _currentStatue = 0;
        if (isShow)
        {
            ShowTool(_kettle, isShow, _canShowPos, _milkToolHidePos, cb);
        }
        else
        {
            ShowTool(_kettle, isShow, _milkToolHidePos, _kettle.localPosition, cb);
        }
    }

    /// <summary>
    /// The hot water is emptied before the bowl slides in, so each boil starts from an empty bowl.
    /// </summary>
    public void ShowBowl(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            ResetHotWater();
            ShowTool(_bowl, isShow, _bowlShowPos, _milkToolHidePos, cb);
        }
        else
        {
            ShowTool(_bowl, isShow, _milkToolHidePos, _bowl.localPosition, cb);
        }
    }
    #endregion

    #region 喂奶粉
    /// <summary>
    /// Without a spoon this is the first scoop of the step: the can's spoon is looked up and the
    /// state reset to 0. PourPowder passes the spoon back for the second bottle and keeps the
    /// state. The scoop handler is added on each call and removed by ScoopPowder, so it does not
    /// pile up across scoops.
    /// </summary>
    public void PreScoopPowder(Transform spoon = null)
    {
        if (spoon == null)
        {
            spoon = _milkPowderCan.FindChild("Spoon");
            _currentStatue = 0;
        }
        spoon.GetComponent<SpriteDrag>().enabled = true;
        spoon.GetComponent<SpriteDrag>().OnDragAction += ScoopPowderCheck;
        ShowDragGesture(spoon.position, _spoonPosOnCan.position);
    }

    /// <summary>
    /// The handler is added per pour and removed by PourWater. States 0 and 2 mean the boy bottle
    /// still needs water, so the gesture goes there; state 1 sends it to the girl bottle.
    /// </summary>
    public void PrePourWater()
    {
        _waterBottle.GetComponent<SpriteDrag>().enabled = true;
        _waterBottle.GetComponent<SpriteDrag>().OnDragAction += DragWaterCheck;
        _needDragCheck = true;
        Vector3 endPos;
        if (_currentStatue == 0 || _currentStatue == 2)
        {
            endPos = _waterBottleOnBoyBottle.position;
        }
        else
        {
            endPos = _waterBottleOnGirlBottle.position;
        }
        ShowDragGesture(_waterBottle.position, endPos);
    }

    /// <summary>
    /// Enables the kettle drag and points the gesture at the bowl's pour marker; PourHotWater
    /// detaches the handler again.
    /// </summary>
    public void PrePourHotWater()
    {
        _kettle.GetComponent<BoxCollider2D>().enabled = true;
        _kettle.GetComponent<SpriteDrag>().enabled = true;
        _kettle.GetComponent<SpriteDrag>().OnDragAction += DragHotWaterCheck;
        _needDragCheck = true;
        ShowDragGesture(_kettle.position, _waterBottleOnBowl.position);
    }

    /// <summary>
    /// With isFirst, both caps get the drag handler and a collider. Later calls from PutOnCap only
    /// re-enable the remaining cap's collider, which PutOnCap switched off, and move the gesture.
    /// That cap keeps the handler from the first call.
    /// </summary>
    public void PrePutOnCap(bool isFirst)
    {
        Transform target;
        if (isFirst)
        {
            target = _boyBottle.FindChild("Cap");
            target.GetComponent<SpriteDrag>().enabled = true;
            target.GetComponent<SpriteDrag>().OnDragAction += DragCapCheck;
            target.GetComponent<BoxCollider2D>().enabled = true;

            target = _girlBottle.FindChild("Cap");
            target.GetComponent<SpriteDrag>().enabled = true;
            target.GetComponent<SpriteDrag>().OnDragAction += DragCapCheck;
            target.GetComponent<BoxCollider2D>().enabled = true;
        }
        _needDragCheck = true;
        Vector3 endPos;
        // States 0 and 2 leave the boy cap open, state 1 the girl cap.
        if (_currentStatue == 0 || _currentStatue == 2)
        {
            endPos = _boyCapPos.position;
            target = _boyBottle.FindChild("Cap");
            target.GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            endPos = _girlCapPos.position;
            target = _girlBottle.FindChild("Cap");
            target.GetComponent<BoxCollider2D>().enabled = true;
        }

        ShowDragGesture(target.position, endPos);
    }

    /// <summary>
    /// Enables the collider and adds an arrow 1.2 above each bottle still to shake: both in state
    /// 0, the girl's in state 1, the boy's in state 2.
    /// </summary>
    public void PreShakeBottle()
    {
        System.Action<Transform> EnableCheck = (Transform bottle) =>
        {
            bottle.GetComponent<BoxCollider2D>().enabled = true;
            ShowArrowAtSth(bottle, 1.2f);
        };
        switch (_currentStatue)
        {
            case 0:
                EnableCheck(_boyBottle);
                EnableCheck(_girlBottle);
                break;
            case 1:
                EnableCheck(_girlBottle);
                break;
            case 2:
                EnableCheck(_boyBottle);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Identifies the bottle by name and disables the other bottle's collider so only one is shaken
    /// at a time. The shadow is hidden and the bottle grows to 1.2 with an OutBack ease, then cb
    /// runs and a side-to-side hand gesture appears over it.
    /// </summary>
    public void ChooseBottle(Transform trans, System.Action cb)
    {
        HideAllArrow();
        bool isBoy = trans.name.CompareTo("Boy") == 0;
        if (isBoy)
        {
            _girlBottle.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            _boyBottle.GetComponent<BoxCollider2D>().enabled = false;
        }
        trans.FindChild("shadow").gameObject.SetActive(false);
        trans.DOScale(1.2f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                if (cb != null)
                {
                    cb();
                }
                ShowShakeGesture(trans.position);
            });
    }

    /// <summary>
    /// The _isShaking guard keeps repeated calls from starting a second rotation loop. The first
    /// shake hides the water and powder layers, and the milk layer's mix frames show from then on.
    /// </summary>
    public void ShakeBottle(Transform trans)
    {
        if (_isShaking)
        {
            return;
        }
        AudioManager.Instance.PlayMusic("Tools/shake", 1f);
        if (trans.FindChild("water").gameObject.activeSelf)
        {
            trans.FindChild("water").gameObject.SetActive(false);
            trans.FindChild("Powder").gameObject.SetActive(false);
        }
        _isShaking = true;
        SpriteRenderer milk = trans.FindChild("milk").GetComponent<SpriteRenderer>();
        RealShakeBottle(trans, milk);
    }

    /// <summary>
    /// Finishes one bottle by updating the state, stopping the loop and sound, and locking the
    /// bottle. DOKill cancels the pending rotation tween without completing it, so no further shake
    /// cycle is scheduled. Once upright, the milk shows frame 3 and the bottle shrinks back to 1.
    /// In state 3 the step ends with the state reset to 0; otherwise PreShakeBottle arms the other
    /// bottle.
    /// </summary>
    public void AfterShakeBottle(Transform trans)
    {
        StopGestureAnim();
        bool isBoy = trans.name.CompareTo("Boy") == 0;
        // The other per-baby steps use the same transition: from 0 the finished baby sets 1 (boy)
        // or 2 (girl), and from 1 or 2 the second baby makes it 3. Example: boy first gives 1,
        // then girl gives 3.
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        _isShaking = false;
        AudioManager.Instance.StopMusicByPath("Tools/shake");
        trans.GetComponent<BoxCollider2D>().enabled = false;
        trans.FindChild("shadow").gameObject.SetActive(true);
        trans.DOKill();
        trans.DORotate(Vector3.zero, 0.1f).OnComplete(() =>
            {
                trans.FindChild("milk").GetComponent<SpriteRenderer>().sprite = _mixSprite[3];
                trans.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        if (_currentStatue == 3)
                        {
                            _currentStatue = 0;
                            FeedManager.Instance.CurrentStepDone();
                        }
                        else
                        {
                            PreShakeBottle();
                        }
                    });
            });


    }

    /// <summary>
    /// Interrupts a shake without finishing it: clears the flag and sound, kills the tweens and
    /// returns the bottle upright with mix frame 0. State, collider and scale are left alone, so
    /// the same bottle can be shaken again.
    /// </summary>
    public void StopShakeBottle(Transform trans)
    {
        _isShaking = false;
        AudioManager.Instance.StopMusicByPath("Tools/shake");
        trans.DOKill();
        trans.DORotate(Vector3.zero, 0.1f).OnComplete(() =>
            {
                trans.FindChild("milk").GetComponent<SpriteRenderer>().sprite = _mixSprite[0];
            });
    }

    /// <summary>
    /// Shows a click gesture on the bottle sitting in the hot water, chosen by _isBoy; the
    /// _isPrompting flag keeps repeated calls from restarting it.
    /// </summary>
    public void PromptGetBottleOutOfHotWater()
    {
        if (_isPrompting)
        {
            return;
        }
        _isPrompting = true;
        Transform bottle = _isBoy ? _boyBottle : _girlBottle;
        ShowClickGesture(bottle.position);
    }

    public void StopPromptGetBottleOutOfHotWater()
    {
        if (!_isPrompting)
        {
            return;
        }
        _isPrompting = false;
        StopGestureAnim();
    }

    /// <summary>
    /// Only the bottle recorded by PutBottleInBowl can be taken out, and only while the prompt is
    /// showing. Its layers get sorting orders 13 to 15 so it draws above the bowl as it rises by 1.
    /// Then PrePutBottleBack arms the drag home.
    /// </summary>
    public void GetBottleOutofHotWater(Transform bottle)
    {
        bool isBoy = bottle.name.CompareTo("Boy") == 0;
        if (_isPrompting && isBoy == _isBoy)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
            _isPrompting = false;
            FeedManager.Instance.AfterBoilMilk();
            StopGestureAnim();
            bottle.FindChild("naipin_d").GetComponent<SpriteRenderer>().sortingOrder = 14;
            bottle.FindChild("milk").GetComponent<SpriteRenderer>().sortingOrder = 13;
            bottle.FindChild("Cap").GetComponent<SpriteRenderer>().sortingOrder = 15;
            bottle.DOLocalMoveY(bottle.localPosition.y + 1f, 1f).OnComplete(() =>
                {
                    PrePutBottleBack(bottle);
                });
        }
    }

    /// <summary>
    /// Returns the bottle in the bowl to its home marker with the normal sorting orders 11 and 9,
    /// then re-arms the bowl drag. isReset makes states 1 and 2 re-add the drag handler that
    /// PutBottleInBowl took off the bottle.
    /// </summary>
    public void ResetForBoilMilk()
    {
        Transform bottle = _isBoy ? _boyBottle : _girlBottle;
        bottle.position = _isBoy ? _boyBottlePos.position : _girlBottlePos.position;
        bottle.FindChild("naipin_d").GetComponent<SpriteRenderer>().sortingOrder = 11;
        bottle.FindChild("milk").GetComponent<SpriteRenderer>().sortingOrder = 9;
        PrePutBottleInBowl(true);
    }
    #endregion

    #region 喂果汁
    /// <summary>
    /// Opening enables the fruit colliders, clears _couldTurnOn, lifts the lid 1.5 and parks it at
    /// the down marker. Closing moves it to the up marker and lowers it 1.5. Either way the step
    /// ends when the lid stops.
    /// </summary>
    public void DealJuiceMixerLid(bool isOpen, Transform lid = null)
    {
        if (lid == null)
        {
            lid = _juiceMixer.FindChild("lid");
        }
        HideArrow(lid);
        lid.GetComponent<BoxCollider2D>().enabled = false;
        if (isOpen)
        {
            for (int i = _fruits.Count - 1; i >= 0; --i)
            {
                _fruits[i].GetComponent<BoxCollider2D>().enabled = true;
            }
            _couldTurnOn = false;
            lid.DOLocalMoveY(lid.localPosition.y + 1.5f, 1f).OnComplete(() =>
                {
                    lid.DOLocalMove(_juiceLidDownPos, 1f).OnComplete(() =>
                        {
                            FeedManager.Instance.CurrentStepDone();
                        });
                });
        }
        else
        {
            lid.DOMove(_juiceLidUpPos.position, 1f).OnComplete(() =>
                {
                    lid.DOLocalMoveY(lid.localPosition.y - 1.5f, 1f).OnComplete(() =>
                        {
                            FeedManager.Instance.CurrentStepDone();
                        });
                });
            
        }
    }

    /// <summary>
    /// Showing resets both cups and slides the group in from the juice hide position. Hiding snaps
    /// the group to the show marker first, then slides it to the hide position.
    /// </summary>
    public void ShowCup(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            ResetCups();
            ShowTool(_cups, isShow, _cupShowPos, _juiceMixerHidePos, cb);
        }
        else
        {
            ShowTool(_cups, isShow, _juiceMixerHidePos, _cupShowPos, cb);
        }
    }

    /// <summary>
    /// The fruits and water bottle are reset first, and the mixer, fruit tray and bottle are put
    /// back at their recorded positions. The end of the previous juice run moved them to the hide
    /// position. Then the whole FruitJuice group slides in to its local origin.
    /// </summary>
    public void ShowJuiceMixer(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            ResetFruits();
            ResetJuiceWaterBottle();
            _juiceMixer.localPosition = _mixerPos;
            _fruit.localPosition = _fruitPos;
            _juiceWaterBottle.localPosition = _juiceWaterBottlePos;
            ShowTool(FruitJuice, isShow, Vector3.zero, _juiceMixerHidePos, cb);
        }
        else
        {
            ShowTool(FruitJuice, isShow, _juiceMixerHidePos, FruitJuice.localPosition, cb);
        }
    }

    /// <summary>
    /// Makes the mixer lid tappable, with an arrow 1.3 above it.
    /// </summary>
    public void PreUseJuiceMixer()
    {
        Transform lid = _juiceMixer.FindChild("lid");
        lid.GetComponent<BoxCollider2D>().enabled = true;
        ShowArrowAtSth(lid, 1.3f);
    }

    /// <summary>
    /// Returns while the hand is visible, so a gesture already running is not replaced. Otherwise
    /// the lid's arrow is removed, the gesture leads to the up marker and DragLidCheck is attached;
    /// that handler removes itself when the lid arrives.
    /// </summary>
    public void PrePutLidBack()
    {
        if (_hand.gameObject.activeSelf)
        {
            return;
        }
        Transform lid = _juiceMixer.FindChild("lid");
        HideArrow(lid);
        ShowDragGesture(lid.position, _juiceLidUpPos.position);
        lid.GetComponent<SpriteDrag>().enabled = true;
        lid.GetComponent<SpriteDrag>().OnDragAction += DragLidCheck;
    }

    /// <summary>
    /// Starts the mixer sound, locks the switch and turns it to -70° over half a second before the
    /// fruits start shaking.
    /// </summary>
    public void TurnOnJucieMixer()
    {
        AudioManager.Instance.PlayMusic("Tools/Mixer", 1f);
        AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
        HideArrow(_switch);
        _switch.GetComponent<BoxCollider2D>().enabled = false;
        _switch.DOLocalRotate(new Vector3(0, 0, -70), 0.5f).OnComplete(() =>
            {
                BeginMixFruits();
            });
    }

    /// <summary>
    /// Stops the mixer sound, locks the switch and turns it back to 0° over half a second before
    /// pouring starts.
    /// </summary>
    public void TurnOffJucieMixer()
    {
        HideArrow(_switch);
        AudioManager.Instance.StopMusicByPath("Tools/Mixer");
        AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
        _switch.GetComponent<BoxCollider2D>().enabled = false;
        _switch.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(() =>
            {
                BeginPouringToBottle();
            });
    }

    /// <summary>
    /// Arms every fruit for dragging and adds arrows: above the first half of the list, below the
    /// rest. With 5 fruits showHalf is 2, so indexes 0 and 1 get upward arrows and 2 to 4 downward
    /// ones. Clearing _fruitsInMixer first keeps fruits from a previous run out of this one.
    /// </summary>
    public void PreAddFruit()
    {
        _fruitsInMixer.Clear();
        int count = _fruits.Count;
        int showHalf = count / 2;
        for (int i = 0; i < count; ++i)
        {
            Transform fruit = _fruits[i];
            fruit.GetComponent<BoxCollider2D>().enabled = true;
            fruit.GetComponent<SpriteDrag>().OnDragAction += DragFruitCheck;
            fruit.GetComponent<SpriteDrag>().OnBeginDragAction += BeginDragFruit;
            if (i < showHalf)
            {
                ShowArrowAtSth(fruit, 1f, 3);
            }
            else
            {
                ShowArrowAtSth(fruit, 1f, 4);
            }
        }
    }

    public void PreUseSwitch()
    {
        _switch.GetComponent<BoxCollider2D>().enabled = true;
        ShowArrowAtSth(_switch);
    }

    /// <summary>
    /// Stops each fruit's endless shake tween, hides the fruit, empties the list and arms the
    /// switch to turn the mixer off. An empty list means nothing was mixed or this already ran, so
    /// it returns.
    /// </summary>
    public void AfterMixingDone()
    {
        int count = _fruitsInMixer.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; ++i)
        {
            _fruitsInMixer[i].DOKill();
            _fruitsInMixer[i].gameObject.SetActive(false);
        }
        _fruitsInMixer.Clear();
        PreUseSwitch();
    }

    /// <summary>
    /// Raises the mask rect with mixing progress: progress 1 moves y from -0.9 to -0.6. Once y
    /// reaches -0.7, about two thirds in, the juice's sorting order goes from 5, set by
    /// BeginMixFruits, to 6. The order check makes that switch happen only once.
    /// </summary>
    public void MakingJuice(float progress)
    {
        progress *= JUICE_LENGTH;
        Rect rect = FRUIT_JUICE;
        rect.y += progress;
        int mixerOrder = _juiceInMixer.GetComponent<SpriteRenderer>().sortingOrder;
        if (mixerOrder == 5 && rect.y >= -0.7f)
        {
            _juiceInMixer.GetComponent<SpriteRenderer>().sortingOrder = 6;
        }
        _juiceInMixer.GetComponent<SpriteMask>().maskSize = rect;
    }

    /// <summary>
    /// Drag handlers are attached only in state 0. In states 1 and 2 they are still attached from
    /// the first cup, and StopPouringJuiceToCup removes them after the second. States 0 and 2 aim
    /// the gesture at the boy cup, state 1 at the girl cup.
    /// </summary>
    public void PrePourJuiceToCup()
    {
        _juiceWaterBottle.GetComponent<BoxCollider2D>().enabled = true;
        _juiceWaterBottle.GetComponent<SpriteDrag>().enabled = true;
        switch (_currentStatue)
        {
            case 0:
                _juiceWaterBottle.GetComponent<SpriteDrag>().OnBeginDragAction += PreDragJuiceWaterBottle;
                _juiceWaterBottle.GetComponent<SpriteDrag>().OnDragAction += DragJuiceWaterBottleCheck;
                ShowDragGesture(_juiceWaterBottle.position, _boyCupPourPos.position);
                break;
            case 1:
                ShowDragGesture(_juiceWaterBottle.position, _girlCupPourPos.position);
                break;
            case 2:
                ShowDragGesture(_juiceWaterBottle.position, _boyCupPourPos.position);
                break;
            default:
                break;
        }
        _needDragCheck = true;
    }
    #endregion

    #region 喂稀饭
    /// <summary>
    /// Slides the vegetable tray in, then enables the collider on each item's third child and adds
    /// arrows: above the first three items, below the rest.
    /// </summary>
    public void ShowVegetables()
    {
        _vegetables.localPosition = _juiceMixerHidePos;
        _vegetables.gameObject.SetActive(true);
        _vegetables.DOLocalMove(_vegetablePos, 1f).OnComplete(() =>
            {
                int count = _vegetables.childCount;
                for (int i = 0; i < count; ++i)
                {
                    _vegetables.GetChild(i).GetChild(2).GetComponent<BoxCollider2D>().enabled = true;
                    if (i < 3)
                    {
                        ShowArrowAtSth(_vegetables.GetChild(i));
                    }
                    else
                    {
                        ShowArrowAtSth(_vegetables.GetChild(i), 1f, 4);
                    }
                }
            });
    }

    /// <summary>
    /// Replaces any earlier pick with a copy of the tapped item; the collider sits on a child, so
    /// its parent is cloned. Scale is set to 1 under the tray before the copy moves under Gruel
    /// with its world transform kept, so it matches the tray item's size. The copy's collider is
    /// off and its sprites drop 2 sorting orders. The original hides while the tray slides away,
    /// then reappears inside the deactivated tray as the step ends.
    /// </summary>
    public void ChooseVegetable(Transform vegetable)
    {
        if (_currentVegetable != null)
        {
            Destroy(_currentVegetable.gameObject);
        }
        HideAllArrow();
        _currentVegetable = Instantiate(vegetable.parent);
        _currentVegetable.SetParent(vegetable.parent.parent);
        _currentVegetable.position = vegetable.parent.position;
        _currentVegetable.localScale = Vector3.one;
        _currentVegetable.SetParent(Gruel, true);
        _currentVegetable.GetComponentInChildren<BoxCollider2D>().enabled = false;
        vegetable.parent.gameObject.SetActive(false);
        foreach (var render in _currentVegetable.GetComponentsInChildren<SpriteRenderer>())
        {
            render.sortingOrder -= 2;
        }
        _vegetables.DOLocalMove(_juiceMixerHidePos, 1f).OnComplete(() =>
            {
                vegetable.parent.gameObject.SetActive(true);
                _vegetables.gameObject.SetActive(false);
                FeedManager.Instance.CurrentStepDone();
            });
    }

    /// <summary>
    /// Brings in the pot and the spatula, whose drag ShowSpatula re-enables, and moves the chosen
    /// copy to the chosen marker. Once it arrives, the gesture leads from the spatula to the copy's
    /// collider part and the spatula's check is attached.
    /// </summary>
    public void PrePutVegetableInPot()
    {
        ShowPot(true);
        ShowSpatula(true);
        BoxCollider2D cookPart = _currentVegetable.GetComponentInChildren<BoxCollider2D>();
        _currentVegetable.DOMove(_vegetableChosedPos.position, 1f).OnComplete(() =>
            {
                ShowDragGesture(_spatula.position, cookPart.transform.position);
                _needDragCheck = true;
                _spatula.GetComponent<SpriteDrag>().OnDragAction += DragSpatulaToVegetableCheck;
            });
    }

    /// <summary>
    /// Switches the heater sprite to its On child's sprite, locks the switch and starts the steam
    /// after 2.5 s.
    /// </summary>
    public void TurnOnHeater()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
        HideArrow(_heaterSwitch);
        Transform heater = _pot.FindChild("Heater");
        _heaterSwitch.GetComponent<BoxCollider2D>().enabled = false;
        heater.GetComponent<SpriteRenderer>().sprite = heater.FindChild("On").GetComponent<SpriteRenderer>().sprite;
        StartCoroutine(DelayShowSteam());
    }

    /// <summary>
    /// Switches the heater sprite to its Off child's sprite, locks the switch, removes its arrow
    /// and ends the step.
    /// </summary>
    public void TurnOffHeater()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
        Transform heater = _pot.FindChild("Heater");
        _heaterSwitch.GetComponent<BoxCollider2D>().enabled = false;
        heater.GetComponent<SpriteRenderer>().sprite = heater.FindChild("Off").GetComponent<SpriteRenderer>().sprite;
        HideArrow(_heaterSwitch);
        FeedManager.Instance.CurrentStepDone();
    }

    /// <summary>
    /// Returns if the switch is already armed, so a second call does not add a second arrow for the
    /// same switch.
    /// </summary>
    public void PreTurnOffHeater()
    {
        if (_heaterSwitch.GetComponent<BoxCollider2D>().enabled)
        {
            return;
        }
        _heaterSwitch.GetComponent<BoxCollider2D>().enabled = true;
        ShowArrowAtSth(_heaterSwitch, 0.6f);
    }

    /// <summary>
    /// Showing first puts the lid 0.2 below the up marker, where AfterPutLidBack leaves it.
    /// </summary>
    public void ShowGruelMixer(bool isShow, System.Action cb)
    {
        if (isShow)
        {
            ResetGruelMixer();
            ShowTool(_gruelMixer, isShow, _gruelMixerPos, _juiceMixerHidePos, cb);
        }
        else
        {
            ShowTool(_gruelMixer, isShow, _juiceMixerHidePos, _gruelMixerPos, cb);
        }
    }

    public void PreUseGruelMixerLid()
    {
        Transform lid = _gruelMixer.FindChild("lid");
        lid.GetComponent<BoxCollider2D>().enabled = true;
        ShowArrowAtSth(lid, 0.6f);
    }

    /// <summary>
    /// Raises the lid to sorting order 5, lifts it to the up marker in half a second and parks it
    /// at the down marker before cb runs.
    /// </summary>
    public void OpenGruelMixerLid(Transform lid, System.Action cb)
    {
        HideArrow(lid);
        lid.GetComponent<BoxCollider2D>().enabled = false;
        lid.GetComponent<SpriteRenderer>().sortingOrder = 5;
        lid.DOLocalMove(_gruelMixerLidupPos.localPosition, 0.5f).OnComplete(()=>{
            lid.DOLocalMove(_gruelMixerLidDownPos, 1f).OnComplete(() =>
                {
                    if (cb != null)
                    {
                        cb();
                    }
                });
        });
    }

    /// <summary>
    /// The pot slides out while the bowl slides into the heater spot. Once the bowl arrives, the
    /// mixer becomes draggable and the gesture leads from its DragPart to the bowl's mixer marker.
    /// </summary>
    public void PrePourGruelToBowl()
    {
        _pot.DOLocalMove(_juiceMixerHidePos, 1f);
        ShowGruelBowl(true, () =>
            {
                _needDragCheck = true;
                _gruelMixer.GetComponent<BoxCollider2D>().enabled = true;
                _gruelMixer.GetComponent<SpriteDrag>().enabled = true;
                _gruelMixer.GetComponent<SpriteDrag>().OnDragAction += DragMixerToBowlCheck;
                ShowDragGesture(_gruelMixer.FindChild("DragPart").position, _mixerInBowlPos.position);
            });
    }

    /// <summary>
    /// Shows the spatula and, once it arrives, attaches the check that picks the cooked food out of
    /// the pot at the second pot marker.
    /// </summary>
    public void PreAddVegetableToMixer()
    {
        _spatula.localEulerAngles = Vector3.zero;
        ShowSpatula(true, ()=>{
            _spatula.GetComponent<SpriteDrag>().enabled = true;
            _needDragCheck = true;
            _spatula.GetComponent<SpriteDrag>().OnDragAction += DragSpatulaToPotCheck2;
            ShowDragGesture(_spatula.position, _spatulaInPotPos2.position);
        });
    }

    /// <summary>
    /// Arms the mixer switch with an arrow; clearing _isMixerOn keeps any earlier sprite-flip
    /// coroutine from continuing.
    /// </summary>
    public void PreMixing()
    {
        _isMixerOn = false;
        _mixerSwitch.GetComponent<BoxCollider2D>().enabled = true;
        ShowArrowAtSth(_mixerSwitch, 0.6f);
    }

    /// <summary>
    /// The switch's collider serves as the armed flag, so taps before PreMixing or after the first
    /// tap do nothing. The sauce under the mixer's CookPart starts invisible with its mask at
    /// GRUEL_SAUCE. Its left and right sprites are cached for ChangeGruelSprite, and the plain food
    /// fades out over GRUEL_MIX_TIME. ScoopGruel later clones from the _sauce set here.
    /// </summary>
    public void TurnOnGruelMixer()
    {
        if (!_mixerSwitch.GetComponent<BoxCollider2D>().enabled)
        {
            return;
        }
        AudioManager.Instance.PlayMusic("Tools/Mixer", 1f);
        AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
        _isMixerOn = true;
        HideArrow(_mixerSwitch);
        _mixerSwitch.GetComponent<BoxCollider2D>().enabled = false;
        Transform mixBase = _gruelMixer.FindChild("MixBase");
        mixBase.GetComponent<SpriteRenderer>().sprite = mixBase.FindChild("On").GetComponent<SpriteRenderer>().sprite;
        Transform cookPart = _gruelMixer.FindChild("DragPart/CookPart");
        _sauce = cookPart.FindChild("sauce");
        Color c = _sauce.GetComponent<SpriteRenderer>().color;
        c.a = 0;
        _sauce.GetComponent<SpriteRenderer>().color = c;
        _sauce.GetComponent<SpriteMask>().maskSize = GRUEL_SAUCE;
        _sauceSprite1 = _sauce.FindChild("left").GetComponent<SpriteRenderer>().sprite;
        _sauceSprite2 = _sauce.FindChild("right").GetComponent<SpriteRenderer>().sprite;
        cookPart.FindChild("Normal").GetComponent<SpriteRenderer>().DOFade(0, FeedManager.GRUEL_MIX_TIME);
        
        StartCoroutine(ChangeGruelSprite());
    }

    /// <summary>
    /// Below 20% progress the sauce fades in with alpha = progress × 5, so 0.1 gives 0.5. After
    /// that the mask climbs GRUEL_LENGTH over the remaining 80%: progress 0.6 adds 0.5 × 0.4 × 1.25
    /// = 0.25, moving y from -1.0 to -0.75.
    /// </summary>
    public void MixingSauce(float progress)
    {
        if (progress < 0.2f)     //小于20%的时候，sauce淡入
        {
            Color c = _sauce.GetComponent<SpriteRenderer>().color;
            c.a = progress*5;
            _sauce.GetComponent<SpriteRenderer>().color=c;
        }
        else   //大于20%的时候，sauce遮罩向上移动
        {
            Rect rect = GRUEL_SAUCE;
            rect.y += GRUEL_LENGTH * ((progress-0.2f) * 1.25f);
            _sauce.GetComponent<SpriteMask>().maskSize = rect;
        }
    }

    /// <summary>
    /// As in PreTurnOffHeater, an already armed switch is left alone so no second arrow is added.
    /// </summary>
    public void PreTurnOffMixer()
    {
        if (_mixerSwitch.GetComponent<BoxCollider2D>().enabled)
        {
            return;
        }
        _mixerSwitch.GetComponent<BoxCollider2D>().enabled = true;
        ShowArrowAtSth(_mixerSwitch, 0.6f);
    }

    /// <summary>
    /// Acts only on an armed switch. Clearing _isMixerOn ends ChangeGruelSprite at its next tick.
    /// The sauce then shows its final sprite at a fixed local position, the base shows Off and the
    /// step ends.
    /// </summary>
    public void TurnOffGruelMixer()
    {
        if (!_mixerSwitch.GetComponent<BoxCollider2D>().enabled)
        {
            return;
        }
        AudioManager.Instance.StopMusicByPath("Tools/Mixer");
        AudioManager.Instance.PlaySoundEffect("Tools/ovan on");
        _isMixerOn = false;
        _sauce.GetComponent<SpriteRenderer>().sprite = _sauce.FindChild("final").GetComponent<SpriteRenderer>().sprite;
        _sauce.localPosition = new Vector3(0, -0.065f, -1);
        HideArrow(_mixerSwitch);
        _mixerSwitch.GetComponent<BoxCollider2D>().enabled = false;
        Transform mixBase = _gruelMixer.FindChild("MixBase");
        mixBase.GetComponent<SpriteRenderer>().sprite = mixBase.FindChild("Off").GetComponent<SpriteRenderer>().sprite;
        FeedManager.Instance.CurrentStepDone();
    }
    #endregion

    #region Gesture事件
    /// <summary>
    /// An empty map on a normal call schedules one more attempt after 0.5 s through DelayHideAll,
    /// which passes isSelfCall so it cannot schedule another. Otherwise each arrow's bobbing tween
    /// is killed, the arrow destroyed and the map cleared.
    /// </summary>
    public void HideAllArrow(bool isSelfCall = false)
    {
        if(_arrows.Count == 0)
        {
            if(!isSelfCall)
            {
                StartCoroutine(DelayHideAll());
            }
            return;
        }
        foreach(var item in _arrows)
        {
            item.Value.DOKill();
            Destroy(item.Value.gameObject);
        }
        _arrows.Clear();
    }

    /// <summary>
    /// 延迟0.5秒隐藏,因为有些箭头脚本调用顺序有问题~
    /// </summary>
    /// <returns></returns>
    IEnumerator DelayHideAll()
    {
        yield return new WaitForSeconds(0.5f);
        HideAllArrow(true);
    }

    /// <summary>
    /// Stops and hides the hand gesture; the drag steps call this when their target is reached.
    /// </summary>
    public void StopGestureAnim()
    {
        _hand.DOKill();
        _hand.gameObject.SetActive(false);
    }
    #endregion

    #region 私有方法

    /// <summary>
    /// Empties a bottle: water scaled to zero height but active, cap collider off, milk sprite
    /// cleared at sorting order 10. PourWater later grows the water back to height 1.
    /// </summary>
    private void ResetMilkBottle(Transform Bottle)
    {
        Bottle.gameObject.SetActive(true);
        Transform temp = Bottle.FindChild("water");
        temp.localScale = new Vector3(1f, 0f, 1f);
        temp.gameObject.SetActive(true);
        temp = Bottle.FindChild("Cap");
        temp.GetComponent<BoxCollider2D>().enabled = false;
        temp = Bottle.FindChild("milk");
        temp.GetComponent<SpriteRenderer>().sortingOrder = 10;
        temp.GetComponent<SpriteRenderer>().sprite = null;
    }

    /// <summary>
    /// Puts the bowl's water at local y -0.9 with zero scale and hides water_1; PourHotWater grows
    /// the water from there.
    /// </summary>
    private void ResetHotWater()
    {
        Transform water = _bowl.FindChild("Water");
        water.localPosition = new Vector3(0, -0.9f, 0);
        water.localScale = Vector3.zero;
        water.FindChild("water_1").gameObject.SetActive(false);
    }

    /// <summary>
    /// The gesture leads from the raised bottle to its home marker, chosen by _isBoy; PutBottleBack
    /// removes the handler.
    /// </summary>
    private void PrePutBottleBack(Transform bottle)
    {
        _needDragCheck = true;
        bottle.GetComponent<SpriteDrag>().enabled = true;
        bottle.GetComponent<SpriteDrag>().OnDragAction += DragBottleBackCheck;
        ShowDragGesture(bottle.position, _isBoy ? _boyBottlePos.position : _girlBottlePos.position);
    }

    /// <summary>
    /// In state 0 both bottles get the bowl handler. In states 1 and 2 the remaining bottle
    /// normally still has it from state 0, so only its collider and drag are re-enabled unless
    /// isReset asks for the handler too.
    /// </summary>
    private void PrePutBottleInBowl(bool isReset = false)
    {
        System.Action<Transform> EnableCheck = (Transform bottle)=>
        {
            bottle.GetComponent<BoxCollider2D>().enabled = true;
            bottle.GetComponent<SpriteDrag>().enabled = true;
            bottle.GetComponent<SpriteDrag>().OnDragAction += DragBottleToBowlCheck;
        };
        _needDragCheck = true;
        // State 0 starts the gesture at the boy bottle. States 1 and 2 start it at the bottle
        // that is left.
        Vector3 beginPos = Vector3.zero;
        switch (_currentStatue)
        {
            case 0:
                EnableCheck(_boyBottle);
                EnableCheck(_girlBottle);
                beginPos = _boyBottle.position;
                break;
            case 1:
                _girlBottle.GetComponent<BoxCollider2D>().enabled = true;
                _girlBottle.GetComponent<SpriteDrag>().enabled = true;
                beginPos = _girlBottle.position;
                if (isReset)
                {
                    _girlBottle.GetComponent<SpriteDrag>().OnDragAction += DragBottleToBowlCheck;
                }
                break;
            case 2:
                _boyBottle.GetComponent<BoxCollider2D>().enabled = true;
                _boyBottle.GetComponent<SpriteDrag>().enabled = true;
                beginPos = _boyBottle.position;
                if (isReset)
                {
                    _boyBottle.GetComponent<SpriteDrag>().OnDragAction += DragBottleToBowlCheck;
                }
                break;
            default:
                break;
        }
        ShowDragGesture(beginPos, _bowl.position);

    }
    #endregion

    #region 工具显示和拖动相关

    /// <summary>
    /// One cycle tilts to +30° showing frame 2, then to -30° showing frame 1, 0.1 s each, and calls
    /// itself from the last OnComplete. The loop ends when _isShaking is false at the start of a
    /// cycle, or when AfterShakeBottle or StopShakeBottle kills the tweens.
    /// </summary>
    private void RealShakeBottle(Transform bottle, SpriteRenderer milk)
    {
        if (!_isShaking)
        {
            return;
        }
        bottle.DORotate(new Vector3(0, 0, 30), 0.1f).OnComplete(() =>
            {
                milk.sprite = _mixSprite[2];
                bottle.DORotate(new Vector3(0, 0, -30), 0.1f).OnComplete(() =>
                    {
                        milk.sprite = _mixSprite[1];
                        RealShakeBottle(bottle, milk);
                    });
            });
    }

    /// <summary>
    /// Moves a tool from beginPos to position over 1 s. Killing running tweens first lets a new
    /// show or hide replace one still in flight. Showing activates the tool before it moves; hiding
    /// deactivates it on arrival, then cb runs.
    /// </summary>
    private void ShowTool(Transform tool, bool isShow, Vector3 position, Vector3 beginPos, System.Action cb = null)
    {
        tool.DOKill();
        // Most hide calls pass the tool's current position here, so it leaves from where it is;
        // the others snap it to its show marker first.
        tool.localPosition = beginPos;
        if (isShow)
        {
            tool.gameObject.SetActive(true);
            tool.DOLocalMove(position, 1f).OnComplete(() =>
            {
                if (cb != null)
                {
                    cb();
                }
            });
        }
        else
        {
            tool.DOLocalMove(position, 1f).OnComplete(() =>
            {
                tool.gameObject.SetActive(false);
                if (cb != null)
                {
                    cb();
                }
            });
        }
    }

    /// <summary>
    /// Unlike most checks, this one ignores _needDragCheck and includes z in the distance. On a hit
    /// the spoon's SpriteDrag is disabled before the scoop animation.
    /// </summary>
    private void ScoopPowderCheck(SpriteDrag drag)
    {
        if ((drag.transform.position - _spoonPosOnCan.position).sqrMagnitude < DISTANCE_CHECK)
        {
            drag.enabled = false;
            ScoopPowder(drag.transform);
        }
    }

    /// <summary>
    /// The bottle is told apart by name. State 1 means the boy is done, so his check is skipped;
    /// state 2 skips the girl. z is zeroed so only the on-screen distance to the mouth counts.
    /// </summary>
    private void DragMilkBottleCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis;
        if (_currentStatue != 1 && drag.transform.name.CompareTo("Boy") == 0)
        {
            dis = drag.transform.position - _boyMousePos;
            dis.z = 0;
            if (dis.sqrMagnitude < DISTANCE_CHECK)
            {
                DrinkMilk(drag.transform, true);
                return;
            }
        }
        if (_currentStatue != 2 && drag.transform.name.CompareTo("Girl") == 0)
        {
            dis = drag.transform.position - _girlMousePos;
            dis.z = 0;
            if (dis.sqrMagnitude < DISTANCE_CHECK) 
            {
                DrinkMilk(drag.transform, false);
                return;
            }
        }
    }

    /// <summary>
    /// Same rule as DragMilkBottleCheck, applied to the juice cups.
    /// </summary>
    private void DragCupCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis;
        if (_currentStatue != 1 && drag.transform.name.CompareTo("Boy") == 0)
        {
            dis = drag.transform.position - _boyMousePos;
            dis.z = 0;
            if (dis.sqrMagnitude < DISTANCE_CHECK)
            {
                DrinkJuice(drag.transform, true);
                return;
            }
        }
        if (_currentStatue != 2 && drag.transform.name.CompareTo("Girl") == 0)
        {
            dis = drag.transform.position - _girlMousePos;
            dis.z = 0;
            if (dis.sqrMagnitude < DISTANCE_CHECK) 
            {
                DrinkJuice(drag.transform, false);
                return;
            }
        }
    }

    /// <summary>
    /// State 1 skips the boy bottle and state 2 the girl bottle; a hit disables the spoon's drag
    /// and pours into that bottle.
    /// </summary>
    private void DragPowderCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        if (_currentStatue != 1)
        {
            if ((drag.transform.position - _spoonPosOnBoyBottle.position).sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                PourPowder(drag.transform, true);
                return;
            }
        }
        if (_currentStatue != 2)
        {
            if ((drag.transform.position - _spoonPosOnGirlBottle.position).sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                PourPowder(drag.transform, false);
                return;
            }
        }

    }

    /// <summary>
    /// drag.name is the bottle's GameObject name, so Boy marks the boy bottle.
    /// </summary>
    private void DragBottleToBowlCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        if ((drag.transform.position - _bowl.position).sqrMagnitude < DISTANCE_CHECK)
        {
            drag.enabled = false;
            PutBottleInBowl(drag.transform, drag.name.CompareTo("Boy") == 0);
        }
    }

    /// <summary>
    /// The target is the home marker of the bottle recorded in _isBoy.
    /// </summary>
    private void DragBottleBackCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 pos = _isBoy ? _boyBottlePos.position : _girlBottlePos.position;
        if ((drag.transform.position - pos).sqrMagnitude < DISTANCE_CHECK)
        {
            drag.enabled = false;
            PutBottleBack(drag.transform);
        }
    }

    /// <summary>
    /// Same state rule as DragPowderCheck, measured against the water-bottle markers on each
    /// bottle.
    /// </summary>
    private void DragWaterCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        if (_currentStatue != 1)
        {
            if ((drag.transform.position - _waterBottleOnBoyBottle.position).sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                PourWater(drag.transform, true);
                return;
            }
        }
        if (_currentStatue != 2)
        {
            if ((drag.transform.position - _waterBottleOnGirlBottle.position).sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                PourWater(drag.transform, false);
                return;
            }
        }
    }

    private void DragHotWaterCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        if ((drag.transform.position - _waterBottleOnBowl.position).sqrMagnitude < DISTANCE_CHECK)
        {
            drag.enabled = false;
            PourHotWater(drag.transform);
        }
    }

    /// <summary>
    /// A cap is a child of its bottle, so the parent's name says which baby it belongs to.
    /// </summary>
    private void DragCapCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        if (_currentStatue != 1 && drag.transform.parent.name.CompareTo("Boy") == 0)
        {
            if ((drag.transform.position - _boyCapPos.position).sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                PutOnCap(drag.transform, true);
                return;
            }
        }
        if (_currentStatue != 2 && drag.transform.parent.name.CompareTo("Girl") == 0)
        {
            if ((drag.transform.position - _girlCapPos.position).sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                PutOnCap(drag.transform, false);
                return;
            }
        }
    }

    /// <summary>
    /// Snaps the spoon into the can and drops its sorting orders to 9 and 10 so it draws inside the
    /// can. It dips 0.7, tilts 20° to reveal the powder, tilts back and rises again. At the top it
    /// draws above the can at 13 and 14, detaches the scoop handler, and PreDragPowder arms the
    /// pour.
    /// </summary>
    private void ScoopPowder(Transform trans)
    {
        StopGestureAnim();
        Transform powder = trans.FindChild("Powder");
        powder.localPosition = trans.FindChild("BeginPos").localPosition;
        trans.localPosition = _spoonPosOnCan.localPosition;
        trans.GetComponent<SpriteRenderer>().sortingOrder = 9;
        powder.GetComponent<SpriteRenderer>().sortingOrder = 10;
        trans.DOLocalMoveY(_spoonPosOnCan.localPosition.y - 0.7f, 1f).OnComplete(() =>
            {
                trans.DORotate(new Vector3(0, 0, 20f), 0.5f).OnComplete(() =>
                    {
                        powder.gameObject.SetActive(true);
                        trans.DORotate(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                trans.DOLocalMoveY(_spoonPosOnCan.localPosition.y, 1f).OnComplete(() =>
                                    {
                                        trans.GetComponent<SpriteRenderer>().sortingOrder = 13;
                                        powder.GetComponent<SpriteRenderer>().sortingOrder = 14;
                                        trans.GetComponent<SpriteDrag>().OnDragAction -= ScoopPowderCheck;
                                        PreDragPowder(trans);
                                    });
                            });
                    });
            });
    }

    /// <summary>
    /// The state is updated before the 1 s lowering tween, so its callback can tell whether both
    /// caps are on. The other cap's collider stays off during the tween, and PrePutOnCap(false)
    /// re-enables it afterwards. In state 3 the step ends with the state back at 0.
    /// </summary>
    private void PutOnCap(Transform cap, bool isBoy)
    {
        _needDragCheck = false;
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        StopGestureAnim();
        cap.GetComponent<SpriteDrag>().OnDragAction -= DragCapCheck;
        cap.position = isBoy ? _boyCapPos.position : _girlCapPos.position;
        cap.GetComponent<BoxCollider2D>().enabled = false;
        if (isBoy)
        {
            _girlBottle.FindChild("Cap").GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            _boyBottle.FindChild("Cap").GetComponent<BoxCollider2D>().enabled = false;
        }
        cap.DOLocalMoveY(_boyCapPos.localPosition.y - 0.2f, 1f).OnComplete(() =>
            {
                if (_currentStatue == 3)
                {
                    _currentStatue = 0;
                    FeedManager.Instance.CurrentStepDone();
                }
                else
                {
                    PrePutOnCap(false);
                }
            });
    }

    /// <summary>
    /// Snaps the kettle to the bowl marker and puts the stream at sorting order 21, under the
    /// bowl's part2 at 22. After a 40° tilt, the water grows to full scale while rising to the
    /// ShowPart2 height in 2 s. It then starts its particles, shows its first child and rises to
    /// the final height in 3 s.
    /// </summary>
    private void PourHotWater(Transform waterBottle)
    {
        _needDragCheck = false;
        StopGestureAnim();
        waterBottle.position = _waterBottleOnBowl.position;
        ParticleSystem pouringWater = waterBottle.FindChild("Pouring").GetComponent<ParticleSystem>();
        pouringWater.GetComponent<Renderer>().sortingOrder = 21;
        Transform part2 = _bowl.FindChild("part2");
        part2.GetComponent<SpriteRenderer>().sortingOrder = 22;
        waterBottle.DORotate(new Vector3(0, 0, 40), 1f).OnComplete(() =>
        {
            pouringWater.Play();
            AudioManager.Instance.PlayMusic("Tools/drink_use", 1f);
            waterBottle.GetComponent<SpriteDrag>().OnDragAction -= DragHotWaterCheck;
            Transform water = _bowl.FindChild("Water");
            water.DOScale(1f, 2f);
            water.DOLocalMoveY(_hotWatershowPart2Pos.y, 2f).OnComplete(() =>
            {
                water.GetComponentInChildren<ParticleSystem>().Play();
                water.GetChild(0).gameObject.SetActive(true);
                water.DOLocalMoveY(_hotWaterFinalPos.y, 3f).OnComplete(() =>
                {
                    StartCoroutine(StopPouringHotWater(pouringWater, waterBottle));
                });
            });
        });
    }

    /// <summary>
    /// Stops the stream and sound, waits 0.1 s, then tilts the kettle back and restores orders 10
    /// and 9. Hiding the kettle and the explicit reset both leave the state at 0, so
    /// PrePutBottleInBowl arms both bottles.
    /// </summary>
    private IEnumerator StopPouringHotWater(ParticleSystem pouringWater, Transform waterBottle)
    {
        pouringWater.Stop();
        AudioManager.Instance.StopMusicByPath("Tools/drink_use");
        yield return new WaitForSeconds(0.1f);
        waterBottle.DORotate(Vector3.zero, 1f).OnComplete(() =>
            {
                pouringWater.GetComponent<Renderer>().sortingOrder = 10;
                _bowl.FindChild("part2").GetComponent<SpriteRenderer>().sortingOrder = 9;
                ShowKettle(false);
                _currentStatue = 0;
                PrePutBottleInBowl();
            });
    }

    /// <summary>
    /// Records in _isBoy which bottle is in the bowl, for the prompt, the lift and the drag home.
    /// The bottle snaps to the bowl's BottlePos and drops to sorting orders 7 and 6 so the bowl
    /// draws over it. It sinks 0.5 before PreBoilMilk. The state is left unchanged here;
    /// PutBottleBack advances it.
    /// </summary>
    private void PutBottleInBowl(Transform bottle, bool isBoy)
    {
        _isBoy = isBoy;
        StopGestureAnim();
        _needDragCheck = false;
        Transform otherBottle = isBoy ? _girlBottle : _boyBottle;
        otherBottle.GetComponent<BoxCollider2D>().enabled = false;
        bottle.GetComponent<SpriteDrag>().OnDragAction -= DragBottleToBowlCheck;
        bottle.position = _bowl.FindChild("BottlePos").position;
        bottle.FindChild("naipin_d").GetComponent<SpriteRenderer>().sortingOrder = 7;
        bottle.FindChild("milk").GetComponent<SpriteRenderer>().sortingOrder = 6;
        bottle.DOMoveY(bottle.position.y - 0.5f, 1f).OnComplete(() =>
            {
                FeedManager.Instance.PreBoilMilk();
            });
    }

    /// <summary>
    /// Locks the bottle, slides it home in half a second and restores orders 11, 9 and 12. Then the
    /// state advances: in state 3 it resets and the step ends, otherwise PrePutBottleInBowl arms
    /// the other bottle.
    /// </summary>
    private void PutBottleBack(Transform bottle)
    {
        _needDragCheck = false;
        bottle.GetComponent<BoxCollider2D>().enabled = false;
        bottle.GetComponent<SpriteDrag>().OnDragAction -= DragBottleBackCheck;
        Vector3 endPos = _isBoy ? _boyBottlePos.position : _girlBottlePos.position;
        bottle.DOMove(endPos, 0.5f).OnComplete(() =>
            {
                bottle.FindChild("naipin_d").GetComponent<SpriteRenderer>().sortingOrder = 11;
                bottle.FindChild("milk").GetComponent<SpriteRenderer>().sortingOrder = 9;
                bottle.FindChild("Cap").GetComponent<SpriteRenderer>().sortingOrder = 12;
                if (_currentStatue == 0)
                {
                    _currentStatue = _isBoy ? 1 : 2;
                }
                else
                {
                    _currentStatue = 3;
                }
                if (_currentStatue == 3)
                {
                    _currentStatue = 0;
                    FeedManager.Instance.CurrentStepDone();
                }
                else
                {
                    PrePutBottleInBowl();
                }
            });
    }

    /// <summary>
    /// After the state update, the water bottle snaps above the chosen bottle, tilts 60°, switches
    /// to its Slope sprite and starts the stream. The target bottle's water grows from height 0 to
    /// 1 in 2 s.
    /// </summary>
    private void PourWater(Transform waterBottle, bool isBoy)
    {
        _needDragCheck = false;
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        StopGestureAnim();
        Transform bottle = isBoy ? _boyBottle : _girlBottle;
        waterBottle.position = isBoy ? _waterBottleOnBoyBottle.position : _waterBottleOnGirlBottle.position;
        ParticleSystem pouringWater = waterBottle.FindChild("Pouring").GetComponent<ParticleSystem>();
        pouringWater.gravityModifier = 2;
        waterBottle.DORotate(new Vector3(0, 0, 60), 1f).OnComplete(() =>
            {
                pouringWater.Play();
                AudioManager.Instance.PlayMusic("Tools/drink_use", 1f);
                waterBottle.GetComponent<SpriteRenderer>().sprite = waterBottle.FindChild("Slope").GetComponent<SpriteRenderer>().sprite;
                Transform water = bottle.FindChild("water");
                waterBottle.GetComponent<SpriteDrag>().OnDragAction -= DragWaterCheck;
                water.DOScaleY(1f, 2f).OnUpdate(() =>
                    {
                        // The stream weakens as the bottle fills: gravity 2 when empty, 1.5 at
                        // half and 1 when full.
                        pouringWater.gravityModifier = 2 - water.localScale.y;
                    }).OnComplete(() =>
                    {
                        StartCoroutine(StopPouringWater(pouringWater, waterBottle));
                    });
            });
    }

    /// <summary>
    /// Waits 0.1 s after stopping the stream, then the water bottle switches back to its Horizontal
    /// sprite and tilts upright. With both bottles filled it hides and the caps are armed;
    /// otherwise PrePourWater aims at the other bottle.
    /// </summary>
    private IEnumerator StopPouringWater(ParticleSystem pouringWater, Transform waterBottle)
    {
        pouringWater.Stop();
        AudioManager.Instance.StopMusicByPath("Tools/drink_use");
        yield return new WaitForSeconds(0.1f);
        waterBottle.GetComponent<SpriteRenderer>().sprite = waterBottle.FindChild("Horizontal").GetComponent<SpriteRenderer>().sprite;
        waterBottle.DORotate(Vector3.zero, 1f).OnComplete(() =>
            {
                if (_currentStatue == 3)
                {                    
                    ShowWaterBottle(false);
                    PrePutOnCap(true);
                    _currentStatue = 0;
                }
                else
                {
                    PrePourWater();
                }
            });
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so willEat is true for 1 of its 2
    /// values. Eating hides and detaches the bottle and schedules the happy animation after 3 s.
    /// Refusing plays the refusal animation and an angry voice. A refusal still advances the state,
    /// so each baby gets one offer per step. After the second baby, both bottles slide to the hide
    /// position in the callback handed to CurrentStepDone.
    /// </summary>
    private void DrinkMilk(Transform bottle, bool isBoy)
    {
        StopGestureAnim();
        _needDragCheck = false;
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        bool willEat = Random.Range(1, 3) == 1;
        StringBuilder sb = new StringBuilder();
        Transform baby = isBoy ? Boy : Girl;
        float InvokeTime;
        if (willEat)
        {
            bottle.GetComponent<SpriteDrag>().enabled = false;
            bottle.GetComponent<BoxCollider2D>().enabled = false;
            bottle.GetComponent<SpriteDrag>().OnDragAction -= DragMilkBottleCheck;
            bottle.gameObject.SetActive(false);
            sb.Append(isBoy ? "boy" : "girl");
            sb.Append("baby_eat_bottle");
            baby.GetComponent<Animator>().Play(sb.ToString());
            StartCoroutine(BabyEat(isBoy, 3));
            InvokeTime = WAIT_TIME_AFTER_EACH_COMPLETE;
        }
        else
        {
            sb.Append(isBoy ? "boy" : "girl");
            sb.Append("baby_eat_2");
            baby.GetComponent<Animator>().Play(sb.ToString());
            sb.Length = 0;
            sb.Append("Voices/Baby angry ");
            // Random.Range(1, 4) picks 1, 2 or 3.
            sb.Append(Random.Range(1, 4));
            FeedManager.Instance.PlayAudio(sb.ToString(), true);
            InvokeTime = WAIT_TIME_AFTER_EACH_COMPLETE2;
        }
        if (_currentStatue != 3)
        {
            PreFeedBaby();
        }
        else
        {
            _currentStatue = 0;
            FeedManager.Instance.CurrentStepDone(InvokeTime, () =>
            {
                _boyBottle.GetComponent<SpriteDrag>().enabled = false;
                ShowTool(_boyBottle, false, _milkToolHidePos, _boyBottle.localPosition);
                _girlBottle.GetComponent<SpriteDrag>().enabled = false;
                ShowTool(_girlBottle, false, _milkToolHidePos, _girlBottle.localPosition);
            });
        }
    }

    /// <summary>
    /// Same flow as DrinkMilk, for the cups: it uses the bottle2 eating animation and sends the
    /// cups to the juice hide position.
    /// </summary>
    private void DrinkJuice(Transform cup, bool isBoy)
    {
        StopGestureAnim();
        _needDragCheck = false;
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        bool willEat = Random.Range(1, 3) == 1;
        StringBuilder sb = new StringBuilder();
        Transform baby = isBoy ? Boy : Girl;
        float InvokeTime;
        if (willEat)
        {
            cup.GetComponent<SpriteDrag>().enabled = false;
            cup.GetComponent<BoxCollider2D>().enabled = false;
            cup.GetComponent<SpriteDrag>().OnDragAction -= DragCupCheck;
            cup.gameObject.SetActive(false);
            sb.Append(isBoy ? "boy" : "girl");
            sb.Append("baby_eat_bottle2");
            baby.GetComponent<Animator>().Play(sb.ToString());
            StartCoroutine(BabyEat(isBoy, 3));
            InvokeTime = WAIT_TIME_AFTER_EACH_COMPLETE;
        }
        else
        {
            sb.Append(isBoy ? "boy" : "girl");
            sb.Append("baby_eat_2");
            baby.GetComponent<Animator>().Play(sb.ToString());
            sb.Length = 0;
            sb.Append("Voices/Baby angry ");
            sb.Append(Random.Range(1, 4));
            FeedManager.Instance.PlayAudio(sb.ToString(), true);
            InvokeTime = WAIT_TIME_AFTER_EACH_COMPLETE2;
        }
        if (_currentStatue != 3)
        {
            PreFeedBaby();
        }
        else
        {
            _currentStatue = 0;
            FeedManager.Instance.CurrentStepDone(InvokeTime, () =>
            {
                _boyCup.GetComponent<SpriteDrag>().enabled = false;
                ShowTool(_boyCup, false, _juiceMixerHidePos, _boyCup.localPosition);
                _girlCup.GetComponent<SpriteDrag>().enabled = false;
                ShowTool(_girlCup, false, _juiceMixerHidePos, _girlCup.localPosition);
            });
        }
    }

    /// <summary>
    /// Moves the spoon over the chosen bottle's SpoonPos and tilts it 30°. The powder slides to the
    /// bottle's Powder spot and is swapped for the bottle's own powder layer, and the pour handler
    /// is detached. After the spoon tilts back, state 3 ends the step. Otherwise PreScoopPowder
    /// reuses the spoon for the other bottle and keeps the state.
    /// </summary>
    private void PourPowder(Transform spoon, bool isBoy)
    {
        _needDragCheck = false;
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        StopGestureAnim();
        Transform bottle = isBoy ? _boyBottle : _girlBottle;
        spoon.position = bottle.FindChild("SpoonPos").position;
        Transform powder = spoon.FindChild("Powder");
        Transform powderOnBottle = bottle.FindChild("Powder");
        powder.GetComponent<SpriteRenderer>().sortingOrder = 10;
        spoon.GetComponent<SpriteRenderer>().sortingOrder = 9;
        spoon.DORotate(new Vector3(0, 0, 30), 0.5f).OnComplete(() =>
            {
                powder.DOMove(powderOnBottle.position, 0.5f).OnComplete(() =>
                    {
                        powder.gameObject.SetActive(false);
                        spoon.GetComponent<SpriteRenderer>().sortingOrder = 12;
                        powder.GetComponent<SpriteRenderer>().sortingOrder = 14;
                        powderOnBottle.gameObject.SetActive(true);
                        spoon.GetComponent<SpriteDrag>().OnDragAction -= DragPowderCheck;
                        spoon.DORotate(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                if (_currentStatue == 3)
                                {
                                    FeedManager.Instance.CurrentStepDone();
                                }
                                else
                                {
                                    PreScoopPowder(spoon);
                                }
                            });
                    });
            });
    }

    /// <summary>
    /// States 0 and 2 send the spoon to the boy bottle, state 1 to the girl bottle.
    /// </summary>
    private void PreDragPowder(Transform trans)
    {
        trans.GetComponent<SpriteDrag>().enabled = true;
        trans.GetComponent<SpriteDrag>().OnDragAction += DragPowderCheck;
        Vector3 pourPos;
        if (_currentStatue == 0 || _currentStatue == 2)
        {
            pourPos = _spoonPosOnBoyBottle.position;
        }
        else
        {
            pourPos = _spoonPosOnGirlBottle.position;
        }
        _needDragCheck = true;
        ShowDragGesture(trans.position, pourPos);
    }
    #endregion

    #region 果汁相关
    /// <summary>
    /// Restores each fruit to its slot's InitPos with no rotation, unit scale and the Chosed marker
    /// hidden. Colliders stay off until the lid opens or PreAddFruit runs.
    /// </summary>
    private void ResetFruits()
    {
        for (int i = 0, count = _fruits.Count; i < count; ++i)
        {
            _fruits[i].gameObject.SetActive(true);
            _fruits[i].GetComponent<BoxCollider2D>().enabled = false;
            _fruits[i].GetComponent<SpriteDrag>().enabled = true;
            _fruits[i].localPosition = _fruits[i].parent.FindChild("InitPos").localPosition;
            _fruits[i].localEulerAngles = Vector3.zero;
            _fruits[i].localScale = Vector3.one;
            _fruits[i].parent.FindChild("Chosed").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The juice layer starts at x 0.8 with zero height; BeginPouringToBottle grows it to 1 on both
    /// axes.
    /// </summary>
    private void ResetJuiceWaterBottle()
    {
        _juiceWaterBottle.localScale = Vector3.one;
        _juiceWaterBottle.GetComponent<SpriteDrag>().enabled = true;
        _juiceWaterBottle.FindChild("juice").localScale = new Vector3(0.8f, 0, 0);
    }

    /// <summary>
    /// Both home markers sit under the cup group, which is the parent of each cup.
    /// </summary>
    private void ResetCups()
    {
        ResetCup(_boyCup);
        ResetCup(_girlCup);
        _boyCup.localPosition = _boyCup.parent.FindChild("BoyPos").localPosition;
        _girlCup.localPosition = _boyCup.parent.FindChild("GirlPos").localPosition;
    }

    /// <summary>
    /// Hides the cup's juice and gives it zero height for PouringJuiceToCup to grow.
    /// </summary>
    private void ResetCup(Transform cup)
    {
        cup.gameObject.SetActive(true);
        Transform juice = cup.FindChild("juice");
        juice.gameObject.SetActive(false);
        juice.localScale = new Vector3(1, 0, 1);
    }

    /// <summary>
    /// Over POURING_TIME, the mixer's juice surface moves back to TopPos and the bottle's juice
    /// takes the juiceInfo angle and grows to full size. The stream starts at gravity 2. Setting
    /// _pouringJuice with zeroed timers hands the rest to Update, which drives the mask and the
    /// stream and ends the pour.
    /// </summary>
    private void BeginPouringToBottle()
    {
        Transform topOfJuice = _juiceMixer.FindChild("Juice/juiceTop");
        Transform endPos = topOfJuice.parent.FindChild("TopPos");
        topOfJuice.DOLocalMoveY(endPos.localPosition.y, POURING_TIME).SetEase(Ease.Linear);
        Transform bottleInfo = _juiceInBottle.parent.FindChild("juiceInfo");
        _juiceInBottle.localEulerAngles = bottleInfo.localEulerAngles;
        _juiceInBottle.DOScaleX(1f, POURING_TIME);
        _juiceInBottle.DOScaleY(1f, POURING_TIME);
        _pouringJuiceInMixer.gravityModifier = 2f;
        _pouringJuiceInMixer.Play();
        AudioManager.Instance.PlayMusic("Tools/drink_use", 1f);
        _pouringJuice = true;
        _progress = 0;
        _elapseTime = 0;
    }

    /// <summary>
    /// Shakes each fruit in the mixer and resets the juice display: surface at TopPos, body at
    /// JuicePos with sorting order 5 and the starting mask. FeedManager is told mixing has begun
    /// while the surface climbs to local y 0 over FRUIT_MIX_TIME.
    /// </summary>
    private void BeginMixFruits()
    {
        int count = _fruitsInMixer.Count;
        for (int i = 0; i < count; ++i)
        {
            MixingFruit(_fruitsInMixer[i]);
        }
        Transform juice = _juiceMixer.FindChild("Juice");
        Transform juiceTop = juice.FindChild("juiceTop");
        juiceTop.position = juice.FindChild("TopPos").position;
        Transform juiceIn = juice.FindChild("Juice");
        juiceIn.position = juice.FindChild("JuicePos").position;
        juiceIn.GetComponent<SpriteRenderer>().sortingOrder = 5;
        juiceIn.GetComponent<SpriteMask>().maskSize = FRUIT_JUICE;
        juice.gameObject.SetActive(true);
        FeedManager.Instance.BeginMixJuice();
        juiceTop.DOLocalMoveY(0, FeedManager.FRUIT_MIX_TIME).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Starting at x, the fruit moves to x+0.2, swings to x-0.2 and back, then loops between those
    /// points every 0.1 s until AfterMixingDone kills it. Each target comes from the position at
    /// the moment its tween is created.
    /// </summary>
    private void MixingFruit(Transform fruit)
    {
        fruit.DOLocalMoveX(fruit.localPosition.x + 0.2f, 0.2f).OnComplete(() =>
            {
                fruit.DOLocalMoveX(fruit.localPosition.x - 0.4f, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                    {
                        fruit.DOLocalMoveX(fruit.localPosition.x - 0.4f, 0.1f).SetLoops(-1, LoopType.Yoyo);
                    });
            });
    }

    /// <summary>
    /// Runs only on a fruit's first drag: it clears the arrows, shows the path to the mixer opening
    /// and unsubscribes itself.
    /// </summary>
    private void BeginDragFruit(SpriteDrag fruit)
    {
        HideAllArrow();
        ShowDragGesture(fruit.transform.position, _juiceLidUpPos.position);
        fruit.OnBeginDragAction -= BeginDragFruit;
    }

    /// <summary>
    /// A fruit near the mixer opening loses its drag and is added; no _needDragCheck gate applies
    /// here.
    /// </summary>
    private void DragFruitCheck(SpriteDrag fruit)
    {
        if ((fruit.transform.position - _juiceLidUpPos.position).sqrMagnitude < DISTANCE_CHECK)
        {
            fruit.enabled = false;
            AddFruitToMixer(fruit.transform);
        }
    }

    /// <summary>
    /// When the lid reaches the up marker, its handler, drag and collider are switched off and the
    /// gesture stops. The fruits are locked so nothing more can be added before the lid closes.
    /// </summary>
    private void DragLidCheck(SpriteDrag lid)
    {
        Vector3 gap = lid.transform.position - _juiceLidUpPos.position;
        if (gap.sqrMagnitude < DISTANCE_CHECK)
        {
            lid.enabled = false;
            lid.OnDragAction -= DragLidCheck;
            lid.GetComponent<BoxCollider2D>().enabled = false;
            StopGestureAnim();
            for (int i = 0, count = _fruits.Count; i < count; ++i)
            {
                _fruits[i].GetComponent<BoxCollider2D>().enabled = false;
            }
            DealJuiceMixerLid(false, lid.transform);
        }
    }

    /// <summary>
    /// The bottle grows to 1.5 whenever a drag starts; ResetJuiceWaterBottle shrinks it back for
    /// the next run.
    /// </summary>
    private void PreDragJuiceWaterBottle(SpriteDrag bottle)
    {
        bottle.transform.localScale = Vector3.one * 1.5f;
    }

    /// <summary>
    /// State 1 skips the boy cup and state 2 the girl cup; a hit disables the drag and pours.
    /// </summary>
    private void DragJuiceWaterBottleCheck(SpriteDrag bottle)
    {
        if (!_needDragCheck)
        {
            return;
        }
        if (_currentStatue != 1)
        {
            if ((bottle.transform.position - _boyCupPourPos.position).sqrMagnitude < DISTANCE_CHECK)
            {
                bottle.enabled = false;
                PouringJuiceToCup(bottle.transform, true);
                return;
            }
        }
        if (_currentStatue != 2)
        {
            if ((bottle.transform.position - _girlCupPourPos.position).sqrMagnitude < DISTANCE_CHECK)
            {
                bottle.enabled = false;
                PouringJuiceToCup(bottle.transform, false);
                return;
            }
        }
    }

    /// <summary>
    /// The first fruit in a run sets _couldTurnOn and arms the lid with an arrow above it; later
    /// fruits skip that. Each fruit is recorded for mixing, snapped to the opening at local z -1,
    /// and its slot's Chosed marker is shown. It then shrinks to half size and drops 2.1 into the
    /// mixer with a random spin.
    /// </summary>
    private void AddFruitToMixer(Transform fruit)
    {
        if (!_couldTurnOn)
        {
            _couldTurnOn = true;
            Transform lid = _juiceMixer.FindChild("lid");
            ShowArrowAtSth(lid, 1f, 3);
            lid.GetComponent<BoxCollider2D>().enabled = true;
        }
        _fruitsInMixer.Add(fruit);
        StopGestureAnim();
        fruit.position = _juiceLidUpPos.position;
        fruit.GetComponent<BoxCollider2D>().enabled = false;
        fruit.GetComponent<SpriteDrag>().OnDragAction -= DragFruitCheck;
        fruit.parent.FindChild("Chosed").gameObject.SetActive(true);
        Vector3 temp = fruit.localPosition;
        temp.z = -1;
        fruit.localPosition = temp;
        fruit.DOScale(0.5f, 0.5f).OnComplete(() =>
            {
                fruit.DOLocalRotate(new Vector3(0, 0, Random.Range(0, 360)), 0.5f);
                fruit.DOLocalMoveY(fruit.localPosition.y - 2.1f, 0.5f).OnComplete(() =>
                    {
                    });
            });
    }

    /// <summary>
    /// Mirror of MakingJuice for pouring out: progress 0 leaves y at -0.6 and progress 1 returns it
    /// to -0.9. When y falls to -0.7, about one third in, the order drops from 6 back to 5, once.
    /// </summary>
    private void PouringJuice(float progress)
    {
        progress *= JUICE_LENGTH;
        Rect rect = FRUIT_JUICE;
        rect.y += JUICE_LENGTH - progress;
        int mixerOrder = _juiceInMixer.GetComponent<SpriteRenderer>().sortingOrder;
        if (mixerOrder == 6 && rect.y <= -0.7f)
        {
            _juiceInMixer.GetComponent<SpriteRenderer>().sortingOrder = 5;
        }
        _juiceInMixer.GetComponent<SpriteMask>().maskSize = rect;
    }

    /// <summary>
    /// Snaps _juiceWaterBottle above the cup and tilts it 60°. The dragged bottle's juice layer is
    /// swapped for juice2 and the stream starts. The cup's juice starts at x 0.9 with no height and
    /// grows to height 1.5 in 3 s. Then the first layer returns and pouring stops.
    /// </summary>
    private void PouringJuiceToCup(Transform bottle, bool isBoy)
    {
        StopGestureAnim();
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        _needDragCheck = false;
        bottle.GetComponent<BoxCollider2D>().enabled = false;
        Vector3 endPos = isBoy ? _boyCupPourPos.position : _girlCupPourPos.position;
        ParticleSystem pourWater = bottle.GetComponentInChildren<ParticleSystem>();
        _juiceWaterBottle.position = endPos;
        Transform cup = isBoy ? _boyCup : _girlCup;
        Transform juice = cup.FindChild("juice");
        _juiceWaterBottle.DORotate(new Vector3(0, 0, 60), 1f).OnComplete(() =>
            {
                bottle.FindChild("juice").gameObject.SetActive(false);
                bottle.FindChild("juice2").gameObject.SetActive(true);
                pourWater.Play();
                AudioManager.Instance.PlayMusic("Tools/drink_use", 1f);
                juice.localScale = new Vector3(0.9f, 0, 1);
                juice.gameObject.SetActive(true);
                juice.DOScaleY(1.5f, 3f).OnComplete(()=>{
                    bottle.FindChild("juice").gameObject.SetActive(true);
                    bottle.FindChild("juice2").gameObject.SetActive(false);
                    StartCoroutine(StopPouringJuiceToCup(pourWater));
                });
            });
    }

    /// <summary>
    /// After the stream stops and half a second passes, the bottle tilts back. Until both cups are
    /// full, PrePourJuiceToCup aims at the other cup; after that both drag handlers come off and
    /// the bottle leaves.
    /// </summary>
    private IEnumerator StopPouringJuiceToCup(ParticleSystem pourWater)
    {
        pourWater.Stop();
        AudioManager.Instance.StopMusicByPath("Tools/drink_use");
        yield return new WaitForSeconds(0.5f);
        _juiceWaterBottle.DORotate(Vector3.zero, 1f).OnComplete(() =>
            {
                if (_currentStatue != 3)
                {
                    PrePourJuiceToCup();
                }
                else
                {
                    _currentStatue = 0;
                    _juiceWaterBottle.GetComponent<SpriteDrag>().OnBeginDragAction -= PreDragJuiceWaterBottle;
                    _juiceWaterBottle.GetComponent<SpriteDrag>().OnDragAction -= DragJuiceWaterBottleCheck;
                    AfterPouringJuiceToCup();
                }
            });
    }

    /// <summary>
    /// Called once by Update when pouring finishes: stops the stream and sound, hides the mixer
    /// juice, slides the mixer and fruit tray out and ends the step.
    /// </summary>
    private void AfterPouringJuiceToBottle()
    {
        _pouringJuiceInMixer.Stop();
        AudioManager.Instance.StopMusicByPath("Tools/drink_use");
        _juiceMixer.FindChild("Juice").gameObject.SetActive(false);
        _juiceMixer.DOLocalMove(_juiceMixerHidePos, 1f);
        _fruit.DOLocalMove(_juiceMixerHidePos, 1f);
        _currentStatue = 0;
        AudioManager.Instance.PlaySoundEffect("VO/dress/7 - Great job");
        FeedManager.Instance.CurrentStepDone();
    }

    /// <summary>
    /// Slides the juice bottle out and ends the step once it has gone.
    /// </summary>
    private void AfterPouringJuiceToCup()
    {
        _currentStatue = 0;
        _juiceWaterBottle.DOLocalMove(_juiceMixerHidePos, 1f).OnComplete(() =>
            {
                FeedManager.Instance.CurrentStepDone();
            });
    }

    #endregion

    #region 稀饭相关
    private void ResetSpatula()
    {
        _spatula.localEulerAngles = Vector3.zero;
        _spatula.GetComponent<SpriteDrag>().enabled = true;
    }

    /// <summary>
    /// Puts the lid 0.2 below the up marker, matching where AfterPutLidBack leaves it.
    /// </summary>
    private void ResetGruelMixer()
    {
        Transform lid = _gruelMixer.FindChild("lid");
        Vector3 temp = _gruelMixerLidupPos.localPosition;
        temp.y -= 0.2f;
        lid.localPosition = temp;
    }

    /// <summary>
    /// Removes food left in the bowl by an earlier AddGruelToBowl. Destroy takes effect at the end
    /// of the frame, so the part is hidden first to vanish at once.
    /// </summary>
    private void ResetGruelBowl()
    {
        Transform cookPart = _gruelBowl.FindChild("CookPart");
        if (cookPart != null)
        {
            cookPart.gameObject.SetActive(false);
            Destroy(cookPart.gameObject);
        }
    }

    /// <summary>
    /// Attaches the spoon-to-bowl check, which ScoopGruel removes. The spoon comes back here after
    /// each eaten spoonful until both babies are done.
    /// </summary>
    private void PreUseSpoon()
    {
        _needDragCheck = true;
        _spoon.GetComponent<BoxCollider2D>().enabled = true;
        _spoon.GetComponent<SpriteDrag>().enabled = true;
        _spoon.GetComponent<SpriteDrag>().OnDragAction += DragSpoonToBowlCheck;
        ShowDragGesture(_spoon.position, _spoonInBowlPos.position);
    }

    /// <summary>
    /// The bowl takes the heater spot that the pot has just left.
    /// </summary>
    private void ShowGruelBowl(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            ResetGruelBowl();
            ShowTool(_gruelBowl, isShow, _heaterPos, _juiceMixerHidePos, cb);
        }
        else
        {
            ShowTool(_gruelBowl, isShow, _juiceMixerHidePos, _heaterPos, cb);
        }
    }

    /// <summary>
    /// Flips the sauce between its two cached sprites every 0.1 s by starting a fresh copy of
    /// itself. It stops at the first tick after _isMixerOn is cleared.
    /// </summary>
    private IEnumerator ChangeGruelSprite()
    {
        yield return new WaitForSeconds(0.1f);
        if (!_isMixerOn)
        {
            yield break;
        }
        _showingRight = !_showingRight;
        _sauce.GetComponent<SpriteRenderer>().sprite = _showingRight ? _sauceSprite2 : _sauceSprite1;
        StartCoroutine(ChangeGruelSprite());
    }

    /// <summary>
    /// After 2.5 s the steam starts and is reparented to the pot's CookPart with its world position
    /// kept. It then follows the food when the spatula lifts it out.
    /// </summary>
    private IEnumerator DelayShowSteam()
    {
        float delay = 2.5f;
        yield return new WaitForSeconds(delay);
        _steam.Play();

        Transform cookPart = _pot.FindChild("CookPart");
        _steam.transform.SetParent(cookPart, true);
    }

    private void ShowPot(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            ShowTool(_pot, isShow, _heaterPos, _juiceMixerHidePos, cb);
        }
        else
        {
            ShowTool(_pot, isShow, _juiceMixerHidePos, _pot.localPosition, cb);
        }
    }

    /// <summary>
    /// Showing resets the spatula and enables its collider only on arrival, before cb. Hiding
    /// disables the collider at once.
    /// </summary>
    private void ShowSpatula(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            ResetSpatula();
            System.Action CheckCallBack = () =>
            {
                _spatula.GetComponent<BoxCollider2D>().enabled = true;
                if (cb != null)
                {
                    cb();
                }
            };
            ShowTool(_spatula, isShow, _spatulaPos, _juiceMixerHidePos, CheckCallBack);
        }
        else
        {
            _spatula.GetComponent<BoxCollider2D>().enabled = false;
            ShowTool(_spatula, isShow, _juiceMixerHidePos, _spatula.localPosition, cb);
        }
    }

    private void DragSpoonToBowlCheck(SpriteDrag spoon)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis = spoon.transform.position - _spoonInBowlPos.position;
        dis.z = 0;
        if (dis.sqrMagnitude < DISTANCE_CHECK)
        {
            spoon.enabled = false;
            ScoopGruel(spoon);
        }
    }

    /// <summary>
    /// Measures from the SpriteDrag's triggerPos, not the spatula's pivot, to the chosen copy,
    /// ignoring z.
    /// </summary>
    private void DragSpatulaToVegetableCheck(SpriteDrag spatula)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis = spatula.triggerPos.position - _currentVegetable.position;
        dis.z = 0;
        if (dis.sqrMagnitude < DISTANCE_CHECK)
        {
            spatula.enabled = false;
            AddVegetableToSpatula();
        }
    }

    private void DragSpatulaToPotCheck(SpriteDrag spatula)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis = spatula.transform.position - _spatulaInPotPos.position;
        dis.z = 0;
        if (dis.sqrMagnitude < DISTANCE_CHECK)
        {
            spatula.enabled = false;
            AddVegetableToPot();
        }
    }

    private void DragSpatulaToPotCheck2(SpriteDrag spatula)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis = spatula.transform.position - _spatulaInPotPos2.position;
        dis.z = 0;
        if (dis.sqrMagnitude < DISTANCE_CHECK)
        {
            spatula.enabled = false;
            AddVegetableToSpatulaFromPot();
        }
    }

    private void DragVegetableToMixerCheck(SpriteDrag spatula)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis = spatula.transform.position - _spatulaInMixerPos.position;
        dis.z = 0;
        if (dis.sqrMagnitude < DISTANCE_CHECK)
        {
            spatula.enabled = false;
            AddVegetableToMixer();
        }
    }

    /// <summary>
    /// Compares local positions, which share the mixer's space because the lid and the marker are
    /// both children of the mixer.
    /// </summary>
    private void DragLidBackToMixerCheck(SpriteDrag lid)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis = lid.transform.localPosition - _gruelMixerLidupPos.localPosition;
        dis.z = 0;
        if (dis.sqrMagnitude < DISTANCE_CHECK)
        {
            lid.enabled = false;
            AfterPutLidBack();
        }
    }

    /// <summary>
    /// Measures from the SpriteDrag's dragTarget, the mixer part that moves, to the bowl marker.
    /// </summary>
    private void DragMixerToBowlCheck(SpriteDrag mixer)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis = mixer.dragTarget.position - _mixerInBowlPos.position;
        dis.z = 0;
        if (dis.sqrMagnitude < DISTANCE_CHECK)
        {
            mixer.enabled = false;
            AddGruelToBowl(mixer);
        }
    }

    /// <summary>
    /// Snaps the spoon into the bowl, dips 0.7 and tilts 20°, then clones the sauce's spoon sprite
    /// onto the spoon's GruelPos. The clone is named gruel so EatGruel can find it, and _sauce must
    /// already be set by TurnOnGruelMixer. After the spoon rises, it is offered to a baby.
    /// </summary>
    private void ScoopGruel(SpriteDrag drag)
    {
        _needDragCheck = false;
        StopGestureAnim();
        _spoon.position = _spoonInBowlPos.position;
        drag.OnDragAction -= DragSpoonToBowlCheck;
        _spoon.DOLocalMoveY(_spoon.localPosition.y - 0.7f, 1f).OnComplete(() =>
            {
                _spoon.DORotate(new Vector3(0, 0, 20), 0.5f).OnComplete(() =>
                    {
                        Transform gruel = Instantiate(_sauce.FindChild("spoon"));
                        gruel.SetParent(_spoon);
                        gruel.position = _spoon.FindChild("GruelPos").position;
                        gruel.name = "gruel";
                        gruel.localScale = Vector3.one;
                        gruel.localEulerAngles = Vector3.zero;
                        gruel.GetComponent<SpriteRenderer>().sortingOrder = 5;
                        gruel.gameObject.SetActive(true);
                        _spoon.DORotate(Vector3.zero, 0.5f).OnComplete(() =>
                            {
                                _spoon.DOLocalMoveY(_spoon.localPosition.y + 0.7f, 1f).OnComplete(() =>
                                    {
                                        PreFeedBabyGruel();
                                    });
                            });
                    });
            });
    }

    /// <summary>
    /// Attaches the feeding check and aims the gesture at the boy's mouth in states 0 and 2, the
    /// girl's in state 1.
    /// </summary>
    private void PreFeedBabyGruel()
    {
        _needDragCheck = true;
        _spoon.GetComponent<BoxCollider2D>().enabled = true;
        _spoon.GetComponent<SpriteDrag>().enabled = true;
        _spoon.GetComponent<SpriteDrag>().OnDragAction += DragGruelToBabyCheck;
        if (_currentStatue == 0 || _currentStatue == 2)
        {
            ShowDragGesture(_spoon.position, _boyMousePos);
        }
        else
        {
            ShowDragGesture(_spoon.position, _girlMousePos);
        }
    }


    /// <summary>
    /// One spoon serves both babies, so only the state decides which mouths are checked.
    /// </summary>
    private void DragGruelToBabyCheck(SpriteDrag drag)
    {
        if (!_needDragCheck)
        {
            return;
        }
        Vector3 dis;
        if (_currentStatue != 1)
        {
            dis = drag.transform.position - _boyMousePos;
            dis.z = 0;
            if (dis.sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                EatGruel(drag.transform, true);
                return;
            }
        }
        if (_currentStatue != 2)
        {
            dis = drag.transform.position - _girlMousePos;
            dis.z = 0;
            if (dis.sqrMagnitude < DISTANCE_CHECK)
            {
                drag.enabled = false;
                EatGruel(drag.transform, false);
            }
        }
    }

    /// <summary>
    /// Each offer has a 1 in 2 chance of being eaten. On refusal the gruel stays on the spoon and
    /// the state still advances. The spoon then goes to the other baby, or in state 3 the bowl and
    /// spoon leave and the step ends after 2 s.
    /// </summary>
    private void EatGruel(Transform spoon, bool isBoy)
    {
        _needDragCheck = false;
        StopGestureAnim();
        if (_currentStatue == 0)
        {
            _currentStatue = isBoy ? 1 : 2;
        }
        else
        {
            _currentStatue = 3;
        }
        bool willEat = Random.Range(1, 3) == 1;
        StringBuilder sb = new StringBuilder();
        Transform baby = isBoy ? Boy : Girl;
        // The spoon loses its handler whether the baby eats or refuses: PreFeedBabyGruel adds it
        // again for the next offer.
        spoon.GetComponent<SpriteDrag>().OnDragAction -= DragGruelToBabyCheck;
        if (willEat)
        {
            // Only when the baby eats does the spoon snap to the mouth.
            spoon.position = isBoy ? _boyMousePos : _girlMousePos;
            Transform gruel = spoon.FindChild("gruel");
            StartCoroutine(ShowSpoonAnim(baby, spoon, gruel, isBoy));
        }
        else
        {
            sb.Append(isBoy ? "boy" : "girl");
            sb.Append("baby_eat_2");
            baby.GetComponent<Animator>().Play(sb.ToString());
            sb.Length = 0;
            sb.Append("Voices/Baby angry ");
            sb.Append(Random.Range(1, 4));
            FeedManager.Instance.PlayAudio(sb.ToString(), true);
            if (_currentStatue != 3)
            {
                PreFeedBabyGruel();
            }
            else
            {
                ShowGruelBowl(false);
                ShowSpoon(false);
                _currentStatue = 0;
                FeedManager.Instance.CurrentStepDone(WAIT_TIME_AFTER_EACH_COMPLETE2);
            }
        }
    }

    /// <summary>
    /// Waits a frame, then tilts the spoon 20° over 1 s; 0.4 s (boy) or 0.6 s (girl) into the tilt,
    /// the eating animation starts. When the tilt ends, the gruel is destroyed and the happy
    /// animation follows 2 s later. After tilting back, the spoon scoops again, or in state 3 the
    /// step ends after 4 s.
    /// </summary>
    private IEnumerator ShowSpoonAnim(Transform baby, Transform spoon, Transform gruel, bool isBoy)
    {
        yield return new WaitForEndOfFrame();
        spoon.DOLocalRotate(new Vector3(0, 0, 20), 1f).OnComplete(() =>
            {
                gruel.gameObject.SetActive(false);
                Destroy(gruel.gameObject);
                StartCoroutine(BabyEat(isBoy, 2f));
                spoon.DOLocalRotate(Vector3.zero, 1f).OnComplete(() =>
                    {
                        if (_currentStatue != 3)
                        {
                            PreUseSpoon();
                        }
                        else
                        {
                            ShowGruelBowl(false);
                            ShowSpoon(false);
                            _currentStatue = 0;
                            FeedManager.Instance.CurrentStepDone(WAIT_TIME_AFTER_EACH_COMPLETE);
                        }
                    });
            });
        yield return new WaitForSeconds(isBoy ? 0.4f : 0.6f);
        StringBuilder sb = new StringBuilder();
        sb.Append(isBoy ? "boy" : "girl");
        sb.Append("baby_eat_1");
        baby.GetComponent<Animator>().Play(sb.ToString());
    }

    /// <summary>
    /// The sauce loses its mask and takes the plain food's shared material, so it shows in full.
    /// The mixer tips to -120° over 2 s. The food lifts 1, turns to 175°, moves under the bowl with
    /// its world transform kept and slides onto the bowl's gruel marker. The mixer then hides, its
    /// drag part returns upright to the DragPartPos marker, and the step ends.
    /// </summary>
    private void AddGruelToBowl(SpriteDrag drag)
    {
        _needDragCheck = false;
        StopGestureAnim();
        drag.OnDragAction -= DragMixerToBowlCheck;
        Transform mixer = drag.dragTarget;
        mixer.position = _mixerInBowlPos.position;
        Transform cookPart = mixer.FindChild("CookPart");
        Transform sauce = cookPart.FindChild("sauce");
        sauce.GetComponent<SpriteMask>().enabled = false;
        sauce.GetComponent<SpriteRenderer>().sharedMaterial = cookPart.FindChild("Normal").GetComponent<SpriteRenderer>().sharedMaterial;
        mixer.DORotate(new Vector3(0, 0, -120), 2).OnComplete(() =>
            {
                cookPart.DOLocalMoveY(cookPart.localPosition.y + 1, 1).OnComplete(() =>
                    {
                        cookPart.DORotate(new Vector3(0, 0, 175), 1);
                        // Reparenting keeps the food in the bowl when the mixer slides away;
                        // ResetGruelBowl finds it by its CookPart name next time.
                        cookPart.SetParent(_gruelBowl, true);
                        cookPart.DOMove(_gruelInBowlPos.position, 1).OnComplete(() =>
                           {
                               AudioManager.Instance.PlaySoundEffect("VO/kitchen/Yummy");
                               ShowGruelMixer(false, () =>
                                   {
                                       mixer.localPosition = mixer.parent.FindChild("DragPartPos").localPosition;
                                       mixer.localEulerAngles = Vector3.zero;
                                       FeedManager.Instance.CurrentStepDone();
                                   });
                           });
                    });
            });
    }
    /// <summary>
    /// The spoon appears at the mixer's spot, which is free once the mixer has gone.
    /// </summary>
    private void ShowSpoon(bool isShow, System.Action cb = null)
    {
        if (isShow)
        {
            ShowTool(_spoon, isShow, _gruelMixerPos, _juiceMixerHidePos, cb);
        }
        else
        {
            ShowTool(_spoon, isShow, _juiceMixerHidePos, _gruelMixerPos, cb);
        }
    }

    /// <summary>
    /// Snaps the spatula to the copy's SpatulaPos and pushes it 0.2 along local x while tilting
    /// 15°. It then drops to sorting order 5 at local z 1 and slides back upright. The copy's
    /// collider part moves onto the spatula with every sprite at order 7, and the drag to the pot
    /// is armed.
    /// </summary>
    private void AddVegetableToSpatula()
    {
        _needDragCheck = false;
        StopGestureAnim();
        _spatula.GetComponent<SpriteDrag>().OnDragAction -= DragSpatulaToVegetableCheck;
        BoxCollider2D cookPart = _currentVegetable.GetComponentInChildren<BoxCollider2D>();
        Vector3 pos = _currentVegetable.FindChild("SpatulaPos").position;
        _spatula.position = pos;

        _spatula.DOLocalMoveX(_spatula.localPosition.x + 0.2f, 0.5f);
        _spatula.DOLocalRotate(new Vector3(0, 0, 15), 0.5f).OnComplete(() =>
            {
                _spatula.GetComponent<SpriteRenderer>().sortingOrder = 5;
                pos = _spatula.localPosition;
                pos.z = 1;
                _spatula.localPosition = pos;
                _spatula.DOLocalMoveX(_spatula.localPosition.x - 0.2f, 0.5f);
                _spatula.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(() =>
                    {
                        _spatula.GetComponent<SpriteRenderer>().sortingOrder = 7;
                        cookPart.transform.SetParent(_spatula, true);
                        SpriteRenderer[] renders = cookPart.GetComponentsInChildren<SpriteRenderer>();
                        for (int i = 0; i < renders.Length; ++i)
                        {
                            renders[i].sortingOrder = 7;
                        }
                        ShowDragGesture(_spatula.position, _spatulaInPotPos.position);
                        _spatula.GetComponent<SpriteDrag>().enabled = true;
                        _spatula.GetComponent<SpriteDrag>().OnDragAction += DragSpatulaToPotCheck;
                        _needDragCheck = true;
                    });
            });
    }

    /// <summary>
    /// Puts the spatula in the pot at order 4, tilts it 50° and dips it 0.6. It then returns to the
    /// first pot marker while the food moves to local x -0.31, up 1.1, at local z -0.6. Once
    /// upright, the food is parented to the spatula and the drag to the mixer is armed.
    /// </summary>
    private void AddVegetableToSpatulaFromPot()
    {
        _needDragCheck = false;
        StopGestureAnim();
        _spatula.GetComponent<SpriteDrag>().OnDragAction -= DragSpatulaToPotCheck2;
        _spatula.position = _spatulaInPotPos2.position;
        Transform cookPart = _pot.FindChild("CookPart");
        _spatula.GetComponent<SpriteRenderer>().sortingOrder = 4;
        _spatula.DOLocalRotate(new Vector3(0, 0, 50), 1f).OnComplete(() =>
            {
                _spatula.DOLocalMoveY(_spatula.localPosition.y - 0.6f, 1f).OnComplete(() =>
                    {
                        _spatula.DOMove(_spatulaInPotPos.position, 1f);
                        Vector3 temp = cookPart.localPosition;
                        temp.z = -0.6f;
                        cookPart.localPosition = temp;
                        cookPart.DOLocalMoveX(-0.31f, 1f);
                        cookPart.DOLocalMoveY(cookPart.localPosition.y + 1.1f, 1f);
                        _spatula.DOLocalRotate(Vector3.zero, 1f).OnComplete(() =>
                            {
                                cookPart.SetParent(_spatula, true);
                                PreDragVegetableToMixer();
                            });
                    });
            });

    }

    /// <summary>
    /// GetChild(1) takes the food to be the spatula's second child; SetParent appends at the end,
    /// so this holds while the spatula has one child of its own. The food moves under the mixer's
    /// DragPart, renamed CookPart so TurnOnGruelMixer finds it at DragPart/CookPart. It slides to
    /// the VegetablePos marker before the spatula leaves and the lid drag is armed.
    /// </summary>
    private void AddVegetableToMixer()
    {
        _needDragCheck = false;
        StopGestureAnim();
        _spatula.GetComponent<SpriteDrag>().OnDragAction -= DragVegetableToMixerCheck;
        _spatula.position = _spatulaInMixerPos.position;
        Transform cookPart = _spatula.GetChild(1);

        _spatula.DOLocalMoveX(_spatula.localPosition.x + 0.2f, 0.5f);
        _spatula.DOLocalRotate(new Vector3(0, 0, 15), 0.5f).OnComplete(() =>
            {
                cookPart.SetParent(_gruelMixer.FindChild("DragPart"), true);
                cookPart.name = "CookPart";
                _spatula.GetComponent<SpriteRenderer>().sortingOrder = 4;
                SpriteRenderer[] renders = cookPart.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < renders.Length; ++i)
                {
                    renders[i].sortingOrder = 4;
                }
                cookPart.DOMove(_vegetableInMixerPos.position, 0.5f).OnComplete(() =>
                    {
                        ShowSpatula(false);
                        _spatula.GetComponent<SpriteRenderer>().sortingOrder = 7;
                        PreDragLidBackToMixer();
                    });
                cookPart.DOLocalRotate(Vector3.zero, 0.5f);
            });
    }

    /// <summary>
    /// The copy slides out and is destroyed, since its food is now on the spatula. The food moves
    /// into the pot with its sprites at order 4 and slides to the pot's VegetablePos marker. Once
    /// it lands, the heater switch is armed.
    /// </summary>
    private void AddVegetableToPot()
    {
        _needDragCheck = false;
        StopGestureAnim();
        _spatula.GetComponent<SpriteDrag>().OnDragAction -= DragSpatulaToPotCheck;
        _currentVegetable.DOLocalMove(_juiceMixerHidePos, 1f).OnComplete(() =>
            {
                Destroy(_currentVegetable.gameObject);
            });
        _spatula.position = _spatulaInPotPos.position;
        // Same second-child rule as in AddVegetableToMixer.
        Transform cookPart = _spatula.GetChild(1);

        _spatula.DOLocalMoveX(_spatula.localPosition.x + 0.2f, 0.5f);
        _spatula.DOLocalRotate(new Vector3(0, 0, 15), 0.5f).OnComplete(() =>
            {
                cookPart.SetParent(_pot, true);
                // Renamed so DelayShowSteam and AddVegetableToSpatulaFromPot can find it in the
                // pot.
                cookPart.name = "CookPart";
                _spatula.GetComponent<SpriteRenderer>().sortingOrder = 4;
                cookPart.DOLocalMove(_vegetableInPotPos, 0.5f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("VO/kitchen/Cook");
                        ShowSpatula(false);
                        _heaterSwitch.GetComponent<BoxCollider2D>().enabled = true;
                        ShowArrowAtSth(_heaterSwitch, 0.6f);
                        _spatula.GetComponent<SpriteRenderer>().sortingOrder = 7;
                    });
                cookPart.DOLocalRotate(Vector3.zero, 0.5f);
                SpriteRenderer[] renders = cookPart.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < renders.Length; ++i)
                {
                    renders[i].sortingOrder = 4;
                }
            });
    }

    /// <summary>
    /// Aims the spatula, still carrying the food, at the mixer marker.
    /// </summary>
    private void PreDragVegetableToMixer()
    {
        _needDragCheck = true;
        _spatula.GetComponent<SpriteDrag>().enabled = true;
        _spatula.GetComponent<SpriteDrag>().OnDragAction += DragVegetableToMixerCheck;
        ShowDragGesture(_spatula.position, _spatulaInMixerPos.position);
    }

    /// <summary>
    /// Arms the lid to be dragged back to the up marker.
    /// </summary>
    private void PreDragLidBackToMixer()
    {
        _needDragCheck = true;
        Transform lid = _gruelMixer.FindChild("lid");
        lid.GetComponent<BoxCollider2D>().enabled = true;
        lid.GetComponent<SpriteDrag>().enabled = true;
        lid.GetComponent<SpriteDrag>().OnDragAction += DragLidBackToMixerCheck;
        ShowDragGesture(lid.position, _gruelMixerLidupPos.position);
    }

    /// <summary>
    /// Stops the steam started by TurnOnHeater, snaps the lid to the up marker, lowers it 0.2 and
    /// ends the step.
    /// </summary>
    private void AfterPutLidBack()
    {
        _needDragCheck = false;
        StopGestureAnim();
        _steam.Stop();
        Transform lid = _gruelMixer.FindChild("lid");
        lid.GetComponent<BoxCollider2D>().enabled = false;
        lid.position = _gruelMixerLidupPos.position;
        lid.GetComponent<SpriteDrag>().OnDragAction -= DragLidBackToMixerCheck;
        lid.DOLocalMoveY(lid.localPosition.y - 0.2f, 1f).OnComplete(() =>
            {
                FeedManager.Instance.CurrentStepDone();
            });
    }

    /// <summary>
    /// After the delay the baby plays its happy animation and FeedManager plays a random sound.
    /// </summary>
    private IEnumerator BabyEat(bool isBoy, float delay = 3)
    {
        yield return new WaitForSeconds(delay);
        Transform baby = isBoy ? Boy : Girl;
        StringBuilder sb = new StringBuilder();
        sb.Append(isBoy ? "boy" : "girl");
        sb.Append("baby_eat_happy");
        baby.GetComponent<Animator>().Play(sb.ToString());
        FeedManager.Instance.PlayRandomSoundImmediately();
    }
    #endregion

    #region 手势动画
    /// <summary>
    /// Bobs the hand between pos and a point 0.1 up and to the left, 0.2 s each way.
    /// </summary>
    private void ShowClickGesture(Vector3 pos)
    {
        _hand.position = pos;
        _hand.gameObject.SetActive(true);
        _hand.DOMove(new Vector3(pos.x - 0.1f, pos.y + 0.1f, pos.z), 0.2f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Starts the hand 1 left of the bottle and swings it 2 to the right, JUICE_LENGTH (0.3 s) each
    /// way.
    /// </summary>
    private void ShowShakeGesture(Vector3 pos)
    {
        pos.x -= 1;
        _hand.position = pos;
        _hand.gameObject.SetActive(true);
        _hand.DOMoveX(pos.x + 2, JUICE_LENGTH).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Duration is distance / 1.5, so the hand moves at 1.5 units per second; a 3-unit path takes 2
    /// s, then restarts from begin. Killing the old tween first keeps a previous gesture from
    /// competing with the new one.
    /// </summary>
    private void ShowDragGesture(Vector3 begin, Vector3 end)
    {
        _hand.DOKill();
        _hand.position = begin;
        _hand.gameObject.SetActive(true);
        Vector3 gap = end - begin;
        _hand.DOMove(end, gap.magnitude / 1.5f).SetLoops(-1, LoopType.Restart);
    }
    #endregion

    #region 锁和箭头
    /// <summary>
    /// A food's lock is shown when UnlockManager reports its content as not unlocked.
    /// </summary>
    private void CheckLockState()
    {
        _choice.FindChild("Juice/lock").gameObject.SetActive(!(UnlockManager.instance.GetFoodContentUnlockStatus("JuiceContent")));
        _choice.FindChild("Gruel/lock").gameObject.SetActive(!(UnlockManager.instance.GetFoodContentUnlockStatus("GruelContent")));
    }
    #endregion

    /// <summary>
    /// Looks up every tool and marker by child name; FindChild returns null for a missing name, and
    /// the error appears where that field is first used.
    /// </summary>
    private void InitTransRef()
    {
        _transform = transform;
        _gameObject = _transform.gameObject;
        _arrow = _transform.FindChild("Arrow");
        _hand = _transform.FindChild("hand");
        _zoomZone = _transform.FindChild("ZoomZone");
        _zoomInfo = _transform.FindChild("ZoomInfo");
        _choice = _zoomZone.FindChild("Choice");

        _bottles = MilkPowder.FindChild("Bottle");
        _boyBottle = _bottles.FindChild("Boy");
        _girlBottle = _bottles.FindChild("Girl");
        _boyBottlePos = _boyBottle.parent.FindChild("BoyPos");
        // The girl's home marker is read from the shared bottle parent.
        _girlBottlePos = _boyBottle.parent.FindChild("GirlPos");
        _bottleShowPos = MilkPowder.FindChild("BottleShowPos");
        _bottleShowPos2 = MilkPowder.FindChild("BottleShowPos2");
        _milkPowderCan = MilkPowder.FindChild("MilkPowderCan");
        _waterBottle = MilkPowder.FindChild("WaterBottle");
        _kettle = MilkPowder.FindChild("Kettle");
        _bowl = MilkPowder.FindChild("Bowl");
        _waterBottleOnBowl = _bowl.FindChild("PourPos");
        _spoonPosOnCan = _milkPowderCan.FindChild("SpoonPos");
        _spoonPosOnBoyBottle = _boyBottle.FindChild("SpoonPos");
        _spoonPosOnGirlBottle = _girlBottle.FindChild("SpoonPos");
        _waterBottleOnBoyBottle = _boyBottle.FindChild("WaterBottlePos");
        _waterBottleOnGirlBottle = _girlBottle.FindChild("WaterBottlePos");
        _boyCapPos = _boyBottle.FindChild("CapPos2");
        _girlCapPos = _girlBottle.FindChild("CapPos2");
        StringBuilder sb = new StringBuilder();
        // Loads mix frames milk/0 to milk/3 from the boy bottle's children; the girl bottle uses
        // the same frames.
        for (int i = 0; i < MIX_SPRITE_COUNT; ++i)
        {
            sb.Length = 0;
            sb.Append("milk/");
            sb.Append(i);
            _mixSprite.Add(_boyBottle.FindChild(sb.ToString()).GetComponent<SpriteRenderer>().sprite);
        }

        _juiceMixer = FruitJuice.FindChild("Mixer");
        _juiceWaterBottle = FruitJuice.FindChild("WaterBottle");
        _fruit = FruitJuice.FindChild("Fruit");
        _juiceLidUpPos = _juiceMixer.FindChild("lidUpPos");
        _switch = _juiceMixer.FindChild("Switch");
        _juiceInMixer = _juiceMixer.FindChild("Juice/Juice");
        _juiceInBottle = _juiceWaterBottle.FindChild("juice");
        _pouringJuiceInMixer = _juiceMixer.FindChild("PouringJuice").GetComponent<ParticleSystem>();
        _cups = FruitJuice.FindChild("Cup");
        _boyCup = _cups.FindChild("Boy");
        _girlCup = _cups.FindChild("Girl");
        _boyCupPourPos = _boyCup.FindChild("PourPos");
        _girlCupPourPos = _girlCup.FindChild("PourPos");

        _gruelMixer = Gruel.FindChild("Mixer");
        _vegetables = Gruel.FindChild("vegetable");
        _spatula = Gruel.FindChild("Spatula");
        _pot = Gruel.FindChild("PotAndHeater");
        _heaterSwitch = _pot.FindChild("Heater/HeaterSwitch");
        _mixerSwitch = _gruelMixer.FindChild("MixerSwitch");
        _vegetableChosedPos = Gruel.FindChild("chosedPos");
        _spatulaInPotPos = _pot.FindChild("SpatulaPos");
        _spatulaInPotPos2 = _pot.FindChild("SpatulaPos2");
        _gruelMixerLidupPos = _gruelMixer.FindChild("lidUpPos");
        _spatulaInMixerPos = _gruelMixer.FindChild("SpatulaPos");
        _vegetableInMixerPos = _gruelMixer.FindChild("VegetablePos");
        _steam = _pot.FindChild("Steam").GetComponent<ParticleSystem>();
        _gruelBowl = Gruel.FindChild("Bowl");
        _mixerInBowlPos = _gruelBowl.FindChild("MixerPos");
        _gruelInBowlPos = _gruelBowl.FindChild("GruelPos");
        _spoonInBowlPos = _gruelBowl.FindChild("SpoonPos");
        _spoon = Gruel.FindChild("Spoon");
    }

    /// <summary>
    /// Mouth positions are copied once as world positions, so they do not follow the babies if they
    /// move later. The hide positions come from HidePos siblings of the food-group roots.
    /// </summary>
    private void InitPos()
    {
        _boyMousePos = Boy.FindChild("MousePos").position;
        _girlMousePos = Girl.FindChild("MousePos").position;
        _milkToolHidePos = MilkPowder.parent.FindChild("HidePos").localPosition;
        _canShowPos = MilkPowder.FindChild("CanShowPos").localPosition;
        _bowlShowPos = MilkPowder.FindChild("BowlShowPos").localPosition;
        _hotWaterFinalPos = _bowl.FindChild("FinalPos").localPosition;
        _hotWatershowPart2Pos = _bowl.FindChild("ShowPart2Pos").localPosition;

        _juiceMixerHidePos = FruitJuice.parent.FindChild("HidePos").localPosition;
        _juiceLidDownPos = _juiceMixer.FindChild("lidDownPos").localPosition;
        _mixerPos = FruitJuice.FindChild("MixerPos").localPosition;
        _fruitPos = FruitJuice.FindChild("FruitPos").localPosition;
        _cupShowPos = FruitJuice.FindChild("CupShowPos").localPosition;
        _juiceWaterBottlePos = FruitJuice.FindChild("BottlePos").localPosition;

        _vegetablePos = Gruel.FindChild("VegetablePos").localPosition;
        _heaterPos = Gruel.FindChild("HeaterPos").localPosition;
        _gruelMixerPos = Gruel.FindChild("MixerPos").localPosition;
        _spatulaPos = Gruel.FindChild("SpatulaPos").localPosition;
        _vegetableInPotPos = _pot.FindChild("VegetablePos").localPosition;
        _gruelMixerLidDownPos = _gruelMixer.FindChild("lidDownPos").localPosition;
    }

    /// <summary>
    /// Clones the arrow template next to it and stores the clone under the target; Dictionary.Add
    /// throws if the target already has an arrow. Direction 1 places it dis to the left turned 90°,
    /// 2 to the right turned -90°, 4 below turned 180°, and any other value above, unturned. Each
    /// arrow bobs 0.1 along its axis every 0.5 s.
    /// </summary>
    private void ShowArrowAtSth(Transform trans, float dis = 1, int direction = 3)
    {
        Vector3 pos = trans.position;
        Transform Clone = Instantiate(_arrow);
        Clone.SetParent(_arrow.parent);
        Clone.localScale = Vector3.one;
        _arrows.Add(trans, Clone);
        switch (direction)
        {
            case 1:
                pos.x -= dis;
                Clone.localEulerAngles = new Vector3(0, 0, 90);
                Clone.position = pos;
                Clone.gameObject.SetActive(true);
                Clone.DOMoveX(pos.x + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                break;
            case 2:
                pos.x += dis;
                Clone.localEulerAngles = new Vector3(0, 0, -90);
                Clone.position = pos;
                Clone.gameObject.SetActive(true);
                Clone.DOMoveX(pos.x + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                break;
            case 4:
                pos.y -= dis;
                Clone.localEulerAngles = new Vector3(0, 0, 180);
                Clone.position = pos;
                Clone.gameObject.SetActive(true);
                Clone.DOMoveY(pos.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                break;
            default:
                pos.y += dis;
                Clone.position = pos;
                Clone.gameObject.SetActive(true);
                Clone.DOMoveY(pos.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                break;
        }
    }

    /// <summary>
    /// A missing arrow triggers one retry after 0.5 s through BeginHideArrow, which passes
    /// isSelfCall so it cannot retry again. A found arrow is killed, hidden, destroyed and removed
    /// from the map.
    /// </summary>
    private void HideArrow(Transform trans, bool isSelfCall = false)
    {
        if (!_arrows.ContainsKey(trans))
        {
            if(!isSelfCall)
            {
                StartCoroutine(BeginHideArrow(trans));
            }
            return;
        }
        _arrows[trans].DOKill();
        _arrows[trans].gameObject.SetActive(false);
        Destroy(_arrows[trans].gameObject);
        _arrows.Remove(trans);
    }

    private IEnumerator BeginHideArrow(Transform trans)
    {
        yield return new WaitForSeconds(0.5f);
        HideArrow(trans, true);
    }

    /// <summary>
    /// Acts only while BeginPouringToBottle's pour runs. Example: 1.5 s in, progress is 0.5 and the
    /// stream gravity 1.0. The first frame at or past 3 s clears the flag before finishing, so
    /// AfterPouringJuiceToBottle runs once.
    /// </summary>
    private void Update()
    {
        if (_pouringJuice)
        {
            _elapseTime += Time.deltaTime;
            _progress = _elapseTime / POURING_TIME;
            _pouringJuiceInMixer.gravityModifier = 2f * (1f - _progress);
            PouringJuice(_progress);
            if (_progress >= 1f)
            {
                _pouringJuice = false;
                AfterPouringJuiceToBottle();
            }
        }
    }

    #region 变量
    /// <summary>
    /// Cached in InitTransRef.
    /// </summary>
    private Transform _transform;
    private GameObject _gameObject;
    //通用
    private Transform _zoomZone;
    private Transform _zoomInfo;
    /// <summary>
    /// Food menu under the zoom zone; each entry may carry a lock and an ArrowPos child.
    /// </summary>
    private Transform _choice;
    private Transform _bottles;//Parent of bottles
    //奶粉
    private Transform _boyBottle;
    private Transform _girlBottle;
    /// <summary>
    /// Home markers of the bottles; the bottle taken out of the hot water returns to one of these.
    /// </summary>
    private Transform _boyBottlePos;
    private Transform _girlBottlePos;
    private Transform _milkPowderCan;
    private Transform _waterBottle;
    private Transform _kettle;
    private Transform _bowl;

    private Transform _bottleShowPos;   //中间
    private Transform _bottleShowPos2;  //旁边
    /// <summary>
    /// World positions of the babies' MousePos children, captured once by InitPos.
    /// </summary>
    private Vector3 _boyMousePos;
    private Vector3 _girlMousePos;
    private Vector3 _canShowPos;
    private Vector3 _bowlShowPos;
    private Vector3 _hotWatershowPart2Pos;
    private Vector3 _hotWaterFinalPos;
    private Vector3 _milkToolHidePos;   //奶粉相关工具隐藏起点
    private Transform _spoonPosOnCan;
    private Transform _spoonPosOnBoyBottle;
    private Transform _spoonPosOnGirlBottle;

    private Transform _waterBottleOnBoyBottle;
    private Transform _waterBottleOnGirlBottle;
    private Transform _waterBottleOnBowl;
    private Transform _boyCapPos;
    private Transform _girlCapPos;

    /// <summary>
    /// Which bottle PutBottleInBowl placed in the hot water.
    /// </summary>
    private bool _isBoy;
    /// <summary>
    /// Gate read by most drag checks. It is set when a drag step is armed and cleared as soon as a
    /// target is hit, so later drag events during the animation are ignored.
    /// </summary>
    private bool _needDragCheck;
    /// <summary>
    /// True while the shake rotation loop runs.
    /// </summary>
    private bool _isShaking;
    /// <summary>
    /// True while the take-out-of-hot-water click gesture shows; GetBottleOutofHotWater acts only
    /// while it is set.
    /// </summary>
    private bool _isPrompting;
    //果汁

    public List<Transform> _fruits;
    private Transform _juiceMixer;
    private Transform _juiceWaterBottle;
    private Transform _fruit;
    private Transform _switch;
    private Transform _juiceInMixer;
    private Transform _juiceInBottle;
    private Transform _cups;
    private Transform _boyCup;
    private Transform _girlCup;
    private Transform _boyCupPourPos;
    private Transform _girlCupPourPos;
    /// <summary>
    /// Fruits dropped into the mixer in the current run; BeginMixFruits shakes them and
    /// AfterMixingDone hides and clears them.
    /// </summary>
    private List<Transform> _fruitsInMixer = new List<Transform>();
    private ParticleSystem _pouringJuiceInMixer;
    /// <summary>
    /// Set when the first fruit enters the mixer, so the lid is armed once per run; cleared when
    /// the lid opens.
    /// </summary>
    private bool _couldTurnOn;
    /// <summary>
    /// Off-screen slide point shared by the juice tools, the food menu and the gruel tools.
    /// </summary>
    private Vector3 _juiceMixerHidePos;
    private Vector3 _juiceLidDownPos;
    private Vector3 _mixerPos;
    private Vector3 _fruitPos;
    private Vector3 _juiceWaterBottlePos;
    private Vector3 _cupShowPos;
    private Transform _juiceLidUpPos;
    /// <summary>
    /// Set by BeginPouringToBottle; Update advances the pour while it is true.
    /// </summary>
    private bool _pouringJuice;

    //稀饭
    private bool _showingRight = true;          //酱料正在显示左边或者右边精灵的字段  
    private Transform _gruelMixer;
    private Transform _vegetables;
    private Transform _pot;
    private Transform _spatula;
    private Transform _heaterSwitch;
    private Transform _mixerSwitch;
    private Transform _gruelBowl;
    private Transform _spoon;

    private Transform _vegetableChosedPos;
    private Transform _spatulaInPotPos;
    private Transform _spatulaInPotPos2;
    private Transform _spatulaInMixerPos;
    private Transform _gruelMixerLidupPos;
    private Transform _vegetableInMixerPos;
    private Transform _mixerInBowlPos;
    private Transform _gruelInBowlPos;
    private Transform _spoonInBowlPos;

    private Vector3 _vegetablePos;
    private Vector3 _heaterPos;
    private Vector3 _gruelMixerPos;
    private Vector3 _spatulaPos;
    private Vector3 _vegetableInPotPos;
    private Vector3 _gruelMixerLidDownPos;

    /// <summary>
    /// The copy made by ChooseVegetable; destroyed on a new pick or by AddVegetableToPot.
    /// </summary>
    private Transform _currentVegetable;
    private ParticleSystem _steam;
    /// <summary>
    /// Sauce under the mixer's CookPart, set by TurnOnGruelMixer and later used by MixingSauce,
    /// TurnOffGruelMixer and ScoopGruel.
    /// </summary>
    private Transform _sauce;
    private Sprite _sauceSprite1;
    private Sprite _sauceSprite2;
    /// <summary>
    /// Keeps ChangeGruelSprite running while true.
    /// </summary>
    private bool _isMixerOn;

    /// <summary>
    /// Which baby is done within the current two-baby step: 0 none, 1 boy, 2 girl, 3 both. Most
    /// steps reset it to 0 when they finish, and the Pre methods read it to aim gestures at the
    /// baby still waiting.
    /// </summary>
    private int _currentStatue;
    private bool _checkBoy;
    private bool _checkGirl;
    /// <summary>
    /// Pour timer and its 0..1 fraction of POURING_TIME, both reset by BeginPouringToBottle.
    /// </summary>
    private float _elapseTime;
    private float _progress;
    /// <summary>
    /// The single hand sprite used by every gesture, so only one gesture shows at a time.
    /// </summary>
    private Transform _hand;
    /// <summary>
    /// Hidden template that ShowArrowAtSth clones.
    /// </summary>
    private Transform _arrow;
    /// <summary>
    /// Starting mask rects as x, y, width, height: the juice mask starts at y -0.9 and the sauce
    /// mask at y -1.0, and the animations shift only y.
    /// </summary>
    private readonly Rect FRUIT_JUICE = new Rect(-0.6f, -0.9f, 1.2f, 1.0f);
    private readonly Rect GRUEL_SAUCE = new Rect(-0.7f, -1.0f, 1.4f, 1.0f);
    /// <summary>
    /// Maps each target transform to its arrow clone, one arrow per target.
    /// </summary>
    private Dictionary<Transform, Transform> _arrows = new Dictionary<Transform, Transform>();
    #endregion
}
