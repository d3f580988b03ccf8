// Stand-in for the SenseGlove C# managers (SGCoreCs.Managers), which src names only in using directives: the namespace, empty.
namespace SGCoreCs.Managers
{
    internal static class NamespaceAnchor { }
}
