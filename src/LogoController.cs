/// <summary>
/// Logo controller.
/// </summary>
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LogoController : MonoBehaviour,IPointerClickHandler
{
    float m_sc;
    Animator m_Animator;

    void Start()
    {
        // Only the x scale is kept, so the bounce assumes the logo starts with a uniform scale.
        m_sc = transform.localScale.x;
        m_Animator = GetComponentInChildren<Animator>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.Instance.PlaySoundEffect("UI/show");

        Sequence sequence = DOTween.Sequence();
        // Squashes and stretches by 0.07 each way, then returns to the stored scale, 0.55 seconds
        // in all.
        sequence.Append(transform.DOScale(new Vector3(m_sc + 0.07f, m_sc - 0.07f, 1f), 0.2f));
        sequence.Append(transform.DOScale(new Vector3(m_sc - 0.07f, m_sc + 0.07f, 1f), 0.2f));
        sequence.Append(transform.DOScale(new Vector3(m_sc, m_sc, 1f), 0.15f));
        sequence.Play();

        AnimatorStateInfo nextStateInfo = m_Animator.GetNextAnimatorStateInfo(0);
        
        // Checking both the current and the pending state stops repeated clicks from restarting a
        // Click that is already playing or queued.
        if (!m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Click") && !nextStateInfo.IsName("Click"))
        {
            m_Animator.Play("Click");
        }

        AudioManager.Instance.PlayMusic("InGame/title", 1f, false, true);
    }
}
