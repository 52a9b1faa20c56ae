using RalvoRo.LabFramework;
using UnityEngine;

namespace RalvoRo.VlabArcType
{
    /// <summary>
    /// The arc slider handle's sprites for its normal, hover and pressed looks.
    /// </summary>
    public static class ArcSliderUI
    {
        public static readonly Sprite ArcHandle_normal = UnityHelper.LoadUISprite("ArcHandle_normal", "ArcSlider");
        public static readonly Sprite ArcHandle_hover = UnityHelper.LoadUISprite("ArcHandle_hover", "ArcSlider");
        public static readonly Sprite ArcHandle_pressed = UnityHelper.LoadUISprite("ArcHandle_pressed", "ArcSlider");
    }
}
