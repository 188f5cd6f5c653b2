using UnityEngine;

/// <summary>
/// Full-screen input blocker; only the most recently shown or started instance is tracked.
/// </summary>
public class BlockLayer : MonoBehaviour
{
    private static BlockLayer m_instance;

    private void Start()
    {
        m_instance = this;
    }

    public static void Show(string name = "BlockLayer")
    {
        m_instance = Instantiate(Resources.Load<BlockLayer>(name));
    }

    /// <summary>
    /// A delay of zero or less removes immediately; with no live instance nothing happens.
    /// </summary>
    public static void Remove(float delay = 0)
    {
        if (m_instance)
        {
            if (delay > 0)
            {
                m_instance.Invoke("Dispose", delay);
            }
            else
            {
                m_instance.Dispose();
            }
        }
    }

    /// <summary>
    /// Destroys the tracked instance, not necessarily this one, then clears the reference.
    /// </summary>
    public void Dispose()
    {
        Destroy(m_instance.gameObject);
        m_instance = null;
    }
}
