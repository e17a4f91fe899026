/*
 * An abstract base for game pages that sets the order of startup. Start records the page as the
 * static instance and begins preloading. When preloading finishes, it plays background music,
 * subscribes to the content-unlock event, calls the subclass's Init and then dismisses the loading
 * screen, after which OnLoadingRemoved runs. It also plays short encouragement clips from
 * Resources, never the same clip twice in a row, and can limit them to every few calls.
 */
using UnityEngine;

public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    AudioSource m_soundAudio;

    protected string[] sounds = new string[] { "InGame/common/7 - Cool", "InGame/common/8 - Great", "InGame/common/9 - Perfect", "InGame/common/10 - Pretty", "InGame/common/11 - My Favorite" };
    int m_soundIndex = -1;
    protected int randCount = 3;
    /// <summary>
    /// Starts at 3 so that, with the default randCount, the first PlayRandomSound call wraps the
    /// counter to 0 and plays a clip.
    /// </summary>
    int m_randCount = 3;
    protected virtual void Start()
    {
        gamePageInstance = this;
        StartPreLoad();
    }

    void OnAdsShowHandler(AdType at)
    {
        if (at == AdType.Interstitial)
        {
            Time.timeScale = 0;
        }
    }
    void OnAdsRemoveHandler(AdType at)
    {
        if (at == AdType.Interstitial)
        {

            Time.timeScale = 1;
        }
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockAds);

        Init();
        RemoveLoading();
    }

    /// <summary>
    /// If a loading screen exists, it is removed now when its progress has ended, or otherwise once
    /// it reports the end. OnLoadingRemoved follows its removal, or runs at once when there is no
    /// loading screen.
    /// </summary>
    protected void RemoveLoading()
    {
        if (Loading.current)
        {
            if (Loading.current.loadingProgressIsEnd)
            {
                Loading.current.Remove();
            }
            else
            {
                Loading.current.OnLoadEnd += (Loading loading) => {
                    Loading.current.Remove();
                };
            }

            Loading.current.OnRemoved += (Loading loading) => {
                OnLoadingRemoved();
            };
        }
        else
        {
            OnLoadingRemoved();
        }
    }
    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    protected abstract void OnUnlockAds();

    /// <summary>
    /// Added to this object on first use, and again if it has been destroyed; set so it does not
    /// loop or play on awake.
    /// </summary>
    AudioSource soundAudio
    {
        get
        {
            if (!m_soundAudio)
            {
                m_soundAudio = gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }
    /// <summary>
    /// Plays only when the counter wraps to 0. With randCount 3 the counter goes 0, 1, 2, 0, so
    /// calls 1, 4, 7 and so on each play a clip.
    /// </summary>
    public void PlayRandomSound()
    {
        m_randCount++;
        if (m_randCount >= randCount)
            m_randCount = 0;
        if (m_randCount == 0)
        {
            while (true)
            {
                int index = Random.Range(0, sounds.Length);
                if (m_soundIndex != index)
                {
                    m_soundIndex = index;
                    break;
                }
            }

           
			AudioClip c = Resources.Load<AudioClip>(sounds[m_soundIndex]);
            soundAudio.PlayOneShot(c, 1f);
        }
    }
    public void PlayRandomSoundImmediately()
    {
        while (true)
        {
            int index = Random.Range(0, sounds.Length);
            if (m_soundIndex != index)
            {
                m_soundIndex = index;
                break;
            }
        }

		AudioClip c = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        soundAudio.PlayOneShot(c, 1f);
    }
    public void StopSound()
    {
        soundAudio.Stop();
    }
    protected override void OnDestroy()
    {
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockAds);
        base.OnDestroy();
    }
}
