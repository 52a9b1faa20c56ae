// Stand-in for UnityEngine.UI's auto layout: vertical, horizontal and grid groups, LayoutElement and
// ContentSizeFitter. Sizes and places the children plainly from what is set, once a frame and on
// LayoutRebuilder.ForceRebuildLayoutImmediate.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_PreferredHeight = -1;

        public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            PreferredSize
        }

        [SerializeField] FitMode m_VerticalFit;

        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> Children
        {
            get
            {
                var list = new List<RectTransform>();
                foreach (Transform t in transform)
                {
                    if (!(t is RectTransform r) || !t.gameObject.activeSelf) continue;
                    LayoutElement e = t.GetComponent<LayoutElement>();
                    if (e != null && e.isActiveAndEnabled && e.ignoreLayout) continue;
                    list.Add(r);
                }
                return list;
            }
        }

        public abstract float preferredHeight { get; }

        internal abstract void Arrange();

        protected static void Place(RectTransform child, float x, float y, float w, float h)
        {
            child.anchorMin = child.anchorMax = new Vector2(0, 1);
            child.sizeDelta = new Vector2(w, h);
            child.anchoredPosition = new Vector2(x + w * child.pivot.x, -(y + h * (1 - child.pivot.y)));
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        // Down a vertical group (along 1) the heights add up with spacing; across a horizontal one the highest counts.
        protected float PreferredHeight(int along)
        {
            var children = Children;
            float total = 0;
            foreach (var c in children) total = along == 1 ? total + c.rect.height : Math.Max(total, c.rect.height);
            if (along == 1 && children.Count > 1) total += m_Spacing * (children.Count - 1);
            return total + m_Padding.vertical;
        }

        /// <summary>
        /// Children keep the sizes they have, unlike Unity, whose groups can also size them through
        /// their childControl and childForceExpand settings and align them by childAlignment.
        /// </summary>
        protected void Arrange(int along)
        {
            float pos = along == 0 ? m_Padding.left : m_Padding.top;
            foreach (var c in Children)
            {
                Vector2 size = c.rect.size;
                if (along == 1) Place(c, m_Padding.left, pos, size.x, size.y);
                else Place(c, pos, m_Padding.top, size.x, size.y);
                pos += size[along] + m_Spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredHeight => PreferredHeight(1);
        internal override void Arrange() => Arrange(1);
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredHeight => PreferredHeight(0);
        internal override void Arrange() => Arrange(0);
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing;
        [SerializeField] Constraint m_Constraint;
        [SerializeField] int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }

        int Columns(int n, float width)
        {
            switch (m_Constraint)
            {
                case Constraint.FixedColumnCount: return m_ConstraintCount;
                case Constraint.FixedRowCount: return Math.Max(1, (int)Math.Ceiling(n / (float)m_ConstraintCount));
                default:
                    if (width <= 0) return Math.Max(1, (int)Math.Ceiling(Math.Sqrt(n)));
                    return Math.Max(1, (int)Math.Floor((width - m_Padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            }
        }

        public override float preferredHeight
        {
            get
            {
                int n = Children.Count, rows = n == 0 ? 0 : (int)Math.Ceiling(n / (float)Columns(n, rectTransform.rect.width));
                return m_Padding.vertical + rows * m_CellSize.y + Math.Max(0, rows - 1) * m_Spacing.y;
            }
        }

        /// <summary>
        /// Fills rows from the top left only; Unity's startCorner, startAxis and childAlignment
        /// have no counterpart here.
        /// </summary>
        internal override void Arrange()
        {
            var children = Children;
            int cols = Columns(children.Count, rectTransform.rect.width);
            for (int i = 0; i < children.Count; i++)
            {
                Place(children[i], m_Padding.left + i % cols * (m_CellSize.x + m_Spacing.x), m_Padding.top + i / cols * (m_CellSize.y + m_Spacing.y), m_CellSize.x, m_CellSize.y);
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) => Rebuild(layoutRoot);

        // The height an element asks for.
        static float PreferredHeight(RectTransform rt)
        {
            LayoutElement e = rt.GetComponent<LayoutElement>();
            if (e != null && e.enabled && e.preferredHeight >= 0) return e.preferredHeight;
            LayoutGroup g = rt.GetComponent<LayoutGroup>();
            if (g != null && g.enabled) return g.preferredHeight;
            Text t = rt.GetComponent<Text>();
            if (t != null) return t.preferredHeight;
            return rt.rect.height;
        }

        internal static void RebuildAll()
        {
            foreach (var root in Engine.Roots()) Rebuild(root.transform);
        }

        /// <summary>
        /// A fitter reads its children's heights before those children are rebuilt, so nested
        /// fitters may take more than one pass to settle, unlike Unity, which computes sizes
        /// bottom-up before setting them.
        /// </summary>
        static void Rebuild(Transform t)
        {
            if (t == null || !t.gameObject.activeInHierarchy) return;
            if (t is RectTransform rt)
            {
                ContentSizeFitter f = t.GetComponent<ContentSizeFitter>();
                if (f != null && f.enabled && f.verticalFit == ContentSizeFitter.FitMode.PreferredSize)
                {
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, PreferredHeight(rt));
                }
                LayoutGroup g = t.GetComponent<LayoutGroup>();
                if (g != null && g.enabled) g.Arrange();
            }
            foreach (Transform c in t) Rebuild(c);
        }
    }
}
