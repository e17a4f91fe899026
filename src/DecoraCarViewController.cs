/*
 * Runs the car on a decoration screen. Init loads the selected car's sprites, mask texture and
 * per-car parameters from caches, and ShowCar slides the car into view. The Change and Cancel
 * methods swap the wheel sprites, the body color and two shader decal slots, or add sprite
 * stickers under decoraLayer. Wheel, decal and sticker images are fetched from streaming assets by
 * coroutines that pass the result to callbacks. editButton.col holds the current selection: it is
 * set to the collider of the item just added or clicked, and cleared by cancel, save or an empty
 * click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 抽象装饰面板上的车子的显示逻辑
/// <summary>
public class DecoraCarViewController : MonoBehaviour
{
    /// <summary>
    /// Car body size in pixels, which UpdateDecalScale divides by to turn the decal's position into
    /// a texture offset.
    /// </summary>
    public readonly Vector2 carSize = new Vector2(946, 306);

	/// <summary>
    /// 基础贴图
    /// <summary>
	public Texture transparent = null;
	/// <summary>
	/// Init puts the car's mask texture on the first mask material, and AddDecora reuses that
	/// material for masked stickers so they are clipped the same way.
	/// </summary>
	public SpriteMask mask;

    [Header("车子")]
    /// <summary>
    /// 车身
    /// <summary>
    public Transform car;
    /// <summary>
    /// 本体
    /// <summary>
    public SpriteRenderer carBody;
    /// <summary>
    /// 车窗
    /// <summary>
    public SpriteRenderer carWin;
    /// <summary>
    /// 左轮
    /// <summary>
    public SpriteRenderer carWheelL;
    /// <summary>
    /// 右轮
    /// <summary>
    public SpriteRenderer carWheelR;

    /// <summary>
    /// 车子入场动画结束时的X坐标
    /// <summary>
    float[] m_CarX = { -0.1f, 0, 0, 0, -0.1f, 0, -0.15f, -0.18f, 0 };
    /// <summary>
    /// 车子的初始位置
    /// <summary>
    float[] m_CarY = { -0.15f, -0.6f, -0.6f, -0.47f, -0.6f, -0.5f, -0.1f, -0.6f, -0.6f };
    /// <summary>
    /// 平铺贴图缩放参数
    /// <summary>
    Vector2[] m_TiledDecal = { new Vector2(5, 3), new Vector2(5, 3), new Vector2(10, 5), new Vector2(10, 5), 
        new Vector2(8, 3), new Vector2(8, 3), new Vector2(8, 3), new Vector2(8, 3), new Vector2(15, 5), 
        new Vector2(15, 5), new Vector2(15, 5), new Vector2(15, 5)};

    [Header("装饰")]
    /// <summary>
    /// 车贴主节点
    /// <summary>
	public Transform decalController;
    /// <summary>
    /// 编辑按钮
    /// <summary>
    public RotateScaleButton editButton;
    /// <summary>
    /// 所有装饰贴图的节点
    /// <summary>
    public Transform decoraLayer;
    /// <summary>
    /// 缩放旋转动画图标
    /// <summary>
    public GameObject gestureAnim;

    /// <summary>
    /// Sets up the car for the current GameManager.Instance.selectCar, which is 1-based and indexes
    /// the nine-entry m_CarX and m_CarY arrays and carParams through selectCar - 1.
    /// </summary>
    public void Init()
    {
        // Drops the copy made by an earlier SaveCar before building the car again.
        if (GameManager.Instance.savedCar)
        {
            Destroy(GameManager.Instance.savedCar);
        }

        Vector3 pos = car.localPosition;
        // Starts off to the left so ShowCar can tween x to the car's m_CarX entry.
        pos.x = -7;
        // For example, car 2 gives m_CarY[1] = -0.6, plus 0.85, so y = 0.25.
        pos.y = m_CarY[GameManager.Instance.selectCar - 1] + 0.85f;
        car.localPosition = pos;

        // Both wheels start with the first wheel sprite, which ChangeTyre can replace later.
        string carUrl = "car/wheel_1.png";
        carWheelL.sprite = BasePageManager.cacheSprite[carUrl];
        carWheelR.sprite = BasePageManager.cacheSprite[carUrl];

        carUrl = "car/car" + GameManager.Instance.selectCar + "_body.png";
        carBody.sprite = BasePageManager.cacheSprite[carUrl];

        carUrl = "car/car" + GameManager.Instance.selectCar + "_win.png";
        carWin.sprite = BasePageManager.cacheSprite[carUrl];

        carUrl = "car/car" + GameManager.Instance.selectCar + "_mask.png";
        Texture2D maskTexture = BasePageManager.cacheTexture2D[carUrl];
        mask.maskMaterials[0].SetTexture("_MaskTex", maskTexture);
        // Centres the mask rect on the origin at 100 pixels per unit; a 946x306 texture gives
        // Rect(-4.73, -1.53, 9.46, 3.06).
        mask.maskSize = new Rect(-maskTexture.width * 0.005f, -maskTexture.height * 0.005f, maskTexture.width * 0.01f, maskTexture.height * 0.01f);

        CarParams cp = GameManager.Instance.carParams[GameManager.Instance.selectCar - 1];
        car.localScale = new Vector3(cp.carSc, cp.carSc, 1);
        pos = carWheelL.transform.localPosition;
        pos.x = cp.wheel_l.x;
        pos.y = cp.wheel_l.y;
        carWheelL.transform.localPosition = pos;
        pos = carWheelR.transform.localPosition;
        pos.x = cp.wheel_r.x;
        pos.y = cp.wheel_r.y;
        carWheelR.transform.localPosition = pos;


        carWheelL.transform.localScale = new Vector3(cp.wheel_sc, cp.wheel_sc, 1);
        carWheelR.transform.localScale = new Vector3(cp.wheel_sc, cp.wheel_sc, 1);

        carBody.color = cp.color;
		carBody.gameObject.AddComponent<PolygonCollider2D> ();
    }

    /// <summary>
    /// 车子动画
    /// <summary>
    public void ShowCar()
    {
        // Over 4 seconds the car eases to its end x while each wheel turns two full turns
        // clockwise; FastBeyond360 keeps -720 degrees from being reduced to no turn at all.
        car.DOLocalMoveX(m_CarX[GameManager.Instance.selectCar - 1], 4f).SetEase(Ease.OutQuad);
        carWheelL.transform.DOLocalRotate(new Vector3(0, 0, -360 * 2), 4f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
        carWheelR.transform.DOLocalRotate(new Vector3(0, 0, -360 * 2), 4f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// 改变轮胎
    /// <summary>
    /// <param name="i">车胎索引</param>
    public void ChangeTyre(string i)
    {
        string carUrl = "car/wheel_" + i + ".png";
        GamePageManager.gamePageInstance.PlayRandomSound();

        // The left wheel receives the loaded sprite, and the right wheel copies it only when the
        // load succeeded.
        StartCoroutine(LoadTextureAndReplaceSprite(carUrl, carWheelL, (bool value) =>
        {
            if (value)
            {
                carWheelR.sprite =  carWheelL.sprite;
            }
        }));
    }

	/// <summary>
	/// 取消贴图
	/// <summary>
	public void CancelTato()
	{
		// A texture loaded into the slot is destroyed so it does not linger, but the shared
		// transparent texture is kept because every cleared slot points at it.
		var tato = carBody.material.GetTexture("_DecalTex2");
		if(tato != transparent)
		{
			DestroyImmediate(tato, false);
		}

		carBody.material.SetTexture("_DecalTex2", transparent);
	}

    /// <summary>
    /// 改变贴图
    /// <summary>
    /// <param name="i">贴图索引</param>
    public void ChangeTato(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();

        string carUrl = "car/tato_" + i + ".png";
        // Once the texture arrives, the old decal texture (unless it is transparent) is destroyed
        // and the new one replaces it in _DecalTex2.
        StartCoroutine(LoadTexture(carUrl, TextureWrapMode.Clamp, delegate (Texture2D texture)
        {
            var tato = carBody.material.GetTexture("_DecalTex2");
            if (tato != transparent)
            {
                DestroyImmediate(tato, false);
            }
            carBody.material.SetTexture("_DecalTex2", texture);
        }));
    }

    /// <summary>
    /// 取消平铺装饰
    /// <summary>
    public void CancelTiledDecal()
    {
        // Pattern textures come from Resources, so the slot is only reset and nothing is
        // destroyed.
        carBody.material.SetTexture("_DecalTex", transparent);
        editButton.col = null;
    }

    /// <summary>
    /// 改变平铺贴图
    /// <summary>
    /// <param name="i">平铺贴图的索引</param>
    public void ChangeTileDecal(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();

        var tex = Resources.Load<Texture>("Decal/pattern_" + i);
        // The numeric index picks the tiling: "3" reads m_TiledDecal[2] = (10, 5), so the pattern
        // repeats 10 times across and 5 times down. Only "1" to "12" have an entry.
        carBody.material.SetTextureScale("_DecalTex", m_TiledDecal[int.Parse(i) - 1]);
        carBody.material.SetTexture("_DecalTex", tex);
    }

    /// <summary>
    /// 取消车贴
    /// <summary>
    public void CancelDecal()
    {
        var tato = carBody.material.GetTexture("_DecalTex2");
        if (tato != transparent)
        {
            DestroyImmediate(tato, false);
        }
        else
        {
            // When no decal was set, the decal node is also moved back to its start position.
            decalController.localPosition = new Vector3(0, -1, 1);
        }

        carBody.material.SetTexture("_DecalTex2", transparent);
        editButton.col = null;
        // Turns on the first toggle under decalIcons so the UI matches the cleared decal.
        DecoraCarManager.Instance.uiController.decalIcons.transform.GetChild(0).GetComponent<Toggle>().isOn = true;
    }

    /// <summary>
    /// 改变贴图
    /// <summary>
    /// <param name="i">贴图索引</param>
    public void ChangeDecal(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();

        if (gestureAnim)
        {
            gestureAnim.SetActive(true);
        }

        string carUrl = "car/tato_" + i + ".png";
        StartCoroutine(LoadTexture(carUrl, TextureWrapMode.Clamp, delegate (Texture2D texture)
        {
            // On a failed load the current decal and selection stay as they were.
            if (!texture)
                return;
            //初始化贴图
            Texture tato = carBody.material.GetTexture("_DecalTex2");
            if (tato != transparent)
            {
                DestroyImmediate(tato, false);
            }
            carBody.material.SetTexture("_DecalTex2", texture);

            //更新Shader贴图的位置和缩放
            UpdateDecalScale(decalController.localPosition, decalController.localScale.x);
            // Sizes the collider to the texture at 100 pixels per unit (200x100 pixels gives 2x1),
            // then makes it the selection for the edit button.
            decalController.GetComponent<BoxCollider2D>().size = new Vector2(texture.width * 0.01f, texture.height * 0.01f);
            editButton.col = decalController.GetComponent<BoxCollider2D>();
        }));
    }


    /// <summary>
    /// 更新贴图显示位置
    /// <summary>
    /// <param name="localPos">车贴的本地坐标</param>
    /// <param name="sc">车贴的缩放</param>
    public void UpdateDecalScale(Vector2 localPos, float sc)
    {
        // Maps the decal node's position and scale to _DecalTex2_ST. Half the scale gives the
        // fraction of the car the decal spans, and its inverse is the UV tiling. With sc = 2 and
        // localPos (0,0), decalScale is 1 and the offset is -(473,153), divided by (946,306) gives
        // (-0.5,-0.5), plus 0.5 gives (0,0). So a scale of 2 covers the car exactly. Moving to x =
        // 1 gives (-100-473)/946+0.5 ≈ -0.106.
        sc *= 0.5f;
        float decalScale = 1 / sc;

        Vector2 decalOffset = -localPos * 100;
        decalOffset -= carSize * 0.5f;
        decalOffset.x /= (carSize.x * sc);
        decalOffset.y /= (carSize.y * sc);
        decalOffset += new Vector2(0.5f, 0.5f);

        carBody.material.SetVector("_DecalTex2_ST", new Vector4(decalScale, decalScale, decalOffset.x, decalOffset.y));
    }

    /// <summary>
    /// Runs every frame after Update, so any move or scale of decalController is copied into the
    /// shader.
    /// </summary>
    private void LateUpdate()
    {
        if (decalController && carBody)
        {
            UpdateDecalScale(decalController.localPosition, decalController.localScale.x);
        }
    }

    /// <summary>
    /// 取消颜色修改
    /// <summary>
    public void CancelColor()
    {
        // Restores the per-car default color set in Init.
        CarParams cp = GameManager.Instance.carParams[GameManager.Instance.selectCar - 1];
        carBody.color = cp.color;
    }

    /// <summary>
    /// 改变颜色
    /// <summary>
    /// <param name="img">颜色图片</param>
    public void ChangeColor(Image img)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        carBody.color = img.color;
    }

    /// <summary>
    /// 添加装饰
    /// <summary>
    /// <param name="i">装饰图片的索引</param>
    public void AddBigDecora(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        // Ornaments are drawn at sorting order 2 without the mask, so they can extend past the car
        // outline.
        AddDecora("car/ornament_" + i + ".png", false, 2);
    }

    /// <summary>
    /// 添加贴纸
    /// <summary>
    /// <param name="i">贴纸图片的索引</param>
    public void AddSmallDecora(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        // Stickers are drawn at order 1 with the mask material, which keeps them inside the car
        // shape.
        AddDecora("car/sticker_" + i + ".png", true, 1);
    }

    private void AddDecora(string url, bool useMask, int sortOrder)
    {
        if (gestureAnim)
        {
            gestureAnim.SetActive(true);
        }

        editButton.col = null;

        // Refuses when decoraLayer already has more than 20 children, showing an alert whose close
        // callback does nothing.
        if (decoraLayer.childCount > 20)
        {
            GameTipAlertPopController alert = GameTipAlertPopController.CreateAlert();
            alert.Show("You can only add maximal 20 stickers.Move some stickers out then you can add new ones.", delegate ()
            {

            });
            return;
        }

        GameObject go = new GameObject("decora");
        go.transform.parent = decoraLayer;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        // ClickLayer lets the touch input hit the new object, which starts at the layer's origin.
        go.layer = LayerMask.NameToLayer("ClickLayer");
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sortingOrder = sortOrder;
        if (useMask)
        {
            sr.material = mask.maskMaterials[0];
        }

        // The collider is added only after the sprite loads, so Unity sizes the BoxCollider2D to
        // the sprite's bounds; it is then selected.
        StartCoroutine(LoadTextureAndReplaceSprite(url, sr, delegate (bool value)
        {
            if (value)
            {
                BoxCollider2D bc = go.AddComponent<BoxCollider2D>();
                bc.isTrigger = true;
                editButton.col = bc;
            }
        }));
        UpdateStickerLayerDepth();
    }

    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        // The decal node is selectable only while a real decal texture is set.
        if (evt.pointerOnObject.transform == decalController)
        {
            GameObject go = evt.pointerOnObject;
            Texture tato = carBody.material.GetTexture("_DecalTex2");
            if (tato != transparent && editButton.col != go.GetComponent<BoxCollider2D>())
            {
                editButton.col = go.GetComponent<BoxCollider2D>();
            }
        }
        else if (evt.pointerOnObject.transform.parent == decoraLayer)
        {
            GameObject go = evt.pointerOnObject;
            if (editButton.col != go.GetComponent<BoxCollider2D>())
            {
                editButton.col = go.GetComponent<BoxCollider2D>();
            }
            // The tapped sticker becomes the last sibling, and its depth is recomputed so it sits
            // in front.
            go.transform.SetAsLastSibling();
            UpdateStickerLayerDepth();
        }
    }

    public void OnClickNone(SpriteLayerInputManager.TouchEvent evt)
    {
        editButton.col = null;
        // A tap on nothing clears the selection and turns off multi-touch input.
        Input.multiTouchEnabled = false;
    }

    private void UpdateStickerLayerDepth()
    {
        for (int i = 0; i < decoraLayer.childCount; i++)
        {
            Transform child = decoraLayer.GetChild(i);
            if (child != editButton.transform)
            {
                Vector3 pos = child.localPosition;
                // Later siblings get lower z (the fifth child, i = 4, gets -0.0004), which orders
                // overlapping stickers; editButton keeps its own z.
                pos.z = -i * 0.0001f;
                child.localPosition = pos;
            }
        }
    }

    /// <summary>
    /// Loads a texture from streaming assets. The callback gets a non-readable texture with the
    /// given wrap mode and its url as name, or null on error. The callback takes ownership of the
    /// texture, and the WWW is disposed afterwards.
    /// </summary>
    private IEnumerator LoadTexture(string url, TextureWrapMode mode, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);

        yield return www;

        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = mode;
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
                }

            }
            else
            {
                print(www.error);
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        www.Dispose();
    }

    private IEnumerator LoadTextureAndReplaceSprite(string url, SpriteRenderer sr, System.Action<bool> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);

        yield return www;

        if (www.isDone)
        {
            // Runtime-created sprites, which are unpacked, are destroyed along with their
            // textures; packed sprites are only detached. This happens before the error check, so
            // a failed load leaves the renderer empty.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            else if (sr.sprite)
            {
                sr.sprite = null;
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                // Pivot at the centre and 100 pixels per unit, matching the 0.01 factors used for
                // collider and mask sizes.
                sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                tex.name = url;
                if (callBack != null)
                {
                    callBack(true);
                }

            }
            else
            {
                print(www.error);
                if (callBack != null)
                {
                    callBack(false);
                }
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Clears the selection, then clones the car to x = 3000, inactive and kept across scene loads.
    /// GameManager holds the clone until the next Init destroys it.
    /// </summary>
    public void SaveCar()
    {
        editButton.col = null;

        GameObject savedCar = Instantiate(car.gameObject);
        savedCar.transform.localPosition = new Vector3(3000, 0, 0);
        savedCar.SetActive(false);
        DontDestroyOnLoad(savedCar);
        GameManager.Instance.savedCar = savedCar;
    }
}
