/*
 * Small standalone checks for single components. These cover the progress bar fill, texture
 * scrolling, the gesture hint's tap handling, the level-select reveal timing, and the timed
 * removal of the input-blocking layer. Each test builds one component and runs it for a short time
 * before checking its state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SmallPartsTests : GameTest
{
    [Fact]
    public void ProgressBarFillsItsBar()
    {
        ProgressBar p = Build<ProgressBar>("Bar");
        Run(0.1f);
        // Setting progress turns the bar into a Filled image whose fillAmount equals the value.
        p.progress = 0.35f;
        Assert.Equal(Image.Type.Filled, p.bar.type);
        Assert.Equal(0.35f, p.bar.fillAmount);
    }

    [Theory]
    [InlineData(0.7f, 0.1f)]
    [InlineData(-0.7f, -0.1f)]
    public void ScrollingTextureWrapsItsOffset(float speed, float after3s)
    {
        ScrollSet s = Build<ScrollSet>("Road", null, r =>
        {
            r.gameObject.AddComponent<MeshRenderer>();
            r.scrollSpeed = speed;
            r.haveAlpha = true;
        });
        Run(3f);
        Material m = s.GetComponent<MeshRenderer>().material;
        Assert.Equal(after3s, m.GetTextureOffset("_MainTex").x, 1);
        Assert.Equal(m.GetTextureOffset("_MainTex"), m.GetTextureOffset("_AlphaTex"));
    }

    [Fact]
    public void GestureHintGoesOnTheFirstTapAfterItHasGrown()
    {
        // The container starts at 0.8 scale. A tap at 0.3 s, before the hint has grown, leaves it
        // alive at that scale; the second tap destroys it.
        GestureAnim g = Build<GestureAnim>("Gesture", null, a => a.container.localScale = Vector3.one * 0.8f);
        Run(0.3f);
        Tap(g.mask.gameObject);
        Run(0.3f);
        Assert.True(g);
        Assert.Equal(0.8f, g.container.localScale.x, 3);
        Tap(g.mask.gameObject);
        Run(0.1f);
        Assert.False(g);
    }

    /// <summary>
    /// Calls every click handler on the object directly with an event that has no EventSystem,
    /// skipping raycasts.
    /// </summary>
    static void Tap(GameObject go)
    {
        foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
            h.OnPointerClick(new PointerEventData(null));
    }

    [Fact]
    public void LevelSelectShowsItsLevelsAfterTheMaskFade()
    {
        LevelSelectPopUp p = Build<LevelSelectPopUp>("LevelSelect", null, l =>
        {
            // Both levels start hidden at zero scale. They are still hidden at 0.15 s; by 0.25 s
            // the mask is at half alpha and each level is active at full scale.
            l.levels = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                l.levels[i] = Child(l.transform, "Level" + i).transform;
                l.levels[i].gameObject.SetActive(false);
                l.levels[i].localScale = Vector3.zero;
            }
        });
        Run(0.15f);
        Assert.False(p.levels[1].gameObject.activeSelf);
        Run(0.1f);
        Assert.Equal(0.5f, p.mask.color.a, 3);
        foreach (Transform l in p.levels)
        {
            Assert.True(l.gameObject.activeSelf);
            Assert.Equal(Vector3.one, l.localScale);
        }
    }

    [Fact]
    public void BlockLayerGoesAfterItsDelay()
    {
        Prefab<BlockLayer>("BlockLayer");
        BlockLayer.Show();
        Run(0.1f);
        BlockLayer first = Assert.Single(Object.FindObjectsOfType<BlockLayer>());
        // Remove(0.5) leaves the layer in place at 0.4 s.
        BlockLayer.Remove(0.5f);
        Run(0.4f);
        Assert.Single(Object.FindObjectsOfType<BlockLayer>());
        // A layer shown before the delay ends outlives the old one's removal.
        BlockLayer.Show();
        Run(0.2f);
        Assert.False(first);
        Assert.Single(Object.FindObjectsOfType<BlockLayer>());
        // Remove() without a delay clears the layer within 0.1 s.
        BlockLayer.Remove();
        Run(0.1f);
        Assert.Empty(Object.FindObjectsOfType<BlockLayer>());
    }
}
