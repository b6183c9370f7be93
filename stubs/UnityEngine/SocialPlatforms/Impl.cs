// Stand-in for the Unity engine: the UnityEngine.SocialPlatforms.Impl namespace (imported by src/Scenes.cs; nothing in it is used).
namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class Placeholder
    {
    }
}
