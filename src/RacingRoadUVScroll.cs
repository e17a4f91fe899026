/*
 * Keeps the road mesh at a fixed y offset from the car while scrolling its texture to match the
 * car's travel.
 */
using UnityEngine;

public class RacingRoadUVScroll : MonoBehaviour
{
    public Transform car;
    private Material m_mat;
    private float m_CarY;
    private float m_OffsetY;

    private void Start()
    {
        m_mat = GetComponent<MeshRenderer>().material;
        m_CarY = car.position.y;
        m_OffsetY = transform.position.y - car.position.y;
    }

    private void LateUpdate()
    {
        var uvposition = Vector2.zero;
        // The texture moves 0.085 UV per unit travelled: after 20 units the offset is 1.7, which
        // wraps to 0.7.
        uvposition.y = (car.position.y - m_CarY) * 0.085f;
        while (uvposition.y > 1)
        {
            uvposition.y -= 1;
        }
        m_mat.SetTextureOffset("_MainTex", uvposition);
        var pos = transform.position;
        pos.y = car.position.y + m_OffsetY;
        transform.position = pos;
    }
}
