using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The pictures of a bottom menu button, normal, hover and pressed, one set a discipline.
    /// </summary>
    public class BottomMenuItemImage : MonoBehaviour
    {
        public Sprite chemistry_Normal;
        public Sprite chemistry_Hover;
        public Sprite chemistry_Press;
        public Sprite electromagnetism_Normal;
        public Sprite electromagnetism_Hover;
        public Sprite electromagnetism_Press;
        public Sprite lighting_Normal;
        public Sprite lighting_Hover;
        public Sprite lighting_Press;
        public Sprite mechanics_Normal;
        public Sprite mechanics_Hover;
        public Sprite mechanics_Press;
    }
}
