/*
 * Builds a "break" button for one leap-to-line link and places it in one of six fixed slots around
 * the mouse position. SetLineNum stores the ids, places the button at slot num - 1 and writes a
 * rich-text label with the number. SetLinks shares the list of sibling buttons, so hovering one
 * button shrinks and fades the others and highlights its line, and pointer exit undoes both.
 * Clicking breaks the link, clears the highlight and closes the editor's current window. Closing
 * the window also clears the highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VLabUI;
using VLabFramework.Util;
using VLab;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    [UI.VLabWnd(UI.WndGroupType.UI3D, UI.WndModelType.UI_Model_Auto)]
    public class LinkBreakItem : UI.VLabWndBase, IPointerEnterHandler, IPointerExitHandler
    {
        public Button btn;

        public Text text;

        /// <summary>
        /// A 1-based number; num - 1 is both the button's slot around the cursor and its index in
        /// the shared list.
        /// </summary>
        int num;


        /// <summary>
        /// The pointer handlers read this list, so SetLinks must run before the first hover.
        /// </summary>
        private List<LinkBreakItem> m_link = null;

        private string _leapId;
        private string _lineId;

        public void SetLineNum(int id, string leapId, string lineId, Vector3 mousePos, Transform parent)
        {
            num = id;
            _leapId = leapId;
            _lineId = lineId;
            SetLinkBreakLineUI(num - 1, mousePos, parent);
            text.text = "<color=#333333><size=14>断开</size></color><color=#0087ef><size=14><b>" + id.ToString() + "</b></size></color>";
        }


        protected override void InitWnd()
        {
            base.InitWnd();
            btn.onClick.AddListener(LinkBreakLine);
        }

        public void SetLinks(List<LinkBreakItem> links)
        {
            m_link = links;

        }

        public void LinkBreakLine()
        {
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.BreakLeapLinkLine(_leapId, _lineId);
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.HighlightLine(_lineId, false);
            MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
        }


        public void OnPointerEnter(PointerEventData eventData)
        {
            text.text = "<color=#ffffff><size=14>断开</size></color><color=#ffffff><size=14>" + num.ToString() + "</size></color>";
            // Skips this button's own index, so list order must follow num: the button with num 3
            // sits at index 2.
            for (int i = 0; i < m_link.Count; i++)
            {
                if (i != num - 1)
                {
                    m_link[i].transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    m_link[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.7f);
                }
            }
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.HighlightLine(_lineId, true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            text.text = "<color=#333333><size=14>断开</size></color><color=#0087ef><size=14><b>" + num.ToString() + "</b></size></color>";
            for (int i = 0; i < m_link.Count; i++)
            {
                if (i != num - 1)
                {
                    m_link[i].transform.localScale = new Vector3(1f, 1f, 1f);
                    m_link[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                }
            }
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.HighlightLine(_lineId, false);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Clears the highlight in case the window closes while hovered and no pointer exit
            // arrives.
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.HighlightLine(_lineId, false);
        }

        public void SetLinkBreakLineUI(int i, Vector3 mousePos, Transform parent)
        {
            Vector2 lp;
            var sceneCamera = LabCameraMgr.Instance.GetCamera(LabFramework.LabCameraType.UI3Dto2D).CameraObject;
            // The mouse position is mapped into the UI3D group root through the UI3Dto2D camera.
            // Each slot then adds a fixed offset: slot 0 sits 50 units straight above the cursor,
            // and slot 5 sits 20 left and 165 below it.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(UI.VLabUIComponent.Instance.GetWndGroupRoot(UI.WndGroupType.UI3D) as RectTransform, mousePos, sceneCamera, out lp);
            // An index outside 0 to 5 leaves the anchored position as it was, but the button is
            // still reparented.
            switch (i)
            {
                case 0:
                    (gameObject.transform as RectTransform).anchoredPosition = new Vector2(lp.x, lp.y + 50.0f);
                    break;
                case 1:
                    (gameObject.transform as RectTransform).anchoredPosition = new Vector2(lp.x + 42.0f, lp.y + 11f);
                    break;
                case 2:
                    (gameObject.transform as RectTransform).anchoredPosition = new Vector2(lp.x + 74.0f, lp.y - 36f);
                    break;
                case 3:
                    (gameObject.transform as RectTransform).anchoredPosition = new Vector2(lp.x + 67.0f, lp.y - 88f);
                    break;
                case 4:
                    (gameObject.transform as RectTransform).anchoredPosition = new Vector2(lp.x + 31f, lp.y - 132f);
                    break;
                case 5:
                    (gameObject.transform as RectTransform).anchoredPosition = new Vector2(lp.x - 20f, lp.y - 165f);
                    break;
            }
            transform.SetParent(parent, true);
        }
    }
}
