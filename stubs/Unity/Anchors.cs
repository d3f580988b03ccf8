// Stand-in for Unity packages that src names only in using directives (XR Core Utilities, WebRTC, a teleportation package): their namespaces, empty.
namespace Unity.XR.CoreUtils
{
    internal static class NamespaceAnchor { }
}

namespace Unity.WebRTC
{
    internal static class NamespaceAnchor { }
}

namespace Unity.TeleportationSystem
{
    internal static class NamespaceAnchor { }
}
