using UnityEngine.EventSystems;

/// <summary>
/// Input helpers of the game.
/// </summary>
public static class InputUtil
{
    /// <summary>
    /// True while the pointer is over a UI element, so taps meant for the UI are not taken as
    /// taps on the scene.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }
}
