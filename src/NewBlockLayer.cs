using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen colour layer that covers the game and blocks its input while an interstitial is
/// shown.
/// </summary>
public class NewBlockLayer : MonoBehaviour
{
    private static NewBlockLayer m_instance;

    private Image m_image;

    /// <summary>
    /// Puts the layer up (or recolours the one already up) and calls onShown at the end of the
    /// frame, once it is on screen. With keepOnLoad the layer survives scene loads.
    /// </summary>
    public static void Show(Color color, bool keepOnLoad, Action onShown)
    {
        if (!m_instance)
        {
            var go = new GameObject("NewBlockLayer");
            var canvas = go.AddComponent<Canvas>();
            canvas.sortingOrder = short.MaxValue;
            m_instance = go.AddComponent<NewBlockLayer>();

            var imageGo = new GameObject("Block");
            imageGo.transform.SetParent(go.transform, false);
            m_instance.m_image = imageGo.AddComponent<Image>();
            m_instance.m_image.rectTransform.anchoredPosition = Vector2.zero;
            m_instance.m_image.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
        if (keepOnLoad)
        {
            DontDestroyOnLoad(m_instance.gameObject);
        }
        m_instance.m_image.color = color;
        m_instance.StartCoroutine(m_instance.CallWhenShown(onShown));
    }

    /// <summary>
    /// Takes the layer away after delay seconds (at once for 0); nothing happens when none is up.
    /// </summary>
    public static void Remove(float delay = 0f)
    {
        if (!m_instance)
        {
            return;
        }
        var layer = m_instance;
        m_instance = null;
        if (delay > 0)
        {
            layer.StartCoroutine(layer.DestroyLater(delay));
        }
        else
        {
            Destroy(layer.gameObject);
        }
    }

    IEnumerator CallWhenShown(Action onShown)
    {
        yield return new WaitForEndOfFrame();
        if (onShown != null)
        {
            onShown();
        }
    }

    IEnumerator DestroyLater(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
