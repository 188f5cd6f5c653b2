/*
 * Handles a tap on the UI play button. It locks the button, plays a sound and particles, removes
 * the idle press and tween effects, squashes the icon briefly and starts loading the comic scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class HomePagePlayButtonController : MonoBehaviour , IPointerClickHandler
{
    public ParticleSystem playParticle;

    public void OnPointerClick(PointerEventData eventData)
    {
        enabled = false;
        GetComponent<Button>().interactable = false;

        AudioManager.Instance.PlaySoundEffect("UI/tap_pointout");

        // The touch-scale component is removed so its own squash tween does not compete with the
        // one built below.
        Destroy(GetComponent<UITouchScale>());

        transform.DOScale(Vector3.one, 0.2f);
        if (playParticle)
        {
            playParticle.Play();
        }

        Destroy(transform.GetComponentInChildren<DOTweenAnimation>());

        Transform icon = transform.FindChild("ButtonPlay");

        Sequence sqe = DOTween.Sequence();

        float baseScale = 1f;
        sqe.Append(icon.DOScale(new Vector3(baseScale + 0.07f, baseScale - 0.07f, 1f), 0.2f));
        sqe.Append(icon.DOScale(new Vector3(baseScale - 0.07f, baseScale + 0.07f, 1f), 0.2f));
        sqe.Append(icon.DOScale(new Vector3(baseScale, baseScale, 1f), 0.15f));
        sqe.Play();

        NextScene();
    }

    /// <summary>
    /// The 1.6 s delay is set right after the 0.55 s (0.2 + 0.2 + 0.15) icon squash has been
    /// started in OnPointerClick.
    /// </summary>
    private void NextScene()
    {
        //load next scene
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "Comic1Page";
        loading.delay = 1.6f;
    }
}
