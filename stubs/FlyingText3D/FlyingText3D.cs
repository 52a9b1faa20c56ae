// Stand-in for the FlyingText3D package that builds 3D text meshes: it keeps its settings; no meshes are made.
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public static class FlyingText
    {
        public static bool Initialized { get; private set; }

        public static void Initialize() => Initialized = true;
    }

    public static class Text3DSetting
    {
        public static string FontBundlePath { get; private set; }
        public static float HightlightZOffset;
        public static float BackgroundColorZOffset;
        public static float Depth;
        public static float WordArtDepth;
        public static float WordArtTextureScale;
        public static float WordArtModelPaddingScale;
        public static TextAnchor TextAnchor;
        public static int Resolution;
        public static Color FontColor;
        public static float FontSize;

        /// <summary>Takes the font bundle the 3D texts are made from.</summary>
        public static void Init(string fontBundlePath) => FontBundlePath = fontBundlePath;
    }
}
