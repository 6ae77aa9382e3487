namespace BubbleMerge
{
    /// <summary>
    /// The project's namespace BubbleMerge, imported by LaunchManager and UIManager; it holds nothing
    /// used here.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
