using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen every scene change instantiates (Resources "Loading" / "Loading2"): it loads
/// nextScene.
/// </summary>
public class Loading : MonoBehaviour
{
    /// <summary>
    /// The loading screen on display, null when there is none.
    /// </summary>
    public static Loading current;

    public string nextScene;
    public float delay;
    /// <summary>
    /// When true the progress runs at least minShowTime even if the scene loads sooner; the
    /// launch loader turns it off because its splash has already been shown.
    /// </summary>
    public bool showLoadingAlways = true;
    public float minShowTime = 1f;

    public bool loadingProgressIsEnd;

    public event Action<Loading> OnLoadEnd;
    public event Action<Loading> OnRemoved;

    private bool m_removed;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    // Runs a frame after Instantiate, once the caller has set nextScene and delay.
    IEnumerator Start()
    {
        if (string.IsNullOrEmpty(nextScene))
        {
            Debug.LogError("Loading: no nextScene to load.");
            Remove();
            yield break;
        }
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        var startTime = Time.time;
        yield return SceneManager.LoadSceneAsync(nextScene);
        if (showLoadingAlways && Time.time - startTime < minShowTime)
        {
            yield return new WaitForSeconds(minShowTime - (Time.time - startTime));
        }
        loadingProgressIsEnd = true;
        if (OnLoadEnd != null)
        {
            OnLoadEnd(this);
        }
    }

    /// <summary>
    /// Takes the screen away; the new page starts from OnRemoved.
    /// </summary>
    public void Remove()
    {
        if (m_removed)
        {
            return;
        }
        m_removed = true;
        Destroy(gameObject);
        if (current == this)
        {
            current = null;
        }
        if (OnRemoved != null)
        {
            OnRemoved(this);
        }
    }

    void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
