using UnityEngine;

namespace RalvoRo
{
    public class LabObjInitWidth : MonoBehaviour
    {
        private float Width = 0;
        private float height = 0;
        /// <summary>
        /// Adds up the widths of active children plus a margin of 4, anew on each call.
        /// </summary>
        public float InitWidth()
        {
            Width = 0;
            foreach (var child in transform)
            {
                if (((Transform)child).gameObject.activeSelf){
                    Width += ((Transform) child).GetComponent<RectTransform>().sizeDelta.x;}

            }
            return Width+4;

        }
        
        /// <summary>
        /// Same as InitWidth but for heights.
        /// </summary>
        public float InitHeight()
        {
            height = 0;
            foreach (var child in transform)
            {
                if (((Transform)child).gameObject.activeSelf) {
                    height += ((Transform) child).GetComponent<RectTransform>().sizeDelta.y;}
                
            }
            return height+4;
        }
    }
}
