/*
 * A button that shows a shortened name and forwards its clicks to btnClick. Awake finds the child
 * named "Text" and the ButtonAdvanced on the same object and wires the click. SetName and
 * SetItemInteractable rely on what Awake found.
 */
using System;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Component = UnityEngine.Component;
using Object = UnityEngine.Object;

namespace RalvoRo
{
    public class LabObjFuncSpecBtn : VLabWndBase
    {
        public UnityAction btnClick;

        private Text _text;

        private ButtonAdvanced _btn;

        void Awake()
        {
            _text = transform.Find("Text").GetComponent<Text>();
            _btn = GetComponent<ButtonAdvanced>();
            if (_btn != null)
            {
                _btn.onClick.RemoveAllListeners();
                _btn.onClick.AddListener(OnBtnClick);
            }
        }

        public void SetName(string name)
        {
            if (_text != null && !string.IsNullOrEmpty(name))
            {
                // The name is shown through StringHelper.CutString with 5. Names longer than 6
                // characters also get a LabObjShowNameControl that holds the full name and a
                // strLength of 6.
                _text.text = StringHelper.CutString(name, 5);
                if (name.Length > 6)
                {
                    LabObjShowNameControl script = this.gameObject.AddComponent<LabObjShowNameControl>();
                    if (script)
                    {
                        script.strLength = 6;
                        script.acturalName = name;
                        if (_btn != null)
                        {
                            script.offset = Vector2.zero;
                        }
                    }
                }
            }
        }

        public void SetItemInteractable(bool isInteractable)
        {
            if (_btn != null)
            {
                _btn.interactable = isInteractable;
                // The text colour key follows the interactable state. The text is recoloured only
                // when the button exists.
                _text.color = ResourcesManager.Instance.ColorValue(isInteractable ? "LabObjFuncSpecBtnNormalColor" : "LabObjFuncSpecBtnDisColor");
            }
        }

        void OnBtnClick()
        {
            if (btnClick != null)
            {
                btnClick();
            }
        }
    }
}
