/*
 * Popup for a broken lab object that offers a fix action. OnRefresh receives a LabObjectFixWndData
 * and calls SetLabObject, which stores the object id and resets the fix menu. Unless the open came
 * from a right click, SetLabObject also fills the broken-reason section, and it then sizes the
 * window around that section. The fix button and the F key both call OnFix. OnFix repairs the
 * element through ParaDataManager, plays the fix sound and closes the editor's current window.
 * Setlanguage refreshes the texts in the current language.
 */
using LabModel_2_0_0;
using LitJson;
using MaterialEditor;
using MSG;
using MultiLanguage;
using MyBox;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using TMPro;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

namespace RalvoRo
{
    [VLabWnd(WndGroupType.Com_Common, WndModelType.Second)]
    public class LabObjFixClickWnd : VLabWndBase
    {
        [SerializeField] private AudioClip fixAudioClip;
        [SerializeField] private BtnSubMenu fixMenu;
        [SerializeField] private RectTransform rectTransReason;
        [SerializeField] private Text reason;
        [SerializeField] private Text _reason;
        [SerializeField] private Button closeBtn;

        /// <summary>
        /// Base body height. The window ends up this plus the reason height plus 120, for example
        /// 220 with no reason shown.
        /// </summary>
        protected static float _height = 100f;
        protected string _id;

        private Text titleText;
        private Text warningText;
        
        /// <summary>
        /// The first format wraps the localised label with a trailing colon. The second wraps the
        /// reason text itself.
        /// </summary>
        private static string _reasonTextFormat = "<color=#333333><size=16>{0}：</size></color>";
        private static string reasonTextFormat = "<color=#c51212><size=18>{0}</size></color>";
        private LabObjectFixWndData labObjectFixWndData;

        protected override void InitWnd()
        {
            base.InitWnd();
            // 初始化控件
            titleText = transform.Find("Name/Text").GetComponent<Text>();
            warningText = transform.Find("Content/Btns/FixBtn/Text").GetComponent<Text>();
            fixMenu.SetData(null, "Multi_XiuFu", KeyCode.F, false, null);
            UIUtil.SetScale(transform);
        }

        protected override void Setlanguage()
        {
            titleText.text = MultiLanguageManager.Instance.GetStringByID("Multi_BrokenYuanJianSunHuai");
            warningText.text = MultiLanguageManager.Instance.GetStringByID("Multi_BrokenDuanKaiDianYuan");
            if (labObjectFixWndData != null)
            {
                // The reason is rebuilt so it appears in the new language.
                string brokenReason =
                    MonoSingleton<ParaDataManager>.Instance.GetElementBrokenReason(labObjectFixWndData.id);
                SetReason(_id, brokenReason);
            }
        }

        protected override void BindEvents()
        {
            // Listeners are cleared first so the button and the hotkey each fire OnFix once.
            fixMenu.Btn.onClick.RemoveAllListeners();
            fixMenu.onHotKeyPress.RemoveAllListeners();

            fixMenu.Btn.onClick.AddListener(OnFix);
            fixMenu.onHotKeyPress.AddListener(OnFix);
        }

        protected override void OnRefresh(object wndData)
        {
            base.OnRefresh(wndData);
            // Data that is null or not a LabObjectFixWndData leaves the window as it was.
            if (wndData == null)
            {
                return;
            }

            labObjectFixWndData = wndData as LabObjectFixWndData;

            if (labObjectFixWndData != null)
            {
                SetLabObject(labObjectFixWndData.id, labObjectFixWndData.isRightClick);
                // Records this window as the editor's current one.
                MonoSingleton<VLabEditor>.Instance.SetCurrentWnd("LabObjFixClickWnd");
            }
        }

        // BtnSubMenu leaves the polling of its hotkey (F) to its owner.
        void Update()
        {
            fixMenu.DoHotKey();
        }

        /// <summary>
        /// Hit testing uses this window's own rect with no camera.
        /// </summary>
        protected override bool IsPointerOn(Vector3 pos)
        {
            return U3DUtil.IsPointerOnUI(pos, transform as RectTransform, null);
        }

        /// <summary>
        /// 获得菜单和info(Json)文件
        /// </summary>
        /// <param name="objID"></param>
        /// <param name="isRightClick"></param>
        public void SetLabObject(string objID, bool isRightClick)
        {
            InitMenu();
            float reasonHeight = 0;
            _id = objID;
            // The reason section is hidden before each open. A right-click open keeps it hidden
            // with zero height.
            rectTransReason.gameObject.SetActive(false);
            if (isRightClick == false)
            {
                string brokenReason = MonoSingleton<ParaDataManager>.Instance.GetElementBrokenReason(objID);
                reasonHeight = SetReason(_id, brokenReason);
            }

            if (closeBtn != null)
            {
                // The listener of an earlier open is removed first, so a click closes once.
                closeBtn.onClick.RemoveListener(CloseWnd);
                closeBtn.onClick.AddListener(CloseWnd);
            }

            InitWndWidthAndHeight(reasonHeight);
        }

        private string GetReason(string entityId, string brokenReason)
        {
            string reason = "";
            // The entity id is mapped to a GUID to read the object's JSON. An object without
            // ObjName passes an empty name to BrokenReason.
            var guid = LabObjectIdManager.Instance.GetGuid(entityId);
            var jsonInfo = LabObjectManager.Instance.GetLabObjJsonDataByID(guid);
            if (jsonInfo.ContainsKey("ObjName"))
            {
                reason = jsonInfo["ObjName"].ToString();
            }

            var blockingReason = ResourcesManager.Instance.BrokenReason(brokenReason, reason);
            return blockingReason;
        }

        private float SetReason(string id, string brokenReason)
        {
            float re = 0;
            // The reason section is shown only when a reason text results; otherwise it stays
            // hidden and its height counts as zero.
            string reasonString = GetReason(id, brokenReason);

            if (!string.IsNullOrEmpty(reasonString))
            {
                rectTransReason.gameObject.SetActive(true);
                var str = MultiLanguageManager.Instance.GetStringByID("Multi_BrokenSunHuaiYuanYin");
                reason.text = string.Format(_reasonTextFormat, str);
                // Each text gets its preferred height plus 10, and the section height is their
                // sum. Preferred heights of 30 and 20 give 40 + 30 = 70.
                reason.GetComponent<RectTransform>()
                    .SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, reason.preferredHeight + 10);
                _reason.text = string.Format(reasonTextFormat, reasonString);
                _reason.GetComponent<RectTransform>()
                    .SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _reason.preferredHeight + 10);
                rectTransReason.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    reason.GetComponent<RectTransform>().rect.height + _reason.GetComponent<RectTransform>().rect.height);
                re = rectTransReason.rect.height;
            }

            return re;
        }

        private void InitWndWidthAndHeight(float reasonHeight)
        {
            float height = _height;
            var rectTrans = gameObject.GetComponent<RectTransform>();
            // The 120 is added on top of the base and reason heights.
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height + reasonHeight + 120);
        }

        private void InitMenu()
        {
            fixMenu.SetData(null, "Multi_XiuFu", KeyCode.F, false, null);
        }

        private void OnFix()
        {
            // The element is fixed before the sound plays and the window closes.
            MonoSingleton<ParaDataManager>.Instance.FixElement(_id);
            SoundManager.PlaySFX(fixAudioClip, false, 1f);
            MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
        }

        protected override void OnClose()
        {
            // Closing removes the blocker object that VLabWndHelper keeps.
            VLabWndHelper.DestroyBlockerGameObject();
        }
    }
}
