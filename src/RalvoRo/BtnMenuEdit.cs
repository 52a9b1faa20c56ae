/*
 * Fills the edit menu's first four sub-menus with a key string and a KeyCode each. It routes both
 * a button click and the sub-menu's hotkey event to the same handler, so a mouse click and a key
 * press act alike. The first two handlers call Undo and Redo on the UndoRedoManager singleton.
 * With fewer than four sub-menus nothing is set up or wired.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo;

namespace RalvoRo
{
    public class BtnMenuEdit : BtnMenu
    {
        private const int SubMenuCount = 4;

        // Use this for initialization
        void Awake()
        {
            // Indexes 0 to 3 are used, so the check keeps a shorter SubMenus array from throwing.
            if (SubMenus.Length >= SubMenuCount)
            {
                SubMenus[0].SetData(this, "Multi_CeXiao",KeyCode.Z,false,null);
                SubMenus[1].SetData(this, "Multi_ChongZuo", KeyCode.Y, false, null);
                SubMenus[2].SetData(this, "Multi_QuanXuan", KeyCode.A, false, null);
                SubMenus[3].SetData(this, "Multi_ShanChu", KeyCode.Delete, false, null);
            }

        }

        protected override void Start()
        {
            // The base Start runs before the listeners are added.
            base.Start();

            if (SubMenus.Length >= SubMenuCount)
            {
                SubMenus[0].GetComponent<Button>().onClick.AddListener(BtnSubMenu1Click);
                SubMenus[1].GetComponent<Button>().onClick.AddListener(BtnSubMenu2Click);
                SubMenus[2].GetComponent<Button>().onClick.AddListener(BtnSubMenu3Click);
                SubMenus[3].GetComponent<Button>().onClick.AddListener(BtnSubMenu4Click);

                // Hotkey presses reach the same handlers as clicks.
                SubMenus[0].onHotKeyPress.AddListener(BtnSubMenu1Click);
                SubMenus[1].onHotKeyPress.AddListener(BtnSubMenu2Click);
                SubMenus[2].onHotKeyPress.AddListener(BtnSubMenu3Click);
                SubMenus[3].onHotKeyPress.AddListener(BtnSubMenu4Click);
            }
        }

        private void BtnSubMenu1Click()
        {
            U3DUtil.PrintDebugData("BtnMenuEdit BtnSubMenu1Click() Undo", "white");

            UndoRedoManager.Instance.Undo();
        }

        private void BtnSubMenu2Click()
        {
            U3DUtil.PrintDebugData("BtnMenuEdit BtnSubMenu2Click() Redo", "white");

            UndoRedoManager.Instance.Redo();
        }

        private void BtnSubMenu3Click()
        {
            U3DUtil.PrintDebugData("BtnMenuEdit BtnSubMenu3Click() AllSelect", "white");
        }

        private void BtnSubMenu4Click()
        {
            U3DUtil.PrintDebugData("BtnMenuEdit BtnSubMenu4Click() Delete", "white");
        }


    }
}
