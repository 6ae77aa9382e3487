/*
 * Takes a screenshot of the screen, shows it in a popup, and offers saving it to the device photos
 * or sharing it by Facebook, Twitter or email through PluginManager. The Start coroutine hides the
 * popup and changes the canvas for the capture, reads the frame into a texture, and restores
 * everything. It then plays a white flash, encodes the image as JPEG and writes it to disk. The
 * share buttons need the file path that this sequence produces last. Plugin result events are
 * subscribed only while the component is enabled on iOS or Android.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.IO;

public class PhotoPopUp : MonoBehaviour
{
    public Image mask;
    public Transform container;
    public RawImage pic;
    public GameObject logoPrefab;
    public GameObject bgObj;
    private byte[] m_bytes;
    private string m_tempPath;
    private Rect m_rect;

    private IEnumerator Start()
    {
        Messenger.DispatchEvent("EVENT_POPUP");

        // The capture rect covers the whole screen from the bottom-left corner, and the picture
        // and background keep its aspect ratio.
        m_rect = new Rect(0f,0,Screen.width, Screen.height);
        Debug.LogError("W:" + Screen.width + "\nH:" + Screen.height);
        pic.GetComponent<AspectRatioFitter>().aspectRatio =  m_rect.width / m_rect.height;
        bgObj.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;
        // Scaled to zero so the popup itself does not appear in the screenshot.
        transform.localScale = Vector3.zero;
        var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        var planeDistance = canvas.planeDistance;
        // planeDistance affects only a Screen Space - Camera canvas; the old value is restored
        // after the capture.
        canvas.planeDistance = 10000;
        // DontRequireReceiver makes the message a no-op when no script on the canvas handles it.
        canvas.SendMessage("OnCameraStart",SendMessageOptions.DontRequireReceiver);

        GameObject logo = GameObject.Instantiate(logoPrefab);
        logo.transform.position = new Vector3(3000,1000,0);

        // ReadPixels reads the rendered frame, so the capture waits until rendering has finished;
        // two frames let the changes above and the logo render first.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        var texture = Capture();
        if (logo)
        {
            Destroy(logo.gameObject);
        }
        yield return new WaitForEndOfFrame();
        transform.localScale = Vector3.one;
        canvas.planeDistance = planeDistance;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);

        GameObject go = new GameObject("__temp");
        Image flash = go.AddComponent<Image>();
        // A default Image is white, so this large square acts as a flash that fades after 0.25
        // seconds and then destroys itself.
        flash.rectTransform.sizeDelta = new Vector2(2048,2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        flash.DOFade(0,0.75f).SetDelay(0.25f).OnComplete(() => { Destroy(go);});

        yield return new WaitForSeconds(0.1f);
        pic.texture = texture; 

        yield return new WaitForSeconds(0.1f);
        // Saved as JPG at quality 90.
        m_bytes = texture.EncodeToJPG(90);
        // m_tempPath stays null until here, so the share buttons ignore clicks for the whole
        // capture sequence.
        m_tempPath = SaveToLocal();
    }

    private void OnEnable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // These subscriptions pair with the removals in OnDisable; disabling the component in
            // OnClickClose unhooks them before destruction.
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }
    }

    private void OnDisable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }

    void OnShareDidSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
    }

    void OnShareDidFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
    }

    void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Saved succesfully.");
    }

    private Texture2D Capture()
    {
        // RGB24 drops alpha; the texture size equals the screen size set in Start.
        Texture2D tex = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(m_rect, 0, 0, false);
        tex.Apply();
        return tex;
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
            this.enabled = false;
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            // The mask fade starts at 0.4 seconds, so the object is destroyed about 0.65 seconds
            // after the click.
            mask.DOFade(0, 0.25f).SetDelay(0.4f).OnComplete(() => { Destroy(gameObject); });
        }
    }

    public void OnClickDown()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // Assignment replaces any earlier permission handler. On denial, or before the JPEG
        // exists, only Android shows the failure message here.
        PluginManager.Instance.OnPermissionAction = (bool value, string msg) =>
        {
            if (value && m_bytes != null)
            {
                PluginManager.Instance.sharePlugin.SaveImage("Summer Beach Adventure", m_bytes, m_bytes.Length);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                OnImageSaveFailed();
            }
        };
        PluginManager.Instance.RequestPermission();
    }

    public void OnClickFB()
    {
        if (this.enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToFacebook(string.Empty, m_tempPath);
        }
    }

    public void OnClickTwitter()
    {
        if (this.enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToTwitter("Glitter photo booth selfie fun here to invite you to come!", m_tempPath);
        }
    }

    public void OnClickEmail()
    {
        if (this.enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToEmail("Glitter Eyeshadow Photo Booth Day", "Come to join us have fun at the photo booth day!", m_tempPath);
        }
    }

    private string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // Takes the last folder ("Assets", or the player's "_Data" folder) off dataPath,
                // putting the file in the project or player root.
                string path = Path.GetDirectoryName(Application.dataPath) + "/screenshot.jpg";
                File.WriteAllBytes(path, m_bytes);
                return path;
            }
            else
            {
                string path = Application.persistentDataPath + "/screenshot.jpg";
                File.WriteAllBytes(path, m_bytes);
                return path;
            }
        }
        // Returns null when nothing has been encoded; both branches overwrite the same file name
        // each time.
        return null;
    }

    private void OnDestroy()
    {
        // A Texture2D created at runtime is not freed with the object, so the captured texture is
        // destroyed explicitly.
        Destroy(pic.texture);
        m_bytes = null;
    }
}
