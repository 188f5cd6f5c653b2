using UnityEngine;

/// <summary>
/// The map of the four levels: an open level loads through Loading, a locked one offers the levels
/// purchase. Prefab "LevelSelectPopup"; the level buttons call OnClickLevel(1..4).
/// </summary>
public class LevelSelectPopup : MonoBehaviour
{
    private static readonly string[] m_levels = { UnlockManager.Level1, UnlockManager.Level2, UnlockManager.Level3, UnlockManager.Level4 };

    public static void Show()
    {
        Transform popup = Instantiate(Resources.Load<Transform>("LevelSelectPopup"));
        popup.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popup.localScale = Vector3.one;
        popup.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The first level, Bath, is never locked.
    /// </summary>
    public void OnClickLevel(int level)
    {
        string scene = m_levels[level - 1];
        if (level == 1 || UnlockManager.instance.GetMapSceneUnlockStatus(scene))
        {
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = scene;
            Destroy(gameObject);
        }
        else
        {
            IapPopUp.Create("IapPopUp", IapPopUp.IapShopType.Full_Level);
        }
    }
}
