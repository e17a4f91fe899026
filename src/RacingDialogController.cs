/*
 * Shows the coach dialog before a race. Awake hides the text and makes the mask clear before the
 * first frame. Start then fades in the mask, slides the coach in, shows the text and plays the
 * clip, holds for 5 seconds and runs the same steps in reverse. At the end it calls
 * RacingPageManager.StartGame and destroys itself, so the race start waits about 7 seconds on this
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RacingDialogController : MonoBehaviour 
{
    public Image mask;
    public Transform mm;
    public Transform text;

    public AudioClip clip;

    void Awake()
    {
        text.localScale = Vector3.zero;
        mask.color = new Color(0, 0, 0, 0);
    }

    IEnumerator Start()
    {
        yield return mask.DOFade(0.5f, 0.2f).WaitForCompletion();
        yield return mm.DOLocalMoveX(100, 0.7f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.1f);
        text.DOScale(1f, 0.2f).SetEase(Ease.OutBack);

        Animator anim = mm.GetComponentInChildren<Animator>();
        anim.Play("coach_talking");
        AudioManager.Instance.PlaySoundEffect(clip);

        yield return new WaitForSeconds(5f);
        text.DOScale(0f, 0.2f).SetEase(Ease.InBack);

        yield return mm.DOLocalMoveX(736, 0.7f).SetEase(Ease.InBack).SetDelay(0.2f).WaitForCompletion();
        yield return mask.DOFade(0f, 0.2f).WaitForCompletion();

        RacingPageManager.Instance.StartGame();

        Destroy(gameObject);
    }
}
