/*
 * Tests the decorate page: tyres, decals, tile pattern and paint, the twenty-sticker limit,
 * selecting and dropping stickers, and locked icons. Page chooses car 2, builds the DecoraPage
 * prefab, and names the car's parts and parents them under the car. It places the DecalController
 * inside the decoration layer with a BoxCollider2D on the ClickLayer, wires the edit button's drag
 * and collider, adds SpriteLayerInputManager to the view and hides the dialog, then runs 5. m_page
 * and m_view keep the page for tests that drive it through view methods and pointer presses and
 * moves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DecorateTests : GameTest
{
    DecoraCarManager m_page;
    DecoraCarViewController m_view;

    DecoraCarViewController Page()
    {
        Stage();
        CommonPrefabs();
        GameManager.Instance.selectCar = 2;
        m_page = Build<DecoraCarManager>("DecoraPage", null, p =>
        {
            var v = m_view = p.viewController;
            Transform car = v.car;
            // The car's SpriteMask, whose first mask material small stickers are later expected to
            // share.
            v.mask = car.gameObject.AddComponent<SpriteMask>();
            // The body goes on the DropLayer and the decal controller on the ClickLayer, with
            // layer numbers looked up by name.
            Part(v.carBody, "car_body", car).layer = LayerMask.NameToLayer("DropLayer");
            Part(v.carWin, "car_win", car);
            Part(v.carWheelL, "wheel_l", car);
            Part(v.carWheelR, "wheel_r", car);
            Part(v.decoraLayer, "DecoraContainer", car);
            // The DecalController is a child of the decoration layer, so in these tests the
            // layer's child count is one more than the number of stickers.
            GameObject d = Part(v.decalController, "DecalController", v.decoraLayer);
            d.AddComponent<BoxCollider2D>();
            d.layer = LayerMask.NameToLayer("ClickLayer");
            v.gameObject.AddComponent<SpriteLayerInputManager>();
            RotateScaleButton e = v.editButton;
            e.drager = e.line.gameObject.AddComponent<SpriteDrag>();
            e.drager.backOnEndDrag = false;
            e.currentCol = e.line.gameObject.AddComponent<BoxCollider2D>();
            e.line.transform.localScale = Vector3.one * 0.01f;
            p.dialogController.mm.gameObject.AddComponent<Animator>();
            p.dialogController.gameObject.SetActive(false);
        });
        Run(5f);
        return m_view;
    }

    static GameObject Part(Component c, string name, Transform parent)
    {
        c.name = name;
        // worldPositionStays false keeps each part's local position, rotation and scale relative
        // to its new parent.
        c.transform.SetParent(parent, false);
        return c.gameObject;
    }

    /// <summary>
    /// The sticker's BoxCollider2D, which is the object editButton.col holds while that sticker is
    /// selected.
    /// </summary>
    static Collider2D Col(Transform t)
    {
        return t.GetComponent<BoxCollider2D>();
    }

    [Fact]
    public void DecoratingDressesTheCarAndFinishKeepsACopyForTheShowPage()
    {
        var v = Page();
        v.ChangeTyre("2");
        v.ChangeDecal("3");
        v.ChangeTileDecal("3");
        Image paint = Child(null, "Paint", typeof(Image)).GetComponent<Image>();
        paint.color = new Color(0.2f, 0.4f, 0.6f, 1);
        // ChangeColor takes the colour from the Image passed in, and the test expects the body to
        // match it.
        v.ChangeColor(paint);
        Run(0.1f);
        // Tyre 2 puts the car/wheel_2.png sprite on both wheels as one shared sprite. Decal 3 sets
        // car/tato_3.png as _DecalTex2 and selects the decal controller, which is 2.56 wide. Tile
        // 3 uses Decal/pattern_3 as _DecalTex, tiled 10 by 5.
        Assert.Equal("car/wheel_2.png", v.carWheelL.sprite.texture.name);
        Assert.Same(v.carWheelL.sprite, v.carWheelR.sprite);
        Material m = v.carBody.material;
        Assert.Equal("car/tato_3.png", m.GetTexture("_DecalTex2").name);
        Assert.Same(Col(v.decalController), v.editButton.col);
        Assert.Equal(2.56f, v.editButton.col.size.x, 3);
        Assert.Same(Resources.Load<Texture>("Decal/pattern_3"), m.GetTexture("_DecalTex"));
        Assert.Equal(new Vector2(10, 5), m.GetTextureScale("_DecalTex"));
        Assert.Equal(paint.color, v.carBody.color);

        // Finish leaves an inactive copy in GameManager.savedCar with the same wheels, paint and
        // decal controller, and heads for ShowPage. After Run(3f) that scene is active, and the
        // copy has outlived the destroyed page.
        m_page.uiController.OnClickFinishButton();
        GameObject saved = GameManager.Instance.savedCar;
        Assert.False(saved.activeSelf);
        Assert.Equal("car/wheel_2.png", saved.transform.Find("wheel_r").GetComponent<SpriteRenderer>().sprite.texture.name);
        Assert.Equal(paint.color, saved.transform.Find("car_body").GetComponent<SpriteRenderer>().color);
        Assert.NotNull(saved.transform.Find("DecoraContainer/DecalController"));
        Assert.Equal("ShowPage", Loading.current.nextScene);
        Run(3f);
        Assert.Equal("ShowPage", SceneManager.GetActiveScene().name);
        Assert.True(saved && !m_page);
    }

    [Fact]
    public void TwentyDecorationsFitAndTheTwentyFirstGetsTheTip()
    {
        var v = Page();
        // Twenty alternating big and small stickers fit without a tip. The twenty-first brings a
        // tip mentioning 20 and is not added, leaving 21 children: the decal controller plus 20
        // stickers.
        for (int i = 0; i < 20; i++)
        {
            if (i % 2 == 0)
                v.AddBigDecora("1");
            else
                v.AddSmallDecora("2");
            Run(0.05f);
        }
        Assert.Empty(Object.FindObjectsOfType<GameTipAlertPopController>());
        v.AddSmallDecora("3");
        Run(0.05f);
        Assert.Contains("20", GameTipAlertPopController.instance.word.text);
        Assert.Equal(21, v.decoraLayer.childCount);
        // Child 1 is the first big sticker and child 2 the first small one. Big stickers sort at 2
        // with their own material, and small ones sort at 1 sharing the mask's first material.
        SpriteRenderer big = v.decoraLayer.GetChild(1).GetComponent<SpriteRenderer>(), small = v.decoraLayer.GetChild(2).GetComponent<SpriteRenderer>();
        Assert.Equal(2, big.sortingOrder);
        Assert.NotSame(v.mask.maskMaterials[0], big.sharedMaterial);
        Assert.Equal(1, small.sortingOrder);
        Assert.Same(v.mask.maskMaterials[0], small.sharedMaterial);
    }

    [Fact]
    public void ATapSelectsAStickerAndOneDroppedOffTheCarIsRemoved()
    {
        var v = Page();
        Vector3 c = v.car.position;
        v.AddSmallDecora("1");
        Run(0.1f);
        Transform first = v.decoraLayer.GetChild(1);
        // After pressing the car and dragging right, the edit line sits at the first sticker's x.
        Press(c);
        MoveTo(c + Vector3.right);
        Release();
        Run(0.5f);
        Assert.Equal(first.position.x, v.editButton.line.transform.position.x, 2);
        // Dragging the sticker moves it, so it ends at the car's x plus 2.
        Press(first.position);
        MoveTo(c + Vector3.right * 2);
        Release();
        Run(0.5f);
        Assert.Equal(c.x + 2, first.position.x, 2);
        // A new sticker takes the selection away from the first.
        v.AddSmallDecora("2");
        Run(0.1f);
        Assert.NotSame(Col(first), v.editButton.col);

        // A tap on the first sticker selects it again and makes it the layer's last child.
        Press(c + Vector3.right * 2);
        Release();
        Run(0.5f);
        Assert.Same(Col(first), v.editButton.col);
        Assert.Same(first, v.decoraLayer.GetChild(v.decoraLayer.childCount - 1));

        // Dropped 2 right of and 3 above the car, the sticker is destroyed at once. The selection
        // clears, the edit button hides, and only the decal controller and the second sticker
        // remain.
        Press(first.position);
        MoveTo(c + new Vector3(2, 3));
        Release();
        Assert.False(first);
        Assert.Null(v.editButton.col);
        Assert.False(v.editButton.gameObject.activeSelf);
        Assert.Equal(2, v.decoraLayer.childCount);
    }

    [Fact]
    public void ALockedIconOpensTheVideoAlertUntilContentIsUnlocked()
    {
        var v = Page();
        DecoraCarUIController ui = m_page.uiController;
        // An icon with a Lock child; the unlock event is expected to remove that child.
        ToolIconButton icon = Child(ui.ornamentIcons, "Orn2", typeof(Toggle), typeof(ToolIconButton)).GetComponent<ToolIconButton>();
        icon.id = "orn2";
        Child(icon.transform, "Lock");
        // Switching to big decorations moves the ornament icons under secondContent and leaves the
        // locked toggle non-interactable.
        ui.OnBigDecoraChange(Child(null, "Big", typeof(Toggle)).GetComponent<Toggle>());
        Run(1f);
        Assert.Same(ui.secondContent, ui.ornamentIcons.parent);
        Assert.False(icon.GetComponent<Toggle>().interactable);
        // Clicked through ToolIconButton rather than the Toggle, whose stub click does nothing
        // while it is not interactable. The click is expected to open exactly one VideoAlert.
        icon.OnPointerClick(null);
        Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<VideoAlert>());
        // The unlock event removes the Lock child and makes the toggle interactable again.
        Messenger.DispatchEvent("event_unlock_content");
        Run(0.1f);
        Assert.Null(icon.transform.Find("Lock"));
        Assert.True(icon.GetComponent<Toggle>().interactable);
    }
}
