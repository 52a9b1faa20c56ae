/*
 * Tests whether a click would land on UI outside a set of windows: it raycasts the current
 * EventSystem at the mouse position and looks for any hit that none of the given transforms
 * covers. With an empty list, any UI hit counts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    public static class ViewHelper
    {
        /// <summary>
        /// Whether the pointer is over UI other than the given transforms and what lies under them.
        /// </summary>
        public static bool IsPointerOverUIObject(List<Transform> uiTransforms)
        {
            var eventData = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            foreach (var result in results)
            {
                bool excluded = false;
                foreach (var trans in uiTransforms)
                {
                    // A hit is excluded when its object is one of the transforms or a descendant
                    // of one; null entries in the list are passed over.
                    if (trans != null && (result.gameObject.transform == trans || result.gameObject.transform.IsChildOf(trans)))
                    {
                        excluded = true;
                        break;
                    }
                }
                if (!excluded)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
