/*
 * Drives one entry of a drop-down menu. It shows a localized or node-supplied label with an
 * optional hotkey, and turns clicks, pointer hover and a matching key chord into UnityEvents that
 * other code subscribes to through the read-only properties. Start builds the label from whatever
 * SetData stored, then wires Btn's click listener and subscribes to language changes, so SetData
 * should come first or SetMenuText must be called again. Behaviour splits on whether _MenuNode is
 * set: node entries use the node's display name and raise the MenuNode-carrying events, while
 * plain entries use a language ID and the parameterless ones. DoHotKey is never called from inside
 * the class and must be polled from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using MultiLanguage;

namespace RalvoRo
{
    //提供给外部使用的按钮消息处理类
    public class BtnSubMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The event objects are created once with the component and never replaced, so listeners
        /// added through these getters stay attached for its whole lifetime.
        /// </summary>
        public HotKeyEvent onHotKeyPress
        {
            get
            {
                return m_onHotKeyPress;
            }
        }

        public PointerAction onPointerEnter
        {
            get
            {
                return _PointerEnter;
            }
        }

        public PointerAction onPointerExit
        {
            get
            {
                return _PointerExit;
            }
        }

        /// <summary>
        /// Raised instead of onPointerEnter when _MenuNode is set; its extra arguments are the node
        /// and this entry's local y position.
        /// </summary>
        public PointerAction1 onPointerEnter1
        {
            get
            {
                return _PointerEnter1;
            }
        }

        public PointerAction1 onPointerExit1
        {
            get
            {
                return _PointerExit1;
            }
        }

        public MenuNodeClickEvent onClick
        {
            get
            {
                return _CkickEvent;
            }
        }

        /// <summary>
        /// When non-null, this node selects the node-aware pointer events and click behaviour, and
        /// it supplies the label and the category prefix.
        /// </summary>
        public MenuNode _MenuNode;
        public Button Btn;
        public int Tag;
        public Text TextName;
        public Text TextHotKey;

        //热键
        public KeyCode HotKey;
        /// <summary>
        /// These modifier flags are only ever set from outside (SetData assigns the key but not
        /// these), and each flag that is set adds one required key to the chord DoHotKey checks.
        /// </summary>
        public bool HotKeyShift;
        public bool HotKeyCtrl;
        public bool HotKeyAlt;

        private List<KeyCode> _lPressKeyCodes = new List<KeyCode>();
        string m_btnName;
        bool m_bOpenDialog;

        /// <summary>
        /// With a menuNode, the label is its displayName and btnNameLanguageId is left unchanged,
        /// so language switches do not rewrite it; without one, btnName is treated as a language
        /// ID, looked up now and kept for later re-lookup. The text widgets are not refreshed here.
        /// </summary>
        public void SetData(BtnMenu parentMenu, string btnName, KeyCode hotKey = KeyCode.None, bool bOpenDialog = false, MenuNode menuNode = null)
        {
            if (menuNode != null)
                m_btnName = menuNode.displayName;
            else
            {
                btnNameLanguageId = btnName;
                m_btnName = MultiLanguageManager.Instance.GetStringByID(btnNameLanguageId);
            }

            HotKey = hotKey;
            m_bOpenDialog = bOpenDialog;
            _MenuNode = menuNode;
        }

        bool _bInteractable = true;
        /// <summary>
        /// Setting this only recolours the texts and gates DoHotKey; TextName is written without a
        /// null check, so it must be assigned before this is set.
        /// </summary>
        public bool Interactable
        {
            get
            {
                return _bInteractable;
            }
            set
            {
                _bInteractable = value;
                if (_bInteractable) {
                    TextName.color = Color.black;
                    if (TextHotKey != null)
                        TextHotKey.color = Color.black;
                }
                else
                {
                    TextName.color = Color.gray;
                    if (TextHotKey != null)
                        TextHotKey.color = Color.gray;
                }
            }
        }

        public void SetFontSize(int size)
        {
            if (TextName != null)
                TextName.fontSize = size;
            if (TextHotKey != null)
                TextHotKey.fontSize = size;
        }

        // Use this for initialization
        private void Start()
        {
            // The label is built first, then SetLanguage may rebuild it with the current
            // language's string when a language ID was given.
            SetMenuText();
            BindEvents();

            MultiLanguageManager.Instance.OnLanguageChanged += OnLanguageChangedEvent;
            SetLanguage();
        }

        /// <summary>
        /// Unsubscribing keeps the language manager from calling back into this component after it
        /// is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            MultiLanguageManager.Instance.OnLanguageChanged -= OnLanguageChangedEvent;
        }

        string btnNameLanguageId = "";
        /// <summary>
        /// An empty ID (the default, and the menu-node case) leaves m_btnName and the label as they
        /// are.
        /// </summary>
        void SetLanguage()
        {
            if (!string.IsNullOrEmpty(btnNameLanguageId))
            {
                m_btnName = MultiLanguageManager.Instance.GetStringByID(btnNameLanguageId);
                SetMenuText();
            }
        }

        void OnLanguageChangedEvent(System.Object sender, System.EventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// Fires onHotKeyPress only on the frame HotKey goes down, with every required modifier
        /// held and no other key held. Example: HotKey S with HotKeyCtrl gives res = 2; holding S
        /// and LeftControl gives press_count 2 and fires, while also holding RightControl or any
        /// other key gives 3 and does not fire.
        /// </summary>
        public void DoHotKey()
        {
            if (!_bInteractable)
                return;

            int press_count = GetPressCount();
            // res starts at 1 for HotKey itself and gains one per required modifier below.
            int res = 1;

            if (!Input.GetKeyDown(HotKey))
                return;
            string strHotKey = HotKey.ToString();

            if (HotKeyShift)
            {
                if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                    return;
                strHotKey += ",Shift";
                res += 1;
            }
            if (HotKeyCtrl)
            {
                if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                    return;
                strHotKey += ",Ctrl";
                res += 1;
            }
            if (HotKeyAlt)
            {
                if (!Input.GetKey(KeyCode.LeftAlt) && !Input.GetKey(KeyCode.RightAlt))
                    return;
                strHotKey += ",Alt";
                res += 1;
            }

            if (press_count == res)
            {
                onHotKeyPress.Invoke();
            }
        }

        /// <summary>
        /// Scans every KeyCode value and counts those held; when Input.anyKey is false the scan is
        /// skipped and 0 is returned. The list is cleared and reused on each call.
        /// </summary>
        private int GetPressCount()
        {
            _lPressKeyCodes.Clear();
            if (Input.anyKey)
            {
                foreach (KeyCode kc in Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKey(kc))
                    {
                        _lPressKeyCodes.Add(kc);
                    }
                }
            }
            return _lPressKeyCodes.Count;
        }

        private void BindEvents()
        {
            if (Btn != null)
                Btn.onClick.AddListener(BtnClick);
            else
                U3DUtil.PrintDebugData("BtnMenu BindEvents() Btn NULL! ", "white");
        }

        /// <summary>
        /// A node entry raises onClick with its node and closes the menus only if clickCloseable is
        /// set; an entry without a node raises no event and just closes all menus.
        /// </summary>
        private void BtnClick()
        {
            U3DUtil.PrintDebugData("BtnSubMenu BtnClick() HotKey = " + HotKey.ToString(), "white");

            if (_MenuNode != null)
            {
                _CkickEvent.Invoke(_MenuNode);
                if (_MenuNode.clickCloseable)
                    BtnMenu.CloseAllMenus();
            }
            else
            {
                BtnMenu.CloseAllMenus();
            }
        }

        /// <summary>
        /// Example: m_btnName "Save", HotKey S, m_bOpenDialog true and HotKeyCtrl give the name
        /// text "Save(S)..." and the hotkey text "Ctrl+S", and a node category "File" turns the
        /// name into "&lt;File&gt;Save(S)...". Modifiers appear in Ctrl, Shift, Alt order. With
        /// HotKey None only the name is shown and TextHotKey is left untouched.
        /// </summary>
        public void SetMenuText()
        {
            string buttonText = "";
            if (HotKey != KeyCode.None)
            {
                buttonText = string.Format("{0}({1}){2}", m_btnName, HotKey.ToString(), m_bOpenDialog?"...":"");
                if (TextHotKey != null)
                {
                    string hotkeyStr = "";
                    if (HotKeyCtrl)
                        hotkeyStr += "Ctrl+";
                    if (HotKeyShift)
                        hotkeyStr += "Shift+";
                    if (HotKeyAlt)
                        hotkeyStr += "Alt+";
                    hotkeyStr += HotKey.ToString();

                    TextHotKey.text = hotkeyStr;
                }
                else
                    U3DUtil.PrintDebugData("BtnSubMenu SetMenuText() TextHotKey NULL! ", "white");
            }
            else
            {
                buttonText = m_btnName;
            }

            if (_MenuNode != null && _MenuNode.category != null)
            {
                buttonText = string.Format("<{0}>{1}", _MenuNode.category, buttonText);
            }

            if (TextName != null)
                TextName.text = buttonText;
            else
                U3DUtil.PrintDebugData("BtnSubMenu SetMenuText() TextName NULL! ", "white");
        }

        public class HotKeyEvent : UnityEvent
        {
        }

        public class PointerAction : UnityEvent<PointerEventData>
        {
        }

        /// <summary>
        /// Arguments are the pointer data, the hovered node and the entry's local y position.
        /// </summary>
        public class PointerAction1 : UnityEvent<PointerEventData, MenuNode, float>
        {

        }

        public class MenuNodeClickEvent : UnityEvent<MenuNode>
        {
        }


        HotKeyEvent m_onHotKeyPress = new HotKeyEvent();
        PointerAction _PointerEnter = new PointerAction();
        PointerAction _PointerExit = new PointerAction();
        PointerAction1 _PointerEnter1 = new PointerAction1();
        PointerAction1 _PointerExit1 = new PointerAction1();
        MenuNodeClickEvent _CkickEvent = new MenuNodeClickEvent();

        /// <summary>
        /// Entries without a node raise the one-argument event; node entries raise the
        /// three-argument one. Exit follows the same routing.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_MenuNode == null)
                _PointerEnter.Invoke(eventData);
            else
                _PointerEnter1.Invoke(eventData, _MenuNode, this.transform.localPosition.y);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_MenuNode == null)
                _PointerExit.Invoke(eventData);
            else
                _PointerExit1.Invoke(eventData, _MenuNode, this.transform.localPosition.y);
        }
    }
}
