// Stand-in for the Unity engine (UnityEngine core module): type skeleton, filled in by the other files of this folder.
using System;

namespace UnityEngine
{
    public partial class Object { }
    public partial class Component : Object { }
    public partial class Behaviour : Component { }
    public partial class MonoBehaviour : Behaviour { }
    public sealed partial class GameObject : Object { }
    public partial class Transform : Component { }
    public sealed partial class RectTransform : Transform { }
    public partial class ScriptableObject : Object { }
    public partial class Sprite : Object { }
    public partial class Texture : Object { }
    public sealed partial class Texture2D : Texture { }
    public sealed partial class AudioClip : Object { }
    public partial struct Vector2 { }
    public partial struct Vector3 { }
    public partial struct Quaternion { }
    public partial struct Color { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped here, while Unity's HeaderAttribute keeps it in its public header
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
