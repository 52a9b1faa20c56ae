/*
 * Looks up scene objects by name and gets or adds a component on a GameObject.
 */
using UnityEngine;

namespace RalvoRo
{
    public static class GameObjectExt
    {
        /// <summary>
        /// A scene object by name; with includeInactive, inactive ones are found too.
        /// </summary>
        public static GameObject GetObjectInScene(string name, bool includeInactive)
        {
            // Scans every Transform and returns the first whose name matches, so with duplicate
            // names the array's order decides.
            foreach (var t in Object.FindObjectsOfType<Transform>(includeInactive))
            {
                if (t.name == name)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            // A component is added only when the object has no T yet.
            return c != null ? c : go.AddComponent<T>();
        }
    }
}
