/*
 * Handles the home play tap. It locks the button against repeat taps, plays a sound, particles and
 * a squash-and-stretch on the child ButtonPlay, then spawns a loading screen bound for MapPage.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class HomePagePlayButtonController : MonoBehaviour, IPointerClickHandler
{
    public Particle2DUGUI playParticle;

    public void OnPointerClick(PointerEventData eventData)
    {
        enabled = false;
        GetComponent<UnityEngine.UI.Button>().interactable = false;
        AudioManager.Instance.PlaySoundEffect("UI/tap_pointout", 1f, 0f);
        // Removing the touch-scale component and the child DOTweenAnimation keeps them from
        // competing with the scale tweens below.
        Destroy(GetComponent<UITouchScale>());
        transform.DOScale(Vector3.one, 0.2f);
        if (playParticle)
        {
            playParticle.Play();
        }
        Destroy(transform.GetComponentInChildren<DOTweenAnimation>());
        var btn_play = transform.Find("ButtonPlay");
        Sequence s = DOTween.Sequence();
        float size = 1;
        // The squash goes to (1.07, 0.93), then (0.93, 1.07), then back to 1, taking 0.55 s in
        // total.
        s.Append(btn_play.DOScale(new Vector3(size + 0.07f, size - 0.07f, 1), 0.2f));
        s.Append(btn_play.DOScale(new Vector3(size - 0.07f, size + 0.07f, 1), 0.2f));
        s.Append(btn_play.DOScale(new Vector3(size, size, 1), 0.15f));
        s.Play();
        NextScene();
    }

    private void NextScene()
    {
        var loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "MapPage";
        loading.delay = 1.6f;
    }
}
