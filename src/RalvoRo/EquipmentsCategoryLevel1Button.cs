/*
 * A first-level category button that picks its background by subject.Selected: the "up" sprites
 * when selected and the "down" sprites when not. Hover swaps sprites on enter and exit. A click
 * raises buttonClickEvent with the subject but does not change Selected, so the listener has to
 * update it and call ResetBg. Setting Subject to null hides the button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{
    [RequireComponent(typeof (Image))]
    public class EquipmentsCategoryLevel1Button : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler,
        IPointerClickHandler, IPointerExitHandler, IPointerUpHandler
    {
        public Sprite upNormalSprite;
        public Sprite upHoverSprite;
        public Sprite upPressedSprite;
        public Sprite upSelectedSprite;
        public Sprite downNormalSprite;
        public Sprite downHoverSprite;
        public Sprite downPressedSprite;
        public Sprite downSelectedSprite;
        public Color textColor;
        public CommonEvent1<EquipmentsCategoryUIHelper.Subject> buttonClickEvent = new CommonEvent1<EquipmentsCategoryUIHelper.Subject>();

        private Image bg;
        private Text displayName;
        private EquipmentsCategoryUIHelper.Subject subject;

        /// <summary>
        /// The label is recoloured only once Awake has found it, but the value is stored either
        /// way.
        /// </summary>
        public Color TextColor
        {
            get { return textColor; }
            set
            {
                if (displayName != null)
                {
                    displayName.color = value;
                }

                textColor = value;
            }
        }

        /// <summary>
        /// Relies on Awake having set bg and displayName; a null value hides the GameObject.
        /// </summary>
        public EquipmentsCategoryUIHelper.Subject Subject
        {
            get { return subject; }
            set
            {
                if (value == null)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                    displayName.text = string.IsNullOrEmpty(value.DisplayName) ? "" : value.DisplayName;
                    bg.sprite = value.Selected ? upNormalSprite : downNormalSprite;
                }

                subject = value;
            }
        }

        void Awake()
        {
            bg = GetComponent<Image>();
            // A child named "DisplayName" with a Text component is required.
            displayName = transform.Find("DisplayName").GetComponent<Text>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover applies only when both hover sprites are set.
            if (subject != null && bg != null && downHoverSprite != null && upHoverSprite != null)
            {
                bg.sprite = subject.Selected ? upHoverSprite : downHoverSprite;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (subject != null && bg != null && downNormalSprite != null && upNormalSprite != null)
            {
                bg.sprite = subject.Selected ? upNormalSprite : downNormalSprite;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Fires even when subject is null.
            buttonClickEvent.Invoke(subject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Re-applies the normal sprite for the current Selected state, for use after a listener
        /// changes it.
        /// </summary>
        public void ResetBg()
        {
            if (subject == null)
            {
                return;
            }
            if (bg != null && downNormalSprite != null && upNormalSprite != null)
            {
                bg.sprite = subject.Selected ? upNormalSprite : downNormalSprite;
            }
        }
    }
}
