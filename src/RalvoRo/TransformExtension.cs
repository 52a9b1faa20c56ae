using UnityEngine;

namespace RalvoRo
{
    public static class TransformExtension
    {
        public static void SetLocalPositionX(this Transform trans, float x)
        {
            Vector3 position = trans.localPosition;
            position.x = x;
            trans.localPosition = position;
        }
    }
}
