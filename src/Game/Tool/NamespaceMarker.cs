// The project's namespace Game.Tool, imported by BeachWipeTool and FoamCleanTool; it holds nothing used here.
namespace Game.Tool
{
    internal static class NamespaceMarker
    {
    }
}
