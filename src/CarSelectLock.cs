/*
 * Covers a locked item with a lock that a video unlock removes. Start drops the lock at once when
 * UnlockManager already reports the id as unlocked. Otherwise a click opens a VideoAlert prefab
 * whose callback, OnUnlock, saves the unlock and removes the lock with effects. Removing the lock
 * always re-enables any Toggle or Button on the parent and destroys this lock object, so the
 * parent control stays disabled only while the lock exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CarSelectLock : MonoBehaviour,IPointerClickHandler
{
    /// <summary>
    /// Key passed to UnlockManager for both the status check and the save, and handed to the video
    /// alert with the unlock callback.
    /// </summary>
    public string id;

    void Start()
    {
        if (UnlockManager.instance.GetVideoUnlockStatusById(id))
        {
            Toggle toggle = transform.parent.GetComponent<Toggle>();
            if (toggle)
            {
                toggle.enabled = true;
                toggle.interactable = true;
            }

            Button button = transform.parent.GetComponent<Button>();
            if (button)
            {
                button.enabled = true;
                button.interactable = true;
            }

            Destroy(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        Image image =  GetComponent<Image>();
        // OnUnlock clears raycastTarget, so clicks during the 0.3 second fade-out do not open a
        // second alert.
        if (image && image.raycastTarget)
        {
            CenterViewController centerView = GetComponentInParent<CenterViewController>();
            if (centerView)
            {
                // Inside a scrolling CenterViewController only the centered item reacts, and in
                // both branches a pointer-up that ends a drag is ignored.
                if (centerView.centerView.CenterItem == transform.parent)
                {
                    if (eventData != null)
                    {
                       if(!eventData.dragging)
                            ShowVideoAlert();
                    }
                    else
                    {
                        // A null event comes from direct code calls such as
                        // MapViewController.OnStart, and it always shows the alert.
                        ShowVideoAlert();
                    }
                }
            }
            else
            {
                if (eventData != null)
                {
                    if (!eventData.dragging)
                        ShowVideoAlert();
                }
                else
                {
                    ShowVideoAlert();
                }
            }
        }
    }

    void ShowVideoAlert()
    {
        Transform videoAlert = Instantiate<Transform>(Resources.Load<Transform>("VideoAlert"));
        videoAlert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        videoAlert.localScale = Vector3.one;
        videoAlert.localPosition = Vector3.zero;
        videoAlert.GetComponent<VideoAlert>().SetVideoUnlockCallback(id, OnUnlock);
    }

    void OnUnlock()
    {
        UnlockManager.instance.SaveUnlockById(id);
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");

        Transform t = Instantiate<Transform>(Resources.Load<Transform>("IconParticle"));
        t.transform.SetParent(transform.parent);
        t.transform.localScale = Vector3.one;
        t.transform.localPosition = Vector3.zero;
        // The particle is parented to the item, not to this lock, so it survives the lock's
        // destruction and is removed after 3 seconds.
        Destroy(t.gameObject, 3);

        transform.GetChild(0).DOScale(0, 0.3f).SetEase(Ease.OutBack);
        gameObject.GetComponent<Image>().DOFade(0, 0.25f).SetEase(Ease.OutBack);
        GetComponent<Image>().raycastTarget = false;

        Toggle toggle = transform.parent.GetComponent<Toggle>();
        if (toggle)
        {
            toggle.enabled = true;
            toggle.interactable = true;
        }

        Button button = transform.parent.GetComponent<Button>();
        if (button)
        {
            button.enabled = true;
            button.interactable = true;
        }

        // The 0.32 second delay lets the 0.3 second scale tween finish before the object is
        // destroyed.
        Destroy(gameObject, 0.32f);
    }
}
