// Stand-in for Unity's scene/prefab deserialization of unset engine references: blank objects named after the fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Assembly Engine = typeof(Object).Assembly;

        // Each null serialized field of an engine type on the project's components gets a blank object;
        // arrays and lists of engine types become empty.
        internal static void Fill(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => b.GetType().Assembly != Engine).ToList())
            {
                for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(b) == null)
                        {
                            // In Unity an unassigned reference field stays null or compares equal
                            // to null, whereas here it gets a live object (a child GameObject of
                            // the owner, or an asset named after the field), so a null check on it
                            // sees an object.
                            object blank = Blank(f.FieldType, f.Name, b.transform);
                            if (blank != null)
                            {
                                f.SetValue(b, blank);
                            }
                        }
                    }
                }
            }
        }

        static bool IsEngine(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == Engine;

        static object Blank(Type type, string name, Transform owner)
        {
            if (type.IsArray && IsEngine(type.GetElementType()))
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && IsEngine(type.GetGenericArguments()[0]))
            {
                return Activator.CreateInstance(type);
            }
            if (!IsEngine(type))
            {
                return null;
            }
            Type concrete = type.IsAbstract ? Engine.GetTypes().First(c => !c.IsAbstract && type.IsAssignableFrom(c)) : type;
            if (!typeof(Component).IsAssignableFrom(concrete) && concrete != typeof(GameObject))
            {
                ConstructorInfo ctor = concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .OrderBy(c => c.GetParameters().Length).First();
                var asset = (Object)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                asset.name = name;
                return asset;
            }
            var go = new GameObject(name, concrete == typeof(RectTransform) ? new[] { concrete } : Type.EmptyTypes);
            go.transform.SetParent(owner, false);
            if (concrete == typeof(GameObject))
            {
                return go;
            }
            return typeof(Transform).IsAssignableFrom(concrete) ? go.transform : go.AddComponent(concrete);
        }
    }
}
