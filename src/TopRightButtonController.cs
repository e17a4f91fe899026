/*
 * Drives a collapsible column of top-right menu buttons: the list button sends the audio, rate-us
 * and home buttons out from its own position and back, while the shop and more-games buttons slide
 * alongside. Start pops every button in from zero scale in a staggered sequence, then collapses
 * the list. Show and hide share a click lock that is released 0.35 s later, just after their 0.3 s
 * tweens, so OnClickButton ignores input mid-animation. The audio toggle is read from and written
 * to the "audio" PlayerPrefs key and applied to the global listener volume.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class TopRightButtonController : MonoBehaviour
{

	/// <summary>
	/// Set to whichever instance last ran Awake, so other scripts can reach it without a reference.
	/// </summary>
	public static TopRightButtonController Instance;
	public Image btnList;
	public Image btnAudio;
	public Image btnRateus;
	public Image btnHome;
	public Image btnShop;
	public Image btnMoregame;
	public Sprite btnCloseSprite;
	public Sprite btnOpenSprite;
	/// <summary>
	/// Anchored position of the list button, captured in Start; collapsed buttons tween to this
	/// point.
	/// </summary>
	Vector2 btnListPos;
	/// <summary>
	/// False while a show or hide animation runs; both clear it and SetEnableClick sets it back.
	/// </summary>
	private bool m_clickEnable = true;
	/// <summary>
	/// Starts true, but Start ends with HideButtons, which sets it false, so the first list tap
	/// opens the menu.
	/// </summary>
	bool m_listOpened = true;

	void Awake ()
	{
		Instance = this;
	}

	IEnumerator Start () {

		btnListPos = btnList.rectTransform.anchoredPosition;
		// A missing key defaults to 1, so audio starts on when nothing is saved.
		var audio = PlayerPrefs.GetInt ("audio", 1);
		btnAudio.GetComponent < Toggle > ().isOn = (audio == 1);
		// The image is an overlay, transparent while audio is on and opaque while muted, the same
		// rule OnAudioButtonChange applies.
		btnAudio.GetComponent < Image > ().color = (audio == 1) ? new Color (1, 1, 1, 0) : new Color (1, 1, 1, 1);
		// The listener is added after isOn is set, so restoring the saved state does not run the
		// handler, which would play a sound and rewrite the preference.
		btnAudio.GetComponent < Toggle > ().onValueChanged.AddListener (OnAudioButtonChange);
		btnList.transform.localScale = Vector3.zero;
		btnAudio.transform.localScale = Vector3.zero;
		btnRateus.transform.localScale = Vector3.zero;
		btnHome.transform.localScale = Vector3.zero;
		btnShop.transform.localScale = Vector3.zero;
		btnMoregame.transform.localScale = Vector3.zero;

		// After a one-second pause the buttons pop in group by group, five frames apart, each to
		// 0.35 scale except more-games, which goes to 1.
		yield return new WaitForSeconds (1f);
		btnList.transform.DOScale (0.35f, 0.5f).SetEase (Ease.OutBack);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		btnRateus.transform.DOScale (0.35f, 0.5f).SetEase (Ease.OutBack);
		btnHome.transform.DOScale (0.35f, 0.5f).SetEase (Ease.OutBack);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		btnShop.transform.DOScale (0.35f, 0.5f).SetEase (Ease.OutBack);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		btnAudio.transform.DOScale (0.35f, 0.5f).SetEase (Ease.OutBack);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		// Waiting for the last tween lets the whole pop-in sequence finish before the list
		// collapses.
		yield return btnMoregame.transform.DOScale (1f, 0.5f).SetEase (Ease.OutBack).WaitForCompletion ();
		HideButtons ();
	}

	public void ShowButtons ()
	{
		m_clickEnable = false;
		// Invoked by name, so renaming SetEnableClick would leave clicks disabled for good.
		Invoke ("SetEnableClick", 0.35f);
		btnAudio.gameObject.SetActive (true);
		btnRateus.gameObject.SetActive (true);
		btnHome.gameObject.SetActive (true);
		btnAudio.rectTransform.DOAnchorPosY (-264f, 0.3f).SetEase (Ease.OutBack);
		btnRateus.rectTransform.DOAnchorPosY (-161f, 0.3f).SetEase (Ease.OutBack);
		btnMoregame.rectTransform.DOAnchorPosY (-370f, 0.3f).SetEase (Ease.OutBack);
		btnHome.rectTransform.DOAnchorPosX (160f, 0.3f).SetEase (Ease.OutBack);
		// Unity's implicit null check: the shop button is optional and is skipped when unassigned.
		if (btnShop) {
			btnShop.rectTransform.DOAnchorPosX (265f, 0.3f).SetEase (Ease.OutBack);
		}
		btnList.sprite = btnCloseSprite;
		m_listOpened = true;

		// Scale resets to zero and pops back after 0.1 to 0.2 s delays, so the buttons grow while
		// sliding out.
		btnHome.transform.localScale = Vector3.zero;
		btnRateus.transform.localScale = Vector3.zero;
		btnAudio.transform.localScale = Vector3.zero;
		btnHome.rectTransform.DOScale (0.35f, 0.3f).SetDelay (.1f).SetEase (Ease.OutBack);
		btnRateus.rectTransform.DOScale (0.35f, 0.3f).SetDelay (.1f).SetEase (Ease.OutBack);
		btnAudio.rectTransform.DOScale (0.35f, 0.3f).SetDelay (.2f).SetEase (Ease.OutBack);
	}

	public void HideButtons ()
	{
		m_clickEnable = false;
		Invoke ("SetEnableClick", 0.35f);
		// Each button is deactivated only when its tween back onto the list button completes, so
		// it stays visible while moving.
		btnAudio.rectTransform.DOAnchorPos (btnListPos, 0.3f).SetEase (Ease.InBack).OnComplete (delegate {
			btnAudio.gameObject.SetActive (false);
		});
		btnRateus.rectTransform.DOAnchorPos (btnListPos, 0.3f).SetEase (Ease.InBack).OnComplete (delegate {
			btnRateus.gameObject.SetActive (false);
		});
		btnHome.rectTransform.DOAnchorPos (btnListPos, 0.3f).SetEase (Ease.InBack).OnComplete (delegate {
			btnHome.gameObject.SetActive (false);
		});
		if (btnShop) {
			btnShop.rectTransform.DOAnchorPosX (160f, 0.3f).SetEase (Ease.InBack);
		}
		btnList.sprite = btnOpenSprite;
		m_listOpened = false;

		btnMoregame.rectTransform.DOAnchorPosY (-164, 0.3f).SetEase (Ease.InBack);
	}

	/// <summary>
	/// Instant counterpart of HideButtons: it places the buttons at their collapsed positions
	/// without tweens or the click lock, with the shop button at x 170.
	/// </summary>
	void SetButtonHide ()
	{
		btnAudio.rectTransform.anchoredPosition = btnListPos;
		btnAudio.gameObject.SetActive (false);
		btnRateus.rectTransform.anchoredPosition = btnListPos;
		btnRateus.gameObject.SetActive (false);
		btnHome.rectTransform.anchoredPosition = btnListPos;
		btnHome.gameObject.SetActive (false);
		if (btnShop) {
			btnShop.rectTransform.anchoredPosition = new Vector2 (170, btnShop.rectTransform.anchoredPosition.y);
		}
		btnList.sprite = btnOpenSprite;
		m_listOpened = false;

		btnMoregame.rectTransform.anchoredPosition = new Vector2 (btnMoregame.rectTransform.anchoredPosition.x, -164f);
	}

	void SetEnableClick ()
	{
		m_clickEnable = true;
	}

	public void OnClickButton (string btnName)
	{
		// Ignores clicks during a show or hide animation and while this component is disabled.
		if (!m_clickEnable || !enabled)
			return;
		// Names that match no case do nothing.
		switch (btnName) {
		case "ButtonList":
			if (m_listOpened) {
				AudioManager.Instance.PlaySoundEffect ("UI/menu_close");
				HideButtons ();
			} else {
				AudioManager.Instance.PlaySoundEffect ("UI/menu_open");
				ShowButtons ();
			}
			break;
		case "ButtonRateus":
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			// The prefab is loaded from Resources and parented under the object tagged Canvas;
			// scale and position are reset afterwards because SetParent keeps the world transform
			// by default.
			RateUsPopUp rateUs = Instantiate (Resources.Load <RateUsPopUp>("RateUsPopUp"));
			rateUs.transform.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
			rateUs.transform.localScale = Vector3.one;
			rateUs.transform.localPosition = Vector3.zero;
			break;
		case "ButtonReset":
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			ConfirmPopUpController popUp = ConfirmPopUpController.CreateAlert ();
			// The reset and the scene load run only when the player confirms; cancelling does
			// nothing.
			popUp.Show ("Are you sure you want to reset this game?", delegate(bool confirmed) {
				if (confirmed) {
					GameManager.Instance.ResetAll();
					var loading = Instantiate (Resources.Load <Loading> ("Loading"));
					// The loading object is told which scene to open next.
					loading.nextScene = "HomePage";
				}
			});
			break;
		case "ButtonHome":
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			var loading1 = Instantiate (Resources.Load <Loading> ("Loading"));
			loading1.nextScene = "HomePage";
			break;
		case "ButtonIAP":
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			var iap = Instantiate (Resources.Load <Transform>("IapPopUp"));
			iap.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
			iap.localScale = Vector3.one;
			iap.localPosition = Vector3.zero;
			break;
		case "ButtonMoreGame":
			AudioManager.Instance.PlaySoundEffect ("UI/moregame");
			break;
		}  
	}

	/// <summary>
	/// Updates the overlay, plays a click, stores the flag as 1 or 0 and sets the global listener
	/// volume to 1 or 0.
	/// </summary>
	public void OnAudioButtonChange (bool flag)
	{
		btnAudio.GetComponent < Image > ().color = flag ? new Color (1, 1, 1, 0) : new Color (1, 1, 1, 1);
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		btnAudio.GetComponent < Toggle > ().isOn = flag;
		PlayerPrefs.SetInt ("audio", flag ? 1 : 0);
		AudioListener.volume = flag ? 1 : 0;
		// Writes the preference to disk at once rather than waiting for a normal quit.
		PlayerPrefs.Save ();
	}
}
