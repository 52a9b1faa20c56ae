// Stand-in for the DOTween asset package: colour tweens on UI images, run once a frame by a hidden
// "[DOTween]" object as DOTween's own updater is.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear
    }

    public class Tweener
    {
        internal Image m_Target;
        internal Color m_From;
        internal Color m_To;
        internal float m_Duration;
        internal float m_Elapsed;
        internal bool m_IgnoreTimeScale;
        public TweenCallback onComplete;

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            m_IgnoreTimeScale = isIndependentUpdate;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            return this;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is, without completing it; a null or finished tween is let be.</summary>
        public static void Kill(this Tweener t)
        {
            if (t != null) DOTweenComponent.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            var t = new Tweener { m_Target = target, m_From = target.color, m_To = endValue, m_Duration = duration };
            DOTweenComponent.Add(t);
            return t;
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;
        readonly List<Tweener> m_Tweens = new List<Tweener>();

        internal static void Add(Tweener t)
        {
            if (s_Instance == null) s_Instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            s_Instance.m_Tweens.Add(t);
        }

        internal static void Remove(Tweener t) => s_Instance?.m_Tweens.Remove(t);

        void Update()
        {
            foreach (var t in m_Tweens.ToArray())
            {
                // A tween whose target was destroyed is dropped without completing, as DOTween's safe mode does.
                if (t.m_Target == null)
                {
                    m_Tweens.Remove(t);
                    continue;
                }
                t.m_Elapsed += t.m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float k = t.m_Duration <= 0 ? 1 : Mathf.Clamp01(t.m_Elapsed / t.m_Duration);
                t.m_Target.color = Color.Lerp(t.m_From, t.m_To, k);
                if (k < 1) continue;
                m_Tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }
}
