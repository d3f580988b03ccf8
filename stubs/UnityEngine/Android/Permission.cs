// Stand-in for UnityEngine.Android: the Android runtime-permission API, unused off Android (src only imports the namespace).
namespace UnityEngine.Android
{
    public struct Permission { }
}
