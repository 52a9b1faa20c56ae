/*
 * A radio option whose zoom value comes from an InputField: every text change becomes its
 * RealZoomValueStr. A change made by the user also checks the option and raises CheckedEvent.
 * IsOtherContentChange lets code update the text without checking the option.
 */
using RalvoRo;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class RadioWidgetWithInput : RadioWidget
    {
        [SerializeField]
        public InputField InputContent;

        [SerializeField]
        private Text LastDescription;

        [HideInInspector] public bool IsOtherContentChange;

        protected override void Awake()
        {
            base.Awake();

            if (InputContent != null)
            {
                InputContent.onValueChanged.AddListener((value) =>
                {
                    _RealZoomValueStr = value;
                    // Typed input checks this option and tells the group, which unchecks the fixed
                    // options.
                    if (!IsOtherContentChange)
                    {
                        Checked = true;

                        ChangeSprites();

                        CheckedEvent.Invoke(Index, Checked);
                    }
                    IsOtherContentChange = false;
                });
            }
        }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Leaves IsOtherContentChange unset, so the option becomes checked and notifies its group.
        /// For example, 149.6 is shown as "150".
        /// </summary>
        public void SetCurrentZoomValue(float current)
        {
            InputContent.text = Mathf.Round(current).ToString();
        }
    }
}
