// Stand-in for the UnityProto namespace: the game imports it but names nothing in it.
namespace UnityProto
{
    internal static class NamespaceMarker
    {
    }
}
