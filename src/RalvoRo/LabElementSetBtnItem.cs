/*
 * Shows a button label and runs btnClick when it is clicked; SetName wires the handler, and
 * disabling sets interactable and the disabled look together.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabElementSetBtnItem : MonoBehaviour
    {
        [SerializeField] private ButtonAdvanced btn;
        [SerializeField] private Text btnName;
        public UnityAction btnClick;

        public void SetName(string name)
        {
            btnName.text = name;
            if (btn != null)
            {
                // Removing all listeners first keeps repeated SetName calls from stacking
                // handlers.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(OnBtnClick);
            }
        }

        private void OnBtnClick()
        {
            if (btnClick != null)
            {
                btnClick();
            }
        }

        public void SetItemInteractable(bool interactable)
        {
            btn.interactable = interactable;
            // The button must also carry a TextBtnItem.
            btn.GetComponent<TextBtnItem>().SetDisColor(!interactable);
        }
    }
}
