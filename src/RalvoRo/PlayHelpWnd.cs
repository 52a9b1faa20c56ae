/*
 * A help window with two tabs, view and put, each backed by one content panel and one toggle.
 * Setlanguage fills its labels by looking up localized strings for fixed child paths. InitWnd
 * wires the toggles so that turning one on shows its panel and hides the other, and it passes an
 * event id to NDDataHelper when the window opens and whenever a tab is turned on. SetPos
 * re-parents the window and pins it to the parent's bottom-right corner, with an x offset that
 * depends on the editor's Mirror flag.
 */
using Hy.Tomato.GeneralAbility.Interactive.LaunchSwitch.Scene;
using MultiLanguage;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{
    public class PlayHelpWnd : VLabWndBase
    {
        [SerializeField] private Transform viewContent;
        [SerializeField] private Transform putContent;

        [SerializeField] private Toggle viewToggle;
        [SerializeField] private Toggle putToggle;

        [SerializeField] private Button closeButton;

        /// <summary>
        /// Finds the child at childPath under target and replaces its Text with the localized
        /// string for stringID; a null target or a child without a Text component is skipped
        /// without error.
        /// </summary>
        void setText(Transform target, string childPath, string stringID)
        {
            if (target != null)
            {
                var text = target.Find(childPath).GetComponent<Text>();
                if (text != null)
                {
                    text.text = MultiLanguageManager.Instance.GetStringByID(stringID);
                }
            }
        }

        /// <summary>
        /// Each help item is expected to hold a title "Label" plus two nested labels,
        /// "methond1/Label1" and "methond2/Label2", filled from the three string ids in that order.
        /// </summary>
        void setTextPlayerHelperBtnItem(Transform target, string stringID1, string stringID2, string stringID3)
        {
            if (target != null)
            {
                setText(target, "Label", stringID1);
                setText(target, "methond1/Label1", stringID2);
                setText(target, "methond2/Label2", stringID3);
            }
        }

        protected override void Setlanguage()
        {
            base.Setlanguage();
            // The view tab has three help items and the put tab has one; each is found by its
            // child name under the matching content panel.
            setText(viewToggle.transform, "Label", "Multi_ShiJiaoKongZhi");
            setTextPlayerHelperBtnItem(viewContent.transform.Find("PlayerHelperBtnItem"), "Multi_KongZhiJingTouYuanJin", "Multi_GunLunQianHouHuaDong", "Multi_ShouZhiNieHeFangDa");
            setTextPlayerHelperBtnItem(viewContent.transform.Find("PlayerHelperBtnItem1"), "Multi_KongZhiJingTouXuanZhuan", "Multi_AnZhuShuBiaoYouJianYiDong", "Multi_ShouZhiAnZhuYiDong");
            setTextPlayerHelperBtnItem(viewContent.transform.Find("PlayerHelperBtnItem2"), "Multi_KongZhiJingTouYiDong", "Multi_AnZhuGunLunYiDong", "Multi_ShuangZhiAnZhuYiDong");

            setText(putToggle.transform, "Label", "Multi_FangZhiKongZhi");
            setTextPlayerHelperBtnItem(putContent.transform.Find("PlayerHelperBtnItem"), "Multi_YiDongShiYanQiCai", "Multi_ZuoJianAnZhuQiCaiYiDong", "Multi_XianShiDaoXianDianLiu");
        }

        protected override void InitWnd()
        {
            base.InitWnd();
            // Passes the view-tab event id once at init, which is the same id the view toggle's
            // listener passes whenever it is turned on.
            NDDataHelper.AddEvent("playbackmode001006022001");
            // Each listener sets both panels, so after either one fires exactly one of viewContent
            // and putContent is active.
            viewToggle.onValueChanged.AddListener(delegate(bool b) {
                if (b) NDDataHelper.AddEvent("playbackmode001006022001");
                viewContent.gameObject.SetActive(b);
                putContent.gameObject.SetActive(!b);
            });

            putToggle.onValueChanged.AddListener(delegate(bool b) {
                if (b) NDDataHelper.AddEvent("playbackmode001006022002");
                viewContent.gameObject.SetActive(!b);
                putContent.gameObject.SetActive(b);
            });

            closeButton.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            CloseSelf();
        }

        private void CloseSelf()
        {
            VLabUIComponent.Instance.CloseWnd<PlayHelpWnd>();
        }


        /// <summary>
        /// Assigning isOn fires putToggle's listener only when the value changes, which shows the
        /// put panel and hides the view panel; if the toggle is already on, nothing fires.
        /// </summary>
        public void SetPutHelp()
        {
            putToggle.isOn = true;
        }

        protected override bool IsPointerOn(Vector3 pos)
        {
            // The pointer test runs against the observe-thing camera, the same camera the lab UI
            // uses elsewhere to place its windows.
            var res = U3DUtil.IsPointerOnUI(pos, transform as RectTransform,
                Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.ObserveThingCamera).CameraObject);
            return res;
        }

        public void SetPos(Transform trs)
        {
            // Vector2.right is (1, 0), so both anchors sit on the new parent's bottom-right corner
            // and anchoredPosition is measured from there: (-30, 112) normally, or (210, 112) when
            // Mirror is set.
            transform.SetParent(trs);
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = Vector2.right;
            rectTransform.anchorMax = Vector2.right;
            if (!MonoSingleton<VLabEditor>.Instance.Mirror)
            {
                rectTransform.anchoredPosition = new Vector2(-30, 112);
            }
            else
            {
                rectTransform.anchoredPosition = new Vector2(210, 112);
            }
        }
    }
}
