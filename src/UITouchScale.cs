using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scale bounce on a button that has just become usable.
/// </summary>
public class UITouchScale : MonoBehaviour
{
    Vector3 m_scale;

    void Awake()
    {
        m_scale = transform.localScale;
    }

    public void Anim()
    {
        transform.DOKill();
        transform.localScale = m_scale;
        transform.DOScale(m_scale * 1.2f, 0.15f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
    }
}
