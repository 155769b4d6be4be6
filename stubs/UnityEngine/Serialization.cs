// Stand-in for the Unity engine: what Object.Instantiate copies. A script's serialized fields
// (public, or marked SerializeField) are copied, arrays, lists and [Serializable] classes deeply;
// the engine's own components copy all their fields. References to objects inside the copied
// tree point to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    static class Serialization
    {
        internal static void copyFields(object source, object target, Dictionary<Object, Object> map)
        {
            bool engineType = source.GetType().Namespace != null && source.GetType().Namespace.StartsWith("UnityEngine");
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !serialized(f)) continue;
                    f.SetValue(target, copy(f.GetValue(source), map));
                }
            }
            if (source is Behaviour) ((Behaviour)target).enabled = ((Behaviour)source).enabled;
        }

        static bool serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
            return !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        static object copy(object value, Dictionary<Object, Object> map)
        {
            // A null field stays null here, while Unity's serializer fills a null [Serializable]
            // class field with a new instance.
            if (value == null) return null;
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array made = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) made.SetValue(copy(source.GetValue(i), map), i);
                return made;
            }
            if (value is IList && type.IsGenericType)
            {
                IList made = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) made.Add(copy(item, map));
                return made;
            }
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object made = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (serialized(f) || type.Namespace != null && type.Namespace.StartsWith("UnityEngine")) f.SetValue(made, copy(f.GetValue(value), map));
                return made;
            }
            // Anything else, such as a Dictionary or a class without [Serializable], stays shared
            // with the source; Unity does not serialize such fields, so its clone gets their
            // initial values.
            return value;
        }
    }
}
