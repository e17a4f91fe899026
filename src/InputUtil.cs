using UnityEngine;
using UnityEngine.EventSystems;

public static class InputUtil
{
    /// <summary>
    /// Whether the pointer, or the first touch, is over a UI object; false with no EventSystem.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        if (!EventSystem.current)
            return false;
        if (Input.touchCount > 0)
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        return EventSystem.current.IsPointerOverGameObject();
    }
}
