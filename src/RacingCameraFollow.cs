/// <summary>
/// Racing mode camera follow.
/// </summary>
using UnityEngine;

public class RacingCameraFollow : MonoBehaviour 
{
    public Transform car;

    float m_OffsetY;

    void Start()
    {
        // The vertical gap to the car is captured once at Start, and the camera keeps that gap
        // from then on.
        m_OffsetY = transform.position.y - car.position.y;
    }

    /// <summary>
    /// LateUpdate runs after the car has moved this frame. Only y follows the car, while x and z
    /// stay where they are.
    /// </summary>
    void LateUpdate()
    {
        Vector3 pos = transform.position;
        pos.y = car.position.y + m_OffsetY;
        transform.position = pos;
    }
}
