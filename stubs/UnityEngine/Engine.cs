// Stand-in for the Unity engine (see README): the frame loop, script messages, activation,
// Instantiate's copy of serialized fields, deferred Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the frame loop over static lists of objects, coroutines and pending destroys, which the
    /// Core types fill. Script messages are found by reflection, cached per type and name, and
    /// invoked with exceptions logged. Cloner carries out Instantiate's copy of serialized fields.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        internal static bool s_building;
        internal static bool s_quitRequested;
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested => s_quitRequested;

        internal static IEnumerable<T> Live<T>() =>
            s_objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.ToList())
                .Where(c => !c.m_destroyed).OfType<T>();

        static MethodInfo Method(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            return s_methods[(type, name)] = m;
        }

        /// <summary>Calls a script message; an exception is printed and the frame goes on.</summary>
        internal static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = Method(mb.GetType(), message);
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogError((e.InnerException ?? e).ToString()); }
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.m_awake && !mb.m_destroyed)
            {
                mb.m_awake = true;
                Call(mb, "Awake");
                if (mb.m_enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
            }
            else if (c is Animator a) a.OnEnable();
        }

        /// <summary>Awakes every component of an object that is now active, in hierarchy order.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || s_building) return;
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_components.ToList()) Wake(c);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().ToList())
                {
                    if (!t.gameObject.activeInHierarchy) continue;
                    foreach (Component c in t.gameObject.m_components.ToList())
                    {
                        if (c is MonoBehaviour mb && mb.m_awake) { if (mb.m_enabled) Call(mb, "OnEnable"); }
                        else if (!s_building) Wake(c);
                    }
                }
            }
            else if (!now && wasActive)
            {
                // Coroutines stop when their object is deactivated.
                var owners = go.transform.SelfAndDescendants().SelectMany(t => t.gameObject.m_components).ToHashSet();
                // Deactivation here only stops coroutines. Unity also calls OnDisable on each
                // enabled script.
                foreach (Coroutine co in s_coroutines.Where(c => owners.Contains(c.m_owner))) co.m_stopped = true;
            }
        }

        // ------------------------------------------------------------------ frame

        /// <summary>One frame: input, Start, Update, animators, OnGUI, coroutines, end of frame, destroys, scene load.</summary>
        public static void Frame()
        {
            // No FixedUpdate or LateUpdate is sent in this stub. Coroutines yielding null resume
            // after OnGUI here, whereas Unity resumes them right after Update.
            Time.BeginFrame();
            foreach (MonoBehaviour mb in Scripts().Where(m => !m.m_started).ToList())
            {
                if (mb.m_destroyed || !mb.m_enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.m_started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in Scripts().ToList())
                if (mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            foreach (Animator a in Live<Animator>().ToList()) a.Advance(Time.deltaTime);
            Event.current = Input.KeyEvent();
            foreach (MonoBehaviour mb in Scripts().ToList())
                if (mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnGUI");
            RunCoroutines(false);
            RunCoroutines(true);
            ProcessDestroys();
            SceneManagement.SceneManager.ProcessPendingLoad();
            ProcessDestroys();
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Scripts() =>
            s_objects.ToList().SelectMany(g => g.m_components.ToList()).OfType<MonoBehaviour>();

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToList())
            {
                if (co.m_stopped || co.m_done || co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.m_stopped = !co.m_done;
                    s_coroutines.Remove(co);
                    continue;
                }
                // A coroutine started in Start, Update or OnGUI that yields null is stepped again
                // in this same frame. Unity resumes it on the next frame.
                if (co.Ready(endOfFrame)) co.Step();
                if (co.m_done || co.m_stopped) s_coroutines.Remove(co);
            }
        }

        internal static void ProcessDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                var list = s_toDestroy.ToList();
                s_toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the destroyed scripts here, unlike Unity.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().ToList())
                {
                    GameObject g = t.gameObject;
                    foreach (Component c in g.m_components) c.m_destroyed = true;
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }

        /// <summary>Destroys every object but those kept by DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in s_objects.Where(g => g.transform.parent == null && !g.m_keep).ToList()) DestroyNow(go);
        }

        /// <summary>Runs a scene builder; all Awakes of the new objects run after it, before any Start.</summary>
        internal static void Build(Action builder)
        {
            var before = s_objects.ToHashSet();
            s_building = true;
            try { builder(); }
            finally { s_building = false; }
            foreach (GameObject go in s_objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToList()) Activate(go);
        }

        /// <summary>Forgets every object, coroutine and the quit request (for a new run in the same process).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToList()) DestroyNow(go);
            s_objects.Clear();
            s_coroutines.Clear();
            s_toDestroy.Clear();
            s_quitRequested = false;
            Time.Reset();
            Input.EndFrame();
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>OnApplicationQuit to every script.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Scripts().ToList()) Call(mb, "OnApplicationQuit");
        }
    }

    /// <summary>Instantiate: each cloned component is a new instance; the fields Unity serializes are copied.</summary>
    internal static class Cloner
    {
        static readonly Assembly s_engine = typeof(Object).Assembly;

        internal static GameObject CloneTree(GameObject source, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject clone = CloneNode(source, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map);
            return clone;
        }

        static GameObject CloneNode(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, true) { m_activeSelf = source.m_activeSelf };
            var st = (RectTransform)source.transform;
            var t = (RectTransform)go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale; t.sizeDelta = st.sizeDelta;
            if (parent != null) t.AttachTo(parent);
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_children.ToList()) CloneNode(child.gameObject, t, map, pairs);
            return go;
        }

        internal static ScriptableObject CloneScriptable(ScriptableObject so)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
            CopyFields(so, copy, so.GetType(), new Dictionary<Object, Object>());
            copy.name = so.name + "(Clone)";
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    bool engine = t.Assembly == s_engine;
                    if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, engine));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Only engine structs count as serializable here. Unity also serializes user structs
            // marked Serializable, but such fields are skipped by this copy.
            if (t.IsValueType) return t.Assembly == s_engine;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object value, Dictionary<Object, Object> map, bool engine)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string or Delegate: return value;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, engine), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) l.Add(Copy(item, map, engine));
                    return l;
            }
            Type t = value.GetType();
            if (t.IsValueType || engine && !t.IsDefined(typeof(SerializableAttribute))) return value;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(value, copy, t, map);
            return copy;
        }
    }
}
