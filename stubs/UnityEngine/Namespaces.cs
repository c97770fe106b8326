// Stand-in for the engine namespaces src imports but takes nothing from:
// UnityEngine.Networking and UnityEngine.SocialPlatforms. An empty namespace does not reach
// another assembly's metadata, so each holds one internal marker type to make the using compile.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
