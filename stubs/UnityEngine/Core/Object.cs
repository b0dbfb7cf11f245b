// Stand-in for Unity's UnityEngine.Object: names, instance ids, Instantiate/Destroy/Find, fake-null comparison; plus the core attributes and enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal readonly int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyQueued;
        [NonSerialized] string objectName = "";

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value ?? ""; }

        public int GetInstanceID() { return instanceId; }

        internal bool IsAlive { get { return !destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original)
        {
            return EngineCore.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineCore.Instantiate(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineCore.Instantiate(original, null, null);
        }

        public static void Destroy(Object obj) { EngineCore.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineCore.Destroy(obj, t); }
        public static void DestroyObject(Object obj) { EngineCore.Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { EngineCore.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { EngineCore.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineCore.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target) { EngineCore.DontDestroyOnLoad(target); }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = EngineCore.FindObjectsOfType(type, true);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type) { return EngineCore.FindObjectsOfType(type, false); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = EngineCore.FindObjectsOfType(typeof(T), false);
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }
    }

    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum Space { World = 0, Self = 1 }

    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
        public string componentMenu { get; private set; }
        public int componentOrder { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3;
        }
    }
}
