/*
 * A button handler that plays the camera sound and opens the PhotoPopUp prefab, centred at unit
 * scale under the Canvas found by tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraButtonController : MonoBehaviour
{

    void Start()
    {

    }

    public void OnClickButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        Transform photoPopUp = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        // SetParent keeps the world position by default, so the local position and scale are reset
        // afterwards.
        photoPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        photoPopUp.localPosition = Vector3.zero;
        photoPopUp.localScale = Vector3.one;
    }
}
