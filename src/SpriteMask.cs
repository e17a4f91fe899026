using UnityEngine;

/// <summary>
/// The car's shader mask: masked sprites share maskMaterials, whose _MaskTex clips them to the
/// car's shape over the maskSize rect.
/// </summary>
public class SpriteMask : MonoBehaviour
{
    public Material[] maskMaterials;

    Rect m_maskSize;

    void Awake()
    {
        // The pages index [0], so a mask without materials makes its own.
        if (maskMaterials == null || maskMaterials.Length == 0)
            maskMaterials = new Material[] { new Material(Shader.Find("Sprites/Default")) };
    }

    /// <summary>
    /// The mask texture's rect in local units; setting it passes the rect to each mask material.
    /// </summary>
    public Rect maskSize
    {
        get { return m_maskSize; }
        set
        {
            m_maskSize = value;
            foreach (Material material in maskMaterials)
                material.SetVector("_MaskRect", new Vector4(value.x, value.y, value.width, value.height));
        }
    }
}
