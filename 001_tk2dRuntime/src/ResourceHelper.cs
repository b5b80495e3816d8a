/// <summary>
/// Phrase keys of the resource names, e.g. "#Scrap".
/// </summary>
public static class ResourceHelper
{
    public static string GetResourceName(ResourceType type)
    {
        return "#" + type.ToString();
    }
}
