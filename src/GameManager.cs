using UnityEngine;

/// <summary>
/// State kept across scenes: the babies as they left Dressup. Always there; survives scene changes.
/// </summary>
public class GameManager : MonoBehaviour
{
    static GameManager m_instance;

    public GameObject savedBoy;
    public GameObject savedGirl;

    public static GameManager Instance
    {
        get
        {
            if (!m_instance)
            {
                m_instance = new GameObject("GameManager").AddComponent<GameManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }
}
