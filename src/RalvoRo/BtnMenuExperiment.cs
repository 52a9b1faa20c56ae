/*
 * Sets up one sub-menu with a key string and F5, and sends its button click and its hotkey to one
 * handler that logs a message.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo;

namespace RalvoRo
{
    public class BtnMenuExperiment : BtnMenu
    {
        private const int SubMenuCount = 1;

        // Use this for initialization
        void Awake()
        {
            // Needs at least one sub-menu, otherwise the setup is skipped.
            if (SubMenus.Length >= SubMenuCount)
            {
                SubMenus[0].SetData(this, "Multi_YuLan",KeyCode.F5, false, null);
            }

        }

        protected override void Start()
        {
            base.Start();

            if (SubMenus.Length >= SubMenuCount)
            {
                SubMenus[0].GetComponent<Button>().onClick.AddListener(BtnSubMenu1Click);

                SubMenus[0].onHotKeyPress.AddListener(BtnSubMenu1Click);
            }
        }

        private void BtnSubMenu1Click()
        {
            U3DUtil.PrintDebugData("BtnMenuExperiment BtnSubMenu1Click() Preview", "white");

        }
    }
}
