/*
 * Shows an informational popup with a single close button. CreateAlert instantiates the
 * GameTipAlertPop prefab under the Canvas, either Show overload sets the text and animates the
 * popup in, and closing animates it out. The registered callbacks run with no arguments once the
 * closing fade completes, and then the popup destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GameTipAlertPopController : MonoBehaviour
{
    public static GameTipAlertPopController instance;

    public event Action OnCallBack;

    public Image mask;
    public RectTransform container;
    public Text word;

    private void Awake()
    {
        instance = this;
        Color color = mask.color;
        color.a = 0f;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    public void Show(string tip,Action callBack)
    {
        Messenger.DispatchEvent("event_popup");
        word.text = tip;
        mask.DOFade(0.5f, 0.25f);
        container.
            DOScale(Vector3.one, 0.7f).
            SetEase(Ease.OutBack).
            SetDelay(0.1f);
        OnCallBack += callBack;
    }

    /// <summary>
    /// Same as the other overload but sets the font size first; nothing resets it, so it stays for
    /// this popup.
    /// </summary>
    public void Show(string tip, int fontSize, Action callBack)
    {
        Messenger.DispatchEvent("event_popup");
        word.fontSize = fontSize;
        word.text = tip;
        mask.DOFade(0.5f, 0.25f);
        container.
            DOScale(Vector3.one, 0.7f).
            SetEase(Ease.OutBack).
            SetDelay(0.1f);
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        // Close disables the component, so repeated close clicks during the exit animation do
        // nothing.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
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
                    OnCallBack();
                }
                // Unlike the yes/no popups, OnCallBack is not cleared here; the popup is destroyed
                // right after invoking it.
                Destroy(gameObject);
            });
    }

    public static GameTipAlertPopController CreateAlert()
    {
        RectTransform target = Resources.Load<RectTransform>("GameTipAlertPop");
        if (target)
        {
            RectTransform clone = Instantiate(target);
            clone.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            clone.localScale = Vector3.one;
            clone.localPosition = Vector3.zero;
            return clone.GetComponent<GameTipAlertPopController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
