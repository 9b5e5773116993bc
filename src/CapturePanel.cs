/*
 * Captures the screen into a texture, shows it on a UI texture and, outside the editor, saves it
 * as a PNG and passes it to an Android send intent. A click on the save button runs
 * ShareScreenshot, which starts ShareScreenshotProc. That coroutine waits for Capture to finish
 * and then reads the shared _texture2D field that Capture filled. The isProcessing flag stops
 * another share from starting while the save and the intent are still running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class CapturePanel : MonoBehaviour
{
    public UITexture _texture;
    private Texture2D _texture2D;
    public UIButton saveButton;
    private bool isProcessing = false;

    private void Awake()
    {
		// The delegate finds ShareScreenshot by its name as a string, so renaming that method
		// breaks the button.
		saveButton.onClick.Add(new EventDelegate(this, "ShareScreenshot"));
    }

    private void saveInLocalStorage()
    {
        byte[] bytes = _texture2D.EncodeToPNG();
        string ImgPath = ScreenShotName();
        File.WriteAllBytes(ImgPath, bytes);
    }

    public static string ScreenShotName()
    {
        System.Text.StringBuilder _name = new System.Text.StringBuilder();
        // The timestamp goes down only to the second, so two saves within the same second get the
        // same path, and WriteAllBytes overwrites the first file.
        _name.AppendFormat("{0}/screenshots/Hero_{1}.png", Application.dataPath, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        return _name.ToString();
    }

    public void ShareScreenshot()
    {
        string context = "Soul Rage Screenshot\nLink : https://play.google.com/store/apps/details?id=com.example.shooting";

        if (!isProcessing)
        {
            // The coroutine is started by its string name, so that name must match the private
            // method below.
            StartCoroutine("ShareScreenshotProc", context);
        }
    }
    private IEnumerator Capture()
    {

        // ReadPixels copies the current render target, so it must wait until the frame has
        // finished rendering; reading earlier would copy a partial frame.
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);

        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);

        tex.Apply();

        // The previous capture is destroyed before it is replaced, so repeated shares do not pile
        // up textures.
        if (_texture2D != null) Destroy(_texture2D);
        _texture2D = tex;

        // Refresh Image to texture UI
        if (_texture2D != null && _texture != null)
        {
            _texture.mainTexture = _texture2D;
        }
    }

    private IEnumerator ShareScreenshotProc(string context)
    {
        yield return StartCoroutine("Capture");

        // The flag is raised only after Capture returns, so it guards the encode, write and intent
        // steps.
        if (_texture2D == null)
            yield break;

        isProcessing = true;
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        byte[] dataToSave = _texture2D.EncodeToPNG();

        // The file goes to the per-app persistent folder and is named by the timestamp, again down
        // to the second.
        string destination = System.IO.Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");

        System.IO.File.WriteAllBytes(destination, dataToSave);

        // The Android Java bridge exists only on the device, so the editor just writes the file
        // and stops.
        if (!Application.isEditor)
        {
            // block to open the file and share it ------------START
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), context);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SoulRage");

            // MIME of the file
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
            // block to open the file and share it ------------END
        }

        // The flag is cleared only after the intent has been started, which lets the next click
        // begin a new share.
        isProcessing = false;
        guiTexture.enabled = true;
    }
}
