// Stand-in for the Unity engine (not rebuilt): Object, GameObject, Component, Transform, Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;
        internal bool m_dontDestroyOnLoad;

        public virtual string name { get => m_name; set => m_name = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.m_destroyed;

        // Like the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && Dead(this));
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Unity writes the namespace-qualified type name, for example "Cube
        /// (UnityEngine.GameObject)"; this stub writes only the short type name.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// Unity defers destruction until after the current Update loop. This stub destroys at
        /// once, so OnDisable, OnDestroy and the null comparison take effect before Destroy
        /// returns.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (Dead(obj)) return;
            if (obj is GameObject go) go.DestroyInternal();
            else if (obj is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.gameObject.name + "'");
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!Dead(target)) target.m_dontDestroyOnLoad = true;
        }

        // First component of type T on an active GameObject, in creation order.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool m_activeSelf = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            ActiveChanged(was);
        }

        // Runs Awake/OnEnable or OnDisable on this object and its children when the effective state flipped.
        internal void ActiveChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (was == now) return;
            foreach (GameObject go in Subtree(true))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                    if (now) { mb.AwakeIfNeeded(); if (mb.enabled) mb.Call("OnEnable"); }
                    else { if (mb.enabled) mb.Call("OnDisable"); mb.StopAllCoroutines(); }
                }
            }
        }

        // This object and its descendants, depth first; activeOnly skips children that are themselves switched off.
        internal List<GameObject> Subtree(bool activeOnly = false)
        {
            var list = new List<GameObject>();
            void Walk(GameObject go)
            {
                list.Add(go);
                foreach (Transform child in go.transform.children)
                    if (!child.gameObject.m_destroyed && (!activeOnly || child.gameObject.m_activeSelf)) Walk(child.gameObject);
            }
            Walk(this);
            return list;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.AwakeIfNeeded();
                if (mb.enabled && !mb.m_destroyed) mb.Call("OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in Subtree())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is T t) return t;
            }
            return default;
        }

        // Calls the named method on every MonoBehaviour of this object by reflection.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.CallMessage(methodName, value)) received = true;
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (activeInHierarchy && mb.enabled) mb.Call("OnDisable");
                if (mb.m_awoken) mb.Call("OnDestroy");
                mb.StopAllCoroutines();
            }
            c.m_destroyed = true;
            components.Remove(c);
        }

        internal void DestroyInternal()
        {
            bool active = activeInHierarchy;
            List<GameObject> all = Subtree();
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        if (active && go.activeInHierarchy && mb.enabled) mb.Call("OnDisable");
                        if (mb.m_awoken) mb.Call("OnDestroy");
                        mb.StopAllCoroutines();
                    }
            if (transform.parent != null) transform.parent.children.Remove(transform);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components) c.m_destroyed = true;
                go.m_destroyed = true;
                Engine.objects.Remove(go);
            }
        }
    }

    public class Component : Object
    {
        GameObject m_gameObject;
        public GameObject gameObject { get => m_gameObject; internal set => m_gameObject = value; }
        public Transform transform => m_gameObject?.transform;
        public override string name { get => m_gameObject != null ? m_gameObject.name : base.name; set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Transform : Component
    {
        Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; } = Vector3.zero;

        // No world space is modelled: re-parenting keeps the local values.
        public Transform parent { get => m_parent; set => SetParent(value); }

        public void SetParent(Transform newParent)
        {
            if (newParent == m_parent) return;
            for (Transform p = newParent; p != null; p = p.m_parent)
                if (p == this) throw new InvalidOperationException("Cannot parent a transform under itself");
            bool was = gameObject.activeInHierarchy;
            m_parent?.children.Remove(this);
            m_parent = newParent;
            newParent?.children.Add(this);
            gameObject.ActiveChanged(was);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Finds a child by name; "a/b" walks down the path.
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && mb.m_awoken && !m_destroyed && gameObject != null && gameObject.activeInHierarchy)
                    mb.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
