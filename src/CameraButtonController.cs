using UnityEngine;
using UnityEngine.UI;

public class CameraButtonController : MonoBehaviour
{

    void Start()
    {

    }

    /// <summary>
    /// Opens the photo pop-up under the tagged Canvas, centred at unit scale after parenting.
    /// </summary>
    public void OnClickButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        Transform go = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }
}
