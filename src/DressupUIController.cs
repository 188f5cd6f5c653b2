/*
 * Drives the dress-up screen's UI: a bottom bar of category icons (uiBar), a second bar that
 * slides up holding one icon set at a time, and a finish button. Icon sets start hidden and are
 * moved into secondContent on demand, then parked back under this object when replaced. Finishing
 * saves the dressed babies through the view controller and starts loading the bedtime scene. The
 * unlock methods release every icon button, including those in inactive sets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;
using System.Xml.Serialization;

public class DressupUIController : MonoBehaviour
{
	public Button buttonFinish;
	public RectTransform uiBar;
	public RectTransform firstIconBar;
	public RectTransform secondIconBar;
	public RectTransform secondContent;

	public RectTransform girlBodyIcons;
	public RectTransform girlDressIcons;
	public RectTransform girlHipIcons;
	public RectTransform girlShoeIcons;

	public RectTransform boyBodyIcons;
	public RectTransform boyDressIcons;
	public RectTransform boyShoeIcons;
	public RectTransform boyHipIcons;

	void Awake()
	{
		// All eight icon sets stay hidden until ShowSecondIconBar moves one into view, and the
		// second bar starts at zero scale so its first show grows in.
		girlBodyIcons.gameObject.SetActive (false);
		girlDressIcons.gameObject.SetActive (false);
		girlHipIcons.gameObject.SetActive (false);
		girlShoeIcons.gameObject.SetActive (false);

		boyBodyIcons.gameObject.SetActive (false);
		boyDressIcons.gameObject.SetActive (false);
		boyShoeIcons.gameObject.SetActive (false);
		boyHipIcons.gameObject.SetActive (false);

		secondIconBar.localScale = Vector3.zero;
	}

	public void ShowFinishBtn()
	{
		// The button stays non-clickable while it slides in and is re-enabled only when the tween
		// completes. DOKill first stops a running hide so the two slides do not fight.
		buttonFinish.enabled = false;

		buttonFinish.transform.DOKill ();
		(buttonFinish.transform as RectTransform).DOAnchorPosX (-60, 0.75f).SetDelay(0.5f).SetEase (Ease.OutCubic).OnComplete (() => {
			buttonFinish.enabled = true;
		});
	}

	public void HideFinishBtn()
	{
		buttonFinish.enabled = false;

		buttonFinish.transform.DOKill ();
		(buttonFinish.transform as RectTransform).DOAnchorPosX (60, 0.5f).SetEase (Ease.InCubic);
	}

	public void OnClickFinish()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_pop up close", 1.0f, 0);

		buttonFinish.transform.DOLocalMoveX (60, 0.5f).SetEase (Ease.InBack);
		buttonFinish.enabled = false;

		// save data
		DressupManager.Instance.viewController.StartCoroutine (DressupManager.Instance.viewController.Save());

		HideBottomBar ();
		// Save is started before the loading transition to BedTime, and the copies it makes are
		// marked to survive the scene load.
		Loading.Create ("BedTime", 1.5f);
	}

	public void HideBottomBar()
	{
		uiBar.DOKill ();
		secondIconBar.DOKill ();
	
		// Shrink and drop run together. Only after the drop finishes is the bar deactivated, its
		// scale reset to zero so the next show grows it again, and the main bar sent down to -210.
		secondIconBar.DOScale (0, 0.5f).SetEase (Ease.OutBack);
		secondIconBar.DOAnchorPosY (0, 0.5f).SetEase (Ease.InCubic).OnComplete (() => {
			secondIconBar.gameObject.SetActive(false);

			secondIconBar.localScale = Vector3.zero;

			uiBar.DOAnchorPosY (-210, 0.5f).SetEase (Ease.InCubic);		
		});
	}

	public void ShowFirstIconBar()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_shop_pop", 1.0f, 0);

		uiBar.DOKill ();
		uiBar.DOAnchorPosY (0, 0.75f).SetEase(Ease.OutCubic);
	}

	public void HideFirstIconBar()
	{
		uiBar.DOKill ();
		uiBar.DOAnchorPosY (-210, 0.75f).SetEase(Ease.InCubic);
	}

	public void ShowSecondIconBar(RectTransform bar)
	{
		secondIconBar.gameObject.SetActive (true);

		// Only one set sits in secondContent at a time, so the previous one is parked first. The
		// new set starts a third of its width to the left (a 900-wide set starts at x = -300), and
		// the content is resized to its width.
		ClearSecondbar ();
		bar.gameObject.SetActive (true);
		bar.SetParent (secondContent);
		bar.localScale = Vector3.one;
		bar.anchoredPosition = new Vector2 (- bar.sizeDelta.x / 3, 0);
		secondContent.sizeDelta = new Vector2 (bar.sizeDelta.x, secondContent.sizeDelta.y);
		secondContent.anchoredPosition = Vector2.zero;

		secondIconBar.DOKill ();
		secondIconBar.DOAnchorPosY (145, 0.7f).SetEase (Ease.OutCubic);
		// A bar not at full scale, hidden or caught mid-tween by the DOKill above, grows in.
		if (secondIconBar.localScale.x != 1) {
			secondIconBar.DOScale (1, 0.5f).SetEase (Ease.OutBack);
		}

		bar.DOKill ();
		// If the bar is still mostly shrunk, the icons wait 0.5 s, the length of the grow-in,
		// before sliding to 0.
		float delay = secondIconBar.localScale.y < 0.5f ? 0.5f : 0;	
		bar.DOAnchorPosX (0, 0.7f).SetDelay (delay).SetEase (Ease.OutBack);
	}

	void ClearSecondbar()
	{
		// Only the first child is moved back under this object, placed far off-screen at (2000,
		// 2000) and deactivated. Since ShowSecondIconBar keeps at most one set in the content,
		// this returns that set to its hidden state.
		if (secondContent.childCount > 0) {
			RectTransform child = secondContent.GetChild (0) as RectTransform;
			child.SetParent (transform);
			child.anchoredPosition = new Vector2 (2000, 2000);
			child.gameObject.SetActive (false);
		}
	}

	public void HideSecondBar()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_pop up close", 1.0f, 0);

		secondIconBar.DOKill ();
		secondIconBar.DOAnchorPosY (0, 0.75f).OnComplete(() => {
			secondIconBar.gameObject.SetActive(false);
		});
	}


	IEnumerator ChangeToolSourceTex(string url, ScribbleTool tool)
	{
		// Loads an image from the streaming assets path plus url and makes it the tool's source
		// texture. The old texture is destroyed before being replaced, the new one clamps at its
		// edges, and any error text is printed before the request is disposed.
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (tool.sourceTex) {
				DestroyImmediate (tool.sourceTex, false);
			}

			Texture2D tex = www.textureNonReadable;
			tex.wrapMode = TextureWrapMode.Clamp;

			tool.sourceTex = tex;
		}

		if (www.error != null && www.error.Length > 0) {
			print (www.error);
		}

		www.Dispose ();
	}

	public void UnlockIcons()
	{
		// Passing true includes inactive children, which is needed because Awake hides all these
		// sets.
		foreach (ToolIconButton button in girlBodyIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}

		foreach (ToolIconButton button in girlDressIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}

		foreach (ToolIconButton button in girlHipIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}

		foreach (ToolIconButton button in girlShoeIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}

		foreach (ToolIconButton button in boyBodyIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}

		foreach (ToolIconButton button in boyDressIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}

		foreach (ToolIconButton button in boyShoeIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}

		foreach (ToolIconButton button in boyHipIcons.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}
	}

	public void UnlockLevels()
	{
		// Levels are the buttons on the first icon bar, inactive ones included.
		foreach (ToolIconButton button in firstIconBar.GetComponentsInChildren<ToolIconButton>(true)) {
			button.Unlock ();
		}
	}
}
