/*
 * Scrolls the renderer's texture horizontally at scrollSpeed UV units per second, and scrolls the
 * alpha texture the same way when haveAlpha is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSet : MonoBehaviour
{
    public bool haveAlpha;
    private Material m_mat;
    private Vector2 m_UV;
    public float scrollSpeed = 0.1F;

    void Start()
    {
        // Accessing material gives this renderer its own material copy, so the offset does not
        // change other objects that share the material.
        m_mat = GetComponent<MeshRenderer>().material;
    }

    void LateUpdate()
    {
        m_UV.x += scrollSpeed * Time.deltaTime;
        // Wraps the offset back into the range -1 to 1; for example, 1.05 becomes 0.05, which
        // looks the same on a repeating texture.
        while (m_UV.x > 1)
        {
            m_UV.x -= 1;
        }
        while (m_UV.x < -1)
        {
            m_UV.x += 1;
        }
        m_mat.SetTextureOffset("_MainTex", m_UV);
        if (haveAlpha)
        {
            m_mat.SetTextureOffset("_AlphaTex", m_UV);
        }
    }
}
