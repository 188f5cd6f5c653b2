/*
 * Runs the diaper-changing minigame. Init picks the boy or girl baby and resets the diaper,
 * StartGame slides the diaper in and enables dragging with a looping hint, and OnToolHover snaps
 * the diaper onto its target, plays the happy reaction and fades the diaper out before going back
 * a view. Update refreshes the diaper's SpriteFrame every frame once Init has fetched it.
 */
using UnityEngine;
using DG.Tweening;

public class DiaperViewController : MonoBehaviour
{
    public Transform boy;
    public Transform girl;
    public Transform pant;
    public Transform tip;
    private Bone2D.SpriteFrame m_Frame;
    public ParticleSystem completeParticle;
    private Vector3 m_BoyPos;
    private Vector3 m_GirlPos;

    /// <summary>
    /// Caches the babies' authored positions so Init can restore whichever one an earlier round
    /// moved away.
    /// </summary>
    void Awake()
    {
        m_BoyPos = boy.localPosition;
        m_GirlPos = girl.localPosition;
    }

    public void Init(bool boyOrGirl)
    {
        tip.gameObject.SetActive(false);
        pant.GetComponent<Collider2D>().enabled = false;
        m_Frame = pant.GetComponent<Bone2D.SpriteFrame>();
        m_Frame.color = Color.white;
        // Stops tweens left from a previous round, including the endless yoyo scale, before
        // resetting position and scale.
        pant.DOKill();
        pant.localPosition = new Vector3(16.5f, -4, -5);
        pant.localScale = Vector3.one * 0.5f;
        // True selects the boy; the other baby is moved to x 3000 instead of being deactivated.
        if (boyOrGirl)
        {
            boy.localPosition = m_BoyPos;
            girl.localPosition = new Vector3(3000, 0, 0);
            boy.GetComponentInChildren<Animator>().Play("boybaby_diapers_crying");
        }
        else
        {
            girl.localPosition = m_GirlPos;
            boy.localPosition = new Vector3(3000, 0, 0);
            girl.GetComponentInChildren<Animator>().Play("girlbaby_diapers_crying");
        }
    }

    public void StartGame()
    {
        pant.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("VO/bedroom/3 - Change the diaper");
        pant.
        DOLocalMove(new Vector3(13.4f, -2.72f, -5), 1f).
        SetEase(Ease.OutBack).
        OnComplete(() =>
        {
            // Yoyo between the 0.5 base scale and 0.55 to invite a tap, until the diaper is placed or
            // Init runs again.
            pant.
            DOScale(0.55f, 0.5f).
            SetLoops(-1, LoopType.Yoyo);
            pant.GetComponent<Collider2D>().enabled = true;
            pant.GetComponent<SpriteDrag>().enabled = true;
            pant.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
            tip.DOKill();
            tip.gameObject.SetActive(true);
            tip.position = pant.position;
            // The hint restarts from the diaper every 1.2 s and travels to the first target
            // collider, repeating until OnToolHover kills it.
            tip.
            DOMove(pant.GetComponent<SpriteCollisionTriggerTool>().cols[0].transform.position, 1.2f).
            SetLoops(-1);
        });
    }

    void Update()
    {
        if (m_Frame)
        {
            m_Frame.UpdateFrame();
        }
    }

    public void OnToolHover()
    {
        var tool = pant.GetComponent<SpriteCollisionTriggerTool>();
        tool.enabled = false;
        tool.GetComponent<SpriteDrag>().enabled = false;
        tip.DOKill();
        tip.gameObject.SetActive(false);
        pant.DOKill();
        pant.
        DOMove(tool.cols[0].transform.position, 0.25f).
        OnComplete(() =>
        {
            girl.GetComponentInChildren<Animator>().Play("girlbaby_diapers_happyclean");
            boy.GetComponentInChildren<Animator>().Play("boybaby_diapers_happyclean");
            // Random.Range with ints excludes the upper bound, so one of laughing_1 to laughing_3
            // plays.
            AudioManager.Instance.PlaySoundEffect("Voices/laughing_" + Random.Range(1, 4));
            DOTween.ToAlpha(() => m_Frame.color, r => m_Frame.color = r, 0f, 0.3f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("UI/congratulations");
                completeParticle.Play();
                Invoke("Back", 1f);
            });
           
        });
        // Disabled right away, before the 0.25 s snap finishes, so the diaper cannot be grabbed or
        // trigger again.
        pant.GetComponent<Collider2D>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
    }

    private void Back()
    {
        BedTimeManager.Instance.BackView();
    }
}
