using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs in edit mode, so Start shows the serialized value in the editor too.
/// </summary>
[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour {

    public Image bar;

    [Range(0f,1f)]
    [SerializeField]
    private float m_progress;

    public float progress
    {
        set
        {
            // Only a changed value refreshes the bar; the Range attribute limits the inspector,
            // not this setter.
            if(m_progress != value)
            {
                m_progress = value;
                UpdateProgress();
            }
        }
        get { return m_progress; }
    }

    void Start()
    {
        if (bar)
        {
            // fillAmount only has an effect on a Filled image, so the type is forced here.
            bar.type = Image.Type.Filled;
        }
        UpdateProgress();
    }

    void UpdateProgress()
    {
        if (bar)
        {
            bar.fillAmount = progress;
        }
    }
}
