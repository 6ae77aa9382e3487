namespace NewAssets.Scripts.Utils
{
    /// <summary>
    /// The project's namespace NewAssets.Scripts.Utils, imported by CommonUIManager and ShowTimeView;
    /// it holds nothing used here.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
