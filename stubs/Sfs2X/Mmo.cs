// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X.Requests.Mmo): src imports the namespace but uses none of its requests.
namespace Sfs2X.Requests.Mmo
{
    internal static class MmoRequests
    {
    }
}
