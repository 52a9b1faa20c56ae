using UnityEngine;

namespace RalvoRo
{
    public class LabObjInitWidth : MonoBehaviour
    {
        private float Width = 0;
        private float height = 0;
        /// <summary>
        /// Adds up the widths of active children plus a margin of 4. The total carries over between
        /// calls, so a second call adds to the first result.
        /// </summary>
        public float InitWidth()
        {
            foreach (var child in transform)
            {
                if (((Transform)child).gameObject.activeSelf){
                    Width += ((Transform) child).GetComponent<RectTransform>().sizeDelta.x;}

            }
            return Width+4;

        }
        
        /// <summary>
        /// Same as InitWidth but for heights; the total also carries over between calls.
        /// </summary>
        public float InitHeight()
        {
            foreach (var child in transform)
            {
                if (((Transform)child).gameObject.activeSelf) {
                    height += ((Transform) child).GetComponent<RectTransform>().sizeDelta.y;}
                
            }
            return height+4;
        }
    }
}
