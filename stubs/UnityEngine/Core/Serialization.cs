// Stand-in for Unity's serializer: the empty values it gives serialized fields, and the field copy that Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const int MaxDepth = 7;
        static readonly Assembly stubAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] found;
            if (fieldCache.TryGetValue(type, out found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !EngineCore.IsCoreBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(EngineCore.AllInstance))
                    if (!f.IsLiteral && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
            found = list.ToArray();
            fieldCache[type] = found;
            return found;
        }

        static bool IsStub(FieldInfo f) { return f.DeclaringType.Assembly == stubAssembly; }

        /// Unity serializes a game script's field when it is public or [SerializeField] and not readonly.
        static bool IsSerializedGameField(FieldInfo f)
        {
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static bool IsUnityObject(Type t) { return typeof(Object).IsAssignableFrom(t); }

        static bool IsSerializableClass(Type t)
        {
            if (!t.IsClass || t.IsArray || t.IsAbstract || t.IsGenericType || IsUnityObject(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// Unity's own serializable data classes (not UnityEngine.Object).
        static bool IsUnityDataClass(Type t)
        {
            if (!t.IsClass || t.IsArray || t.IsAbstract || t.Assembly != stubAssembly || IsUnityObject(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.Namespace == "UnityEngine";
        }

        static bool IsListType(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (IsUnityObject(t)) return true;
            return IsSerializableClass(t) || IsUnityDataClass(t);
        }

        static object EmptyValueFor(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType()) ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (IsListType(t))
                return IsSerializableElement(t.GetGenericArguments()[0]) ? Activator.CreateInstance(t) : null;
            if (t.Namespace == "UnityEngine" && (t.Name == "AnimationCurve" || t.Name == "Gradient") && IsUnityDataClass(t))
                return Activator.CreateInstance(t);
            if (IsSerializableClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return null;
        }

        /// Gives null serialized fields of a game script (arrays, lists, strings, curves, [Serializable] classes) empty values, as Unity's deserialization does.
        internal static void FillDefaults(object obj)
        {
            FillDefaults(obj, 0, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        static void FillDefaults(object obj, int depth, HashSet<object> visited)
        {
            if (!visited.Add(obj)) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (IsStub(f) || !IsSerializedGameField(f)) continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    v = EmptyValueFor(f.FieldType);
                    if (v == null) continue;
                    f.SetValue(obj, v);
                }
                if (depth < MaxDepth && IsSerializableClass(f.FieldType)) FillDefaults(v, depth + 1, visited);
            }
        }

        /// Copies the serialized state of src into dst: game fields as Unity serializes them, every field of Unity's own (stand-in) types.
        /// References to objects in map (the copied hierarchy) point at their copies.
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                bool stub = IsStub(f);
                if (!stub && !IsSerializedGameField(f)) continue;
                bool ok;
                object v = CopyValue(f.GetValue(src), f.FieldType, map, depth, stub, out ok);
                if (ok) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Type t, Dictionary<object, object> map, int depth, bool stub, out bool ok)
        {
            ok = true;
            if (IsUnityObject(t))
            {
                object mapped;
                return v != null && map.TryGetValue(v, out mapped) ? mapped : v;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return v;
            if (t.IsArray && t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType()))
            {
                if (v == null) return null;
                Type et = t.GetElementType();
                Array a = (Array)v;
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1, stub, out _), i);
                return copy;
            }
            if (IsListType(t) && IsSerializableElement(t.GetGenericArguments()[0]))
            {
                if (v == null) return null;
                Type et = t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, et, map, depth + 1, stub, out _));
                return list;
            }
            if (IsSerializableClass(t) || IsUnityDataClass(t))
            {
                if (v == null || depth >= MaxDepth) return null;
                object copy = EngineCore.CreateObject(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            if (stub && v is IDictionary && t.IsGenericType && !t.IsInterface)
            {
                Type[] args = v.GetType().IsGenericType ? v.GetType().GetGenericArguments() : null;
                if (args == null || args.Length != 2) { ok = false; return null; }
                IDictionary copy = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in (IDictionary)v) copy[e.Key] = CopyValue(e.Value, args[1], map, depth + 1, true, out _);
                return copy;
            }
            ok = false;
            return null;
        }
    }
}
