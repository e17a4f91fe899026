using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen of the "Loading" and "Loading2" prefabs. Kept across the load: after delay
/// seconds it loads nextScene, and it stays over the new page until Remove.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;
    /// <summary>
    /// The scene that was active when the last load began; empty before the first load.
    /// </summary>
    public static string prevSceneName = string.Empty;

    public string nextScene;
    public float delay;
    /// <summary>
    /// When false (Loading2 at launch), the screen removes itself once the scene has loaded.
    /// </summary>
    public bool showLoadingAlways = true;
    public bool loadingProgressIsEnd;

    public Action<Loading> OnLoadEnd;
    public Action<Loading> OnRemoved;

    bool m_removing;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Callers set nextScene and delay after Instantiate, so they are read here, not in Awake.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);
        prevSceneName = SceneManager.GetActiveScene().name;
        yield return SceneManager.LoadSceneAsync(nextScene);

        loadingProgressIsEnd = true;
        if (OnLoadEnd != null)
            OnLoadEnd(this);
        if (!showLoadingAlways)
            Remove();
    }

    /// <summary>
    /// Hides the screen at once; OnRemoved, the Destroy and clearing current follow a frame later,
    /// so a caller can still subscribe OnRemoved right after this call. A second call does nothing.
    /// </summary>
    public void Remove()
    {
        if (m_removing)
            return;
        m_removing = true;
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);
        StartCoroutine(Dispose());
    }

    IEnumerator Dispose()
    {
        yield return null;
        if (OnRemoved != null)
            OnRemoved(this);
        if (current == this)
            current = null;
        Destroy(gameObject);
    }
}
