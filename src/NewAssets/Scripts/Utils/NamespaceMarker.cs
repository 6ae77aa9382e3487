// The project's namespace NewAssets.Scripts.Utils, imported by CommonUIManager and ShowTimeView; it holds nothing used here.
namespace NewAssets.Scripts.Utils
{
    internal static class NamespaceMarker
    {
    }
}
