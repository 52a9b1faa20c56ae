// Stand-in for UnityEngine.Object: names, fake null after Destroy, Instantiate with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        readonly int m_Id = s_NextId++;
        // False for objects with no engine side: destroyed ones, or a script-made `new Sprite()`.
        internal bool m_Alive = true;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? ""; }
        }

        public static implicit operator bool(Object o) => !IsNull(o);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.m_Alive;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && IsNull(this));
        public override int GetHashCode() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object o) => Destroy(o, 0);

        public static void Destroy(Object o, float t)
        {
            if (IsNull(o)) return;
            Engine.QueueDestroy(o, t);
        }

        public static void DestroyImmediate(Object o)
        {
            if (IsNull(o)) return;
            Engine.DestroyNow(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // The root of the object's hierarchy is marked persistent even when o sits under a
            // parent. Unity's DontDestroyOnLoad only works on root objects or their components and
            // gives a warning for others.
            if (go != null) go.transform.root.gameObject.m_Persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Engine.AllComponents())
            {
                if (c is T t && c.gameObject.activeInHierarchy) return t;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var c in Engine.AllComponents())
            {
                if (c is T t && (includeInactive || c.gameObject.activeInHierarchy)) list.Add(t);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            RemapAll(map);
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            Engine.Adopt(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                Component nc;
                if (c is Transform)
                {
                    if (c.GetType() != go.transform.GetType()) go.ReplaceTransform((Transform)Activator.CreateInstance(c.GetType(), true));
                    nc = go.transform;
                }
                else
                {
                    nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.m_GameObject = go;
                    if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                    go.m_Components.Add(nc);
                }
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static void RemapAll(Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<object, object>>(map);
            foreach (var kv in pairs)
            {
                if (kv.Key is Component src) CopyFields(src, kv.Value, src.GetType(), map);
            }
        }

        // Copies what Unity would serialize: public or [SerializeField] fields, remapping references into the clone.
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type t = f.FieldType;
            // Unity serializes no dictionaries: a clone keeps the one its own field initializer made.
            return !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo)
            {
                if (map.TryGetValue(uo, out var m)) return m;
                return v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            // A UnityEvent field becomes a new, empty event in the clone, so listeners set in the
            // original are not copied. Unity's Instantiate copies an event's persistent listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (t.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)v;
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(CloneValue(e, map));
                return nl;
            }
            if (t.IsValueType) return v;
            if (t.GetCustomAttribute<SerializableAttribute>() != null && !(v is IEnumerable))
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, t, map);
                return n;
            }
            // Other reference values become null in the clone, such as a class without
            // [Serializable] or a HashSet. This replaces whatever the clone's field initializer
            // made. Unity leaves fields of such types out of serialization.
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is dropped here. Unity's TooltipAttribute keeps it in its tooltip
        /// field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here. Unity's RangeAttribute keeps them.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        /// <summary>
        /// Only one required type can be given. Unity's RequireComponent also has constructors for
        /// two and three types.
        /// </summary>
        public RequireComponent(Type t) { m_Type0 = t; }
    }
}
