/*
 * Plays the opening story. Init hides the skip button; once loading is removed, the module is
 * entered and ShowAnim runs a timed sequence of voice lines, animator triggers and tweens before
 * loading the Bath scene. The skip button pops in partway through and jumps straight to Bath.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class StoryPageManager : GamePageManager
{
    public Transform anim;
    public UnityEngine.UI.Button skipBtn;

    /// <summary>
    /// Disabled and scaled to zero so it cannot be clicked until ShowAnim pops it in.
    /// </summary>
    protected override void Init()
    {
        skipBtn.enabled = false;
        skipBtn.transform.localScale = Vector3.zero;
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_story_animation", false);
        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// The waits add up to about 15 s: 1 + 1 + 1.5 for the scale tween, then 3 + 4 + 4.5 before the
    /// Bath scene loads.
    /// </summary>
    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("VO/story/story 1");
        yield return new WaitForSeconds(1f);
        yield return anim.DOScale(0.6f, 1.5f).WaitForCompletion();
        skipBtn.enabled = false;
        // The button becomes clickable only after its 0.5 s pop-in finishes.
        skipBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            skipBtn.enabled = true;
        });
        anim.DOLocalMoveY(-6.25f, 4f);
        anim.GetComponentInChildren<Animator>().SetTrigger("take2");
        AudioManager.Instance.PlaySoundEffect("Voices/common " + Random.Range(1, 9), 1, 1);
        yield return new WaitForSeconds(3f);
        AudioManager.Instance.PlaySoundEffect("VO/story/story 2");
        yield return new WaitForSeconds(4f);
        AudioManager.Instance.PlaySoundEffect("VO/story/story 3");
        AudioManager.Instance.PlaySoundEffect("Voices/common " + Random.Range(1, 9), 1, 1);
        AudioManager.Instance.PlaySoundEffect("Voices/laughing_3", 1, 3);
        AudioManager.Instance.PlaySoundEffect("Voices/upset_1", 1, 3);
        anim.GetComponentInChildren<Animator>().SetTrigger("take3");
        anim.DOLocalMoveY(-5.72f, 4f);
        anim.DOScale(0.65f, 3f);
        yield return new WaitForSeconds(4.5f);
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "Bath";
    }

    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Stops ShowAnim so it cannot create a second Loading later; tweens already running are
        // not stopped by this.
        StopAllCoroutines();
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "Bath";
    }
}
