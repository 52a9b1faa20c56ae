/*
 * Tints a Button's label text to follow the button's own ColorBlock states on hover, press,
 * release and exit, and swaps the cursor while the pointer is over it. Click, select and deselect
 * events are forwarded to another object by SendMessage. Each tint multiplies the text's starting
 * color by the state color and the colorMultiplier, and the disabled color is used whenever the
 * button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SRInputInteractiveLib.Custom;

namespace RalvoRo
{
    /// <summary>
    /// 按钮鼠标事件效果文字
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class PointerStyleText : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,
        IPointerDownHandler,IPointerUpHandler,IPointerClickHandler,ISelectHandler,IDeselectHandler
    {
        public Text txt;
        public Button btn;
        public GameObject SendMsgReceiver;
        private Color baseColor;
        /// <summary>
        /// This is set on enter and cleared on exit, so OnPointerUp can choose between the
        /// highlighted and the normal color.
        /// </summary>
        private bool isPointerInside;

        void Start()
        {
            if (txt == null)
            {
                txt = GetComponentInChildren<Text>();
            }
            if (txt != null)
            {
                // The color is captured once, so every later tint is relative to the color the
                // text had at Start.
                baseColor = txt.color;
            }
            if (btn == null)
            {
                btn = GetComponent<Button>();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            if (btn.interactable)
            {
                // Unity multiplies colors per channel: white text, a highlighted color of (0.9,
                // 0.9, 0.9, 1) and a multiplier of 1 give (0.9, 0.9, 0.9, 1).
                txt.color = baseColor * btn.colors.highlightedColor * btn.colors.colorMultiplier;
            }
            else
            {
                txt.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
            }
            SRInputInteractiveLib.CursorUtility.Instance.SetActiveCursor("BeginClick");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (SendMsgReceiver != null)
            {
                // With DontRequireReceiver, a receiver that has no method of this name raises no
                // error.
                SendMsgReceiver.SendMessage("OnPointerClick", eventData, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (btn.interactable)
            {
                txt.color = baseColor * btn.colors.pressedColor * btn.colors.colorMultiplier;
            }
            else
            {
                txt.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (btn.interactable)
            {
                // Released off the button, the text goes back to normal.
                txt.color = baseColor * (isPointerInside ? btn.colors.highlightedColor : btn.colors.normalColor) * btn.colors.colorMultiplier;
            }
            else
            {
                txt.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            if (btn.interactable)
            {
                txt.color = baseColor * btn.colors.normalColor * btn.colors.colorMultiplier;
            }
            else
            {
                txt.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
            }
            SRInputInteractiveLib.CursorUtility.Instance.DisactiveCursor("BeginClick");
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (SendMsgReceiver != null)
            {
                SendMsgReceiver.SendMessage("OnSelect", eventData, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (SendMsgReceiver != null)
            {
                SendMsgReceiver.SendMessage("OnDeselect", eventData, SendMessageOptions.DontRequireReceiver);
            }
        }

        void OnDisable()
        {
            // The cursor is released on disable as well as on exit, so disabling the object while
            // it is hovered still clears it.
            SRInputInteractiveLib.CursorUtility.Instance.DisactiveCursor("BeginClick");
        }
    }
}
