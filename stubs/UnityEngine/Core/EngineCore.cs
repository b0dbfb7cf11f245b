// Stand-in for Unity's engine internals: the registry of live objects, message dispatch by reflection, the activation rules, coroutines, Invoke timers and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineCore
    {
        internal const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<DestroyEntry> destroys = new List<DestroyEntry>();

        internal enum Phase { Idle, Start, Update, Coroutines, LateUpdate, GUI, EndOfFrame, Destroy }
        internal static bool inStep;
        internal static Phase phase = Phase.Idle;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        internal sealed class DestroyEntry
        {
            public Object obj;
            public double due;
        }

        // ---- registry ----
        internal static void RegisterGameObject(GameObject go) { gameObjects.Add(go); }
        internal static void RegisterScriptable(ScriptableObject so) { scriptables.Add(so); }

        /// Removes by reference: Object.Equals treats two destroyed objects as equal, as Unity's does.
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static List<GameObject> SceneObjectsSnapshot()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in gameObjects)
                if (!go.destroyed && go.InScene) list.Add(go);
            return list;
        }

        internal static bool IsCoreBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform);
        }

        static void Preorder(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.transformComponent.children.ToArray()) Preorder(c.gameObject, list);
        }

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Preorder(root, list);
            return list;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methodCache.TryGetValue((type, name), out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        static MethodInfo Pick(MethodInfo[] methods, object value, out object[] args)
        {
            MethodInfo zero = null, one = null;
            object converted = value;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; continue; }
                if (one != null) continue;
                Type pt = ps[0].ParameterType;
                if (value == null || pt.IsInstanceOfType(value)) one = m;
                else if (pt.IsPrimitive && value is IConvertible && value.GetType().IsPrimitive)
                {
                    try { converted = Convert.ChangeType(value, pt); one = m; } catch (Exception) { }
                }
            }
            if (one != null && value != null) { args = new object[] { converted }; return one; }
            if (zero != null) { args = Array.Empty<object>(); return zero; }
            if (one != null)
            {
                Type pt = one.GetParameters()[0].ParameterType;
                args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
                return one;
            }
            args = null;
            return null;
        }

        static object InvokeMethod(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// Calls a message on one object (found by reflection, any visibility, inherited too); an IEnumerator result runs as a coroutine.
        internal static bool Call(Object target, string name, object value = null)
        {
            object[] args;
            MethodInfo m = Pick(Methods(target.GetType(), name), value, out args);
            if (m == null) return false;
            object r = InvokeMethod(target, m, args);
            IEnumerator e = r as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (e != null && mb != null) StartCoroutine(mb, e, null);
            return true;
        }

        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Call(c, name, value);
            return received;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
        {
            List<MethodInfo> candidates = new List<MethodInfo>();
            foreach (MethodInfo m in Methods(mb.GetType(), name))
                if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) candidates.Add(m);
            object[] args;
            MethodInfo pick = Pick(candidates.ToArray(), value, out args);
            return pick == null ? null : InvokeMethod(mb, pick, args) as IEnumerator;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            Type found;
            if (typeCache.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && (t.Name == name || t.FullName == name)) { found = t; break; }
                if (found != null) break;
            }
            if (found != null) typeCache[name] = found;
            return found;
        }

        // ---- activation ----
        /// Brings every object under root in line with its state: Awake/OnEnable when it becomes active in the scene, OnDisable when it stops.
        internal static void RefreshActive(GameObject root)
        {
            if ((object)root == null || root.destroyed) return;
            foreach (GameObject go in Hierarchy(root))
            {
                if (go.destroyed) continue;
                bool want = !go.constructing && go.activeInHierarchy && go.InScene;
                if (want == go.isLive) continue;
                go.isLive = want;
                foreach (Component c in go.components.ToArray())
                {
                    if (go.isLive != want || go.destroyed) break;
                    if (want) Wake(c); else Sleep(c);
                }
            }
        }

        static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (c.destroyed || b == null) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || !mb.owner.isLive) return;
            }
            if (b.enabledFlag && !b.enableCalled) Enable(b);
        }

        static void Enable(Behaviour b)
        {
            b.enableCalled = true;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null) return;
            if (!mb.started) pendingStart.Add(mb);
            Call(mb, "OnEnable");
        }

        static void Disable(Behaviour b)
        {
            b.enableCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }

        static void Sleep(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            if (b.enableCalled) Disable(b);
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null) StopCoroutines(mb, co => true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || (object)b.owner == null || !b.owner.isLive) return;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && !mb.awoken) return;
            if (b.enabledFlag && !b.enableCalled) Enable(b);
            else if (!b.enabledFlag && b.enableCalled) Disable(b);
        }

        // ---- components and scriptable objects ----
        internal static object CreateObject(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        internal static Component AddComponent(GameObject go, Type t)
        {
            if ((object)go == null || go.destroyed) return null;
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t == typeof(Transform))
            {
                Debug.LogError("AddComponent asking for invalid type " + (t == null ? "null" : t.FullName));
                return null;
            }
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            Component c;
            try
            {
                c = (Component)CreateObject(t);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.owner = go;
            go.components.Add(c);
            components.Add(c);
            Serialization.FillDefaults(c);
            if (go.isLive) Wake(c);
            return c;
        }

        internal static ScriptableObject CreateScriptable(Type t)
        {
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract)
            {
                Debug.LogError("Instance of " + (t == null ? "null" : t.Name) + " couldn't be created.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)CreateObject(t);
            Serialization.FillDefaults(so);
            WakeScriptable(so);
            return so;
        }

        internal static void WakeScriptable(ScriptableObject so)
        {
            Call(so, "Awake");
            if (so.destroyed) return;
            so.enableCalled = true;
            Call(so, "OnEnable");
        }

        // ---- finding ----
        internal static Object[] FindObjectsOfType(Type type, bool firstOnly)
        {
            List<Object> list = new List<Object>();
            if (type == null) return list.ToArray();
            if (type.IsAssignableFrom(typeof(GameObject)))
                foreach (GameObject go in gameObjects)
                    if (!go.destroyed && go.activeInHierarchy && go.InScene)
                    {
                        list.Add(go);
                        if (firstOnly) return list.ToArray();
                    }
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c) && c.owner.activeInHierarchy && c.owner.InScene)
                {
                    list.Add(c);
                    if (firstOnly) return list.ToArray();
                }
            foreach (ScriptableObject so in scriptables)
                if (!so.destroyed && type.IsInstanceOfType(so))
                {
                    list.Add(so);
                    if (firstOnly) return list.ToArray();
                }
            return list.ToArray();
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if ((object)srcRoot == null && original is Component) srcRoot = ((Component)original).owner;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if ((object)srcRoot == null)
            {
                Object copy = (Object)CreateObject(original.GetType());
                map[original] = copy;
                Serialization.CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                ScriptableObject so = copy as ScriptableObject;
                if ((object)so != null)
                {
                    Serialization.FillDefaults(so);
                    WakeScriptable(so);
                }
                return copy;
            }

            List<GameObject> sources = Hierarchy(srcRoot);
            List<GameObject> clones = new List<GameObject>();
            foreach (GameObject g in sources)
            {
                GameObject ng = new GameObject(g.name, true);
                ng.tag = g.tag;
                ng.layer = g.layer;
                ng.activeSelfFlag = g.activeSelfFlag;
                ng.hideFlags = g.hideFlags;
                map[g] = ng;
                map[g.transformComponent] = ng.transformComponent;
                Transform st = g.transformComponent, nt = ng.transformComponent;
                if ((object)g != srcRoot)
                {
                    nt.parentTransform = (Transform)map[st.parentTransform];
                    nt.parentTransform.children.Add(nt);
                }
                nt.localPosition = st.localPosition;
                nt.localRotation = st.localRotation;
                nt.localScale = st.localScale;
                clones.Add(ng);
            }
            GameObject root = clones[0];
            root.name = srcRoot.name + "(Clone)";
            if (position.HasValue)
            {
                root.transformComponent.localPosition = position.Value;
                root.transformComponent.localRotation = rotation ?? Quaternion.identity;
            }
            else
            {
                root.transformComponent.localPosition = srcRoot.transformComponent.position;
                root.transformComponent.localRotation = srcRoot.transformComponent.rotation;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            for (int i = 0; i < sources.Count; i++)
                foreach (Component c in sources[i].components)
                {
                    if (c is Transform || c.destroyed) continue;
                    Component nc = (Component)CreateObject(c.GetType());
                    nc.owner = clones[i];
                    clones[i].components.Add(nc);
                    components.Add(nc);
                    map[c] = nc;
                    pairs.Add(new KeyValuePair<Component, Component>(c, nc));
                }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Serialization.CopyFields(p.Key, p.Value, map, 0);
                Behaviour b = p.Key as Behaviour;
                if ((object)b != null) ((Behaviour)p.Value).enabledFlag = b.enabledFlag;
                p.Value.hideFlags = p.Key.hideFlags;
                Serialization.FillDefaults(p.Value);
            }
            foreach (GameObject ng in clones) ng.constructing = false;
            RefreshActive(root);
            return (Object)map[original];
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (t <= 0f) obj.destroyQueued = true;
            destroys.Add(new DestroyEntry { obj = obj, due = Time.timeD + Math.Max(0f, t) });
        }

        internal static void RunDestroys()
        {
            List<DestroyEntry> due = destroys.FindAll(d => Time.timeD >= d.due);
            destroys.RemoveAll(d => Time.timeD >= d.due);
            foreach (DestroyEntry d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject) DestroyGameObject((GameObject)obj);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component) DestroyComponent((Component)obj);
            else if (obj is ScriptableObject)
            {
                ScriptableObject so = (ScriptableObject)obj;
                if (so.enableCalled)
                {
                    so.enableCalled = false;
                    Call(so, "OnDisable");
                }
                Call(so, "OnDestroy");
                so.destroyed = true;
                RemoveRef(scriptables, so);
            }
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = Hierarchy(root);
            foreach (GameObject go in all) go.isLive = false;
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray()) Sleep(c);
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components) { c.destroyed = true; RemoveRef(components, c); }
                go.destroyed = true;
                RemoveRef(gameObjects, go);
            }
            Transform t = root.transformComponent;
            if (t.parentTransform != null) RemoveRef(t.parentTransform.children, t);
            t.parentTransform = null;
        }

        static void DestroyComponent(Component c)
        {
            Sleep(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && mb.awoken) Call(mb, "OnDestroy");
            c.destroyed = true;
            if ((object)c.owner != null) RemoveRef(c.owner.components, c);
            RemoveRef(components, c);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).owner;
            if ((object)go == null) return;
            go.transformComponent.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            if (!OwnerAlive(co))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static bool OwnerAlive(Coroutine co)
        {
            MonoBehaviour mb = co.owner;
            return !mb.destroyed && (object)mb.owner != null && mb.owner.isLive;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.done) return;
                if (!OwnerAlive(co)) { Kill(co); return; }
                co.wait = Coroutine.Wait.None;
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                object y = co.routine.Current;
                if (y == null) { WaitFrame(co); return; }
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.readyTime = Time.timeD + ws.seconds;
                    co.readyFrame = Time.frames + 1;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    co.wait = Coroutine.Wait.EndOfFrame;
                    co.readyFrame = inStep && phase < Phase.EndOfFrame ? Time.frames : Time.frames + 1;
                    return;
                }
                Coroutine target = y as Coroutine;
                IEnumerator nested = y as IEnumerator;
                if (target == null && nested != null)
                {
                    target = new Coroutine { owner = co.owner, routine = nested };
                    co.nestedChild = target;
                    coroutines.Add(target);
                    Advance(target);
                }
                if (target != null)
                {
                    if (target.done) continue;
                    co.wait = Coroutine.Wait.Routine;
                    target.waiters.Add(co);
                    return;
                }
                WaitFrame(co);
                return;
            }
        }

        static void WaitFrame(Coroutine co)
        {
            co.wait = Coroutine.Wait.Frame;
            co.readyFrame = Time.frames + 1;
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            Coroutine[] waiting = co.waiters.ToArray();
            co.waiters.Clear();
            foreach (Coroutine w in waiting)
                if (!w.done && w.wait == Coroutine.Wait.Routine) Advance(w);
        }

        static void Kill(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            coroutines.Remove(co);
            if (co.nestedChild != null) Kill(co.nestedChild);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if ((object)co.owner == mb && !co.done && match(co)) Kill(co);
        }

        internal static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!OwnerAlive(co)) { Kill(co); continue; }
                bool ready;
                if (endOfFrame) ready = co.wait == Coroutine.Wait.EndOfFrame && Time.frames >= co.readyFrame;
                else ready = (co.wait == Coroutine.Wait.Frame && Time.frames >= co.readyFrame)
                    || (co.wait == Coroutine.Wait.Seconds && Time.frames >= co.readyFrame && Time.timeD >= co.readyTime);
                if (ready) Advance(co);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            bool found = false;
            foreach (MethodInfo m in Methods(mb.GetType(), method))
                if (m.GetParameters().Length == 0) found = true;
            if (!found)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.timeD + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => (object)i.owner == mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Exists(i => (object)i.owner == mb && (method == null || i.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (!invokes.Contains(entry)) continue;
                if (entry.owner.destroyed) { invokes.Remove(entry); continue; }
                if (Time.timeD < entry.due) continue;
                if (entry.repeat >= 0f) entry.due += entry.repeat;
                else invokes.Remove(entry);
                Call(entry.owner, entry.method);
            }
        }

        // ---- the frame ----
        internal static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.destroyed || mb.started || !mb.enableCalled || !mb.owner.isLive) continue;
                    if (mb.destroyQueued || mb.owner.destroyQueued) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        internal static void SendToRunning(string message)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && mb.enableCalled && mb.started && mb.owner.isLive)
                    Call(mb, message);
            }
        }

        internal static void SendToAwake(string message, object value)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && mb.awoken && mb.owner.isLive)
                    Call(mb, message, value);
            }
        }
    }
}
