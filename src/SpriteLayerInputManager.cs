using UnityEngine;

/// <summary>
/// Turns a press that is not over UI into "OnClick" for the front-most ClickLayer sprite under the
/// pointer (the lowest z), or "OnClickNone" when there is none, sent to this GameObject.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pointerOnObject;
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0) || InputUtil.CheckMouseOnUI())
        {
            return;
        }
        // OverlapPointAll sorts by increasing z, so the first hit is the front-most sprite.
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D[] hits = Physics2D.OverlapPointAll(worldPoint, 1 << LayerMask.NameToLayer("ClickLayer"));
        TouchEvent evt = new TouchEvent();
        if (hits.Length > 0)
        {
            evt.pointerOnObject = hits[0].gameObject;
            SendMessage("OnClick", evt, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            SendMessage("OnClickNone", evt, SendMessageOptions.DontRequireReceiver);
        }
    }
}
