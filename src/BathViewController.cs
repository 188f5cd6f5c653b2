/*
 * Drives the on-screen side of a bath sequence: it swaps tub, toy and blanket artwork, slides
 * tools in and out, fills the tub, zooms the view, carries two babies on a pair of hands and wraps
 * each one in a blanket. BathManager.Instance drives the flow. It calls the public methods here,
 * and this class reports finished steps back through CurrentStepDone. This class also asks it for
 * CurrentStep and HaveDealedOneBaby to pick which tool, arrow slot or sorting order applies. Init
 * must run before anything else, because the other methods read the transforms and dictionaries it
 * fills from fixed child paths. _isBoy and _packStep are shared state that tie the drag, pack and
 * bed-placement calls to one baby at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Bone2D;
using System;

public class BathViewController : MonoBehaviour
{
    /// <summary>
    /// Gravity of the pouring-water particles when the tub is empty. Impound lowers it by the fill
    /// progress, so the stream falls slower as the water rises: progress 0.5 gives 1.8, and a full
    /// tub gives 1.3.
    /// </summary>
    private const float MAX_GRAVITY = 2.3f;

    private Transform _transform;
    private GameObject _gameObject;
    /// <summary>
    /// Tool sprite per bath step. The WashBubble entry is the sprinkler that rinses bubbles off.
    /// ShowTool silently ignores any step without an entry.
    /// </summary>
    private Dictionary<BathManager.BathStep, Transform> _tools = new Dictionary<BathManager.BathStep, Transform>();
    /// <summary>
    /// Burst played when a step's change lands. CleanTub and ChangeTub look up the same child, so
    /// both steps play one shared system.
    /// </summary>
    private Dictionary<BathManager.BathStep, ParticleSystem> _particles = new Dictionary<BathManager.BathStep, ParticleSystem>();
    /// <summary>
    /// Maps a part key to the renderer that shows it. The tub keys and "toy" double as file-name
    /// fragments in ChangeParts. Each blanket key has a twin ending in "2" that points at the same
    /// piece in the second blanket.
    /// </summary>
    private Dictionary<string, Transform> _changeParts = new Dictionary<string, Transform>();
    /// <summary>
    /// Two wet overlays per baby, one for the body and one for the face. They are shown together,
    /// faded together and raised together when the baby is lifted.
    /// </summary>
    private List<Transform> _boyBodyWater = new List<Transform>();
    private List<Transform> _girlBodyWater = new List<Transform>();
    /// <summary>
    /// Tracks which way the sprinkler currently faces, so DragSprinklerCheck only rotates it when
    /// the side actually changes.
    /// </summary>
    private bool _facingLeft = true;
    /// <summary>
    /// Key is the object being pointed at, and the value is the arrow clone made for it. Keying by
    /// target keeps a second ShowArrowAtSth call from stacking another arrow on the same baby.
    /// </summary>
    private Dictionary<Transform, Transform> _arrows = new Dictionary<Transform, Transform>();
    /// <summary>
    /// Six arrow placements, filled in order: bottom, left and right for the first baby, then the
    /// same three for the second. PrePackBaby adds 3 to _packStep to reach the second set.
    /// </summary>
    private List<Transform> _packArrowInfo = new List<Transform>();
    private List<Vector3> _packedPos = new List<Vector3>();
    /// <summary>
    /// The three blanket pieces folded in order by BeginPack, indexed by _packStep. PreTakeBaby
    /// rebuilds it from blanket "2" for the second baby.
    /// </summary>
    private List<Transform> _packParts = new List<Transform>();
    /// <summary>
    /// Last runtime sprite set on each blanket piece. It is kept so that the next replacement can
    /// destroy that sprite and its texture.
    /// </summary>
    private Dictionary<Transform, Sprite> _blanketSprite = new Dictionary<Transform, Sprite>();

    [SerializeField]
    public Transform Character, 
                     BG, 
                     Tub,
                     Tool;

    public Material BlanketMat;

    /// <summary>
    /// Each string is both a key into _changeParts and a fragment of an artwork file name.
    /// ChangePartsForBlanket relies on "back" staying at index 3 of BLANKET_PARTS.
    /// </summary>
    public static readonly string[] TUB_PARTS = new string[]{"_d", "_seat", "_up"},
                                    TOY_PARTS = new string[]{"toy"},
                                    BLANKET_PARTS = new string[]{"xiapian", "zuopian", "youpian", "back"};

    //Bath
    private Transform _zoomZone, _zoomInfo, _toolShowPos, _toolHidePos;
    private ParticleSystem _pouringWater;
    private Transform _water, _waterPos;
    private ParticleSystem _hotWater1, _hotWater2;

    //Character
    private Transform _boy, _girl, _boyPos, _girlPos;
    private Transform _boyHairWater, _girlHairWater;
    private Transform _hands, _handShowPos, _handHidePos;

    //CleanTub
    private Transform _arrow, _blanketArrow;
    private Transform _tubAsh;

    //ChangeTap
    private Transform _hotTap, _coldTap;

    //ChangeBlanket
    private Transform _blanket, _currentBlankt, _restrictLeft, _restrictRight;
    /// <summary>
    /// Local positions read once from marker children in InitTransRef. The "2nd" values apply once
    /// one baby has been handled.
    /// </summary>
    private Vector3 _zoneBedPos1, _zoneBedPos2, _boyPackPos, _girlPackPos, _dealedPos, _2ndBoyPos, _2ndGirlPos;
    private bool _voPlayed;
    /// <summary>
    /// Each of these latches turns true on the first change of its kind, so the done-button arrow
    /// is shown only once per kind.
    /// </summary>
    private bool _hasChangedTub;
    private bool _hasChangedToy;
    /// <summary>
    /// Latches that keep the wash-hair and wash-body baby animations from replaying every time the
    /// tool is put away.
    /// </summary>
    private bool _hasChangedBlanket,_playedWashHair,_playedWashBody;

	// Uses this for initialization
	void Awake()
    {
        _transform = transform;
        _gameObject = gameObject;
        _voPlayed = false;
    }

    /// <summary>
    /// Order matters here. The transform lookups come first, because the parts dictionary, the tub
    /// dirt painter and the blanket setup all read the fields they fill. Both drag handlers are
    /// added with +=, so calling Init twice would add them twice.
    /// </summary>
    public void Init(Texture tex)
    {
        InitTransRef();
        InitPartsDic();
        InitTubAsh(tex);
        // Default artwork: tub set 8 and blanket set 1. Both load by coroutine, so the sprites
        // arrive after InitBlanket has already run.
        ChangeTub(8);
        ChangeBlanket(1);
        InitBlanket();

        // The hands check their distance to the tub slot on every drag update, and the sprinkler
        // checks which way to face.
        _hands.GetComponent<SpriteDrag>().OnDragAction += DragHandsCheck;
        _tools[BathManager.BathStep.WashBubble].GetComponent<SpriteDrag>().OnDragAction += DragSprinklerCheck;
    }

    private bool _isBoy = true;
    private string _babyPrefix
    {
        get
        {
            return _isBoy ? "boy" : "girl";
        }
    }

    /// <summary>
    /// The x-limit that MoveBG pans toward before the current baby is considered moved. It depends
    /// on the baby being carried and on whether one baby is already done.
    /// </summary>
    private Vector3 _packPos
    {
        get
        {
            if (BathManager.Instance.HaveDealedOneBaby)
            {
                return _isBoy ? _2ndBoyPos : _2ndGirlPos;
            }
            return _isBoy ? _boyPackPos : _girlPackPos;
        }
    }

    #region Init

    /// <summary>
    /// Every lookup uses a fixed child path. A renamed child yields null here and fails later where
    /// the reference is first used.
    /// </summary>
    private void InitTransRef()
    {
        _zoomZone = Tub.parent;
        _zoomInfo = _transform.FindChild("ZoomInfo");
        _tubAsh = Tub.FindChild("bathtub/bathtub_dirty");
        _toolShowPos = Tool.parent.FindChild("ShowPos");
        _toolHidePos = Tool.parent.FindChild("HidePos");
        _arrow = _zoomZone.FindChild("Arrow");

        _pouringWater = Tub.FindChild("PouringWater").GetComponent<ParticleSystem>();
        _water = Tub.FindChild("water");
        _waterPos = Tub.FindChild("waterPos");
        _hotWater1 = _water.FindChild("water_d/HotWater").GetComponent<ParticleSystem>();
        _hotWater2 = _water.FindChild("water_up/HotWater").GetComponent<ParticleSystem>();
        // Only these four steps get a tool. Any other step reaching ShowTool, AfterShowBathTool or
        // InitRemoveBubbleTool finds no entry.
        _tools.Add(BathManager.BathStep.CleanTub, Tool.FindChild("towel"));
        _tools.Add(BathManager.BathStep.WashBubble, Tool.FindChild("sprinkler"));
        _tools.Add(BathManager.BathStep.WashHair, Tool.FindChild("shampoo"));
        _tools.Add(BathManager.BathStep.Bath, Tool.FindChild("bathfoam"));

        _hotTap = Tub.FindChild("hot_halter");
        _coldTap = Tub.FindChild("cold_halter");
        
        _hands = _transform.FindChild("Hand/Hands");
        _handShowPos = _hands.parent.FindChild("ShowPos");
        _handHidePos = _hands.parent.FindChild("HidePos");
        _boy = Character.FindChild("Boy/Boy");
        _girl = Character.FindChild("Girl/Girl");
        _boyPos = Character.FindChild("BoyPos");
        _girlPos = Character.FindChild("GirlPos");
        _boyHairWater = _boy.FindChild("root/hip/body/face/WetHair");
        _girlHairWater = _girl.FindChild("root/hip/body/face/WetHair");
        _boyBodyWater.Add(_boy.FindChild("root/hip/body/body/BodyWater"));
        _boyBodyWater.Add(_boy.FindChild("root/hip/body/face/wateronface"));
        _girlBodyWater.Add(_girl.FindChild("root/hip/body/body/BodyWater"));
        _girlBodyWater.Add(_girl.FindChild("root/hip/body/face/wateronface"));

        _blanket = _zoomZone.FindChild("Blanket");
        _currentBlankt = _blanket.FindChild("1/blanket");
        _dealedPos = _blanket.FindChild("dealedPos").localPosition;
        _blanketArrow = _blanket.FindChild("Arrow");
        // Blanket "1" pieces are folded first. PreTakeBaby swaps these three for the matching
        // pieces of blanket "2".
        _packParts.Add(_blanket.FindChild("1/blanket/root/xiapian_d/xiapian_d"));
        _packParts.Add(_blanket.FindChild("1/blanket/root/zuopian_d_1/zuopian_d_1"));
        _packParts.Add(_blanket.FindChild("1/blanket/root/youpian_d_1/youpian_d_1"));
        // The order of these Adds fixes the index scheme used in PrePackBaby: 0 to 2 for the first
        // baby and 3 to 5 for the second.
        Transform tmp = _blanket.FindChild("ArrowPos");
        _packArrowInfo.Add(tmp.FindChild("bottom"));
        _packArrowInfo.Add(tmp.FindChild("left"));
        _packArrowInfo.Add(tmp.FindChild("right"));
        _packArrowInfo.Add(tmp.FindChild("2ndbottom"));
        _packArrowInfo.Add(tmp.FindChild("2ndleft"));
        _packArrowInfo.Add(tmp.FindChild("2ndright"));
        tmp = _blanket.FindChild("PackedPos");
        _packedPos.Add(tmp.FindChild("bottom").localPosition);
        _packedPos.Add(tmp.FindChild("left").localPosition);
        _packedPos.Add(tmp.FindChild("right").localPosition);
        _zoneBedPos1 = _transform.FindChild("ZoneBedPos1").localPosition;
        _zoneBedPos2 = _transform.FindChild("ZoneBedPos2").localPosition;
        _boyPackPos = _transform.FindChild("PackPos/boy").localPosition;
        _girlPackPos = _transform.FindChild("PackPos/girl").localPosition;
        _2ndBoyPos = _transform.FindChild("PackPos/2ndboy").localPosition;
        _2ndGirlPos = _transform.FindChild("PackPos/2ndgirl").localPosition;
        _restrictLeft = _transform.FindChild("Restrict/left");
        _restrictRight = _transform.FindChild("Restrict/right");

        // GetComponentInChildren is used where the particle sits below the named child rather than
        // on it.
        _particles.Add(BathManager.BathStep.CleanTub, Tub.FindChild("bathtub/Particle").GetComponent<ParticleSystem>());
        _particles.Add(BathManager.BathStep.ChangeTub, Tub.FindChild("bathtub/Particle").GetComponent<ParticleSystem>());
        _particles.Add(BathManager.BathStep.ChangeToy, Tub.FindChild("bathtub/bathtub_toy").GetComponentInChildren<ParticleSystem>());
        _particles.Add(BathManager.BathStep.ChangeBlanket, _blanket.FindChild("Particle").GetComponentInChildren<ParticleSystem>());
    }

    /// <summary>
    /// Hands the painter the texture given to Init before initialising it, so the dirt layer starts
    /// from that image.
    /// </summary>
    private void InitTubAsh(Texture tex)
    {
        _tubAsh.GetComponent<RenderTexturePainter>().sourceTexture = tex;
        _tubAsh.GetComponent<RenderTexturePainter>().Init();
    }

    /// <summary>
    /// For each blanket piece in both blankets: show the piece, initialise its SpriteMesh if it has
    /// one, and hide sibling 1 and, when present, sibling 2. InitPartsDic must have filled
    /// _changeParts, or the lookup throws. Blanket "2" is then hidden until PreTakeBaby shows it.
    /// </summary>
    private void InitBlanket()
    {
        Action<string> act = delegate(string part)
        {
            _changeParts[part].gameObject.SetActive(true);
            if (_changeParts[part].GetComponent<SpriteMesh>() != null)
            {
                _changeParts[part].GetComponent<SpriteMesh>().Init();
            }
            // Sibling 1 is the "_u" layer that ChangePartsForBlanket also loads into. It starts
            // hidden.
            _changeParts[part].parent.GetChild(1).gameObject.SetActive(false);
            if (_changeParts[part].parent.childCount > 2)
            {
                _changeParts[part].parent.GetChild(2).gameObject.SetActive(false);
            }
        };
        
        act("back");
        act("xiapian");
        act("zuopian");
        act("youpian");
        act("back2");
        act("xiapian2");
        act("zuopian2");
        act("youpian2");

        _blanket.FindChild("2").gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves only the chosen tap clickable by switching off the other tap's collider. EnableTap
    /// re-enables both.
    /// </summary>
    public void DisableTap(BathManager.TapState state)
    {
        if (state == BathManager.TapState.Hot)
        {
            _coldTap.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            _hotTap.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    #endregion

    #region ChangeParts

    public void ChangeTub(int index)
    {
        ChangeParts(index, "Bath/bathtub/bathtub", TUB_PARTS);
    }

    /// <summary>
    /// Reached from a tub choice in the UI. The icon flies to the tub, and the new artwork loads
    /// and the burst plays only once it arrives. The index comes from the button's name (see
    /// FlyIcon).
    /// </summary>
    public void ChangeTub(GameObject go)
    {
        if(!_hasChangedTub)
        {
            _hasChangedTub=true;
            BathManager.Instance.ShowDoneBtnArrow(true);
        }
        BathManager.Instance.PlayRandomSoundEffect();
        FlyIcon(go, Tub.position, delegate (int index)
        {
            ChangeParts(index, "Bath/bathtub/bathtub", TUB_PARTS);
            ShowParticle();
        });
    }

    /// <summary>
    /// A squash-and-stretch on the tapped toy: 1.07 by 0.93, then 0.93 by 1.07, then back to 1,
    /// over 0.55 s in total. A toy with no sprite loaded is ignored.
    /// </summary>
    public void ClickToy(Transform trans)
    {
        if(trans.GetComponent<SpriteRenderer>().sprite==null)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Tools/squeak");
        Sequence s = DOTween.Sequence();
        s.Append(trans.DOScale(new Vector3(1.07f, 0.93f, 1f), 0.2f));
        s.Append(trans.DOScale(new Vector3(0.93f, 1.07f, 1f), 0.2f));
        s.Append(trans.DOScale(new Vector3(1f, 1f, 1f), 0.15f));
        s.Play();
    }

    public void ChangeToy(GameObject go)
    {
        if(!_hasChangedToy)
        {
            _hasChangedToy=true;
            BathManager.Instance.ShowDoneBtnArrow(true);
        }
        BathManager.Instance.PlayRandomSoundEffect();
        // Aims the icon 0.2 units below the tub centre, where the toy sits.
        FlyIcon(go, Tub.position - Vector3.up * 0.2f, delegate (int index)
        {
            ChangeParts(index, "Bath/toy/toy", TOY_PARTS);
            ShowParticle();
        });
    }

    public void ChangeBlanket(int index)
    {
        ChangePartsForBlanket(index, "Bath/blanket/", BLANKET_PARTS);
    }

    public void ChangeBlanket(GameObject go)
    {
        if(!_hasChangedBlanket)
        {
            _hasChangedBlanket=true;
            BathManager.Instance.ShowDoneBtnArrow(true);
        }
        BathManager.Instance.PlayRandomSoundEffect();
        // Targets the fixed world point (0, 1, 0) rather than a transform.
        FlyIcon(go, new Vector3(0,1,0), delegate (int index)
        {
            ChangePartsForBlanket(index, "Bath/blanket/", BLANKET_PARTS);
            ShowParticle();
        });
    }

    /// <summary>
    /// Copies the button's Icon child onto the UI canvas at the button's place and tweens it to
    /// target over 0.6 s. When it arrives, the callback gets the number after the first underscore
    /// in the button name ("x_4" gives 4), and then the copy is destroyed. A name without an
    /// underscore passes the whole name to int.Parse.
    /// </summary>
    private void FlyIcon(GameObject go,Vector3 target,Action<int> call=null,ParticleSystem particle=null)
    {
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        Transform icon = Instantiate(go.transform.FindChild("Icon"));
        icon.SetParent(BathManager.Instance.UIController.transform);
        icon.localScale = Vector3.one;
        icon.position = go.transform.position;
        // Being the first sibling makes the flying copy draw beneath the rest of the UI.
        icon.SetAsFirstSibling();
        icon.DOMove(target,0.6f).OnComplete(()=>{
            if(call!=null)
            {
                call(int.Parse(index));
            }
            Destroy(icon.gameObject);
            if(particle)
            {
                particle.Play();
            }
        });
    }

    /// <summary>
    /// For each blanket part, builds e.g. "Bath/blanket/zuopian_d_2.png" for the front piece and
    /// "zuopian_u_2.png" for its sibling-1 layer. Each image goes to both blankets through the
    /// matching "2" key.
    /// </summary>
    public void ChangePartsForBlanket(int index, string path, string[] parts)
    {
        StringBuilder sb = new StringBuilder();
        StringBuilder pb = new StringBuilder();
        for (int i = 0; i < parts.Length; i++)
        {
            sb.Length = 0;
            sb.Append(path);
            sb.Append(parts[i]);
            sb.Append("_d_");
            sb.Append(index);
            sb.Append(".png");
            pb.Length = 0;
            pb.Append(parts[i]);
            pb.Append("2");

            // Index 3 is "back". It is a SpriteFrame rather than a SpriteMesh, which selects the
            // other swap path in ReplaceBlanket.
            LoadBlanket(sb.ToString(), _changeParts[parts[i]], _changeParts[pb.ToString()], i == 3);
            
            // "back" has no "_u" layer, so only the other three parts load a second image.
            if (i != 3)
            {
                sb.Length = 0;
                sb.Append(path);
                sb.Append(parts[i]);
                sb.Append("_u_");
                sb.Append(index);
                sb.Append(".png");
                pb.Length = 0;
                pb.Append(parts[i]);
                pb.Append("2");

                LoadBlanket(sb.ToString(), _changeParts[parts[i]].parent.GetChild(1), _changeParts[pb.ToString()].parent.GetChild(1), false);
            }
        }
    }

    /// <summary>
    /// Builds one path per part and swaps the sprite. With tub index 8 and part "_d" this gives
    /// "Bath/bathtub/bathtub_d_8.png".
    /// </summary>
    public void ChangeParts(int index, string path, string[] parts)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < parts.Length; i++)
        {
            sb.Length = 0;
            sb.Append(path);
            // During ChangeToy the part name is left out, because the path already ends in "toy":
            // index 2 gives "Bath/toy/toy_2.png" rather than "toytoy_2".
            if (BathManager.Instance.CurrentStep != BathManager.BathStep.ChangeToy)
            {
                sb.Append(parts[i]);
            }
            sb.Append("_");
            sb.Append(index);
            sb.Append(".png");

            ChangeSprite(sb.ToString(), _changeParts[parts[i]]);
        }
    }

    /// <summary>
    /// Clears first so that repeated calls do not throw on duplicate keys. Needs Tub and _blanket,
    /// so InitTransRef must run before it.
    /// </summary>
    public void InitPartsDic()
    {
        _changeParts.Clear();
        
        _changeParts.Add("_d", Tub.FindChild("bathtub/bathtub_d"));
        _changeParts.Add("_seat", Tub.FindChild("bathtub/bathtub_seat"));
        _changeParts.Add("_up", Tub.FindChild("bathtub/bathtub_up"));
        _changeParts.Add("toy", Tub.FindChild("bathtub/bathtub_toy"));

        _changeParts.Add("back", _blanket.FindChild("1/blanket/root/back_d_1/back_d_1"));
        _changeParts.Add("xiapian", _blanket.FindChild("1/blanket/root/xiapian_d/xiapian_d"));
        _changeParts.Add("zuopian", _blanket.FindChild("1/blanket/root/zuopian_d_1/zuopian_d_1"));
        _changeParts.Add("youpian", _blanket.FindChild("1/blanket/root/youpian_d_1/youpian_d_1"));

        _changeParts.Add("back2", _blanket.FindChild("2/blanket/root/back_d_1/back_d_1"));
        _changeParts.Add("xiapian2", _blanket.FindChild("2/blanket/root/xiapian_d/xiapian_d"));
        _changeParts.Add("zuopian2", _blanket.FindChild("2/blanket/root/zuopian_d_1/zuopian_d_1"));
        _changeParts.Add("youpian2", _blanket.FindChild("2/blanket/root/youpian_d_1/youpian_d_1"));
    }

    public void ChangeSprite(string path, Transform trans)
    {
        ChangeSprite(path, trans.GetComponent<SpriteRenderer>());
    }

    /// <summary>
    /// Loads asynchronously. When the load fails, the callback gets null and the old sprite stays
    /// in place.
    /// </summary>
    public void ChangeSprite(string path, SpriteRenderer sr)
    {
        StartCoroutine(LoadAssets(path, obj =>
        {
            if (obj != null)
            {
                // Destroys the previous runtime sprite and its texture before replacing them, so
                // repeated swaps do not leave them behind.
                if (sr != null && sr.sprite != null && sr.sprite.texture != null)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                sr.sprite = obj as Sprite;
            }
        }));
    }

    #endregion

    #region ShowParticle

    public void ShowParticle()
    {
        ShowParticle(BathManager.Instance.CurrentStep);
    }

    /// <summary>
    /// Steps with no registered burst do nothing.
    /// </summary>
    public void ShowParticle(BathManager.BathStep step)
    {
        if (!_particles.ContainsKey(step))
        {
            return;
        }
        _particles[step].Play();
    }

    #endregion

    #region ShowTool

    /// <summary>
    /// Adds the first voice line to the towel's drag start. Play1stVO lets it play once however
    /// often the towel is dragged.
    /// </summary>
    public void PreShowTowel()
    {
        Transform tool = _tools[BathManager.BathStep.CleanTub];

        tool.GetComponent<SpriteDrag>().OnBeginDragAction += Play1stVO;
    }

    public void ShowTool(bool isShow)
    {
        ShowTool(isShow,BathManager.Instance.CurrentStep);
    }

    /// <summary>
    /// Adds an arrow hint for the start of a drag. DoneShowBathTool removes the same handler, so
    /// the two must be called in pairs, or handlers pile up and each one fires.
    /// </summary>
    public void AfterShowBathTool()
    {
        if(BathManager.Instance.CurrentStep==BathManager.BathStep.WashHair)
        {
            _tools[BathManager.Instance.CurrentStep].GetComponent<SpriteDrag>().OnBeginDragAction+=ShowArrowAtBabyHead;
        }
        else if(BathManager.Instance.CurrentStep==BathManager.BathStep.Bath)
        {
            _tools[BathManager.Instance.CurrentStep].GetComponent<SpriteDrag>().OnBeginDragAction+=ShowArrowAtBabyBody;
        }
    }
    /// <summary>
    /// Removes the hint handler, plays the baby reaction for the step at most once, and clears
    /// every arrow on screen.
    /// </summary>
    public void DoneShowBathTool()
    {
        if(BathManager.Instance.CurrentStep==BathManager.BathStep.WashHair)
        {
            _tools[BathManager.Instance.CurrentStep].GetComponent<SpriteDrag>().OnBeginDragAction-=ShowArrowAtBabyHead;

            if(!_playedWashHair)
            {
                PlayBothBabyAnim("wash_hair");
                BathManager.Instance.PlayRandomSound();
                _playedWashHair=true;
            }
        }
        else if(BathManager.Instance.CurrentStep==BathManager.BathStep.Bath)
        {
            _tools[BathManager.Instance.CurrentStep].GetComponent<SpriteDrag>().OnBeginDragAction-=ShowArrowAtBabyBody;
            ShowWashBodyAnim();
        }

        HideAllArrow();
    }

    /// <summary>
    /// Direction 3 falls to the default case: the arrow goes 5.3 units above each baby and is left
    /// unrotated.
    /// </summary>
    private void ShowArrowAtBabyHead(SpriteDrag drag)
    {
        ShowArrowAtSth(_boy,5.3f,3);
        ShowArrowAtSth(_girl,5.3f,3);
    }

    /// <summary>
    /// Direction 4 with distance -1 subtracts a negative value, so the arrow ends up 1 unit above
    /// the baby, rotated 180 degrees.
    /// </summary>
    private void ShowArrowAtBabyBody(SpriteDrag drag)
    {
        ShowArrowAtSth(_boy,-1,4);
        ShowArrowAtSth(_girl,-1,4);
    }

    /// <summary>
    /// Clones the template arrow next to it and places it dis units from the target. Direction 1 is
    /// left, 2 is right, 4 is below, and any other value is above. The arrow then bobs 0.1 units
    /// back and forth forever.
    /// </summary>
    private void ShowArrowAtSth(Transform trans,float dis=1,int direction=3)
    {
        // A target that already has an arrow keeps it, and no second clone is made.
        if(_arrows.ContainsKey(trans))
        {
            return;
        }
        Vector3 pos=trans.position;
        Transform arrow = Instantiate(_arrow);
        arrow.SetParent(_arrow.parent);
        arrow.localScale = Vector3.one;
        _arrows.Add(trans,arrow);
        switch (direction)
        {
            case 1:
            pos.x-=dis;
            arrow.localEulerAngles = new Vector3(0,0,90);
            arrow.position = pos;
            arrow.gameObject.SetActive(true);
            arrow.DOMoveX(pos.x+0.1f,0.5f).SetLoops(-1,LoopType.Yoyo);
            break;

            case 2:
            pos.x+=dis;
            arrow.localEulerAngles = new Vector3(0,0,-90);
            arrow.position = pos;
            arrow.gameObject.SetActive(true);
            arrow.DOMoveX(pos.x+0.1f,0.5f).SetLoops(-1,LoopType.Yoyo);
            break;
            
            case 4:
            pos.y-=dis;
            arrow.localEulerAngles = new Vector3(0,0,180);
            arrow.position = pos;
            arrow.gameObject.SetActive(true);
            arrow.DOMoveY(pos.y+0.1f,0.5f).SetLoops(-1,LoopType.Yoyo);
            break;

            default:
            pos.y+=dis;
            arrow.position = pos;
            arrow.gameObject.SetActive(true);
            arrow.DOMoveY(pos.y+0.1f,0.5f).SetLoops(-1,LoopType.Yoyo);
            break;
        }
    }

    /// <summary>
    /// Removes the arrow for one target, killing its bobbing tween before destroying it.
    /// </summary>
    private void HideArrow(Transform trans)
    {
        if(!_arrows.ContainsKey(trans))
        {
            return;
        }
        _arrows[trans].DOKill();
        _arrows[trans].gameObject.SetActive(false);
        Destroy(_arrows[trans].gameObject);
        _arrows.Remove(trans);
    }

    /// <summary>
    /// Kills each bobbing tween before destroying its arrow, then empties the map so ShowArrowAtSth
    /// can add arrows to the same targets again.
    /// </summary>
    public void HideAllArrow()
    {
        foreach(var v in _arrows)
        {
            v.Value.DOKill();
            Destroy(v.Value.gameObject);
        }
        _arrows.Clear();
    }

    /// <summary>
    /// Stops the tool from being dragged once its bubble work is finished.
    /// </summary>
    public void OnBubbleComplete(SpriteAddBubbleTool tool)
    {
        tool.GetComponent<SpriteDrag>().enabled = false;
    }

    /// <summary>
    /// Showing starts the tool at the hidden spot and springs it to the shown spot over 1 s, then
    /// pulses its scale between 1 and 1.3 forever. Hiding springs it back and, only on arrival,
    /// kills its tweens and deactivates it.
    /// </summary>
    public void ShowTool(bool isShow,BathManager.BathStep step)
    {
        if (!_tools.ContainsKey(step))
        {
            return;
        }
        Transform trans = _tools[step];
        // Resets any scale left over from an earlier pulse, so every slide starts at full size.
        trans.localScale = Vector3.one;
        if (isShow)
        {
            trans.localPosition = _toolHidePos.localPosition;
            trans.gameObject.SetActive(true);
        }
        trans.DOLocalMove(isShow ? _toolShowPos.localPosition : _toolHidePos.localPosition, 1f).SetEase(Ease.OutBack).OnComplete(delegate() 
        {
            if (isShow)
            {
                trans.DOScale(1.3f, 1f).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                trans.DOKill();
                trans.gameObject.SetActive(false);
            }
        });
    }

    #endregion

    #region Babay Animation

    public void PlayBothBabyAnim(string anim)
    {
        PlayBabyAnim(_boy, "boy", anim);
        PlayBabyAnim(_girl, "girl", anim);
    }

    /// <summary>
    /// The state name is prefix + "baby_" + anim, e.g. "girlbaby_standby". If layer 0 is already in
    /// that state, the call returns, so the animation is not restarted from its first frame.
    /// </summary>
    public void PlayBabyAnim(Transform tran, string prefix, string anim)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(prefix);
        sb.Append("baby_");
        sb.Append(anim);
        if (tran.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(sb.ToString()))
        {
            return;
        }
        tran.GetComponent<Animator>().Play(sb.ToString());
    }

    #endregion

    public void ShowHairWater()
    {
        _boyHairWater.gameObject.SetActive(true);
        _girlHairWater.gameObject.SetActive(true);
    }

    public void ShowBodyWater()
    {
        for (int i = 0; i < _boyBodyWater.Count; i++)
        {
            _boyBodyWater[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < _girlBodyWater.Count; i++)
        {
            _girlBodyWater[i].gameObject.SetActive(true);
        }
    }

    public void ShowSteam(bool isShow)
    {
        if (isShow)
        {
            _hotWater1.Play();
            _hotWater2.Play();
        }
        else
        {
            _hotWater1.Stop();
            _hotWater2.Stop();
        }
    }

    /// <summary>
    /// Fades the carried baby's wet overlays by 0.02 alpha per call and clamps at 0. From full
    /// alpha that takes 50 calls, after which each overlay is deactivated. Only MoveBG calls it, so
    /// the drying follows the pan.
    /// </summary>
    private void WaterDry()
    {
        Action<Transform, List<Transform>> act = delegate(Transform hair, List<Transform> body)
        {
            Color color;
            SpriteRenderer sr;
            
            sr = hair.GetComponent<SpriteRenderer>();
            color = sr.color;
            color.a = color.a - 0.02f;
            color.a = color.a < 0 ? 0 : color.a;
            sr.color = color;
            if (color.a == 0)
            {
                sr.gameObject.SetActive(false);
            }

            for (int i = 0; i < body.Count; i++)
            {
                sr = body[i].GetComponent<SpriteRenderer>();
                color = sr.color;
                color.a = color.a - 0.02f;
                color.a = color.a < 0 ? 0 : color.a;
                sr.color = color;
                if (color.a == 0)
                {
                    sr.gameObject.SetActive(false);
                }
            }
        };

        if (_isBoy)
        {
            act(_boyHairWater, _boyBodyWater);
        }
        else
        {
            act(_girlHairWater, _girlBodyWater);
        }
    }

    /// <summary>
    /// Points the sprinkler's remover at whichever bubble tool was used last: the shampoo after
    /// hair washing, otherwise the bath foam.
    /// </summary>
    public void InitRemoveBubbleTool()
    {
        if (BathManager.Instance.IsWashHair)
        {
            _tools[BathManager.BathStep.WashBubble].GetComponent<SpriteRemoveBubbleTool>().bubbleTool = _tools[BathManager.BathStep.WashHair].GetComponent<SpriteAddBubbleTool>();
        }
        else
        {
            _tools[BathManager.BathStep.WashBubble].GetComponent<SpriteRemoveBubbleTool>().bubbleTool = _tools[BathManager.BathStep.Bath].GetComponent<SpriteAddBubbleTool>();
        }
    }

    public void InitRemoveBubbleProgress(Action<float> onProgress)
    {
        _tools[BathManager.BathStep.WashBubble].GetComponent<SpriteRemoveBubbleTool>().onProgress = onProgress;
    }

    public void InitRemoveBubbleComplete(Action onComplete)
    {
        _tools[BathManager.BathStep.WashBubble].GetComponent<SpriteRemoveBubbleTool>().onComplete = onComplete;
    }
    
    /// <summary>
    /// Pans the zoom area to the bed over 1 s, or back to its origin, and runs the callback on
    /// arrival.
    /// </summary>
    public void ShowBedRoom(bool isShow, Action action)
    {
        if (isShow)
        {
            _zoomZone.DOLocalMove(_zoneBedPos1, 1f).OnComplete(delegate() 
            {
                if (action != null)
                {
                    action();
                }
            });
        }
        else
        {
            _zoomZone.DOLocalMove(Vector3.zero, 1f).OnComplete(delegate() 
            {
                if (action != null)
                {
                    action();
                }
            });
        }
    }

    public void ShowPouringWater(bool isShow)
    {
        if (isShow)
        {
            _pouringWater.Play();
        }
        else
        {
            _pouringWater.Stop();
        }
    }

    /// <summary>
    /// Only the two taps, whose names contain "halter", react. Their first child spins a full turn
    /// over 1 s before the callback fires.
    /// </summary>
    public void RotateSwitch(Transform trans, Action cb)
    {
        if (!trans.name.Contains("halter"))
        {
            return;
        }

        trans = trans.GetChild(0);
        trans.DOLocalRotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).OnComplete(delegate() 
        {
            if (cb != null)
            {
                cb();
            }
        });
    }

    /// <summary>
    /// Looks the taps up again by path instead of using the cached fields, but reaches the same two
    /// children.
    /// </summary>
    public void EnableTap(bool isEnable)
    {
        Tub.FindChild("hot_halter").GetComponent<BoxCollider2D>().enabled = isEnable;
        Tub.FindChild("cold_halter").GetComponent<BoxCollider2D>().enabled = isEnable;
    }

    #region ShowWater

    /// <summary>
    /// Empties the tub: the water is shrunk to nothing, put back at its marker and hidden, the
    /// stream is restored to full gravity, and the water sound and stream are stopped.
    /// </summary>
    public void ResetWater()
    {
        _water.localScale = Vector3.zero;
        _water.localPosition = _waterPos.localPosition;
        _water.gameObject.SetActive(false);
        _pouringWater.gravityModifier = MAX_GRAVITY;
        AudioManager.Instance.StopMusicByPath("Tools/water", 0.5f);
        ShowPouringWater(false);
    }

    /// <summary>
    /// Fill progress runs from 0 to 1. Up to 0.1 it grows the water's scale: 0.05 gives scale 0.5.
    /// Above that, the scale stays as last set, while the surface rises with y = progress - 1 (0.5
    /// gives -0.5) and gravity drops by the progress. Values over 1 are clamped.
    /// </summary>
    public void Impound(float progress)
    {
        if (!_water.gameObject.activeSelf && progress > 0)
        {
            _water.gameObject.SetActive(true);
        }
        if (progress <= 0.1f)
        {
            _water.localScale = Vector3.one * progress * 10f;
        }
        else
        {
            progress = progress > 1f ? 1f : progress;
            _pouringWater.gravityModifier = MAX_GRAVITY - progress;
            // x and z are set to 0 here, not kept from the waterPos marker that ResetWater used.
            _water.localPosition = new Vector3(0, progress - 1f, 0);
        }
    }

    #endregion

    #region PlaceBabyIn
    
    /// <summary>
    /// Zooms in, then brings the boy in on the hands. The girl follows from PlaceBaby once the boy
    /// is in the tub.
    /// </summary>
    public void PrePlaceBaby()
    {
        Zoom(true, delegate() 
        {
            ShowBabyWithHandsMoveInAnim(true);
        });
    }

    /// <summary>
    /// Zooms back to normal scale but leaves the pan where it is.
    /// </summary>
    public void AfterPlaceBaby()
    {
        ZoomWithoutMovePos(false);
    }

    #endregion

    #region TakeBabyOut

    /// <summary>
    /// Hand dragging is off during the zoom. The baby colliders come back on only after the zoom
    /// ends and the caller's action has run.
    /// </summary>
    public void PreTakeBaby(Action action)
    {
        _hands.GetComponent<SpriteDrag>().enabled = false;
        Zoom(true, delegate() 
        {
            if (BathManager.Instance.HaveDealedOneBaby)
            {
                // Second baby: the pack sequence restarts, and the finished blanket moves aside to
                // _dealedPos. Blanket "2" becomes the one to fold, and its pieces replace the
                // list.
                _packStep = 0;
                _currentBlankt.parent.localPosition = _dealedPos;
                _currentBlankt = _blanket.FindChild("2/blanket");
                _currentBlankt.parent.gameObject.SetActive(true);
                _packParts.Clear();
                _packParts.Add(_currentBlankt.FindChild("root/xiapian_d/xiapian_d"));
                _packParts.Add(_currentBlankt.FindChild("root/zuopian_d_1/zuopian_d_1"));
                _packParts.Add(_currentBlankt.FindChild("root/youpian_d_1/youpian_d_1"));
                // Order 16 puts both layers of each unfolded piece below the 18 to 20 that
                // BeginPack gives the second blanket as it folds.
                for (int i = 0; i < _packParts.Count; i++)
                {
                    if (_packParts[i].GetComponent<SpriteFrame>() == null)
                    {
                        _packParts[i].GetComponent<SpriteMesh>().sortingOrder = 16;
                        _packParts[i].parent.GetChild(1).GetComponent<SpriteMesh>().sortingOrder = 16;
                    }
                    else
                    {
                        _packParts[i].GetComponent<SpriteFrame>().sortingOrder = 16;
                        _packParts[i].parent.GetChild(1).GetComponent<SpriteFrame>().sortingOrder = 16;
                    }
                }
            }

            if (action != null)
            {
                action();
            }
            _boy.parent.GetComponent<BoxCollider2D>().enabled = true;
            _girl.parent.GetComponent<BoxCollider2D>().enabled = true;
        });
    }

    public void AfterTakebaby()
    {
        Zoom(false, delegate() 
        {
            _boy.parent.GetComponent<BoxCollider2D>().enabled = false;
            _girl.parent.GetComponent<BoxCollider2D>().enabled = false;
        });
    }

    /// <summary>
    /// Zooms out onto the bed position instead of the origin, then shows the babies' reactions.
    /// </summary>
    public void AllDone()
    {
        Zoom(false, delegate()
        {
            ShowBabyReact();
            _boy.parent.GetComponent<BoxCollider2D>().enabled = false;
            _girl.parent.GetComponent<BoxCollider2D>().enabled = false;
        }, 
        _zoneBedPos1);
    }

    /// <summary>
    /// Takes the chosen baby out of the tub. The hands draw at 20, the baby at 21 and its wet
    /// overlays at 22, so the baby shows over the hands. The other baby's collider is turned off so
    /// it cannot be picked at the same time.
    /// </summary>
    public void PreDragBaby(bool isBoy)
    {
        _isBoy = isBoy;
        _hands.GetComponent<BoxCollider2D>().enabled = false;
        _hands.GetComponent<SpriteDrag>().enabled = false;

        int count = _hands.childCount;
        SpriteRenderer sRenderer;
        for (int i = 0; i < count; i++)
        {
            sRenderer = _hands.GetChild(i).GetComponent<SpriteRenderer>();
            if (sRenderer != null)
            {
                sRenderer.sortingOrder = 20;
            }
        }

        if (_isBoy)
        {
            ShowBabyWithHands(true);
            // Passing true keeps the baby's world position while it becomes a child of the hands,
            // so it moves with any later hand movement.
            _boy.parent.SetParent(_hands, true);
            _girl.parent.GetComponent<BoxCollider2D>().enabled = false;
            _boy.GetComponent<Armature>().sortingOrder = 21;
            _boyHairWater.GetComponent<SpriteRenderer>().sortingOrder = 22;
            for (int i = 0; i < _boyBodyWater.Count; i++)
            {
                _boyBodyWater[i].GetComponent<SpriteRenderer>().sortingOrder = 22;
            }
        }
        else
        {
            ShowBabyWithHands(false);
            _girl.parent.SetParent(_hands, true);
            _girl.GetComponent<Armature>().sortingOrder = 21;
            _boy.parent.GetComponent<BoxCollider2D>().enabled = false;
            _girlHairWater.GetComponent<SpriteRenderer>().sortingOrder = 22;
            for (int i = 0; i < _girlBodyWater.Count; i++)
            {
                _girlBodyWater[i].GetComponent<SpriteRenderer>().sortingOrder = 22;
            }
        }
    }

    /// <summary>
    /// Which blanket piece is next, from 0 to 2. BeginPack advances it, and PreTakeBaby resets it
    /// for the second baby.
    /// </summary>
    private int _packStep = 0;
    /// <summary>
    /// Shows the bobbing arrow for the next fold. On the first step the baby is parented to the
    /// first piece's parent, so it follows that piece's animation.
    /// </summary>
    public void PrePackBaby(bool isFirstStep)
    {
        if (isFirstStep)
        {
            if (_isBoy)
            {
                _boy.parent.SetParent(_packParts[_packStep].parent, true);
            }
            else
            {
                _girl.parent.SetParent(_packParts[_packStep].parent, true);
            }
        }
        _blanketArrow.DOKill();
        // Second baby: _packStep 1 uses entry 4 ("2ndleft").
        int index = BathManager.Instance.HaveDealedOneBaby ? _packStep + 3 : _packStep;
        _blanketArrow.localPosition = _packArrowInfo[index].localPosition;
        _blanketArrow.localEulerAngles = _packArrowInfo[index].localEulerAngles;
        // A collider is added at most once per piece. BeginPack disables it after a tap, so each
        // piece responds to a single tap.
        if (_packParts[_packStep].GetComponent<BoxCollider2D>() == null)
        {
            _packParts[_packStep].gameObject.AddComponent<BoxCollider2D>();
        }
        _blanketArrow.gameObject.SetActive(true);
        Vector3 vec = _packArrowInfo[index].localPosition;
        // A rotated arrow bobs 0.2 units along x, and an unrotated one bobs along y.
        if (_blanketArrow.localEulerAngles.z > 0.000001f || _blanketArrow.localEulerAngles.z < -0.000001f)
        {
            vec.x += 0.2f;
        }
        else
        {
            vec.y += 0.2f;
        }
        _blanketArrow.DOLocalMove(vec, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    public void AfterPackBaby()
    {
        _blanketArrow.DOKill();
        _blanketArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the fold for the current piece as a coroutine. Each fold takes about 0.67 s before the
    /// next arrow appears.
    /// </summary>
    public void PackBaby()
    {
        StartCoroutine(BeginPack());
    }

    private IEnumerator BeginPack()
    {
        _packParts[_packStep].GetComponent<BoxCollider2D>().enabled = false;
        Animator animator;
        // Step 0 plays "down", step 1 "left" with the shadow fading to 0.5, and step 2 "right"
        // with the shadow back to 1, each with its own sound.
        switch (_packStep)
        {
            case 0:
                animator = _currentBlankt.GetComponent<Animator>();
                animator.enabled = true;
                animator.Play("down");
                AudioManager.Instance.PlaySoundEffect("Tools/Blanket1", 1f, 0);
                break;
            case 1:
                animator = _currentBlankt.GetComponent<Animator>();
                animator.enabled = true;
                animator.Play("left");
                AudioManager.Instance.PlaySoundEffect("Tools/Blanket2", 1f, 0);
                _currentBlankt.FindChild("root/shadow").GetComponent<SpriteRenderer>().DOFade(0.5f, 0.667f);
                break;
            case 2:
                animator = _currentBlankt.GetComponent<Animator>();
                animator.enabled = true;
                animator.Play("right");
                AudioManager.Instance.PlaySoundEffect("Tools/Blanket3", 1f, 0);
                _currentBlankt.FindChild("root/shadow").GetComponent<SpriteRenderer>().DOFade(1f, 0.667f);
                break;
        }
        yield return new WaitForSeconds(0.333f);
        // Halfway through the fold the piece is lifted above the baby. For the first baby the
        // orders are 14, 15 and 16 for steps 0 to 2; for the second they are 18, 19 and 20.
        int baseOrder = BathManager.Instance.HaveDealedOneBaby ? 17 : 13;
        if (_packParts[_packStep].GetComponent<SpriteFrame>() == null)
        {
            _packParts[_packStep].GetComponent<SpriteMesh>().sortingOrder = baseOrder + _packStep + 1;
            _packParts[_packStep].parent.GetChild(1).GetComponent<SpriteMesh>().sortingOrder = baseOrder + _packStep + 1;
        }
        else
        {
            _packParts[_packStep].GetComponent<SpriteFrame>().sortingOrder = baseOrder + _packStep + 1;
            _packParts[_packStep].parent.GetChild(1).GetComponent<SpriteFrame>().sortingOrder = baseOrder + _packStep + 1;
        }
        yield return new WaitForSeconds(0.333f);
        // After the third piece, _packStep equals the list count and the step is reported done.
        // Otherwise the next arrow is set up.
        _packStep++;
        if (_packStep >= _packParts.Count)
        {
            BathManager.Instance.CurrentStepDone();
        }
        else
        {
            PrePackBaby(false);
        }
    }

    public void AfterDragBaby()
    {
        if (_isBoy)
        {
            PlaceBabyOnBed(_boy);
        }
        else
        {
            PlaceBabyOnBed(_girl);
        }
    }

    /// <summary>
    /// Pans the zoom area by dis and clamps x between _packPos.x and the zoom marker's x. The pan
    /// is applied only when the result lies further left than now. For example, with the area at 0,
    /// _packPos.x at -4 and dis -5, x becomes -4, the area moves and the step finishes.
    /// </summary>
    public void MoveBG(float dis)
    {
        Vector3 pos = _zoomZone.localPosition;
        pos.x += dis;
        pos.x = pos.x > _zoomInfo.localPosition.x ? _zoomInfo.localPosition.x : pos.x;
        pos.x = pos.x < _packPos.x ? _packPos.x : pos.x;
        if (_zoomZone.localPosition.x > pos.x)
        {
            _zoomZone.localPosition = pos;
        }
        WaterDry();
        // Floats may land a hair off, so reaching the limit is tested as within 0.000001 of
        // _packPos.x.
        if(pos.x> _packPos.x-0.000001f)
        {
            if(pos.x<_packPos.x+0.000001f)
            {
                BathManager.Instance.CurrentStepDone();
            }
        }
    }

    public void ShowBabyReact()
    {
        PlayBabyAnim(_boy, "boy", "diapers_unhappy");
        StringBuilder sb = new StringBuilder();
        sb.Append("Voices/Baby angry ");
        // Random.Range with ints excludes the upper bound, so the clip number is 1, 2 or 3.
        sb.Append(UnityEngine.Random.Range(1, 4));
        BathManager.Instance.PlayAudio(sb.ToString(), true);
        PlayBabyAnim(_girl, "girl", "standby");
        BathManager.Instance.PlayRandomSound();
        BathManager.Instance.ShowDoneBtnArrow(true);
    }
    /// <summary>
    /// Each baby independently gets "wash_body" or "wash_face" with even odds, since Range(1, 3)
    /// returns 1 or 2. Runs once per controller.
    /// </summary>
    private void ShowWashBodyAnim()
    {
        if(_playedWashBody)
        {
            return;
        }
        _playedWashBody=true;
        string anim=UnityEngine.Random.Range(1,3)==1?"wash_body":"wash_face";
        PlayBabyAnim(_boy,"boy",anim);
        anim=UnityEngine.Random.Range(1,3)==1?"wash_body":"wash_face";
        PlayBabyAnim(_girl,"girl",anim);
    }
    #endregion

    /// <summary>
    /// Plays the first cleaning voice line on the towel's first drag only.
    /// </summary>
    private void Play1stVO(SpriteDrag drag)
    {
        if(_voPlayed)
        {
            return;
        }
        _voPlayed=true;
        AudioManager.Instance.PlaySoundEffect("VO/bath/clean");
    }

    /// <summary>
    /// Loads one image and applies the same sprite to both blankets' copies of a piece. On a failed
    /// load, both keep their current artwork.
    /// </summary>
    private void LoadBlanket(string path, Transform trans1, Transform trans2, bool isSpriteFrame)
    {
        StartCoroutine(LoadAssets(path, delegate(UnityEngine.Object _obj) 
        {
            if (_obj != null)
            {
                ReplaceBlanket(_obj as Sprite, trans1, isSpriteFrame);
                ReplaceBlanket(_obj as Sprite, trans2, isSpriteFrame);
            }
        }));
    }

    /// <summary>
    /// Destroys the sprite and texture this piece last received before recording the new one. Each
    /// swap uses a fresh copy of BlanketMat.
    /// </summary>
    private void ReplaceBlanket(Sprite sprite, Transform trans, bool isSpriteFrame)
    {
        if (_blanketSprite.ContainsKey(trans) && _blanketSprite[trans] != null)
        {
            DestroyImmediate(_blanketSprite[trans].texture, false);
            DestroyImmediate(_blanketSprite[trans], false);
        }
        _blanketSprite[trans] = sprite;
        if (isSpriteFrame)
        {
            // The swap always goes through the Armature of "1/blanket", for pieces of either
            // blanket.
            _blanket.FindChild("1/blanket").GetComponent<Armature>().ChangeSpriteFrame(trans.GetComponent<SpriteFrame>(), _blanketSprite[trans].texture, Instantiate(BlanketMat));
        }
        else
        {
            _blanket.FindChild("1/blanket").GetComponent<Armature>().ChangeSpriteMesh(trans.GetComponent<SpriteMesh>(), _blanketSprite[trans].texture, Instantiate(BlanketMat));
        }
    }

    /// <summary>
    /// Lays the baby on the bed and shows its shadow. The second baby draws at 17 and the view
    /// moves to the second bed spot; the first draws at 12 and uses the first. Both bed positions
    /// are scaled by the zoom scale to match the zoomed view.
    /// </summary>
    private void PlaceBabyOnBed(Transform baby)
    {
        baby.parent.GetComponent<BoxCollider2D>().enabled = false;
        baby.parent.FindChild("babysh").gameObject.SetActive(true);
        if (BathManager.Instance.HaveDealedOneBaby)
        {
            baby.GetComponent<Armature>().sortingOrder = 17;
            baby.parent.FindChild("babysh").GetComponent<SpriteRenderer>().sortingOrder = 17;
            _zoomZone.DOLocalMove(_zoneBedPos2 * _zoomInfo.localScale.x, 0.5f);
        }
        else
        {
            _zoomZone.DOLocalMove(_zoneBedPos1 * _zoomInfo.localScale.x, 0.5f);
            baby.GetComponent<Armature>().sortingOrder = 12;
        }
        // Reparenting to Character with true keeps the baby where it is, so the hands can leave
        // without it.
        baby.parent.SetParent(Character, true);
        _hands.DOLocalMove(_handHidePos.localPosition, 1f).OnComplete(delegate() 
        {
        });
    }

    /// <summary>
    /// Runs on each hand drag update. Once the carried baby is within about 0.63 units of its tub
    /// slot (squared distance under 0.4), dragging stops and the baby is placed.
    /// </summary>
    private void DragHandsCheck(SpriteDrag drag)
    {
        Transform baby;
        Vector3 pos;
        if (_isBoy)
        {
            baby = _boy;
            pos = _boyPos.position;
        }
        else
        {
            baby = _girl;
            pos = _girlPos.position;
        }
        // sqrMagnitude avoids the square root. The 0.4 threshold is a squared distance.
        if ((baby.position - pos).sqrMagnitude < 0.4f)
        {
            drag.enabled = false;
            PlaceBaby(_isBoy);
        }
    }

    private void DragSprinklerCheck(SpriteDrag drag)
    {
        Transform sprinkler = _tools[BathManager.BathStep.WashBubble];

        // The sprinkler is mirrored when it crosses the parent of a restrict marker. Both markers
        // share that parent, so it turns at the same line in either direction.
        if (_facingLeft)
        {
            if (drag.transform.position.x < _restrictRight.parent.position.x)
            {
                sprinkler.localEulerAngles = new Vector3(0, 180, 0);
                _facingLeft = false;
            }
        }
        else
        {
            if (drag.transform.position.x > _restrictLeft.parent.position.x)
            {
                sprinkler.localEulerAngles = Vector3.zero;
                _facingLeft = true;
            }
        }
    }

    /// <summary>
    /// Sets _isBoy before the hands move, so _babyPrefix and DragHandsCheck refer to the baby just
    /// brought in.
    /// </summary>
    private void ShowBabyWithHandsMoveInAnim(bool isBoy)
    {
        _isBoy = isBoy;
        if (isBoy)
        {
            ShowHandsWithBaby(_boy, _handHidePos.localPosition, _handShowPos.localPosition);
        }
        else
        {
            ShowHandsWithBaby(_girl, _handHidePos.localPosition, _handShowPos.localPosition);
        }
    }

    /// <summary>
    /// Snaps the hands to the chosen baby's position, activating them first if needed.
    /// </summary>
    private void ShowBabyWithHands(bool isBoy)
    {
        _isBoy = isBoy;
        if (!_hands.gameObject.activeSelf)
        {
            _hands.gameObject.SetActive(true);
        }

        _hands.position = _isBoy ? _boy.position : _girl.position;
    }

    /// <summary>
    /// The boy is always placed first. His callback disables the hand collider and brings in the
    /// girl, and only placing the girl completes the step.
    /// </summary>
    private void PlaceBaby(bool isBoy)
    {
        BathManager.Instance.HideGesture();
        if (isBoy)
        {
            PlaceOneBaby(_boy, _boyPos.localPosition, delegate() 
            {
                _hands.GetComponent<BoxCollider2D>().enabled = false;
                ShowBabyWithHandsMoveInAnim(false);
            });
        }
        else
        {
            PlaceOneBaby(_girl, _girlPos.localPosition, delegate() 
            {
                BathManager.Instance.CurrentStepDone();
            });
        }
    }

    /// <summary>
    /// Zooming in moves to the zoom marker and zooming out returns to the origin.
    /// </summary>
    private void Zoom(bool isZoomIn, Action cb)
    {
        if (isZoomIn)
        {
            Zoom(isZoomIn, cb, _zoomInfo.localPosition);
        }
        else
        {
            Zoom(isZoomIn, cb, Vector3.zero);
        }
    }

    /// <summary>
    /// Position and scale tween together over 1 s. The callback hangs off the scale tween only.
    /// </summary>
    private void Zoom(bool isZoomIn, Action cb, Vector3 pos)
    {
        if (isZoomIn)
        {
            _zoomZone.DOLocalMove(pos, 1f);
            _zoomZone.DOScale(_zoomInfo.localScale, 1f).OnComplete(delegate() 
            {
                if (cb != null)
                {
                    cb();
                }
            });
        }
        else
        {
            _zoomZone.DOLocalMove(pos, 1f);
            _zoomZone.DOScale(Vector3.one, 1f).OnComplete(delegate() 
            {
                if (cb != null)
                {
                    cb();
                }
            });
        }
    }

    /// <summary>
    /// Changes scale only and leaves the pan untouched. No callback is run.
    /// </summary>
    private void ZoomWithoutMovePos(bool isZoomIn)
    {
        if (isZoomIn)
        {
            _zoomZone.DOScale(_zoomInfo.localScale, 1f);
        }
        else
        {
            _zoomZone.DOScale(Vector3.one, 1f);
        }
    }

    /// <summary>
    /// The baby holder sits at the hands' origin and draws at order 9 while the hands slide in over
    /// 2 s. The hands become draggable only on arrival.
    /// </summary>
    private void ShowHandsWithBaby(Transform baby, Vector3 beginPos, Vector3 endPos)
    {
        ShowHands(true);

        _hands.localPosition = beginPos;
        baby.parent.SetParent(_hands);
        baby.parent.localPosition = Vector3.zero;
        baby.GetComponent<Armature>().sortingOrder = 9;
        _hands.DOLocalMove(endPos, 2f).OnComplete(delegate() 
        {
            BathManager.Instance.PlayRandomSoundImmediately();
            BathManager.Instance.ShowGesture(_isBoy);
            _hands.GetComponent<BoxCollider2D>().enabled = true;
            PlayBabyAnim(baby, _babyPrefix, "standby");
        });
    }

    /// <summary>
    /// The hands leave while the baby glides into its slot over 1 s. On arrival the baby drops to
    /// order 6, inside the tub, and hand dragging is re-enabled.
    /// </summary>
    private void PlaceOneBaby(Transform baby, Vector3 pos, Action cb = null)
    {
        baby.parent.SetParent(Character, true);
        _hands.DOLocalMove(_handHidePos.localPosition, 1f);
        baby.parent.DOLocalMove(pos, 1f).OnComplete(delegate() 
        {
            AudioManager.Instance.PlaySoundEffect("Tools/water_splash");
            _hands.GetComponent<SpriteDrag>().enabled = true;
            baby.GetComponent<Armature>().sortingOrder = 6;
            if (cb != null)
            {
                cb();
            }
        });
    }

    private void ShowHands(bool isShow)
    {
        _hands.gameObject.SetActive(isShow);
    }

    #region Reset Data

    /// <summary>
    /// Destroys the toy's runtime sprite and texture. The renderer keeps its reference to the
    /// destroyed sprite.
    /// </summary>
    public void ResetToy()
    {
        SpriteRenderer sr = _changeParts["toy"].GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null && sr.sprite.texture != null)
        {
            DestroyImmediate(sr.sprite.texture, false);
            DestroyImmediate(sr.sprite, false);
        }
    }

    #endregion

    #region LoadAssets
    
    /// <summary>
    /// Fetches the file from streaming assets with WWW and builds a sprite covering the whole
    /// texture. The callback gets the sprite on success or null on error. The request is disposed
    /// of either way.
    /// </summary>
    private IEnumerator LoadAssets(string resFullName, System.Action<UnityEngine.Object> callBack)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(FileUtil.streamingAssetPath);
        sb.Append(resFullName);
        WWW www = new WWW(sb.ToString());
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.textureNonReadable;
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            Vector2 pivot = new Vector2();
            // The pivot is chosen from the file name. A "_d" bottom piece pivots near its top
            // (0.5, 0.9), while the "_u" layers pivot at the edge facing their piece. Anything
            // else, tub and toy images included, is centred.
            if (resFullName.Contains("xiapian_d"))
            {
                pivot = new Vector2(0.5f, 0.9f);
            }
            else if (resFullName.Contains("xiapian_u"))
            {
                pivot = new Vector2(0.5f, 0.1f);
            }
            else if (resFullName.Contains("zuopian_d"))
            {
                pivot = new Vector2(0.5f, 0.5f);
            }
            else if (resFullName.Contains("zuopian_u"))
            {
                pivot = new Vector2(0.1f, 0.5f);
            }
            else if (resFullName.Contains("youpian_d"))
            {
                pivot = new Vector2(0.5f, 0.5f);
            }
            else if (resFullName.Contains("youpian_u"))
            {
                pivot = new Vector2(0.9f, 0.5f);
            }
            else
            {
                pivot = Vector2.one * 0.5f;
            }
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot);

            if (callBack != null)
            {
                callBack(sprite);
            }
        }
        else
        {
            if (callBack != null)
            {
                callBack(null);
            }
        }
        www.Dispose();
    }

    #endregion
}
