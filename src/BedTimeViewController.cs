/*
 * Runs the sprite side of the bed-time scene. Init sets default sprites from
 * BasePageManager.cacheSprite and starts the sleep animations. The player drags IK targets along
 * SpriteDragLine paths while ShowIKDragTip animates a hint arrow over a random idle target. After
 * the tenth target arrives in OnSpriteDistanceToolArrived, the blanket becomes draggable with its
 * own hint. Placing the blanket shows the finish button and first toolbar, then starts RandomCry,
 * which alternates which baby cries and enables that baby's click zone; OnClickBaby then calls
 * BedTimeManager.StartChangeDiaper. The Change* methods fly a copied icon to a sprite and then
 * load a replacement texture from streaming assets.
 */
using Bone2D;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class BedTimeViewController : MonoBehaviour
{
    public Transform boy;
    public Transform girl;

    /// <summary>
    /// 枕头
    /// </summary>
    public SpriteRenderer pillow;

    /// <summary>
    /// 床单
    /// </summary>
    public SpriteRenderer bed;

    /// <summary>
    /// 毯子
    /// </summary>
    public SpriteRenderer blanket;

    /// <summary>
    /// 玩具
    /// </summary>
    public SpriteRenderer toy;

    /// <summary>
    /// This one arrow serves as the moving drag hint and as the pulsing click hint, so every reuse
    /// calls DOKill and resets its position first.
    /// </summary>
    public Transform dragTip;                               //提示箭头精灵

    public Collider2D boyClickZone;                         //两个模块指引框碰撞器占捧点击小男孩
    public Collider2D girlClickZone;                        //两个模块指引框碰撞器占捧点击小女孩

    public BoneIK[] iKs;

    /// <summary>
    /// Counts finished IK targets. When it reaches exactly 10, the blanket step starts.
    /// </summary>
    private int m_IKCompCount;

    public Transform particles;

    /// <summary>
    /// Starts false, so the first cry is the girl's. RandomCry flips it after each cry.
    /// </summary>
    private bool m_CryBaby;                                 //用来判定下一次尿布是否哭泣的男孩
    private string m_cryVoicePath;

    public IEnumerator Init()
    {
        pillow.sprite = BasePageManager.cacheSprite["BedTime/Pillow/pillow_1.png"];
        bed.sprite = BasePageManager.cacheSprite["BedTime/Bed/bed_1.png"];
        blanket.sprite = BasePageManager.cacheSprite["BedTime/Blanket/blanket3_1.png"];
        // The blanket is displayed as blanket3_1 while its SpriteDistanceTool gets blanket1_1. Its
        // collider stays off until ShowBlanketTip, so it cannot be dragged early.
        blanket.GetComponent<SpriteDistanceTool>().usedSprite = BasePageManager.cacheSprite["BedTime/Blanket/blanket1_1.png"];
        blanket.GetComponent<Collider2D>().enabled = false;

        yield return new WaitForSeconds(0.1f);                              //缓解加载速度^_^
        boy.GetComponentInChildren<Animator>().Play("sleep_breath");
        girl.GetComponentInChildren<Animator>().Play("sleep_breath");
    }

    public void ShowIKDragTip()
    {
        // Because the tip is hidden first, the activeSelf test in the loop always passes. The
        // candidates are therefore every IK whose target still has a SpriteDrag that is not being
        // dragged.
        dragTip.gameObject.SetActive(false);

        List<BoneIK> readys = new List<BoneIK>();

        for (int i = 0; i < iKs.Length; i++)
        {
            BoneIK ik = iKs[i];
            if (ik && ik.targetIK && !dragTip.gameObject.activeSelf)
            {
                SpriteDrag sd = ik.targetIK.GetComponent<SpriteDrag>();
                if (sd && !sd.isDragging)
                {
                    readys.Add(ik);
                }
            }
        }

        if (readys.Count > 0)
        {
            // The integer Random.Range excludes its max, giving index 0 to Count-1. After three 1
            // s loops the method calls itself and picks again. If no target is ready, the tip
            // stays hidden and the chain ends.
            BoneIK ik0 = readys[UnityEngine.Random.Range(0, readys.Count)];

            dragTip.DOKill();
            dragTip.gameObject.SetActive(true);
            SpriteDragLine sdl = ik0.targetIK.GetComponent<SpriteDragLine>();
            dragTip.position = sdl.dragStartPos.position;
            dragTip.DOMove(sdl.dragEndPos.position, 1).SetLoops(3, LoopType.Restart).OnComplete(() =>
            {
                ShowIKDragTip();
            });
        }
    }

    public void OnSpriteDistanceToolArrived(SpriteDistanceTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
        // Removing the collider and SpriteDrag stops any further dragging. tool.gameObject is
        // still read after Destroy(tool), which works because Unity destroys objects at the end of
        // the frame.
        Destroy(tool.GetComponent<Collider2D>());
        Destroy(tool.GetComponent<SpriteDrag>());

        SpriteDragLine sdl = tool.GetComponent<SpriteDragLine>();
        Transform start = sdl.dragStartPos;
        Transform end = sdl.dragEndPos;
        Destroy(tool);

        start.DOMove(end.position, 0.2f);

        if (tool.gameObject == blanket.gameObject)
        {
            BlanketOver();
        }
        else
        {
            // Non-blanket targets fade out over 0.5 s. Then the BoneIK aimed at this start marker
            // and both markers are destroyed, so ShowIKDragTip no longer offers them.
            SpriteRenderer sr = start.GetComponentInChildren<SpriteRenderer>();

            sr.DOFade(0, 0.5f).OnComplete(() =>
            {
                for (int i = 0; i < iKs.Length; i++)
                {
                    BoneIK ik = iKs[i];
                    if (ik && ik.targetIK == start)
                    {
                        Destroy(ik);
                    }
                }

                Destroy(start.gameObject);
                Destroy(end.gameObject);

                m_IKCompCount++;
                if (m_IKCompCount == 10)
                {
                    dragTip.gameObject.SetActive(false);
                    dragTip.DOKill();
                    Invoke("ShowBlanketTip", 0.5f);
                }
            });
        }
    }

    public void ShowBlanketTip()
    {
        blanket.GetComponent<Collider2D>().enabled = true;
        dragTip.gameObject.SetActive(true);
        dragTip.DOKill();
        SpriteDragLine sdl = blanket.GetComponent<SpriteDragLine>();
        dragTip.position = sdl.dragStartPos.position;
        dragTip.DOMove(sdl.dragEndPos.position, 1).SetLoops(-1);

        // The hint loops forever until BlanketOver kills it. The handler enlarges the
        // BoxCollider2D to 4.4 by 3.3 at each drag start, and each call adds another handler.
        blanket.GetComponent<SpriteDrag>().OnBeginDragAction += (drag) =>
         {
             drag.GetComponent<BoxCollider2D>().size = new Vector2(4.4f, 3.3f);
         };
    }

    void BlanketOver()
    {
        // The blanket hint ends with the blanket in place.
        dragTip.gameObject.SetActive(false);
        dragTip.DOKill();
        // RandomCry(12) makes the first cry come 12 to 17 s after the blanket is placed.
        blanket.transform.DOScale(1, 0.5f);

        BedTimeManager.Instance.uiController.ShowFinishBtn();

        BedTimeManager.Instance.uiController.ShowFirstIconBar();

        StartCoroutine(RandomCry(12));
    }

    public IEnumerator RandomCry(float delay)
    {
        // Both click zones are disabled and both babies set back to breathing before the wait.
        // Random.value adds 0 to 5 s to the delay.
        boyClickZone.enabled = false;
        girlClickZone.enabled = false;
        boy.GetComponentInChildren<Animator>().Play("boybaby_sleep_breath_1");
        girl.GetComponentInChildren<Animator>().Play("girlbaby_sleep_breath_1");

        yield return new WaitForSeconds(delay + UnityEngine.Random.value * 5);

        if (m_CryBaby)
        {
            boy.GetComponentInChildren<Animator>().Play("boybaby_diapers_crying");

            boyClickZone.enabled = true;
            dragTip.gameObject.SetActive(true);
            // The tip sits 0.5 units below the zone and pulses from scale 1 to 0.85. The boy's
            // pulse lasts 0.5 s and the girl's 0.4 s.
            dragTip.position = boyClickZone.transform.position - Vector3.up * 0.5f;
            dragTip.DOKill();
            dragTip.localScale = Vector3.one;
            dragTip.DOScale(0.85f, 0.5f).SetLoops(-1, LoopType.Restart);
        }
        else
        {
            girl.GetComponentInChildren<Animator>().Play("girlbaby_diapers_crying");

            girlClickZone.enabled = true;
            dragTip.gameObject.SetActive(true);
            dragTip.position = girlClickZone.transform.position - Vector3.up * 0.5f;
            dragTip.DOKill();
            dragTip.localScale = Vector3.one;
            dragTip.DOScale(0.85f, 0.4f).SetLoops(-1, LoopType.Restart);
        }
        m_CryBaby = !m_CryBaby;

        // The integer Random.Range(1, 4) gives 1, 2 or 3. The path is kept so StopCrySound and
        // OnDestroy can stop that exact track.
        m_cryVoicePath = "Voices/upset_" + UnityEngine.Random.Range(1, 4);
        AudioManager.Instance.PlayMusic(m_cryVoicePath, 1, true, true);
        AudioManager.Instance.PlaySoundEffect("VO/bedroom/2 - Woops, somebody popped");
    }

    public void OnClickBaby(bool boyOrGirl)
    {
        // Both zones are disabled so a second click cannot start another diaper change.
        dragTip.gameObject.SetActive(false);

        boyClickZone.enabled = false;
        girlClickZone.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        dragTip.DOKill();

        dragTip.gameObject.SetActive(false);

        BedTimeManager.Instance.StartChangeDiaper(boyOrGirl);
    }

    public void StopCrySound()
    {
        AudioManager.Instance.StopMusicByPath(m_cryVoicePath);
    }

    public void ChangeBed(GameObject go)
    {
        // The callback receives the icon-name suffix. For example, an icon named "Bed_3" loads
        // "BedTime/Bed/bed_3.png" and plays the BedParticle child's particles.
        FlyIcon(go, bed.transform.position, (i) =>
        {
            string url = "BedTime/Bed/bed_" + i + ".png";
            StartCoroutine(LoadTextureAndReplace(url, bed));

            particles.FindChild("BedParticle").GetComponent<ParticleSystem>().Play();
            GamePageManager.gamePageInstance.PlayRandomSoundEffect();
        });
    }

    public void ChangePillow(GameObject go)
    {
        FlyIcon(go, pillow.transform.position, (i) =>
        {
            string url = "BedTime/Pillow/pillow_" + i + ".png";
            StartCoroutine(LoadTextureAndReplace(url, pillow));

            particles.FindChild("PillowParticle").GetComponent<ParticleSystem>().Play();
            GamePageManager.gamePageInstance.PlayRandomSoundEffect();
        });
    }

    public void ChangeToy(GameObject go)
    {
        FlyIcon(go, toy.transform.position, (i) =>
        {
            // The toy path has no underscore: suffix 2 loads "BedTime/Toy/toy2.png".
            string url = "BedTime/Toy/toy" + i + ".png";
            StartCoroutine(LoadTextureAndReplace(url, toy));

            particles.FindChild("ToyParticle").GetComponent<ParticleSystem>().Play();
            GamePageManager.gamePageInstance.PlayRandomSoundEffect();

            PlayToyAnim(false);
        });
    }

    public void PlayToyAnim(bool playSound)
    {
        // A squash and stretch around scale 0.8. It goes to 0.84 by 0.76, then 0.76 by 0.84, then
        // back to 0.8, over 0.4 s in total. It is skipped while the toy has no sprite.
        if (toy.sprite != null)
        {
            Sequence s = DOTween.Sequence();
            float delta = 0.04f;
            float scale = 0.8f;
            s.Append(toy.transform.DOScale(new Vector3(scale + delta, scale - delta, 1), 0.15f));
            s.Append(toy.transform.DOScale(new Vector3(scale - delta, scale + delta, 1), 0.15f));
            s.Append(toy.transform.DOScale(new Vector3(scale, scale, 1), 0.1f));
            s.Play();
            if (playSound)
                AudioManager.Instance.PlaySoundEffect("Tools/squeak");
        }
    }

    public void ChangeBlanket(GameObject go)
    {
        FlyIcon(go, blanket.transform.position, (i) =>
        {
            // The blanket always loads a blanket1_ texture, the same family Init gives the
            // SpriteDistanceTool.
            string url = "BedTime/Blanket/blanket1_" + i + ".png";
            StartCoroutine(LoadTextureAndReplace(url, blanket));

            particles.FindChild("BlanketParticle").GetComponent<ParticleSystem>().Play();
            GamePageManager.gamePageInstance.PlayRandomSoundEffect();
        });
    }

    void FlyIcon(GameObject go, Vector3 target, Action<string> call = null, Action<string, bool> call2 = null)
    {
        // The index is the text after the first "_". With no underscore, IndexOf returns -1, so
        // the whole name is used.
        string index = go.name.Substring(go.name.IndexOf("_") + 1);
        Transform icon = Instantiate(go.transform.FindChild("Icon"));

        icon.SetParent(BedTimeManager.Instance.uiController.transform);
        icon.localScale = Vector3.one;
        icon.position = go.transform.position;
        // The clone is parented to the UI controller and made the first sibling, so it draws
        // behind the other UI. It reaches the target's world position in 0.6 s, runs the callbacks
        // with the index, and is destroyed.
        icon.SetAsFirstSibling();

        icon.DOMove(target, 0.6f).OnComplete
            (() =>
            {
                if (call != null)
                {
                    call(index);
                }
                if (call2 != null)
                {
                    call2(index, true);
                }

                Destroy(icon.gameObject);
            });
    }

    IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr)
            {
                // Only an unpacked sprite with a texture is destroyed along with that texture;
                // otherwise the renderer's sprite is just cleared. This happens before the error
                // check, so a failed load still removes the previous sprite.
                if (sr.sprite != null && !sr.sprite.packed && sr.sprite.texture)
                {
                    // 释放之前的Texture和Sprite
                    GameObject.DestroyImmediate(sr.sprite.texture, false);
                    GameObject.DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Clamp;

                if (sr)
                {
                    // The new sprite covers the whole texture, is pivoted at its centre, and uses
                    // 100 pixels per unit. On error, the callback receives null instead.
                    sr.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100);
                }

                t.name = url;

                if (callBack != null)
                {
                    callBack(t);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        www.Dispose();
    }

    void OnDestroy()
    {
        // The cry track is stopped only if RandomCry has ever set its path.
        if (!string.IsNullOrEmpty(m_cryVoicePath))
            StopCrySound();
    }
}
