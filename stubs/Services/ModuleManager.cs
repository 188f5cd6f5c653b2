// Stand-in for the analytics and ads module tracker: records each module entered and whether ads
// were allowed on entering it.
using System.Collections.Generic;
using UnityEngine;

public class ModuleManager : MonoBehaviour
{
    static ModuleManager m_instance;

    public readonly List<KeyValuePair<string, bool>> entered = new List<KeyValuePair<string, bool>>();

    public static ModuleManager Instance
    {
        get
        {
            if (!m_instance)
            {
                m_instance = new GameObject("ModuleManager").AddComponent<ModuleManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public void EnterModule(string moduleId, bool adsAllowed)
    {
        entered.Add(new KeyValuePair<string, bool>(moduleId, adsAllowed));
    }
}
