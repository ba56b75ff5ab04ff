// Stand-in for the Unity engine (not the real engine): the part that a host program runs. It
// sends the messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationPause)
// as the engine does, runs the frame loop, Invoke, Destroy and Instantiate, and fills a new
// component's serialized fields as the engine's serializer leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Object> live = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static int loading;

        /// <summary>Builds a scene: messages wait until the build ends, as when the engine loads a scene.</summary>
        public static void Load(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            foreach (var c in live.OfType<MonoBehaviour>().ToList())
                if (c.gameObject.activeInHierarchy) Wake(c);
        }

        /// <summary>Destroys every object and clears the frame loop and the clock, as a new start does.</summary>
        public static void Reset()
        {
            foreach (var go in live.OfType<GameObject>().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            invokes.Clear();
            destroys.Clear();
            Time.Reset();
        }

        /// <summary>Runs one frame of dt unscaled seconds.</summary>
        public static void Frame(float dt = 1 / 60f)
        {
            Time.Advance(dt);
            Sweep();    // what was destroyed since the last frame goes before any Start
            foreach (var c in live.OfType<MonoBehaviour>().ToList())
                if (!c.started && ActiveAndEnabled(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
            foreach (var c in live.OfType<MonoBehaviour>().ToList())
                if (c.started && ActiveAndEnabled(c)) Send(c, "Update");
            foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.target) Send(call.target, call.method);
            }
            Sweep();
            Input.EndFrame();
        }

        static void Sweep()
        {
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        public static void Pause(bool paused)
        {
            foreach (var c in live.OfType<MonoBehaviour>().ToList()) Send(c, "OnApplicationPause", paused);
        }

        internal static bool ActiveAndEnabled(Component c) => c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled);

        internal static void Send(Component c, string message, params object[] args)
        {
            if (c is not MonoBehaviour || !c) return;
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, Members | BindingFlags.DeclaredOnly);
                methods[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(c, method.GetParameters().Length == args.Length ? args : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Wake(MonoBehaviour c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            InitFields(c, 0);
            go.components.Add(c);
            live.Add(c);
            if (loading == 0 && c is MonoBehaviour m && go.activeInHierarchy) Wake(m);
            return c;
        }

        /// <summary>Sends OnEnable (with a first Awake) or OnDisable through a hierarchy whose activeInHierarchy changed.</summary>
        internal static void Activate(GameObject go, bool on)
        {
            if (loading > 0) return;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
                if (on) Wake(c);
                else if (c.awoken && c.enabled) Send(c, "OnDisable");
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active) Activate(child.gameObject, on);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Activate(go, false);
                go.transform.parent?.children.Remove(go.transform);
                Forget(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken && ActiveAndEnabled(m)) Send(m, "OnDisable");
                // Sent even to a component that never got Awake, while Unity calls OnDestroy only
                // on objects that were once active.
                Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                live.Remove(c);
            }
        }

        static void Forget(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) Forget(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
                c.destroyed = true;
                live.Remove(c);
            }
            go.destroyed = true;
            live.Remove(go);
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static bool SerializableClass(Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        /// <summary>Serialized strings, lists, arrays and [Serializable] classes start empty rather than null.</summary>
        static void InitFields(object target, int depth)
        {
            // Nested [Serializable] classes are filled only down to this depth here; Unity's
            // serializer goes ten levels deep.
            if (depth > 5) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = t == typeof(string) ? "" :
                    t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) :
                    t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || SerializableClass(t) ? Activator.CreateInstance(t) : null;
                if (value == null) continue;
                if (SerializableClass(t)) InitFields(value, depth + 1);
                f.SetValue(target, value);
            }
        }

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.Where(p => p.Key is Component)) CopyFields(pair.Key, pair.Value, map);
                clone.transform.SetParent(parent, false);
            }
            finally { loading--; }
            if (clone.activeInHierarchy) Activate(clone, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType()) { active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => c is not Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (var child in source.transform.children) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map));
        }

        static object CopyValue(object value, object own, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), null, map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, null, map));
                    return copy;
            }
            if (!SerializableClass(value.GetType())) return value.GetType().IsValueType ? value : own;
            var clone = Activator.CreateInstance(value.GetType());
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
