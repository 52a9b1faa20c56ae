/*
 * Finds a descendant by a slash-separated path; returns null when it is absent.
 */
using UnityEngine;

namespace RalvoRo
{
    public static class FindUtility
    {
        public static Transform FindChild(Transform parent, string path)
        {
            return parent.Find(path);
        }
    }
}
