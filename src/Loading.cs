using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The loading screen between scenes. It is set up right after it is instantiated, survives the
/// scene change it makes, and removes itself once the new scene is up, which starts its page.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    public string nextScene;
    public float delay;
    public bool showLoadingAlways = true;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        // Without showLoadingAlways the screen's art stays hidden.
        if (!showLoadingAlways)
        {
            foreach (Transform child in transform)
                child.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(nextScene);

        // The new scene is up, and its page set up, a frame later.
        yield return null;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }

    public static void Create(string scene, float delay)
    {
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = scene;
        loading.delay = delay;
    }
}
