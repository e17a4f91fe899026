using UnityEngine;

/// <summary>
/// Per-car driving settings.
/// </summary>
public class CarEntity : MonoBehaviour
{
    /// <summary>
    /// moveSpeed is in world units per second; both damps scale deltaTime as lerp factors. These
    /// defaults match RacingCarController's fallbacks.
    /// </summary>
    public float moveSpeed = 5f;
    public float rotateDamp = 8f;
    public float moveDamp = 8f;
}
