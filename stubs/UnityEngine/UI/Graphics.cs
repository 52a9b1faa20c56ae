// Stand-in for UnityEngine.UI's graphics: Graphic, Image, RawImage, Text, Outline, Canvas. Nothing is drawn;
// a Text's preferred size is computed from its characters and font size.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>The colour a graphic is shown with after transitions tint it.</summary>
    public sealed class CanvasRenderer
    {
        Color m_Color = Color.white;

        public Color GetColor() => m_Color;
        public void SetColor(Color color) => m_Color = color;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Material m_Material;
        /// <summary>
        /// A plain object each graphic owns, unlike Unity, where the CanvasRenderer is a component
        /// on the same GameObject.
        /// </summary>
        readonly CanvasRenderer m_CanvasRenderer = new CanvasRenderer();

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform => transform as RectTransform;
        public CanvasRenderer canvasRenderer => m_CanvasRenderer;

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Filled
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>
        /// Uses the sprite's rect in pixels as the size, unlike Unity, which divides it by the
        /// pixels per unit of the sprite and canvas.
        /// </summary>
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }

        // A full-width (CJK) character is one font size wide, any other half of it.
        float Width(string line)
        {
            float w = 0;
            foreach (char c in line) w += c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
            return w;
        }

        string Plain => System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]+>", "");

        /// <summary>
        /// Estimated from character counts, unlike Unity, which measures the font's glyphs.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (var line in Plain.Split('\n')) w = Math.Max(w, Width(line));
                return w;
            }
        }

        // Lines wrap at the rect's width; each line is 1.2 font sizes high.
        public float preferredHeight
        {
            get
            {
                float width = rectTransform == null ? 0 : rectTransform.rect.width;
                int lines = 0;
                foreach (var line in Plain.Split('\n')) lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(Width(line) / width)) : 1;
                return lines * m_FontSize * 1.2f;
            }
        }
    }

    public class Shadow : UIBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0, 0, 0, 0.5f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    public class Outline : Shadow
    {
    }
}
