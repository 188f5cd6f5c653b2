/*
 * Runs a yes/no popup built from a Resources prefab. CreateAlert places it under the Canvas-tagged
 * object, Show animates it in and queues the caller's callback, and a YES or NO click stores the
 * answer and animates it out. The callback gets the answer only after the closing fade completes,
 * just before the popup destroys itself, so callers never receive it synchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class BackMapAlertPopController : MonoBehaviour
{
    public static BackMapAlertPopController instance;
    public Image mask;
    public RectTransform container;

    public event Action<bool> OnCallBack;
    private bool m_result;

    /// <summary>
    /// Starts fully transparent and shrunk to zero so Show can tween both in from nothing.
    /// </summary>
    private void Awake()
    {
        Color color = mask.color;
        color.a = 0f;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    public void Show(Action<bool> callBack)
    {
        Messenger.DispatchEvent("event_popup");
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        if (canvas)
        {
            canvas.SendMessage("OnCameraStart",SendMessageOptions.DontRequireReceiver);
        }
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.
            DOScale(Vector3.one, 0.7f).
            SetEase(Ease.OutBack).
            SetDelay(0.1f);
        // Added with +=, so calling Show twice on one popup makes both callbacks receive the
        // answer.
        OnCallBack += callBack;
    }

    public void OnClickYES()
    {
        // Close sets enabled to false, so a second click during the closing animation is ignored
        // and the stored result cannot change.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            m_result = true;
            Close();
        }
    }

    public void OnClickNO()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
            m_result = false;
            Close();
        }
    }

    private void Close()
    {
        enabled = false;
        container.DOScale(Vector3.zero, 0.5f).
            SetEase(Ease.InBack);
        mask.DOFade(0f, 0.3f).
            SetDelay(0.3f).
            OnComplete(() =>
        {
            if (OnCallBack != null)
            {
                OnCallBack(m_result);
            }
            OnCallBack = null;
            Destroy(gameObject);
        });
    }

    public static BackMapAlertPopController CreateAlert()
    {
        RectTransform target = Resources.Load<RectTransform>("BackMapAlertPop");
        if (target)
        {
            RectTransform clone = Instantiate(target);
            clone.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            clone.localScale = Vector3.one;
            clone.localPosition = Vector3.zero;
           return clone.GetComponent<BackMapAlertPopController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
