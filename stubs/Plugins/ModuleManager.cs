// Stand-in for the native plugin SDK: module (screen) tracking, kept and logged.
using UnityEngine;

/// <summary>
/// Lives on its own GameObject kept across scenes; Instance makes a fresh one when the old one
/// has been destroyed.
/// </summary>
public class ModuleManager : MonoBehaviour
{
    private static ModuleManager m_instance;

    public string currentModule;

    public static ModuleManager Instance
    {
        get
        {
            if (!m_instance)
            {
                GameObject go = new GameObject("ModuleManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<ModuleManager>();
            }
            return m_instance;
        }
    }

    public void EnterModule(string name, bool flag = false)
    {
        currentModule = name;
        Debug.Log("Enter module " + name + " (" + flag + ")");
    }
}
