// Stand-in for UnityEngine: namespaces the game imports but takes nothing from (each holds only an internal marker so the using lines resolve).
namespace UnityEngine.SceneManagement
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class NamespaceMarker
    {
    }
}
