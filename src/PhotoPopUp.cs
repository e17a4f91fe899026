/*
 * Takes a screenshot of either the whole screen or the region marked by an active CameraZone
 * object, and shows it in a pop-up with save and share buttons. The Start coroutine hides the
 * pop-up and raises the canvas plane distance, then grabs the pixels at the end of a frame. It
 * then restores the view, plays a white flash, encodes the picture to JPG and writes it to a local
 * file. Saving needs the encoded bytes and sharing needs the file path, so both do nothing until
 * Start finishes. Plugin save and share results show alerts on iOS and Android only.
 */
using UnityEngine;
using DG.Tweening;
using System.IO;
using System.Collections;
using UnityEngine.UI;

public class PhotoPopUp : MonoBehaviour {

    public Image mask;
    public Transform container;
    public RawImage pic;
    public GameObject logoPrefab;

    private byte[] m_bytes;
    private string m_tempPath;
    private Rect m_rect;
    private GameObject m_cameraZone;

    IEnumerator Start()
    {
        Messenger.DispatchEvent(GameManager.EVENT_POPUP);
        // The default capture area is the full screen.
        m_rect = new Rect(0, 0, Screen.width, Screen.height);
        m_cameraZone = GameObject.FindGameObjectWithTag("CameraZone");
        if (m_cameraZone && m_cameraZone.activeSelf)
        {
            // Child 0 and child 1 mark opposite corners, and screen y grows upward, so child 0 is
            // treated as top-left and child 1 as bottom-right. Example: corners at screen (100,
            // 900) and (700, 300) give a rect at (100, 300) sized 600 by 600.
            Vector3 pos1 = m_cameraZone.transform.GetChild(0).position;
            Vector3 pos2 = m_cameraZone.transform.GetChild(1).position;

            pos1 = Camera.main.WorldToScreenPoint(pos1);
            pos2 = Camera.main.WorldToScreenPoint(pos2);

            m_rect.x = pos1.x;
            m_rect.y = pos2.y;
            m_rect.width = pos2.x - pos1.x;
            m_rect.height = pos1.y - pos2.y;
        }
        pic.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;
        // Scaling the pop-up to zero keeps it out of the capture. The canvas plane distance is
        // pushed to 10000 and receivers are told through OnCameraStart; the old distance is kept
        // for restoring.
        transform.localScale = Vector3.zero;
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        float depth = canvas.planeDistance;
        canvas.planeDistance = 10000;
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
        GameObject logo = null;
        // A logo is added only to full-screen captures.
        if (!(m_cameraZone && m_cameraZone.activeSelf))
        {
            logo = Instantiate(logoPrefab);
        }
        // Screen pixels can be read only after the frame has finished rendering.
        yield return new WaitForEndOfFrame();
        Texture2D texture = Capture();

        if (logo)
        {
            Destroy(logo);
        }
        yield return new WaitForEndOfFrame();
        transform.localScale = Vector3.one;
        canvas.planeDistance = depth;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);
        // Builds a temporary 2048-by-2048 image under the canvas. It starts in the Image default
        // white and fades out over 0.5 seconds as a flash, then destroys itself. This local mask
        // hides the field of the same name.
        GameObject go = new GameObject("__temp");
        Image mask = go.AddComponent<Image>();
        mask.rectTransform.sizeDelta = new Vector2(2048, 2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        mask.DOFade(0, 0.5f).OnComplete(() =>
        {
            Destroy(go);
        });
        yield return new WaitForSeconds(0.1f);
        pic.texture = texture;
        yield return new WaitForSeconds(0.1f);
        // Uses JPG quality 90; SaveToLocal then writes these bytes to the file the share buttons
        // need.
        m_bytes = texture.EncodeToJPG(90);
        m_tempPath = SaveToLocal();
    }

    private void OnEnable()
    {
        // Plugin result events are hooked only on iOS and Android; OnDisable removes them under
        // the same check.
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }

    }

    private void OnDisable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }

    void OnShareDidSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
    }

    void OnShareDidFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
    }

    void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Saved succesfully.");
    }

    Texture2D Capture()
    {
        // Creates an RGB24 texture without mipmaps, with the float rect size truncated to whole
        // pixels. ReadPixels copies that screen rectangle into the texture at (0, 0), and Apply
        // uploads it.
        Texture2D texture2d = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
        texture2d.ReadPixels(m_rect, 0, 0, false);
        texture2d.Apply();
        return texture2d;
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1f, 0);

            enabled = false;
            // The scale-out runs for 0.5 seconds while the mask fades from 0.4 to 0.65 seconds;
            // then the pop-up is destroyed.
            container.DOScale(0,0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.25f).SetDelay(0.4f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }
    
    public void OnClickDown()
    {
        // Nothing to save until Start has finished encoding.
        if (m_bytes == null)
            return;
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
        // This assignment replaces any earlier permission handler. When permission is denied, the
        // failure alert appears only on Android.
        PluginManager.Instance.OnPermissionAction = (value, code) =>
        {
            if (value)
            {
                PluginManager.Instance.sharePlugin.SaveImage("Car_Salon", m_bytes, m_bytes.Length);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                OnImageSaveFailed();
            }

        };
        PluginManager.Instance.RequestPermission();
    }

    public void OnClickFB()
    {
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToFacebook(string.Empty, m_tempPath);
        }
    }

    public void OnClickTwitter()
    {
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToTwitter("Glitter photo booth selfie fun here to invite you to come!", m_tempPath);
        }
    }

    public void OnClickEmail()
    {
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToEmail("Glitter Eyeshadow Photo Booth Day", "Come to join us have fun at the photo booth day!", m_tempPath);
        }
    }

    string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            // In the editor, Application.dataPath ends in "Assets", and cutting those six
            // characters places the file in the project folder. Every capture overwrites the same
            // screenshot.jpg. Returns null when there are no bytes.
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                string fileName = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.jpg";
                File.WriteAllBytes(fileName, m_bytes);
                return fileName;
            }
            else
            {
                string fileName = Application.persistentDataPath + "/screenshot.jpg";
                File.WriteAllBytes(fileName, m_bytes);
                return fileName;
            }
        }
        return null;
    }

    void OnDestroy()
    {
        // Textures created at runtime stay in memory until destroyed, so the captured one goes
        // with the pop-up.
        Destroy(pic.texture);
        m_bytes = null;
    }
}
