// Stand-in for the publisher SDK's enums (SkuType, AdShowLocation) passed into PluginManager calls.
public enum SkuType
{
    Managed
}

public enum AdShowLocation
{
    BackFrom
}
