/*
 * Drives a yes/no popup with an optional message. CreateAlert instantiates the ConfirmPopUp prefab
 * under the Canvas, Show sets the text and animates the popup in, and YES or NO stores the answer
 * and animates it out. The registered callbacks get the answer only when the closing fade
 * finishes, just before the popup destroys itself. instance points at the most recently awakened
 * popup and is cleared when that object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

/// <summary>
/// ConfirmPopUp控制器
/// </summary>
public class ConfirmPopUpController : MonoBehaviour
{
    public static ConfirmPopUpController instance;

    public event Action<bool> OnCallBack;

    public Image mask;
    public RectTransform container;
    public Text txtInfo;

    private bool m_result;

    private void Awake()
    {
        instance = this;
        Color color = mask.color;
        color.a = 0f;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    public void Show(string info, Action<bool> callBack)
    {
        // A null or empty info leaves the prefab's own text in place.
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
        Messenger.DispatchEvent("event_popup");
        // Reset to zero so the 0.7 s OutBack pop-in, delayed by 0.1 s, starts from nothing.
        container.localScale = Vector3.zero;
        OnCallBack += callBack;
        mask.DOFade(0.5f, 0.25f);
            container.
            DOScale(Vector3.one, 0.7f).
            SetEase(Ease.OutBack).
            SetDelay(0.1f);

    }

    public void OnClickYES()
    {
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
        // The fade starts at 0.3 s and ends at 0.6 s, after the 0.5 s shrink, so the callback
        // fires once the panel is gone.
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

    /// <summary>
    /// Returns null when the prefab is missing.
    /// </summary>
    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform target = Resources.Load<RectTransform>("ConfirmPopUp");
        if (target)
        {
            RectTransform clone = Instantiate(target);
            clone.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            clone.localScale = Vector3.one;
            clone.localPosition = Vector3.zero;
            return clone.GetComponent<ConfirmPopUpController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
