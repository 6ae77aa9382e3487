// Stand-in for the spine-unity runtime's namespace: the game imports Spine.Unity but names nothing in it.
namespace Spine.Unity
{
    internal static class NamespaceMarker
    {
    }
}
