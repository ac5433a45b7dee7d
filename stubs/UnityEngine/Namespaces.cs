// Part of the stand-in for the Unity engine: namespaces the game imports without using any of their types
// (a namespace only exists in an assembly that holds a type, hence the one empty class in each).
namespace UnityEngine.Video
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder
    {
    }
}
