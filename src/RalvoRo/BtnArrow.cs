/*
 * Slides a side panel in and out when its arrow button is clicked, leaving a 4-unit strip showing
 * when hidden, and flips the arrow image on each toggle. TargetHide tracks whether the panel is
 * hidden, and panels on the left start hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    public class BtnArrow : MonoBehaviour
    {
        public Button Btn;
        public bool TargetHide;
        public BtnSide Side;
        public Transform ImageArrow; // Image箭头
        public Transform AniTarget; // 动画目标

        private RectTransform m_rectT;
        private float m_fXOffest;

        void Start()
        {
            if (Btn)
                Btn.onClick.AddListener(BtnClick);
            if (AniTarget != null)
            {
                m_rectT = AniTarget.GetComponent<RectTransform>();
                // The hidden offset is the width less 4, so a 200-wide panel slides to x = -196 on
                // the left or 196 on the right.
                m_fXOffest = m_rectT.sizeDelta.x - 4f;
            }

            InitHide();
        }

        private void InitHide()
        {
            if (Side == BtnSide.Left)
            {
                // Places the left panel out at once and flips the arrow, which also sets
                // TargetHide to true.
                MoveWnd(-m_fXOffest);
                ChangeDirection();
            }
        }

        public void BtnClick()
        {
            // Without an animation target nothing moves, and the arrow and TargetHide stay
            // unchanged.
            if (m_rectT == null)
            {
                U3DUtil.PrintDebugData("BtnArrow m_rectT not found in AniTarget!");
                return;
            }

            if (TargetHide == false)
            {
                if (Side == BtnSide.Left)
                {
                    // Each tween runs 0.3 s from the current x. MoveWnd is passed by name as a
                    // string, so renaming that method means changing these calls.
                    UGUIUtil.TweenRectTransformPosX(gameObject, m_rectT.anchoredPosition.x, -m_fXOffest, 0.3f, "MoveWnd");
                }
                else
                {
                    UGUIUtil.TweenRectTransformPosX(gameObject, m_rectT.anchoredPosition.x, m_fXOffest, 0.3f, "MoveWnd");
                }
            }
            else
            {
                if (Side == BtnSide.Right)
                {
                    // Showing returns the panel to x = 0 whichever side it is on.
                    UGUIUtil.TweenRectTransformPosX(gameObject, m_rectT.anchoredPosition.x, 0, 0.3f, "MoveWnd");
                }
                else
                {
                    UGUIUtil.TweenRectTransformPosX(gameObject, m_rectT.anchoredPosition.x, 0, 0.3f, "MoveWnd");
                }
            }

            ChangeDirection();
        }

        private void MoveWnd(float _v)
        {
            if (m_rectT)
                m_rectT.anchoredPosition = new Vector2(_v, m_rectT.anchoredPosition.y);
        }

        public void AniComplete()
        {

        }

        private void ChangeDirection()
        {
            //改变箭头方向 
		    if (TargetHide == false)
		    {
		        // The arrow is mirrored on x when the panel is about to hide and restored when it
		        // is about to show, and then the flag flips to the new state.
		        U3DUtil.SetMirror(ImageArrow.gameObject, -1, 1, 1);
		    }
		    else
		    {
		        U3DUtil.SetMirror(ImageArrow.gameObject, 1, 1, 1);
		    }
            TargetHide = !TargetHide;
        }

    }
}
