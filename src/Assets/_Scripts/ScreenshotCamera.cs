/*
 * Renders a dedicated camera into its target render texture and saves that texture as a JPEG under
 * persistent storage. TakeScreenshot activates this object, renders once and deactivates it a
 * frame later. SaveScreenShotToFile reads back the camera's target texture, so it shows whatever
 * the last render left there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class ScreenshotCamera : MonoBehaviour
{
    [SerializeField]
    private Camera screenshotCamera;

    public void TakeScreenshot()
    {
        // The object must be active before StartCoroutine, since coroutines cannot start on an
        // inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(Screenshot());
    }
    float[] screenShotMoment = new float[] { 1.02f, 1.08f, 2.15f, 3, 3.15f };
    IEnumerator Screenshot()
    {
        screenshotCamera.Render();
        yield return null;
        // Deactivating after one yielded frame keeps the camera from rendering again until the
        // next request.
        gameObject.SetActive(false);
    }

    public string SaveScreenShotToFile()
    {
        string screenshotPath = Application.persistentDataPath + "/Share";
        if (!Directory.Exists(screenshotPath))
        {
            Directory.CreateDirectory(screenshotPath);
        }
        string fileName = Application.persistentDataPath + "/Share/lastResult.jpg";
        // Each save overwrites the same lastResult.jpg, so only the latest screenshot is kept.
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }
        Debug.Log(fileName);
        Texture2D tex = ConvertRTTTexture2D(screenshotCamera.targetTexture);
        byte[] bytes = tex.EncodeToJPG(100);
        File.WriteAllBytes(fileName, bytes);
        // The readback texture is only needed for encoding, so it is destroyed here.
        Destroy(tex);

        return fileName;
    }

    Texture2D ConvertRTTTexture2D(RenderTexture rTex)
    {
        Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render texture, so rTex must be made active first.
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        return tex;
    }

}
