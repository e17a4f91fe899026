/*
 * Drives the car selection page. Start hides the title, arrows and start button and disables the
 * GraphicRaycaster, so the page takes no input until ShowAnim runs. ShowAnim, started by
 * MapPageManager, scrolls to the first page, brings each element in and turns input back on.
 * OnpageViewChange enables the arrow buttons only while the pager has a page in that direction.
 * OnStart either opens the lock alert of the centered car or records the car's index and loads the
 * cleaning page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Map view controller.
/// </summary>
public class MapViewController : MonoBehaviour 
{
    public RectTransform title;
    public CenterView pageView;
    public RectTransform left;
    public RectTransform right;
    public RectTransform start;

    float m_TitleY;

    IEnumerator Start()
    {
        GetComponent<GraphicRaycaster>().enabled = false;

        m_TitleY = title.anchoredPosition.y;
        // Off-screen start values for the intro tweens, while m_TitleY keeps the title's resting
        // height.
        title.anchoredPosition = new Vector2(0, 100);
        left.anchoredPosition = new Vector2(-500, left.anchoredPosition.y);
        right.anchoredPosition = new Vector2(500, right.anchoredPosition.y);
        start.transform.localScale = Vector3.zero;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Jumps to page 5 without animation, so ShowAnim's later animated GotoPage(0) scrolls back
        // across the pages.
        pageView.GotoPage(5, false);
    }

    public void PlayClickSound()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");        
    }
    public IEnumerator ShowAnim()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        pageView.GotoPage(0, true);

        yield return new WaitForSeconds(0.2f);

        AudioManager.Instance.PlaySoundEffect("UI/show");
        // Waiting for the drop to finish before playing the title's Load state keeps the two steps
        // in order.
        yield return title.DOAnchorPosY(m_TitleY, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        title.GetComponentInChildren<Animator>().Play("Load");

        yield return new WaitForSeconds(0.2f);
        left.DOAnchorPosX(-250f, 0.5f).SetEase(Ease.OutBack);
        right.DOAnchorPosX(250f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.2f);
        start.transform.DOScale(0.6f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.5f);

        // Input comes back only here, about 2 seconds after the title starts to move.
        GetComponent<GraphicRaycaster>().enabled = true;  
        AudioManager.Instance.PlayMusic("Select/Choose Your Car", 1f, false, false);
        title.GetComponent<Collider2D>().enabled = true;
    }

    public void PlayChooseCarSound()
    {
        Animator animator = title.GetComponentInChildren<Animator>();
        // The music restarts only once the title animation is past 15 percent of its length, so
        // fast repeated clicks do not restart it every time.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.15f)
        {
            animator.Play("Normal",0,0);
            AudioManager.Instance.PlayMusic("Select/Choose Your Car", 1f, false, false);
        }

        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        Sequence bounce = DOTween.Sequence();
        // Pulses to 95 and settles at 90, so this treats 90 as the title's resting scale.
        bounce.Append(title.DOScale(new Vector3(95, 95, 1), 0.15f));
        bounce.Append(title.DOScale(new Vector3(90, 90, 1), 0.15f));
        bounce.Play();
    }

    public void OnpageViewChange()
    {
        right.GetComponent<Button>().interactable = pageView.HasNextPage();
        left.GetComponent<Button>().interactable = pageView.HasPrevPage();
    }

    public void OnStart()
    {
        RectTransform curr = pageView.CenterItem;
        if (curr)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");

            // A LockLayer child marks a locked car, and the null event makes CarSelectLock show
            // its alert without any checks.
            if (curr.Find("LockLayer") != null)
            {
                curr.GetComponentInChildren<CarSelectLock>().OnPointerClick(null);
            }
            else
            {
                // Only the last character of the item name is read, so a name ending in "3" gives
                // car 3 and indices must be a single digit. int.Parse throws if that character is
                // not a digit.
                GameManager.Instance.selectCar = int.Parse(curr.name.Substring(curr.name.Length - 1));
                Loading loading = Instantiate<Loading>(Resources.Load<Loading>("Loading"));
                loading.nextScene = "CleanCarPage";
                loading.delay = 0.3f;
            }
        }
    }

    public void OnUnlockAds()
    {
        // Removes every LockLayer under the pager content, which leaves the cars unlocked in this
        // view.
        for(int i = 0; i < pageView.content.childCount; i++)
        {
            Transform child = pageView.content.GetChild(i);
            Transform lockLayer = child.Find("LockLayer");
            if (lockLayer)
            {
                Destroy(lockLayer.gameObject);
            }
        }
    }
}
