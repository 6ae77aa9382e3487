using UnityEngine;

/// <summary>
/// Small helpers on RectTransform used by the page views.
/// </summary>
public static class RectTransformExtensions
{
    public static void SetAnchoredPosY(this RectTransform rectTransform, float y)
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
    }
}
