/*
 * Popup offering to unlock an item by watching a rewarded ad. Start dims the screen and scales the
 * panel in; the caller supplies an id and an unlock callback, and Yes asks the plugin to show an
 * ad. A reward closes the popup and runs the callback once the fade ends, while Close discards the
 * callback. Clearing enabled marks the popup as closing, so later clicks and Close return early.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class VideoAlert : MonoBehaviour
{

	public Image mask;
	public Transform container;
	string m_videoId;
	Action callBack;
	private AdType m_adType = AdType.Unknown;
	Image m_topMask;

	void Start ()
	{
		Messenger.DispatchEvent (GameManager.EVENT_POPUP);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1f, 0.2f);
		mask.color = new Color (0, 0, 0, 0);
		container.localScale = Vector3.zero;
		mask.DOFade (0.5f, 0.3f);
		container.DOScale (1f, 0.4f).SetDelay (0.2f).SetEase (Ease.OutBack);
	}

	/// <summary>
	/// With no id or an empty one, OnClickYes plays its sound but shows no ad.
	/// </summary>
	public void SetVideoUnlockCallback (string id, Action callBack)
	{
		this.callBack = callBack;
		m_videoId = id;
	}

	public const string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";

	public void OnClickYes ()
	{
		if (!enabled)
			return;
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		if (!string.IsNullOrEmpty (m_videoId)) {
			bool loaded = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady (null);
			if (loaded) {
				// The reward handler is attached only when the show call returns true.
				PluginManager.Instance.OnAdsRewardAction = OnAdsRewardHandler;
			}
		}
	}

	void OnAdsRewardHandler (string itemName, int amount, bool isSkipped)
	{
		RemoveAllListeners ();
		OnUnlocked ();
	}

	/// <summary>
	/// The ad-type handlers act only on events whose type matches m_adType.
	/// </summary>
	void OnAdsRemovedHandler (AdType adType)
	{
		if (adType == m_adType) {
			RemoveAllListeners ();
			OnUnlocked ();
		}
	}

	void OnAdsFailedHandler (AdType adType)
	{
		if (adType == m_adType) {
			RemoveAllListeners ();
			CancelInvoke ("Timeout");
			PluginManager.Instance.internalSDk.popAlertDialog (m_Alert);
			if(m_topMask)
				Destroy (m_topMask.gameObject);
		}
	}

	void OnAdsShowHandler (AdType adType)
	{
		if (adType == m_adType) {
			PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
			CancelInvoke ("Timeout");
		}
	}

	void Timeout ()
	{
		RemoveAllListeners ();
		PluginManager.Instance.internalSDk.popAlertDialog (m_Alert);
		if(m_topMask)
			Destroy (m_topMask.gameObject);
	}

	/// <summary>
	/// Detaches this popup from every plugin event so a later ad cannot reach it.
	/// </summary>
	void RemoveAllListeners ()
	{
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
		PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;
		PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
	}


	void OnUnlocked ()
	{
		enabled = false;
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_close");
		container.DOScale (0f, 0.5f).SetEase (Ease.InBack);
		// The callback runs after Destroy in the same delegate; Unity destroys the object at the
		// end of the frame, so the call still happens.
		mask.DOFade (0f, 0.3f).SetDelay (0.4f).OnComplete (delegate() {
			Destroy (gameObject);
			if (callBack != null) {
				callBack ();
			}
			callBack = null;
		});
	}

	public void OnClickClose ()
	{
		if (!enabled)
			return;
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		Close ();
	
	}

	void Close ()
	{
		if (!enabled)
			return;
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_close");
		// Clearing the callback first means a closed popup never grants the unlock.
		callBack = null;
		enabled = false;
		container.DOScale (0f, 0.5f).SetEase (Ease.InBack);
		mask.DOFade (0f, 0.3f).SetDelay (0.4f).OnComplete (delegate() {
			Destroy (gameObject);
		});
	}
}
