/*
 * Grows the container from zero to its authored X scale, then destroys this gesture object on the
 * first click on the mask.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


public class GestureAnim : MonoBehaviour {

    public Image mask;
    public Transform container;

    void Start () {
        float targetScale = container.localScale.x;
        container.localScale = Vector3.zero;
        container.DOScale(targetScale, 0.5f).SetEase(Ease.OutCubic)
            .OnComplete(() =>
            {
                // Subscribing only after the tween finishes means taps during the intro are
                // ignored.
                EventTriggerListener.Get (mask.gameObject).OnClick += OnClick;
            });
    }
	
	private void OnClick(GameObject go, PointerEventData eventData)
    {
        EventTriggerListener.Get (mask.gameObject).OnClick -= OnClick;
        Destroy(gameObject);
    }
}
