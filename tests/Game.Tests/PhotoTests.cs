/*
 * Tests the photo pop-up opened by the camera button on an 800 by 600 screen. Open registers the
 * PhotoPopUp prefab with an AspectRatioFitter on its picture, clicks the camera and waits 1 s.
 * Without a CameraZone the picture is the full screen; with one, it is the area between the zone's
 * two children. The capture is written to screenshot.jpg, and saving copies it into the share
 * plugin's folder.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoTests : GameTest
{
    string m_shot = Application.persistentDataPath + "/screenshot.jpg";

    PhotoPopUp Open()
    {
        UnityEngine.Screen.width = 800;
        UnityEngine.Screen.height = 600;
        Transform c = Stage();
        Prefab<PhotoPopUp>("PhotoPopUp", p => p.pic.gameObject.AddComponent<AspectRatioFitter>());
        // The old file is deleted first, so File.Exists proves that this capture wrote it.
        File.Delete(m_shot);
        Build<CameraButtonController>("Camera").OnClickButton();
        Run(1f);
        return c.GetComponentInChildren<PhotoPopUp>();
    }

    [Fact]
    public void FullScreenCaptureIsShownWrittenSavedAndClosed()
    {
        string folder = PluginManager.Instance.sharePlugin.photoFolder;
        // The folder is emptied so that saving must leave exactly one file in it.
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        PhotoPopUp p = Open();
        Assert.Equal(800, p.pic.texture.width);
        Assert.Equal(600, p.pic.texture.height);
        Assert.Equal(1f, p.transform.localScale.x);
        Assert.True(File.Exists(m_shot));
        p.OnClickDown();
        byte[] jpg = File.ReadAllBytes(Assert.Single(Directory.GetFiles(folder)));
        // FF D8 is the JPEG start-of-image marker.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpg[0], jpg[1] });
        p.OnClickClose();
        Run(1f);
        Assert.True(p == null);
    }

    [Fact]
    public void CameraZoneSetsThePictureSize()
    {
        GameObject zone = new GameObject("Zone");
        zone.tag = "CameraZone";
        // 60 pixels a unit on a 600-high screen: corners at (280,480) and (580,240).
        Child(zone.transform, "a").transform.position = new Vector3(-2, 3, 0);
        Child(zone.transform, "b").transform.position = new Vector3(3, -1, 0);
        PhotoPopUp p = Open();
        // The width is 580 - 280 = 300 and the height is 480 - 240 = 240, so the fitter gets 300 /
        // 240 = 1.25.
        Assert.Equal(300, p.pic.texture.width);
        Assert.Equal(240, p.pic.texture.height);
        Assert.Equal(1.25f, p.pic.GetComponent<AspectRatioFitter>().aspectRatio, 3);
    }
}
