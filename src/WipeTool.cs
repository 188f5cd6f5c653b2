/*
 * Turns a draggable sprite into a wiping tool. Each drag step paints at the tool's screen position
 * on every painter and its paired completion checker. When every checker reaches the threshold,
 * the drag and painters are destroyed and completion goes out through callbacks and a progress
 * event. Drag start and end handle tips, sounds and the particle, and while dragging Update
 * alternates between two sprites.
 */
using UnityEngine;
using System;

public class WipeTool : MonoBehaviour
{
	public Sprite usedSprite1;
	public Sprite usedSprite2;

    public RenderTexturePainter[] painters;
	public Action onComplete;
	public Action<float> onProgress;

	/// <summary>
	/// Completion threshold in percent; 0 means the default of 90%.
	/// </summary>
	public int CompleteProgress = 0; 

	public GameObject tip;
	public GameObject draggingTip;

	SpriteDrag m_drag;

    Collider2D m_colliderSelf;
    SpriteRenderer m_render;
    Sprite m_defaultSprite;
    PaintCompleteChecker[] m_checkers;


    [Header("Particle")]
    public ParticleSystem DragParticle;

    [Header("Sound AudioClip")]
    public AudioClip clickToolSound;
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    public string startDragSoundTipPath;

    /// <summary>
    /// Handle returned by the looping drag sound, used to stop that sound when the drag ends or the
    /// wipe completes.
    /// </summary>
    string dragingSoundGUID;
    float _completeProgress = 0.9f;

	void Start ()
	{
		m_colliderSelf = GetComponent<Collider2D>();
		m_drag = GetComponent<SpriteDrag> ();
		m_drag.OnBeginDragAction += OnBeginDragAction;
		m_drag.OnEndDragAction += OnEndDragAction;
		m_drag.OnDragAction += OnDragingAction;

        m_render = m_drag.GetComponent<SpriteRenderer>();
        m_defaultSprite = m_render.sprite;

		// Checkers come from the painters' own objects and are kept index-aligned, so painters[i]
		// and m_checkers[i] refer to the same surface.
		m_checkers = new PaintCompleteChecker[painters.Length];

		for (int i = 0; i < painters.Length; i++) {
			m_checkers [i] = painters [i].GetComponent<PaintCompleteChecker> ();
		}
		if (CompleteProgress == 0) {
			_completeProgress = 0.9f;
		} else {
			_completeProgress = CompleteProgress / 100f;
		}
	}

	public void EnableDrag(bool value)
	{
		m_colliderSelf.enabled = value;
		m_drag.canDrag = value;

	}

	void OnBeginDragAction (SpriteDrag drag)
	{
		if (tip) {
			Destroy (tip);
		}
		if (draggingTip) {
			draggingTip.SetActive (true);
		}

        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }
        if (dragingToolSound)
        {
            dragingSoundGUID = AudioManager.Instance.PlayMusic(dragingToolSound, 1f, true, false);
        }
        
    }

    int m_tick = 0;
    void OnDragingAction (SpriteDrag drag)
	{
		if (DragParticle != null && !DragParticle.isPlaying)
        {
            DragParticle.Play();
        }

        // When a separate trigger point is set, paint lands there instead of at the drag target;
        // either position is converted to screen space with the main camera.
        Transform target = drag.triggerPos ? drag.triggerPos : drag.dragTarget;

        Vector3 pos = Camera.main.WorldToScreenPoint (target.position);

        // Because complete starts true, an empty painters array finishes on the first drag step.
        bool complete = true;
        float totalProgress = 0;
		for (var i = 0; i < painters.Length; i++) {
			painters [i].Drawing (pos);
			m_checkers [i].Drawing (pos);

			if (m_checkers [i].Progress < _completeProgress) {
				complete = false;
			}

			totalProgress += m_checkers [i].Progress;
		}

		if (complete) {
            AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
			m_drag.canDrag = false;

			Destroy (m_drag.GetComponent<Collider2D>());
			Destroy (m_drag);

			for (var i = 0; i < painters.Length; i++) {
				Destroy (painters [i].gameObject);
			}

			if (draggingTip) {
				draggingTip.SetActive (false);
			}

			// The drag is gone, so its end never comes to stop the particle.
			if (DragParticle != null) {
				DragParticle.Stop ();
			}

			if (onProgress != null) {
				onProgress (1);
			}
			if (onComplete != null) {
				onComplete ();
			}

			Messenger.DispatchEvent<float> ("EVENT_UIEVENT_SET_PROGRESS", 1f);

		} else {
			if (onProgress != null) {
				onProgress (totalProgress/painters.Length);
			}

			float value = totalProgress / painters.Length;

			// Example: with CompleteProgress 80 and average progress 0.6, the event gets
			// 0.6*100/80 = 0.75, so the bar fills at the threshold, while onProgress above still
			// receives the raw 0.6.
			if (CompleteProgress != 0) {
				value = value * 100 / CompleteProgress;
			}

			Messenger.DispatchEvent<float> ("EVENT_UIEVENT_SET_PROGRESS", value);
		}
	}

	void OnEndDragAction (SpriteDrag drag)
	{
        if (DragParticle != null)
        {
            DragParticle.Stop();
        }

        if (dragingToolSound)
        {
            AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
        }
        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }

        // Restores the idle sprite that Update swapped out during the drag.
        m_render.sprite = m_defaultSprite;
        for (var i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw(); 
        }
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

    }

    void Update()
    {
        if (m_drag && m_drag.isDragging && usedSprite2)
        {
            // Sprite cycle: tick 1 shows usedSprite1 and tick 10 shows usedSprite2. After tick 21
            // the count resets to 0, so the pair repeats every 21 frames while dragging.
            ++m_tick;

            if(m_tick == 1)
            {
                m_render.sprite = usedSprite1;
            }
            else if(m_tick == 10)
            {
                m_render.sprite = usedSprite2;
            }
            else if(m_tick > 20)
            {
                m_tick = 0;
            }
        }
    }
}
