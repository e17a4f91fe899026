/*
 * Shows a timed intro before the decorating game. Awake hides the text and clears the mask so
 * nothing shows early. The Start coroutine then dims the screen, slides the character in, pops the
 * text, plays an animation with its clip, holds six seconds and reverses it all.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class DecoraCarDialogController : MonoBehaviour
{
    public Image mask;
    public Transform mm;
    public Transform text;
    public AudioClip clip;   //麦多喔 的 音效
    void Awake()
    {
        text.localScale = Vector3.zero;
        mask.color = new Color(0, 0, 0, 0);
    }

    IEnumerator Start()
    {
        yield return mask.DOFade(0.5f, 0.2f).WaitForCompletion();
        yield return mm.DOLocalMoveX(126, 0.7f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.1f);
        text.DOScale(1, 0.2f).SetEase(Ease.OutBack);

        var anim = mm.GetComponentInChildren<Animator>();
        anim.Play("module_2_we");
        AudioManager.Instance.PlaySoundEffect(clip);
        yield return new WaitForSeconds(6f);

        text.DOScale(0, 0.2f).SetEase(Ease.InBack);
        yield return mm.DOLocalMoveX(736, 0.7f).SetEase(Ease.InBack).SetDelay(0.2f).WaitForCompletion();
        yield return mask.DOFade(0, 0.2f).WaitForCompletion();
        // The game starts only after the dialog fully fades out; the dialog then removes itself.
        DecoraCarManager.Instance.StartGame();
        Destroy(gameObject);
    }
}
