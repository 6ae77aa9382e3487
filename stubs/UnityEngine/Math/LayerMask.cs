// Stand-in for the Unity engine's API (UnityEngine.LayerMask): a layer bit mask; only Unity's built-in layer names exist.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : System.Array.IndexOf(s_Names, layerName);
        }
    }
}
