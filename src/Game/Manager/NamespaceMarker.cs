// The project's namespace Game.Manager, imported by BeachWipeTool and FoamCleanTool; it holds nothing used here.
namespace Game.Manager
{
    internal static class NamespaceMarker
    {
    }
}
