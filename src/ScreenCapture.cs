/*
 * Renders screenShotCamera into a temporary 1167x1269 render texture while the dated frame sprite
 * and the ps caption are shown. It copies the pixels into a texture, encodes them as PNG, writes
 * the file under Save.path and returns the bytes. Afterwards it puts back the plain frame, the
 * camera's renderTexture target and the previously active render texture.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScreenCapture:MonoBehaviour
{
    public RenderTexture renderTexture;
    public Sprite ramkaWithDate;
    public Sprite ramka;
    public Image ramkaImage;
    public Camera screenShotCamera;
    public Text psText;

    public string ps;

    public static string ScreenShotName()
    {
        // The timestamp has one-second resolution, so two shots in the same second share a name
        // and the later write replaces the earlier file.
        return string.Format("{0}/polyroid_{1}.png", Save.path, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    [ContextMenu("TakeScreenShot")]
    public byte[] ScreenShot()
    {
        ramkaImage.sprite = ramkaWithDate;
        ramkaImage.SetNativeSize();


        psText.text = ps;
        RenderTexture oldRenderTexture = RenderTexture.active;
        RenderTexture tmpRT = new RenderTexture(1167, 1269, 24);
        screenShotCamera.targetTexture = tmpRT;

        Texture2D texture = new Texture2D(1167, 1269, TextureFormat.ARGB32, false);
        screenShotCamera.Render();
        RenderTexture.active = tmpRT;
        texture.ReadPixels(new Rect(0, 0, 1167, 1269), 0, 0);
        RenderTexture.active = oldRenderTexture;
        screenShotCamera.targetTexture = renderTexture;
        DestroyImmediate(tmpRT);

        byte[] png = texture.EncodeToPNG();
        DestroyImmediate(texture);
        string path = ScreenShotName();
        File.WriteAllBytes(path, png);
        ramkaImage.sprite = ramka;
        ramkaImage.SetNativeSize();

        return png;
    }
}
