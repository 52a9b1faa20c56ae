using UnityEngine;

namespace RalvoRo
{
    public static class BoundsHelper
    {
        public static Renderer[] GetBoundRenderers(Transform trans)
        {
            return trans.GetComponentsInChildren<Renderer>();
        }

        /// <summary>
        /// The box around every renderer under the transform; its position alone when it has none.
        /// </summary>
        public static Bounds GetRenderBounds(Transform trans)
        {
            Renderer[] renderers = GetBoundRenderers(trans);
            if (renderers.Length == 0)
            {
                return new Bounds(trans.position, Vector3.zero);
            }
            Bounds bounds = renderers[0].bounds;
            foreach (var r in renderers)
            {
                bounds.Encapsulate(r.bounds);
            }
            return bounds;
        }
    }
}
