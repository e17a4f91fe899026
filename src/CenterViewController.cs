using UnityEngine;

/// <summary>
/// Sits on the map's scroller and gives its items (CarSelectLock) the CenterView that pages them.
/// </summary>
public class CenterViewController : MonoBehaviour
{
    public CenterView centerView;
}
