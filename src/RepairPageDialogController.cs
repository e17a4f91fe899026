/*
 * Plays a one-time intro over the repair page, then hands control to the game. Awake hides the
 * text and clears the mask. The Start coroutine fades the mask to half black, slides mm in, pops
 * the text, plays an animation and a sound, and holds for 4.5 seconds. It then reverses each step,
 * calls RepairPageManager.Instance.StartGame and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RepairPageDialogController : MonoBehaviour
{
    public Image mask;
    public Transform mm;
    public Transform text;
    public AudioClip clip;

    void Awake()
    {
        text.localScale = Vector3.zero;
        mask.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    }

    IEnumerator Start ()
    {
        yield return mask.DOFade(0.5f, 0.2f).WaitForCompletion();
        yield return mm.DOLocalMoveX(-112, 0.7f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.1f);
        text.DOScale(1, 0.2f).SetEase(Ease.OutBack);
        Animator anim = mm.GetComponentInChildren<Animator>();
        anim.Play("module_4_oh");
        AudioManager.Instance.PlaySoundEffect(clip);
        yield return new WaitForSeconds(4.5f);
        text.DOScale(0, 0.2f).SetEase(Ease.InBack);
        // The 0.2s delay lets the text finish shrinking before mm slides out to x -674.
        yield return mm.DOLocalMoveX(-674, 0.7f).SetDelay(0.2f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0.0f, 0.2f).WaitForCompletion();
        RepairPageManager.Instance.StartGame();
        Destroy(gameObject);
    }
}
