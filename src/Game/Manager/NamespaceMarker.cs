namespace Game.Manager
{
    /// <summary>
    /// The project's namespace Game.Manager, imported by BeachWipeTool and FoamCleanTool; it holds
    /// nothing used here.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
