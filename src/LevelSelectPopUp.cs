/*
 * Each time the popup is enabled, it fades its mask from clear to half-opaque black over 0.2
 * seconds. It then activates every level entry and, after the frame ends, resets their scales to
 * one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelectPopUp : MonoBehaviour
{
    public Transform[] levels;
    public Image mask;
    void OnEnable()
    {
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.5f, 0.2f).OnComplete(() =>
        {
            foreach (Transform l in levels)
            {
                l.gameObject.SetActive(true);
            }

            this.StartCoroutine(ShowAnim());
        });
    }

    IEnumerator ShowAnim()
    {
        yield return new WaitForEndOfFrame();
        foreach (Transform l in levels)
        {
            l.localScale = Vector3.one;
        }
    }
}
