/*
 * Gives any GameObject a pointer-click callback: Get finds or adds the listener, and each click
 * the event system delivers calls OnClick with that object and the event data.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click callback for any object, added on demand by Get.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject, PointerEventData> OnClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        // Reusing the listener already there keeps one per object.
        if (!listener)
            listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
            OnClick(gameObject, eventData);
    }
}
