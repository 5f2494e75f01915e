// Stand-in for UnityEngine.SocialPlatforms: the namespace a script imports; nothing in it is used.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}
