using UnityEngine;

namespace VLabGeneralAbility
{
    /// <summary>
    /// A wire drawn by the LineRenderer on its object; its positions are in world space.
    /// </summary>
    [RequireComponent(typeof(LineRenderer))]
    public class LineDraw : MonoBehaviour
    {
        /// <summary>
        /// The point halfway along the wire, or the object's position for a wire without points.
        /// </summary>
        public Vector3 GetLineMidPosition()
        {
            LineRenderer line = GetComponent<LineRenderer>();
            if (line.positionCount == 0)
            {
                return transform.position;
            }
            float length = 0;
            for (int i = 1; i < line.positionCount; i++)
            {
                length += Vector3.Distance(line.GetPosition(i - 1), line.GetPosition(i));
            }
            float half = length / 2;
            for (int i = 1; i < line.positionCount; i++)
            {
                float part = Vector3.Distance(line.GetPosition(i - 1), line.GetPosition(i));
                if (part >= half && part > 0)
                {
                    return Vector3.Lerp(line.GetPosition(i - 1), line.GetPosition(i), half / part);
                }
                half -= part;
            }
            return line.GetPosition(line.positionCount - 1);
        }
    }
}
