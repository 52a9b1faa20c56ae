/*
 * Raises OnClickEvent repeatedly while a pointer is held on the object, and once for an ordinary
 * click. A pointer-down starts a timer that Update advances; each time the timer reaches
 * ClickTriggerTime, the event fires and the timer restarts. The repeats continue until a
 * pointer-up or loss of application focus stops them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// 长按激发按钮点击事件
    /// </summary>
    public class LongTriggerButton : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField]
        private float ClickTriggerTime = 0.2f;
        private bool _clickable;

        private float _currentTime;

        [HideInInspector]
        public UnityEngine.Events.UnityEvent OnClickEvent = new UnityEngine.Events.UnityEvent();

        void Update()
        {
            if (this._clickable)
            {
                this._currentTime += Time.deltaTime;

                // With the default of 0.2 seconds, a one-second hold fires about five times.
                if (this._currentTime >= this.ClickTriggerTime)
                {
                    _currentTime = 0;
                    OnClickEvent.Invoke();
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClickEvent.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _clickable = true;
            _currentTime = 0;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _clickable = false;
        }

        /// <summary>
        /// On APP Focus
        /// </summary>
        /// <param name="focus"></param>
        public void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                // Stops repeats when the app loses focus, because a pointer-up might not arrive
                // while unfocused.
                _clickable = false;
            }
        }
    }
}
