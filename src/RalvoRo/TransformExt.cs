/*
 * Extension methods that set one axis of a Transform's local scale or local position and keep the
 * other two. Each one reads the Vector3, changes one component and writes the whole vector back.
 */
using UnityEngine;

namespace RalvoRo
{
    public static class TransformExt
    {
        public static void SetLocalScaleX(this Transform transform, float x)
        {
            Vector3 scale = transform.localScale;
            scale.x = x;
            transform.localScale = scale;
        }

        public static void SetLocalScaleY(this Transform transform, float y)
        {
            Vector3 scale = transform.localScale;
            scale.y = y;
            transform.localScale = scale;
        }

        public static void SetLocalPositionX(this Transform trans, float x)
        {
            Vector3 position = trans.localPosition;
            position.x = x;
            trans.localPosition = position;
        }
    }
}
