// Stand-in for the FlyingText3D package that builds 3D text meshes: it takes its settings and lays a text out
// in lines, one object with a MeshRenderer a line; no meshes are made.
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public static class FlyingText
    {
        public static void Initialize() { }

        /// <summary>
        /// The 3D text of a string, its top left at the origin: the lines, wrapped at wrapWidth (a
        /// full-width character is size wide, another half of it), 1.2 sizes apart downwards.
        /// </summary>
        public static GameObject GetObject(string text, float size, float wrapWidth)
        {
            var root = new GameObject(text ?? "");
            var lines = new List<string>();
            foreach (var paragraph in (text ?? "").Split('\n'))
            {
                string line = "";
                float width = 0;
                foreach (char c in paragraph)
                {
                    float w = c >= 0x2E80 ? size : size * 0.5f;
                    if (line.Length > 0 && wrapWidth > 0 && width + w > wrapWidth)
                    {
                        lines.Add(line);
                        line = "";
                        width = 0;
                    }
                    line += c;
                    width += w;
                }
                lines.Add(line);
            }
            for (int i = 0; i < lines.Count; i++)
            {
                var go = new GameObject(lines[i]);
                go.AddComponent<MeshRenderer>();
                go.transform.SetParent(root.transform, false);
                go.transform.localPosition = new Vector3(0, -i * size * 1.2f, 0);
            }
            return root;
        }
    }

    public static class Text3DSetting
    {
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
        public static void Init(string fontBundlePath) { }
    }
}
