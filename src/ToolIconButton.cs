using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Decoration icon that can be locked: while locked its Toggle or Button is off and its "Lock"
/// child shows, and a tap opens the video alert (Video) or the shop (Purchase).
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public enum LockType
    {
        Video,
        Purchase
    }

    public string id;
    public LockType lockType;
    private bool m_isLocked;

    void Start()
    {
        if (UnlockManager.instance.GetSideIconUnlockStatus(this))
        {
            Unlock();
            return;
        }
        m_isLocked = true;
        SetInteractable(false);
        Transform lockLayer = transform.Find("Lock");
        if (lockLayer)
        {
            lockLayer.gameObject.SetActive(true);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!m_isLocked)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        Transform popUp = Instantiate<Transform>(Resources.Load<Transform>(lockType == LockType.Video ? "VideoAlert" : "IapPopUp"));
        popUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popUp.localScale = Vector3.one;
        popUp.localPosition = Vector3.zero;
        if (lockType == LockType.Video)
        {
            popUp.GetComponent<VideoAlert>().SetVideoUnlockCallback(id, OnVideoUnlock);
        }
    }

    void OnVideoUnlock()
    {
        UnlockManager.instance.SaveSideIconUnlock(this);
        Unlock();
    }

    /// <summary>
    /// Removes the lock child and makes the icon's control interactable.
    /// </summary>
    public void Unlock()
    {
        m_isLocked = false;
        SetInteractable(true);
        Transform lockLayer = transform.Find("Lock");
        if (lockLayer)
        {
            Destroy(lockLayer.gameObject);
        }
    }

    void SetInteractable(bool value)
    {
        Toggle toggle = GetComponent<Toggle>();
        if (toggle)
        {
            toggle.interactable = value;
        }
        Button button = GetComponent<Button>();
        if (button)
        {
            button.interactable = value;
        }
    }
}
