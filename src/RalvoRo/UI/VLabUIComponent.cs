/*
 * Keeps the windows it made in a list, and lazily creates one stretched root per window group,
 * ordered among its siblings by the group's enum value. Windows are opened by type or by class
 * name. A name is resolved through a map of window types built once by reflection. Each window's
 * attribute picks its group and model type. The model type decides whether an existing instance is
 * reused when opened, and whether closing only hides it and keeps it in the list or destroys it
 * and drops it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace RalvoRo.UI
{
    /// <summary>
    /// Opens, finds and closes the player's windows. A window is made from its view,
    /// Resources/UI/&lt;class name&gt;, under the root of its group; the roots fill the screen under this
    /// canvas, one a group, in the order of WndGroupType. The World group's root, which holds the
    /// labels beside the lab's objects, is "[SceneObject]".
    /// </summary>
    public class VLabUIComponent : SingletonBehaviour<VLabUIComponent>
    {
        /// <summary>
        /// Filled on demand by GetWndGroupRoot; an entry whose object has been destroyed compares
        /// equal to null and is rebuilt on the next request.
        /// </summary>
        private readonly Dictionary<WndGroupType, Transform> _groupRoots = new Dictionary<WndGroupType, Transform>();
        /// <summary>
        /// Every window made here that has not been destroyed, hidden kept windows included;
        /// entries destroyed elsewhere are pruned in Find.
        /// </summary>
        private readonly List<VLabWndBase> _wnds = new List<VLabWndBase>();
        /// <summary>
        /// Static and built on the first name lookup, so every instance shares one map from class
        /// name to window type.
        /// </summary>
        private static Dictionary<string, Type> _wndTypes;

        protected override void Awake()
        {
            base.Awake();
            RectTransform rect = gameObject.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            gameObject.AddComponent<Canvas>();
        }

        public Transform GetWndGroupRoot(WndGroupType groupType)
        {
            Transform root;
            // A missing or destroyed root is rebuilt; the anchors and zero sizeDelta below make it
            // fill this canvas.
            if (!_groupRoots.TryGetValue(groupType, out root) || root == null)
            {
                var go = new GameObject(groupType == WndGroupType.World ? "[SceneObject]" : groupType.ToString());
                RectTransform rect = go.AddComponent<RectTransform>();
                rect.SetParent(transform, false);
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.sizeDelta = Vector2.zero;
                root = rect;
                _groupRoots[groupType] = root;
                int index = 0;
                foreach (var other in _groupRoots)
                {
                    // Counts the live roots of lower groups. If roots of the first and third group
                    // exist and the second is asked for, index is 1, so it lands between them and
                    // is drawn over the first.
                    if (other.Key < groupType && other.Value != null)
                    {
                        index++;
                    }
                }
                root.SetSiblingIndex(index);
            }
            return root;
        }

        public List<Transform> GetAllWndGroupRoot()
        {
            // Only live roots, in the dictionary's order, which need not be their sibling order.
            var roots = new List<Transform>();
            foreach (var root in _groupRoots.Values)
            {
                if (root != null)
                {
                    roots.Add(root);
                }
            }
            return roots;
        }

        public T OpenWnd<T>() where T : VLabWndBase
        {
            return OpenWnd<T>(null);
        }

        public T OpenWnd<T>(object wndData) where T : VLabWndBase
        {
            return (T)OpenWnd(typeof(T), wndData);
        }

        public VLabWndBase OpenWnd(string wndName, object wndData)
        {
            Type type = WndType(wndName);
            // An unknown name returns null without logging, unlike a missing view below.
            return type == null ? null : OpenWnd(type, wndData);
        }

        private VLabWndBase OpenWnd(Type type, object wndData)
        {
            VLabWndAttribute attr = type.GetCustomAttribute<VLabWndAttribute>();
            // Without the attribute a window counts as Normal in both model and group.
            WndModelType model = attr == null ? WndModelType.Normal : attr.ModelType;
            VLabWndBase wnd = null;
            // UI_Model_Auto skips the lookup, so every open makes a new instance. Other models
            // reuse any tracked instance, a hidden kept one included.
            if (model != WndModelType.UI_Model_Auto)
            {
                wnd = Find(type, false);
            }
            if (wnd == null)
            {
                GameObject prefab = Resources.Load<GameObject>("UI/" + type.Name);
                if (prefab == null)
                {
                    U3DUtil.LogAppError("[VLabUIComponent] no view for window " + type.Name);
                    return null;
                }
                GameObject go = Instantiate(prefab, GetWndGroupRoot(attr == null ? WndGroupType.Normal : attr.GroupType), false);
                go.name = type.Name;
                wnd = (VLabWndBase)go.GetComponent(type);
                // Stored on the instance so CloseWnd can decide between hiding and destroying
                // without reading the attribute again.
                wnd.ModelType = model;
                _wnds.Add(wnd);
            }
            else
            {
                // Also a window that is open but was hidden (a panel's own close button hides it).
                wnd.gameObject.SetActive(true);
            }
            // Called for both new and reused windows, so each open passes fresh data.
            wnd.Open(wndData);
            return wnd;
        }

        public T FindWnd<T>() where T : VLabWndBase
        {
            // Only a window that is open; a kept hidden one is not returned.
            return (T)Find(typeof(T), true);
        }

        public VLabWndBase FindWnd(string wndName)
        {
            Type type = WndType(wndName);
            return type == null ? null : Find(type, true);
        }

        // The window of the type that is open, or with openOnly false also one kept hidden.
        private VLabWndBase Find(Type type, bool openOnly)
        {
            // Destroyed windows compare equal to null in Unity and are dropped here before
            // matching.
            _wnds.RemoveAll(w => w == null);
            foreach (var wnd in _wnds)
            {
                // The type must match exactly; a subclass of the asked type does not count.
                if (wnd.GetType() == type && (wnd.IsOpen || !openOnly))
                {
                    return wnd;
                }
            }
            return null;
        }

        public void CloseWnd<T>() where T : VLabWndBase
        {
            Close(typeof(T));
        }

        public void CloseWnd(string wndName)
        {
            Type type = WndType(wndName);
            if (type != null)
            {
                Close(type);
            }
        }

        private void Close(Type type)
        {
            // Iterates a copy because CloseWnd may remove from _wnds; every open instance of the
            // type is closed, which matters for UI_Model_Auto windows.
            foreach (var wnd in _wnds.ToArray())
            {
                if (wnd != null && wnd.GetType() == type && wnd.IsOpen)
                {
                    CloseWnd(wnd);
                }
            }
        }

        internal void CloseWnd(VLabWndBase wnd)
        {
            if (!wnd.IsOpen)
            {
                return;
            }
            // These four models keep their instance; every other model is destroyed. Close learns
            // which by its flag.
            bool keep = wnd.ModelType == WndModelType.Hide || wnd.ModelType == WndModelType.Hold
                || wnd.ModelType == WndModelType.Forever || wnd.ModelType == WndModelType.Type_DontDestory;
            wnd.Close(!keep);
            if (keep)
            {
                // The hidden window stays in _wnds, so the next OpenWnd of its type reactivates
                // and reuses it.
                wnd.gameObject.SetActive(false);
            }
            else
            {
                _wnds.Remove(wnd);
                Destroy(wnd.gameObject);
            }
        }

        /// <summary>
        /// Shows or hides an open window without closing it.
        /// </summary>
        public void ShowWnd<T>(bool isShow) where T : VLabWndBase
        {
            // Goes through FindWnd, so only an open window is affected; it is never closed or
            // removed from _wnds here.
            T wnd = FindWnd<T>();
            if (wnd != null)
            {
                wnd.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// Makes an item from its view, Resources/UI/&lt;name&gt;, under a parent; the item is named as the view.
        /// </summary>
        public Transform LoadUIItem(string prefabName, Transform parent)
        {
            // Items are not added to _wnds, so closing windows never touches them; they live and
            // die with their parent.
            GameObject prefab = Resources.Load<GameObject>("UI/" + prefabName);
            if (prefab == null)
            {
                U3DUtil.LogAppError("[VLabUIComponent] no view for item " + prefabName);
                return null;
            }
            GameObject go = Instantiate(prefab, parent, false);
            go.name = prefabName;
            return go.transform;
        }

        public T LoadUIItem<T>(string prefabName, Transform parent) where T : Component
        {
            Transform item = LoadUIItem(prefabName, parent);
            // Null when the view is missing or lacks the component.
            return item == null ? null : item.GetComponent<T>();
        }

        private static Type WndType(string wndName)
        {
            if (_wndTypes == null)
            {
                _wndTypes = new Dictionary<string, Type>();
                // Every type DependencyUtil.ProgramTypes yields that derives from VLabWndBase is
                // keyed by its short class name. If two share a name, the last one seen wins.
                foreach (var type in DependencyUtil.ProgramTypes())
                {
                    if (typeof(VLabWndBase).IsAssignableFrom(type))
                    {
                        _wndTypes[type.Name] = type;
                    }
                }
            }
            Type t;
            // A null name returns null, and names match case-sensitively.
            return wndName != null && _wndTypes.TryGetValue(wndName, out t) ? t : null;
        }
    }
}
