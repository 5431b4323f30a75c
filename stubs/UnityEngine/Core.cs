// Stand-in for the Unity engine (see README): objects, the scene graph, components and
// scripts, with the engine's rules that the game relies on (fake null for destroyed objects,
// Instantiate as new instances with serialized fields copied, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model. Destroyed objects compare equal to null, and Instantiate
    /// clones a whole hierarchy through Cloner and wakes it through Engine. Destroy only queues the
    /// object, and Engine removes it later in the frame. GameObject, Transform and MonoBehaviour
    /// keep their state in internal fields that Engine reads and writes, and Engine's frame loop
    /// steps the coroutines.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }

        static bool IsNull(Object o) => o is null || o.m_destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone(original, null, t => { t.position = position; t.rotation = rotation; });
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        /// <summary>
        /// The worldPositionStays argument is ignored in this stub, so the clone keeps the source's
        /// local placement under the parent. Unity, given true, keeps the clone's world position
        /// instead.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => Clone(original, parent, null);

        static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return (T)(Object)Cloner.CloneScriptable(so);
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject clone = Cloner.CloneTree(source, out var map);
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.AttachTo(parent);
            if (place != null) place(clone.transform);
            else if (parent == null) clone.transform.position = source.transform.position;
            Engine.Activate(clone);
            return original is Component ? (T)map[original] : (T)(Object)clone;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        /// <summary>
        /// The delay t is ignored here, and the object is removed when the current frame ends.
        /// Unity waits t seconds before destroying it.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.s_toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go) go.transform.root.gameObject.m_keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_keep;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            if (register) Engine.s_objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && !Engine.s_building) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && !o);
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name) => Engine.s_objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        /// <summary>
        /// A script without the method is silently skipped in this stub. Unity by default logs an
        /// error when no script receives the message.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var mb in m_components.OfType<MonoBehaviour>().ToList())
                Engine.Call(mb, methodName);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get => m_gameObject != null ? m_gameObject.name : base.name; set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            // Disabling a script calls no OnDisable in this stub, unlike Unity.
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (value && gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.m_awake) Engine.Call(mb, "OnEnable");
            }
        }
        public bool isActiveAndEnabled => m_enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awake;
        [NonSerialized] internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.s_coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_stopped = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.s_coroutines.Where(c => c.m_owner == this && c.m_stack.Contains(routine))) co.m_stopped = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var co in Engine.s_coroutines.Where(c => c.m_owner == this)) co.m_stopped = true;
        }
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    /// <summary>
    /// World position is the parent's position plus the local one; rotation and scale do not
    /// move children, which is plain enough for this game. Every object gets a RectTransform.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => m_parent; set => SetParent(value); }
        public Transform root => m_parent == null ? this : m_parent.root;
        public int childCount => m_children.Count;

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + localPosition;
            set => localPosition = m_parent == null ? value : value - m_parent.position;
        }
        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set
            {
                if (m_parent == null) { localRotation = value; return; }
                Quaternion p = m_parent.rotation;
                localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value;
            }
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            AttachTo(p);
            if (worldPositionStays) position = world;
            Engine.ActiveChanged(gameObject, was);
        }
        internal void AttachTo(Transform p)
        {
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
        }

        public Transform GetChild(int index) => m_children[index];
        public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Insert(Math.Clamp(index, 0, m_parent.m_children.Count), this);
        }

        /// <summary>A path of child names, inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_children.FirstOrDefault(c => !c.m_destroyed && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Only the position is added here; rotation and scale are not applied. Unity transforms
        /// the point by the full rotation, scale and position.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + p;
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

        public IEnumerator GetEnumerator() => m_children.ToList().GetEnumerator();

        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return default;
            T own = gameObject.GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in m_children)
            {
                T found = child.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in m_children.ToList())
                foreach (Transform t in child.SelfAndDescendants()) yield return t;
        }
    }

    /// <summary>UI placement: anchoredPosition is the local position; rect is sizeDelta around it.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_resumeAt;
        internal bool m_stopped, m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

        internal bool Ready(bool endOfFrame)
        {
            switch (m_wait)
            {
                case WaitForEndOfFrame: return endOfFrame;
                case WaitForSeconds: return !endOfFrame && Time.time >= m_resumeAt - 1e-5f;
                case WaitUntil w: return !endOfFrame && w.m_predicate();
                case Coroutine c: return !endOfFrame && (c.m_done || c.m_stopped);
                default: return !endOfFrame;
            }
        }

        /// <summary>Runs the routine up to its next yield; an exception is printed and ends it.</summary>
        internal void Step()
        {
            m_wait = null;
            try
            {
                while (m_stack.Count > 0 && !m_stopped)
                {
                    IEnumerator top = m_stack.Peek();
                    if (!top.MoveNext()) { m_stack.Pop(); continue; }
                    object current = top.Current;
                    if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
                    m_wait = current;
                    if (current is WaitForSeconds ws) m_resumeAt = Time.time + ws.m_seconds;
                    if (current is WaitUntil wu && wu.m_predicate()) { m_wait = null; }
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                m_stack.Clear();
            }
            if (m_stack.Count == 0) m_done = true;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
