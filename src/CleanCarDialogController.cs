/*
 * Runs a one-time intro dialog as a coroutine: a black mask fades to half opacity, the character
 * slides in, the text pops up while an animation and a clip play, and after six seconds each step
 * reverses. Once the mask has faded out, it calls CleanCarPageManager.StartGame and destroys its
 * own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CleanCarDialogController : MonoBehaviour
{
    public Image mask;
    public Transform mm;
    public Transform text;

    public AudioClip clip;

    /// <summary>
    /// Start's tweens begin from these values: the text at zero scale and the mask fully
    /// transparent.
    /// </summary>
    private void Awake() {
        text.localScale = Vector3.zero;
        mask.color = new Color(0, 0, 0, 0);
    }

    IEnumerator Start() {
        yield return mask.DOFade(0.5f, 0.2f).WaitForCompletion();
        yield return mm.DOLocalMoveX(126, 0.7f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.1f);
        text.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        Animator anim = mm.GetComponentInChildren<Animator>();
        anim.Play("module_1_welcome");
        
        AudioManager.Instance.PlaySoundEffect(clip, 1f, 0f);
        yield return new WaitForSeconds(6f);
        text.DOScale(0f, 0.2f).SetEase(Ease.InBack);
        yield return mm.DOLocalMoveX(736, 0.7f).SetDelay(0.2f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0, 0.2f).WaitForCompletion();
        CleanCarPageManager.Instance.StartGame();
        Destroy(this.gameObject);
    }

}
