// Stand-in for UnityEngine.Scripting: the Preserve attribute (keeps code from being stripped; nothing to do here).
using System;

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PreserveAttribute : Attribute { }
}
