/*
 * Drives the home page's secondary buttons and sprite touches. Start records each button's
 * laid-out position and moves the buttons 200 units up or left. ShowOtherButtons, called when the
 * home manager's intro wait ends, tweens them back and enables the play collider. It also stores
 * the mute toggle in PlayerPrefs, opens the shop, privacy and rate-us pages, and reacts to taps on
 * the logo and play sprites by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class HomePageUIController : MonoBehaviour {
    public RectTransform btnShop;
    public RectTransform btnSound;
    public RectTransform btnPrivacy;
    public RectTransform btnRateus;
    /// <summary>
    /// Home positions are captured in Start before the buttons are moved, and ShowOtherButtons
    /// tweens back to them.
    /// </summary>
    private Vector2 m_shopPos;
    private Vector2 m_soundPos;
    private Vector2 m_privacyPos;
    private Vector2 m_rateUsPos;

    /// <summary>
    /// Collider of the sprite play button. It is enabled in ShowOtherButtons and disabled again
    /// once tapped.
    /// </summary>
    public Collider2D btnPlay;

    // Use this for initialization
    void Start () {
        m_shopPos = btnShop.anchoredPosition;
        m_soundPos = btnSound.anchoredPosition;
        m_privacyPos = btnPrivacy.anchoredPosition;
        m_rateUsPos = btnRateus.anchoredPosition;

        btnSound.anchoredPosition += Vector2.up * 200;
        btnPrivacy.anchoredPosition += Vector2.up * 200;
        btnShop.anchoredPosition += Vector2.left * 200;
        // Rate-us starts at the shop button's shifted spot rather than offset from its own, so
        // both slide in from the same point.
        btnRateus.anchoredPosition = btnShop.anchoredPosition;
        
        // A stored 1 means sound on, which is the default when no key exists, and 0 means muted,
        // so the toggle's isOn is true only when muted.
        int soundData = PlayerPrefs.GetInt("audio", 1);
        btnSound.GetComponent<Toggle>().isOn = soundData == 0;
        // The listener is added after isOn is set, so restoring the saved state does not fire
        // OnAudioChange.
        btnSound.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
	}

    public void ShowOtherButtons()
    {
        btnPrivacy.DOAnchorPos(m_privacyPos, 0.5f);
        btnSound.DOAnchorPos(m_soundPos, 0.5f);
        // OutBack overshoots before settling, so only the shop and rate-us buttons bounce; the
        // other two use DOTween's default ease.
        btnShop.DOAnchorPos(m_shopPos, 0.5f).SetEase(Ease.OutBack);
        btnRateus.DOAnchorPos(m_rateUsPos, 0.5f).SetEase(Ease.OutBack);

        btnPlay.enabled = true;
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        Transform alert = Instantiate(Resources.Load<Transform>("IapPopUp"));
        // The popup is parented under the object tagged Canvas, then its scale and local position
        // are reset so it appears centred at full size.
        alert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        alert.localScale = Vector3.one;
        alert.localPosition = Vector3.zero;
    }

    void OnAudioChange(bool isMuted)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");          //no sound effect needed when turn on sound, so put here before audio on

        btnSound.GetComponent<Toggle>().isOn = isMuted;

        PlayerPrefs.SetInt("audio", isMuted ? 0 : 1);
        // The global listener volume switches between 0 and 1, so muting silences every audio
        // source, not only the music.
        AudioListener.volume = isMuted ? 0 : 1f;
        PlayerPrefs.Save();
    }

    public void ShowPrivacy()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Application.OpenURL("https://www.kidsplay.example/privacy/");
    }

    public void ShowRateus()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        RateUsPopUp ruPopUp = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        ruPopUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        ruPopUp.transform.localScale = Vector3.one;
        ruPopUp.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Dispatches by the touched object's name and ignores any other name. Touching logo disables
    /// its collider for the 0.5 s bounce (0.15 + 0.2 + 0.15) and re-enables it when the bounce
    /// completes. Touching playbutton keeps its collider off and moves to the next scene.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        float baseScale = 1f;

        switch (evt.pointerOnObject.name)
        {
            case "logo":
                {
                    evt.pointerOnObject.GetComponent<Collider2D>().enabled = false;

                    AudioManager.Instance.PlaySoundEffect("UI/show");

                    ParticleSystem ps = evt.pointerOnObject.GetComponentInChildren<ParticleSystem>();
                    if (ps)
                    {
                        ps.Play();
                    }

                    Sequence sqe = DOTween.Sequence();
                    sqe.Append(evt.pointerOnObject.transform.DOScale(new Vector3(baseScale + 0.05f, baseScale - 0.05f, 1f), 0.15f));
                    sqe.Append(evt.pointerOnObject.transform.DOScale(new Vector3(baseScale - 0.05f, baseScale + 0.05f, 1f), 0.2f));
                    sqe.Append(evt.pointerOnObject.transform.DOScale(new Vector3(baseScale, baseScale, 1f), 0.15f));
                    sqe.Play();

                    // The callback is attached after Play, which still works because the sequence
                    // advances on later frames.
                    sqe.OnComplete(() =>
                    {
                        evt.pointerOnObject.GetComponent<Collider2D>().enabled = true;
                    });

                    AudioManager.Instance.PlayMusic("UI/title");
                }
                break;
            case "playbutton":
                {
                    // With the collider off, a second tap cannot start another load.
                    btnPlay.enabled = false;

                    AudioManager.Instance.PlaySoundEffect("UI/tap_pointout");

                    Particle2DSystem ps = btnPlay.GetComponentInChildren<Particle2DSystem>();
                    if (ps)
                    {
                        ps.Play();
                    }

                    Transform icon = btnPlay.transform.FindChild("pb_3/pb_3");

                    Sequence sqe = DOTween.Sequence();
                    sqe.Append(icon.DOScale(new Vector3(baseScale + 0.25f, baseScale - 0.25f, 1f), 0.2f));
                    sqe.Append(icon.DOScale(new Vector3(baseScale - 0.25f, baseScale + 0.25f, 1f), 0.2f));
                    sqe.Append(icon.DOScale(new Vector3(baseScale, baseScale, 1f), 0.15f));
                    sqe.Play();

                    NextScene();
                }
                break;
        }
    }

    /// <summary>
    /// The home sprite play button goes to StoryPage, while the UI play button controller loads
    /// Comic1Page.
    /// </summary>
    private void NextScene()
    {
        //load next scene
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "StoryPage";
        loading.delay = 1.6f;
    }
}
