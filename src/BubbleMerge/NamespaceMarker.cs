// The project's namespace BubbleMerge, imported by LaunchManager and UIManager; it holds nothing used here.
namespace BubbleMerge
{
    internal static class NamespaceMarker
    {
    }
}
