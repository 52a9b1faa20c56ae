// Stand-in for Unity's player loop: scene roots, lifecycle messages, the frame loop, coroutines and destroys.
// The start and the tests drive it: Engine.Frame() runs one frame; Engine.Reset() empties the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The fixed time one frame advances.</summary>
        public const float FrameTime = 0.02f;

        public static bool QuitRequested { get; internal set; }
        static bool s_QuitSent;
        static float s_FixedTime;

        /// <summary>Runs frames until the program quits or the count passes; returns the frames run.</summary>
        public static int Run(int maxFrames)
        {
            int n = 0;
            // Frames run back to back with no wait for real time to pass, unlike Unity's player
            // loop.
            while (!QuitRequested && n < maxFrames)
            {
                Frame();
                n++;
            }
            return n;
        }

        public static void Frame(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            SceneManagement.SceneManager.Process();
            foreach (var b in Behaviours())
            {
                if (b.m_Started || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                object r = Call(b, "Start");
                if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            // As in Unity, as many fixed steps as Time.fixedDeltaTime fits into the time passed.
            for (; s_FixedTime + Time.fixedDeltaTime <= Time.time; s_FixedTime += Time.fixedDeltaTime)
            {
                Broadcast("FixedUpdate");
            }
            Broadcast("Update");
            Resume(c => c.m_Wait == null || (c.m_Wait is WaitForSeconds w && Time.time >= w.m_Until) || Done(c.m_Wait));
            Broadcast("LateUpdate");
            UI.LayoutRebuilder.RebuildAll();
            Resume(c => c.m_Wait is WaitForEndOfFrame);
            Input.EndFrame();
            if (QuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                Broadcast("OnApplicationQuit");
            }
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                if (s_Destroys[i].Value > Time.time) continue;
                Object o = s_Destroys[i].Key;
                s_Destroys.RemoveAt(i--);
                DestroyNow(o);
            }
        }

        /// <summary>Destroys every object and stops every coroutine: a new, empty scene with time at zero.</summary>
        public static void Reset()
        {
            foreach (var r in s_Roots.ToArray()) DestroyNow(r);
            s_Roots.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            Time.Reset();
            s_FixedTime = 0;
            Input.Reset();
            QualitySettings.Reset();
            SceneManagement.SceneManager.Reset();
            QuitRequested = false;
            s_QuitSent = false;
        }

        /// <summary>
        /// The stand-in renderer's picture of the screen: each active window or item of the UI (the
        /// canvases' grandchildren) with the texts it shows.
        /// </summary>
        public static void PrintUI(System.IO.TextWriter writer)
        {
            foreach (var root in Roots())
            {
                if (!root.activeInHierarchy || root.GetComponent<Canvas>() == null) continue;
                foreach (Transform group in root.transform)
                {
                    foreach (Transform wnd in group)
                    {
                        if (!wnd.gameObject.activeInHierarchy) continue;
                        writer.WriteLine("[" + group.name + "] " + wnd.name);
                        foreach (var text in wnd.GetComponentsInChildren<UI.Text>())
                        {
                            if (text.enabled && text.text.Trim().Length > 0) writer.WriteLine("    " + text.text.Replace("\n", " / "));
                        }
                    }
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours())
            {
                if (b.m_Started && b.isActiveAndEnabled) Call(b, message);
            }
        }

        static bool Done(object wait)
        {
            switch (wait)
            {
                case Coroutine c: return c.m_Done;
                case AsyncOperation a: return a.isDone;
                default: return false;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                // A wait begun this frame ends in a later frame, but for the end of this one.
                if (c.m_Done || c.m_Frame == Time.frameCount && !(c.m_Wait is WaitForEndOfFrame)) continue;
                if (!c.m_Owner.m_Alive || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    Stop(c);
                    continue;
                }
                if (ready(c)) Step(c);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.m_Wait = null;
            while (c.m_Stack.Count > 0)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w) w.m_Until = Time.time + w.m_Seconds;
                c.m_Wait = y as YieldInstruction;
                c.m_Frame = Time.frameCount;
                return;
            }
            Stop(c);
        }

        internal static void Stop(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == (object)owner && which(c)) Stop(c);
            }
        }

        internal static bool IsRoot(GameObject go) => s_Roots.Contains(go);

        internal static IEnumerable<GameObject> Roots() => s_Roots.ToArray();

        internal static void Adopt(GameObject go)
        {
            if (go.transform.parent == null && !s_Roots.Contains(go)) s_Roots.Add(go);
            Refresh(go);
        }

        internal static void Unroot(GameObject go) => s_Roots.Remove(go);

        internal static List<Component> AllComponents()
        {
            var list = new List<Component>();
            foreach (var r in s_Roots.ToArray()) list.AddRange(r.GetComponentsInChildren<Component>(true));
            return list;
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var c in AllComponents())
            {
                if (c is Behaviour b) list.Add(b);
            }
            return list;
        }

        // Brings the lifecycle of a subtree (or of one component) up to date: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (!go.m_Alive || !go.InScene) return;
            bool active = go.activeInHierarchy;
            foreach (var c in only != null ? new List<Component> { only } : new List<Component>(go.m_Components))
            {
                if (!(c is Behaviour b) || !b.m_Alive || b.m_GameObject != go) continue;
                if (active && !b.m_Awoken)
                {
                    b.m_Awoken = true;
                    Call(b, "Awake");
                }
                bool on = b.m_Alive && b.m_Enabled && go.activeInHierarchy;
                if (on && !b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = true;
                    Call(b, "OnEnable");
                }
                else if (!on && b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = false;
                    Call(b, "OnDisable");
                }
            }
            if (only != null) return;
            if (!active)
            {
                foreach (var c in go.m_Components)
                {
                    if (c is MonoBehaviour mb) StopAll(mb, r => true);
                }
            }
            foreach (var t in go.transform.m_Children.ToArray()) Refresh(t.gameObject);
        }

        internal static object Call(Behaviour b, string message)
        {
            MethodInfo m = FindMessage(b.GetType(), message, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_Messages.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethod) { m = mi; break; }
                }
            }
            return s_Messages[key] = m;
        }

        internal static void QueueDestroy(Object o, float t) => s_Destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            if (!o.m_Alive) return;
            if (o is GameObject go)
            {
                Component[] comps = go.GetComponentsInChildren<Component>(true);
                foreach (var c in comps) Retire(c as Behaviour, "OnDisable");
                foreach (var c in comps) Retire(c as Behaviour, "OnDestroy");
                foreach (var c in comps)
                {
                    c.m_Alive = false;
                    c.m_GameObject.m_Alive = false;
                }
                go.transform.SetParentRaw(null);
                s_Roots.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                Retire(c as Behaviour, "OnDisable");
                Retire(c as Behaviour, "OnDestroy");
                c.m_Alive = false;
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                o.m_Alive = false;
            }
        }

        static void Retire(Behaviour b, string message)
        {
            if (b == null || !b.m_Alive) return;
            if (message == "OnDisable")
            {
                if (!b.m_OnEnableCalled) return;
                b.m_OnEnableCalled = false;
            }
            else if (!b.m_Awoken)
            {
                return;
            }
            if (b is MonoBehaviour mb) StopAll(mb, c => true);
            Call(b, message);
        }
    }
}
