/*
 * Preloads a configured list of textures, sprites and asset bundles from Resources or
 * StreamingAssets into static caches keyed by asset path, then signals completion. StartPreLoad
 * starts one coroutine per asset. Each coroutine counts itself as finished, and the one that
 * brings the count up to the total calls PreLoadComplete after a short delay. Because the caches
 * are static, every manager instance shares them, and destroying any instance destroys and clears
 * all cached objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BasePageManager : MonoBehaviour
{
    public enum AssetPath
    {
        StreamingAssets,
        Resources
    }
    public enum AssetType
    {
        Sprite,
        Texture2D,
        AssetBundle
    }
    [System.Serializable]
    public class Asset
    {
        public string path;
        public AssetPath folder;
        public AssetType type;
        public bool readable;
        public SpriteMeshType meshType = SpriteMeshType.Tight;
        public Vector2 pivot = Vector2.one * 0.5f;
    }

    /// <summary>
    /// Keyed by the asset path string, so two assets with the same path share one entry and the
    /// later load replaces the earlier one.
    /// </summary>
    public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();
    public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
    public static Dictionary<string, AssetBundle> assetbundles = new Dictionary<string, AssetBundle>();
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();


    public AudioClip bgMusic;

    public Asset[] preLoadTextures;


    /// <summary>
    /// Counts preload coroutines that have finished, whether or not they succeeded; compared with
    /// m_loadTotal to detect completion.
    /// </summary>
    int m_loadIndex;
    int m_loadTotal;

    public virtual void StartPreLoad()
    {
        // With nothing to load, completion runs at once, synchronously inside this call.
        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            m_loadTotal = preLoadTextures.Length;
            foreach (Asset asset in preLoadTextures)
                StartCoroutine(LoadAsset(asset));
        }
        else
            PreLoadComplete();
    }

    /// <summary>
    /// Puts the given assets ahead of the existing preload list and also changes the passed list;
    /// it only takes effect if called before StartPreLoad, and preLoadTextures must not be null.
    /// </summary>
    public void AddPreloadAssets(List<Asset> assets)
    {
        assets.AddRange(preLoadTextures);
        preLoadTextures = assets.ToArray();
    }

    IEnumerator LoadAsset(Asset asset)
    {
        if (asset.folder == AssetPath.Resources)
        {
            switch (asset.type)
            {
                case AssetType.Texture2D:
                case AssetType.Sprite:
                    // Sprites are loaded as plain textures. The texture entry is written even when
                    // the load returns null, but a sprite is built only from a texture that
                    // actually loaded.
                    ResourceRequest req = Resources.LoadAsync<Texture2D>(asset.path);
                    yield return req;
                    Texture2D t = req.asset as Texture2D;
                    cacheTexture2D[asset.path] = t;
                    if (asset.type == AssetType.Sprite && t)
                        cacheSprite[asset.path] = Sprite.Create(t, new Rect(0, 0, t.width, t.height), asset.pivot, 100, 1, asset.meshType);
                    break;

            }
            // A Resources asset of type AssetBundle loads nothing here but still counts as
            // finished.
            m_loadIndex++;
        }
        else
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
            yield return www;
            // A null or empty error means the download succeeded.
            if (www.error == null || www.error.Length == 0)
            {
                switch (asset.type)
                {
                    case AssetType.Sprite:
                    case AssetType.Texture2D:
                        Texture2D t = null;
                        if (asset.readable)
                            t = www.texture;
                        else
                            t = www.textureNonReadable;
                        t.wrapMode = TextureWrapMode.Clamp;
                        t.filterMode = FilterMode.Bilinear;
                        cacheTexture2D[asset.path] = t;
                        if (asset.type == AssetType.Sprite)
                            cacheSprite[asset.path] = Sprite.Create(t, new Rect(0, 0, t.width, t.height), asset.pivot, 100, 1, asset.meshType);
                        break;
                    case AssetType.AssetBundle:
                        assetbundles[asset.path] = www.assetBundle;
                        break;
                }
            }
            else
            {
                // A failed download is only logged, and the counter below still advances, so one
                // failure does not hold back completion.
                print(www.error);
            }
            www.Dispose();
            m_loadIndex++;
        }

        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            PreLoadComplete();
        }
    }

    protected virtual void PreLoadComplete()
    {
        if (bgMusic)
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
    }

    protected virtual void OnDestroy()
    {
        foreach (Sprite _s in cacheSprite.Values)
        {
            if (_s != null)
                DestroyImmediate(_s);
        }
        foreach (Texture2D _t in cacheTexture2D.Values)
        {
            if (_t != null)
                DestroyImmediate(_t);
        }
        foreach (AssetBundle _a in assetbundles.Values)
        {
            if (_a != null)
                _a.Unload(true);
        }

        cacheSprite.Clear();
        cacheTexture2D.Clear();
        assetbundles.Clear();
    }
}
