/*
 * Handles the shared camera, home and map buttons, each playing a click sound before opening its
 * popup or flow.
 */
using UnityEngine;

public class CommUIButtonController : MonoBehaviour
{
    void Start()
    {

    }

    public void OnClickCameraButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        Transform photoPopUp = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        // SetParent keeps the world transform, so position and scale are reset afterwards to
        // center the popup at unit size.
        photoPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);

        photoPopUp.localPosition = Vector3.zero;
        photoPopUp.localScale = Vector3.one;
    }

    public void OnClickHomeButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        BackMapAlertPopController alert = BackMapAlertPopController.CreateAlert();
        
        // Only a YES answer loads the HomePage scene through a Loading prefab; NO just lets the
        // alert close.
        alert.Show((value) =>
        {
            if (value)
            {
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "HomePage";
            }
        });
    }

    public void OnClickMapButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        LevelSelectPopup.Show();
    }
}
