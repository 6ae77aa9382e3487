namespace Game.Tool
{
    /// <summary>
    /// The project's namespace Game.Tool, imported by BeachWipeTool and FoamCleanTool; it holds nothing
    /// used here.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
