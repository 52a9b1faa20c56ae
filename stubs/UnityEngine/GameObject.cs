// Stand-in for UnityEngine.GameObject: the object tree node with its components, activation and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Persistent;
        // A view loaded by Resources.Load: outside the scene, its scripts never run.
        internal bool m_Asset;
        Transform m_Transform;

        public int layer;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in its tag manager is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false)
        {
            Engine.Adopt(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Alive || !m_ActiveSelf) return false;
                Transform p = m_Transform.parent;
                return p == null ? !m_Asset && Engine.IsRoot(this) : p.gameObject.activeInHierarchy;
            }
        }

        internal bool InScene
        {
            get
            {
                Transform r = m_Transform.root;
                return !r.gameObject.m_Asset && Engine.IsRoot(r.gameObject);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = m_Transform;
            t.m_GameObject = this;
            t.CopyPlacementFrom(old);
            m_Components[m_Components.IndexOf(old)] = t;
            m_Transform = t;
            old.m_Alive = false;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only the first type a RequireComponent names (m_Type0) is added here, while Unity
            // adds every type the attribute names.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(m_Transform)) ReplaceTransform((Transform)Activator.CreateInstance(type, true));
                return m_Transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Refresh(this, c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
            {
                if (c.m_Alive && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
            {
                if (c.m_Alive && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform child in m_Transform)
            {
                if (!includeInactive && !child.gameObject.m_ActiveSelf) continue;
                t = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform) child.gameObject.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value == null ? 0 : 1);
                if (m == null) continue;
                found = true;
                try
                {
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                catch (ArgumentException e)
                {
                    // A value of a type that the method cannot take is logged and not delivered.
                    Debug.LogException(e);
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds an active object by name, or by a path from a root ("A/B/C").
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (var root in Engine.Roots())
            {
                if (parts.Length > 1)
                {
                    // A path that starts with '/' leaves parts[0] empty, so no root matches and
                    // null comes back; Unity reads a leading slash as a path that starts at a root
                    // object.
                    if (root.name != parts[0]) continue;
                    Transform t = root.transform.Find(name.Substring(parts[0].Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    continue;
                }
                GameObject g = FindIn(root, name);
                if (g != null) return g;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform c in go.transform)
            {
                GameObject g = FindIn(c.gameObject, name);
                if (g != null) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_OnEnableCalled;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null) Engine.Refresh(m_GameObject, this);
            }
        }

        public bool isActiveAndEnabled => m_Alive && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
