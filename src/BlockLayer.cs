/*
 * Spawns a prefab that blocks input and removes it later, either at once or after a delay. The
 * static reference is set in Start, so Remove acts on whichever instance last ran Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlockLayer : MonoBehaviour
{
    private static BlockLayer m_instance;

    void Start()
    {
        m_instance = this;
    }

    public static void Show(string name = "BlockLayer")
    {
        Instantiate(Resources.Load<BlockLayer>(name));
    }

    public static void Remove(float delay = 0)
    {
        if (m_instance)
        {
            if (delay > 0)
            {
                // When delay is positive, Dispose is invoked by name after that many seconds; zero
                // or a negative delay removes the layer at once.
                m_instance.Invoke("Dispose", delay);
            }
            else
            {
                m_instance.Dispose();
            }
        }
    }

    public void Dispose()
    {
        Destroy(gameObject);
        // Clears the static reference only when it still points at this instance.
        if (m_instance == this)
            m_instance = null;
    }
}
