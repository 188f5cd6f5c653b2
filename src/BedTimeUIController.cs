/*
 * Drives the bed-time bottom toolbar and finish button by tweening RectTransforms with DOTween.
 * The first-level bar (uiBar) slides between anchored y 0 and -210. The second-level bar
 * (secondIconBar) scales and slides in, and shows one icon panel at a time inside secondContent,
 * swapped by reparenting. Awake hides the four icon panels and sets the second bar's scale to
 * zero, so the first ShowSecondIconBar call grows it in. Finishing either opens a rating popup
 * once, tracked in PlayerPrefs, or hides the bars and calls Loading.Create with "Bath".
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class BedTimeUIController : MonoBehaviour
{
    public Button buttonFinish;


    public RectTransform uiBar;

    public RectTransform firstIconBar;
    public RectTransform secondIconBar;
    public RectTransform secondContent;

    public RectTransform bedIcons;
    public RectTransform blanketIcons;
    public RectTransform pillowIcons;
    public RectTransform bedToyIcons;


    void Awake()
    {
        bedIcons.gameObject.SetActive(false);
        blanketIcons.gameObject.SetActive(false);
        pillowIcons.gameObject.SetActive(false);
        bedToyIcons.gameObject.SetActive(false);
        secondIconBar.localScale = Vector3.zero;
    }

    #region UI logic

    /// <summary>
    /// The button stays disabled while it slides in, and is re-enabled in OnComplete after the 0.5
    /// s delay plus the 0.75 s move. DOKill first stops any slide-out still running from
    /// OnClickFinish, so the two tweens do not fight.
    /// </summary>
    public void ShowFinishBtn()
    {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.75f).SetDelay(0.5f).SetEase(Ease.OutCubic).OnComplete
            (() =>
            {
                buttonFinish.enabled = true;
            }
            );
    }

    public void OnClickFinish()
    {
        // The popup branch needs GetRateused to be false and "RateusTime" to be 0. Saving 1 under
        // that key sends every later click to the else branch, so the first finish click shows the
        // popup and the next one finishes.
        if (!UnlockManager.instance.GetRateused() && PlayerPrefs.GetInt("RateusTime", 0) == 0)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            RateUsPopUp ui = GameObject.Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));

            // Scale and local position are reset after SetParent so the popup sits at the canvas
            // centre at normal size.
            ui.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            ui.transform.localScale = Vector3.one;
            ui.transform.localPosition = Vector3.zero;
            PlayerPrefs.SetInt("RateusTime", 1);
            PlayerPrefs.Save();
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
            // The button slides out toward local x 60 and is disabled, so repeated clicks cannot
            // start a second Loading.Create.
            buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack);

            buttonFinish.enabled = false;
            HideBottomBar();

            Loading.Create("Bath", 1.5f);
        }
    }

    /// <summary>
    /// 隐藏底部工具栏
    /// </summary>
    public void HideBottomBar()
    {
        // The second bar shrinks and drops to y 0 together over 0.5 s. Only when that finishes is
        // it deactivated and its scale forced to zero, so a later ShowSecondIconBar grows it
        // again. The first bar leaves after it.
        uiBar.DOKill();
        secondIconBar.DOKill();
        secondIconBar.DOScale(0, 0.5f).SetEase(Ease.OutBack);
        secondIconBar.DOAnchorPosY(0, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
            secondIconBar.localScale = Vector3.zero;
            uiBar.DOAnchorPosY(-210, 0.5f).SetEase(Ease.InCubic);
        });
    }

    /// <summary>
    /// 显示第一级底栏
    /// </summary>
    public void ShowFirstIconBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop");
        uiBar.DOKill();
        uiBar.DOAnchorPosY(0, 0.75f).SetEase(Ease.OutCubic);
    }

    /// <summary>
    /// 隐藏第一级底栏
    /// </summary>
    public void HideFirstIconBar()
    {
        uiBar.DOKill();
        uiBar.DOAnchorPosY(-210, 0.75f).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// 显示第二级底栏
    /// </summary>
    /// <param name="bar"></param>
    public void ShowSecondIconBar(RectTransform bar)
    {
        // A given bar replaces whatever panel is in secondContent. Passing null reshows child 0,
        // so secondContent must already hold a panel.
        secondIconBar.gameObject.SetActive(true);

        if (bar)
        {
            ClearSecondbar();

            bar.gameObject.SetActive(true);
            bar.SetParent(secondContent);
        }
        else
        {
            bar = secondContent.GetChild(0) as RectTransform;
            bar.gameObject.SetActive(true);
        }

        bar.localScale = Vector3.one;

        // The panel starts one third of its width to the left and slides to x 0. For example, a
        // width of 900 starts at -300. secondContent takes the panel's width.
        bar.anchoredPosition = new Vector2(-bar.sizeDelta.x / 3, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        secondIconBar.DOKill();
        secondIconBar.DOAnchorPosY(145, 0.7f).SetEase(Ease.OutCubic);

        // Reads the scale before the DOScale tween has changed it, so a bar not at full scale,
        // hidden or caught mid-tween by the DOKill above, grows in.
        if (secondIconBar.localScale.x != 1)
        {
            secondIconBar.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }

        bar.DOKill();
        // The scale read here is still the pre-tween value. A bar below half scale, such as 0
        // after Awake or HideBottomBar, therefore delays the panel slide by 0.5 s, until the grow
        // is mostly done.
        float delay = secondIconBar.localScale.y < .5f ? 0.5f : 0; //前面有缩放效果需要延迟
        bar.DOAnchorPosX(0, 0.7f).SetDelay(delay).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Only child 0 is moved out. It is parked under this controller at (2000, 2000) and
    /// deactivated, so ShowSecondIconBar can reparent it back later.
    /// </summary>
    void ClearSecondbar()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The tool's previous sourceTex is destroyed before the downloaded texture replaces it. Any
    /// error text is printed, and the request is disposed at the end.
    /// </summary>
    IEnumerator ChangeToolSourceTex(string url, ScribbleTool tool)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (tool.sourceTex)//释放之前的贴图
            {
                GameObject.DestroyImmediate(tool.sourceTex, false);
            }

            Texture2D t = www.textureNonReadable;
            t.wrapMode = TextureWrapMode.Clamp;
            tool.sourceTex = t;
        }

        if (www.error != null && www.error.Length > 0)
        {
            print(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Passing true to GetComponentsInChildren includes inactive icons, so panels hidden since
    /// Awake are unlocked too.
    /// </summary>
    public void UnlockIcons()
    {
        foreach (var i in bedIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            i.Unlock();
        }

        foreach (var i in blanketIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            i.Unlock();
        }

        foreach (var i in pillowIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            i.Unlock();
        }

        foreach (var i in bedToyIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            i.Unlock();
        }

    }

    public void UnlockLevels()
    {
        foreach (var i in firstIconBar.GetComponentsInChildren<ToolIconButton>(true))
        {
            i.Unlock();
        }
    }

    #endregion
}
