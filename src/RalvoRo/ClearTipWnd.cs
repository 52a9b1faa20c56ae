/*
 * A confirmation popup for clearing the desk. A Yes or Cancel press goes through BtnClick, which
 * first raises onClick with the button ID and the Form string, then onYes or onCancel, then closes
 * the window. SetPos places the window relative to a given transform. Update closes it on any left
 * or right mouse press that lands outside both the window and clearWndButton.
 */
namespace RalvoRo
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using RalvoRo.UI;

    public class ClearTipWnd : VLabWndBase
    {
        [SerializeField]
        private Text textMessage;

        [SerializeField]
        private Button btnCancle;

        [SerializeField]
        private Button btnYes;

        [SerializeField]
        Button closeButton;

        public enum ButtonID : int
        {
            Yes,
            Cancle
        }

        public class ButtonClickedEvent : UnityEvent<ButtonID, string> { }

        public class ButtonEvent : UnityEvent { }

        /// <summary>
        /// onClick fires for either button, before the button-specific onYes or onCancel.
        /// </summary>
        public ButtonClickedEvent onClick { get { return _onClick; } }
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonEvent onYes { get { return _onYes; } }
        private ButtonEvent _onYes = new ButtonEvent();

        public ButtonEvent onCancel { get { return _onCancel; } }
        private ButtonEvent _onCancel = new ButtonEvent();
        public string message
        {
            get {
                return textMessage.text;
            }

            set {
                textMessage.text = value;
            }
        }

        /// <summary>
        /// Passed unchanged as the second onClick argument; it stays empty unless a caller sets
        /// Form.
        /// </summary>
        private string form = "";
        public string Form { get { return form; } set { form = value; } }
        public Transform clearWndButton;

        #region 多语言文本
        //缓存文本
        Text confirmTxt;
        Text cancelTxt;
        Text titleTxt;
        Text introduceTxt;
        #endregion

        /// <summary>
        /// Writes the first Text found under the chosen button; the default branch only logs, for
        /// an ID outside Yes and Cancle.
        /// </summary>
        public void SetButtonText(ButtonID btnId, string text)
        {
            switch (btnId)
            {
                case ButtonID.Yes:
                    btnYes.GetComponentInChildren<Text>().text = text;
                    break;
                case ButtonID.Cancle:
                    btnCancle.GetComponentInChildren<Text>().text = text;
                    break;
                default:
                    U3DUtil.PrintDebugData("invalid ButtonID"+btnId.ToString(), "white");
                    break;
            }
        }

        protected override void InitWnd()
        {
            base.InitWnd();
            //缓存文本
            confirmTxt = btnYes.GetComponentInChildren<Text>();
            cancelTxt = btnCancle.GetComponentInChildren<Text>();
            // Expects children named TITLE and Conent/Message under the window; if either is
            // missing, this throws.
            titleTxt = transform.Find("TITLE").GetComponent<Text>();
            introduceTxt = transform.Find("Conent/Message").GetComponent<Text>();
        }

        /// <summary>
        /// 设置多语言文本
        /// </summary>
        protected override void Setlanguage()
        {
            confirmTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_QueDing");
            cancelTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_QuXiao");
            titleTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_QingKongZhuoMian");
            introduceTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_QueDingQingKongSuoYouQiCai");
        }
        protected override void BindEvents()
        {
            base.BindEvents();
            btnYes.onClick.AddListener(() =>
            {
                BtnClick(ButtonID.Yes);
            });
            btnCancle.onClick.AddListener(() =>
            {
                BtnClick(ButtonID.Cancle);
            });
            // The close button bypasses BtnClick, so neither onClick nor onCancel fires.
            closeButton.onClick.AddListener(CloseSelf);
        }

        private void BtnClick(ButtonID result)
        {
            U3DUtil.PrintDebugData("BtnClick:" + result.ToString(), "white");
            if (onClick != null)
            {
                onClick.Invoke(result,form);
            }
            switch (result)
            {
                case ButtonID.Yes:
                    if (onYes != null)
                        onYes.Invoke();
                    break;
                case ButtonID.Cancle:
                    if (onCancel != null)
                        onCancel.Invoke();
                    break;
            }
            VLabUIComponent.Instance.CloseWnd<ClearTipWnd>();
        }

        /// <summary>
        /// Reparents temporarily to trans so that the anchors sit at its bottom-right corner, since
        /// Vector2.right is (1, 0), and the offset applies in trans's space. It then returns to the
        /// old parent and sibling index. SetParent keeps world position by default, so the window
        /// stays where it was placed. The offset differs when VLabEditor is mirrored.
        /// </summary>
        public void SetPos(Transform trans)
        {
            Transform parent = transform.parent;
            int index = transform.GetSiblingIndex();

            transform.SetParent(trans);
            RectTransform transRect = GetComponent<RectTransform>();
            transRect.anchorMin = Vector2.right;
            transRect.anchorMax = Vector2.right;

            RectTransform boterTranstRect = trans as RectTransform;

            if (!MonoSingleton<VLabEditor>.Instance.Mirror)
            {
                transRect.anchoredPosition = new Vector2(-188f,107);
            }
            else
            {
                transRect.anchoredPosition = new Vector2(-130f, 112);
            }
           

            transform.SetParent(parent);
            transform.SetSiblingIndex(index);
        }

        /// <summary>
        /// Any left or right press outside the two rects checked by IsPointerOn closes the window
        /// through CloseSelf.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                var mousepos = Input.mousePosition;
                if (!IsPointerOn(mousepos))
                {
                    CloseSelf();
                }
            }
        }

        /// <summary>
        /// Removes the blocker object, then closes the window.
        /// </summary>
        public void CloseSelf()
        {
            VLabWndHelper.DestroyBlockerGameObject();
            VLabUIComponent.Instance.CloseWnd<ClearTipWnd>();
        }

        /// <summary>
        /// A press counts as inside if it hits clearWndButton or the window, both tested against
        /// the UI camera; a hit on the button returns early.
        /// </summary>
        protected override bool IsPointerOn(Vector3 pos)
        {
            bool result = U3DUtil.IsPointerOnUI(pos, clearWndButton as RectTransform, Singleton<RalvoRo.LabFramework.LabCameraMgr>.Instance.GetCamera(LabFramework.LabCameraType.UICamera).CameraObject);
            if (result) return true;
            return U3DUtil.IsPointerOnUI(pos, transform as RectTransform, Singleton<RalvoRo.LabFramework.LabCameraMgr>.Instance.GetCamera(LabFramework.LabCameraType.UICamera).CameraObject);
        }
    }
}
