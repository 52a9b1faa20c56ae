/*
 * Drives the bottom toolbar of the lab view: a clear-desk button, a camera-reset button, a
 * settings toggle, a collapse/expand control, and category menu items cloned from a template.
 * BindEvents wires the widgets. InitWnd caches the label Text components that Setlanguage and the
 * enable checks later write into, so InitWnd must run before them. Clear and Load bracket a scene:
 * Clear greys the buttons and zeroes the equipment counters, then Load recomputes button states
 * and adds up the equipment limit from the template models. Mirroring flips isRight, which picks
 * the mirrored icon set, and moves RightGroupTrans to the other end of its sibling list.
 */
namespace RalvoRo
{
    using System.Collections.Generic;
    using LabModel_2_0_0;
    using RalvoRo.LabEvent;
    using UIWidgets;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using RalvoRo.UI;
    using Assets.Scripts.UI.Wnd;
    using System;
    using UnityEngine.EventSystems;
    using RalvoRo.VLabDataManager;

    public class BottomToolBarWnd : VLabWndBase, IMsgReceiver, IMsgSender,IWndMirror
    {
        [SerializeField]
        private ButtonAdvanced btnClear;


        [SerializeField]
        private ButtonAdvanced btnReset;

        [SerializeField]
        private ButtonAdvanced btnLibTeach;

        [SerializeField]
        private BottomToolBarItem toggleLibSet;

        [SerializeField]
        private BottomToolBarItem toggleLibEquiment;


        [SerializeField]
        private TrajectoryDisplay trajectoryDisplay;//轨迹

        private Transform TimeControlTrans;

        [SerializeField]
        private Transform RightGroupTrans;
        [SerializeField]
        private ChildPointEvent PickFullSceen;
        [SerializeField]
        private Image PickFullSceenImg;




        /// <summary>
        /// Whether the toolbar is in its spread state. It chooses between the packup and unfold
        /// icon sets, and OnPointerUp flips it and broadcasts it in the "PickFullSceen" message.
        /// </summary>
        private bool isSpreed = true;
        /// <summary>
        /// False when mirrored, because SetmirrorUI sets it to !mirror. It picks the plain or
        /// _mirror variant of each collapse icon name.
        /// </summary>
        [HideInInspector]
        public bool isRight = true;//右手模式

        /// <summary>
        /// Sum of per-template counts built by InitData. It only grows there and only Clear zeroes
        /// it, so Load must follow a Clear or the total is counted twice.
        /// </summary>
        private int labEquipmentCount = 0;
        /// <summary>
        /// Set by InitData when a template reports IsNotLimit; while it is true,
        /// isEquipmentListEmpty always returns false.
        /// </summary>
        private bool isNotLimit = false;//元件列表不限制个数
        [SerializeField]
        private RunningStateControlUI runningStateControlUI;

        /// <summary>
        /// 显示菜单
        /// </summary>
        [SerializeField]
        private GameObject bottomMenuItem;




        /// <summary>
        /// 镜像设置
        /// </summary>
        /// <param name="mirror"></param>
        public void SetmirrorUI(bool mirror)
        {
            // The right-hand group goes first among its siblings when mirrored and last otherwise.
            // The collapse icon is not refreshed here; it only changes on the next pointer event
            // over it.
            isRight = !mirror;
            trajectoryDisplay.SetmirrorUI(mirror);

            runningStateControlUI.SetmirrorUI(mirror);
            if (mirror)
            {
                RightGroupTrans.SetAsFirstSibling();
            }
            else
            {
                RightGroupTrans.SetAsLastSibling();
            }
        }



        #region 多语言文本
        //缓存提示
        Text clearBtnTxt;
        Text resetBtnTxt;
        //缓存标签
        Text clearText;
        Text resetText;
        Text libSetTxt;
        Text fullScreenTxt;
        /// <summary>
        /// 设置多语言文本
        /// </summary>
        protected override void Setlanguage()
        {
            // Each label gets a language string by ID, written into the Text cached by InitWnd.
            // clearBtnTxt and resetBtnTxt are left to the enable checks, which only set their
            // colour.
            clearText.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_QingKongZhuoMian");
            resetText.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_ZuiJiaShiJiao");
            libSetTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_XuanXiang");
            fullScreenTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_QuanPing");
        }
        #endregion
        protected override void BindEvents()
        {
            base.BindEvents();
            btnClear.onClick.AddListener(ShowClearWnd);
            btnReset.onClick.AddListener(ResetCamera);
            // The toggle's new on/off state opens or closes the player settings window.
            toggleLibSet.itemClick = (isOn) => {
                ShowLabSetWnd(isOn);
            };

            // Any camera view change re-evaluates whether the reset button can be pressed.
            this.RegisterMsgLabAction("CameraViewChanged", OnCameraViewChanged);

            // The collapse control swaps its sprite on down, enter and exit, and toggles the
            // spread state on up.
            PickFullSceen.onPointerDown.AddListener(OnPointerDown);
            PickFullSceen.onPointerUp.AddListener(OnPointerUp);
            PickFullSceen.onPointerEnter.AddListener(OnPointerEnter);
            PickFullSceen.onPointerExit.AddListener(OnPointerExit);
        }

        protected override void InitWnd()
        {
            base.InitWnd();
            //缓存清空文本
            clearBtnTxt = btnClear.GetComponentInChildren<Text>();
            resetBtnTxt = btnReset.GetComponentInChildren<Text>();
            //缓存label文本
            clearText = btnClear.transform.Find("Label").GetComponent<Text>();
            resetText = btnReset.transform.Find("Label").GetComponent<Text>();
            libSetTxt = toggleLibSet.transform.Find("Label").GetComponent<Text>();
            fullScreenTxt = PickFullSceenImg.transform.Find("Text").GetComponent<Text>();

            // One clone of the bottomMenuItem template is made for each category with at least one
            // true player display flag, in the order electromagnetism, mechanics, chemistry,
            // lighting, so zero to four items appear.
            SettingModel settingModel = Singleton<LabModelInstance>.Instance.data.settingModel;
            if (settingModel.electromagnetismSetting.playerXianShiCiGanXian || settingModel.electromagnetismSetting.playerXianShiDengShiXian || settingModel.electromagnetismSetting.playerXianShiDianChangXian || settingModel.circuitSetting.playerXianShiDaoXianDianLiu)
            {
                GameObject emprefab = Instantiate(bottomMenuItem);
                // Clones go under the template's own parent; passing false keeps the clone's local
                // layout values instead of its world position.
                emprefab.transform.SetParent(bottomMenuItem.transform.parent, false);
                emprefab.gameObject.SetActive(true);
                emprefab.GetComponent<BottomMenuItem>().Init(BottomMenuItemType.Electromagnetism);
            }
            if (settingModel.dynamicsSetting.playerKongQiZuLi || settingModel.dynamicsSetting.playerZhongLiJiaSuDu)
            {
                GameObject emprefab = Instantiate(bottomMenuItem);
                emprefab.transform.SetParent(bottomMenuItem.transform.parent, false);
                BottomMenuItem btm = emprefab.GetComponent<BottomMenuItem>();
                emprefab.gameObject.SetActive(true);
                btm.Init(BottomMenuItemType.Mechanics);
            }
            if (settingModel.chemistrySettingData.PlayerXianShiHuaXueFangChengShi || settingModel.chemistrySettingData.PlayerXianShiMoEr || settingModel.chemistrySettingData.PlayerXianShiNongDu || settingModel.chemistrySettingData.PlayerXianShiTiJi || settingModel.chemistrySettingData.PlayerXianShiWenDu || settingModel.chemistrySettingData.PlayerXianShiZhiLiang)
            {
                GameObject emprefab = Instantiate(bottomMenuItem);
                emprefab.transform.SetParent(bottomMenuItem.transform.parent, false);
                BottomMenuItem btm = emprefab.GetComponent<BottomMenuItem>();
                emprefab.gameObject.SetActive(true);
                btm.Init(BottomMenuItemType.Chemistry);
            }
            if (settingModel.opticsSetting.playerXianShiChengXiang || settingModel.opticsSetting.playerXianShiFanSheGuangXian || settingModel.opticsSetting.playerXianShiGuangLuFangXiang || settingModel.opticsSetting.playerXianShiJiaoDu)
            {
                GameObject emprefab = Instantiate(bottomMenuItem);
                emprefab.transform.SetParent(bottomMenuItem.transform.parent, false);
                BottomMenuItem btm = emprefab.GetComponent<BottomMenuItem>();
                emprefab.gameObject.SetActive(true);
                btm.Init(BottomMenuItemType.Lighting);
            }
        }

        /// <summary>
        /// Shows the pressed sprite for the current state: isSpreed chooses packup or unfold, and
        /// isRight chooses the plain or _mirror name.
        /// </summary>
        private void OnPointerDown(PointerEventData eventData)
        {
            if (isSpreed)
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_pressed");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_mirror_pressed");
                }
            }
            else
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_pressed");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_mirror_pressed");
                }

            }
        }

        /// <summary>
        /// Release acts as the click. It closes whatever window VLabEditor tracks as current, flips
        /// isSpreed, broadcasts it, and shows a hover sprite because the pointer is still over the
        /// control. For example, spread and right-handed becomes not spread and shows
        /// icon_unfold_hover.
        /// </summary>
        void OnPointerUp(PointerEventData eventData)
        {
            VLabEditor.Instance.CloseCurrentWnd();

            if (isSpreed)
            {
                isSpreed = false;
            }
            else
            {
                isSpreed = true;
            }
            
            // Listeners receive the state after the flip.
            VLabMsgUtil.SendMsgUI("PickFullSceen", isSpreed);
            if (isSpreed)
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_hover");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_mirror_hover");
                }
                
            }
            else
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_hover");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_mirror_hover");
                }
                
            }
        }
        /// <summary>
        /// Cache of loaded sprites, keyed by file name under UITextures/NewUI2/yundongguiji/.
        /// </summary>
        public Dictionary<string,Sprite> ResPool= new Dictionary<string, Sprite>();
        /// <summary>
        /// Loads a sprite on first request and returns the cached one afterwards. A name that
        /// Resources.Load cannot find is cached as null, so later calls return null without
        /// reloading.
        /// </summary>
        public Sprite LoadSprite(string name)
        {
            if (ResPool.ContainsKey(name))
            {
                return ResPool[name];
            }
            Sprite sprite = Resources.Load<Sprite>("UITextures/NewUI2/yundongguiji/" + name);
            ResPool.Add(name,sprite);
            return sprite;
        }
        /// <summary>
        /// Hover sprite, chosen by the same state rules as OnPointerDown; for example, spread and
        /// mirrored gives icon_packup_mirror_hover.
        /// </summary>
        void OnPointerEnter(PointerEventData eventData)
        {
            if (isSpreed)
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_hover");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_mirror_hover");
                }

            }
            else
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_hover");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_mirror_hover");
                }

            }
        }

        /// <summary>
        /// Restores the normal sprite for the current state when the pointer leaves.
        /// </summary>
        void OnPointerExit(PointerEventData eventData)
        {
            if (isSpreed)
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_normal");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_packup_mirror_normal");
                }
            }
            else
            {
                if (isRight)
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_normal");
                }
                else
                {
                    PickFullSceenImg.sprite = LoadSprite("icon_unfold_mirror_normal");
                }
            }
        }

        /// <summary>
        /// Disables and greys both buttons and resets the equipment counters for a new scene. The
        /// buttons are null-checked, but their cached Texts are expected to exist whenever the
        /// button does.
        /// </summary>
        public void Clear()
        {
            if (btnClear != null)
            {
                btnClear.interactable = false;
                clearBtnTxt.color = new Color(0.521f, 0.521f, 0.521f);
            }
            if (btnReset != null)
            {
                btnReset.interactable = false;
                resetBtnTxt.color = new Color(0.521f, 0.521f, 0.521f);
            }
          
            isNotLimit = false;
            labEquipmentCount = 0;

            if (toggleLibEquiment != null)
            {
                toggleLibEquiment.SetSelect(false);
            }
        }

        /// <summary>
        /// Only InitData depends on order: it adds onto labEquipmentCount, so it expects Clear to
        /// have zeroed it first.
        /// </summary>
        public void Load()
        {
            CheckBtnClearInteractable();
            CheckBtnSetInteractable();

            InitData();

            CheckEquipmentListEmpty(false);



        }

        /// <summary>
        /// Walks every template instance and adds its NumCount, counting 0 as 1. The first template
        /// marked IsNotLimit sets isNotLimit and ends the walk, leaving a partial sum that
        /// isEquipmentListEmpty then ignores. Example: counts 0 and 3 give 1 + 3 = 4.
        /// </summary>
        public void InitData()
        {
            foreach (var kv in Singleton<LabModelInstance>.Instance.sceneModelInstance.equipmentTemplateModelInstance.dicEquipTemplateInstance)
            {
                EquipTemplateInstance lstTemplateInstance = kv.Value;
                if (lstTemplateInstance.IsNotLimit)
                {
                    isNotLimit = lstTemplateInstance.IsNotLimit;
                    break;
                }
                else
                {
                    labEquipmentCount += lstTemplateInstance.NumCount == 0 ? 1 : lstTemplateInstance.NumCount;
                }

            }

        }

        private void OnCameraViewChanged(string msgName, object obj)
        {
           
            CheckBtnSetInteractable();
        }

        private void CheckBtnClearInteractable()
        {
            // Clear is offered only while LabObjectManager holds at least one key.
            var clearEnabled = Singleton<LabObjectManager>.Instance.GetAllKeys().Count != 0;
            if (btnClear != null)
            {
                btnClear.interactable = clearEnabled;
                // Grey text when disabled, matching the grey used by Clear, and a different colour
                // when enabled.
                clearBtnTxt.color = clearEnabled? new Color(0.937f, 0.89f, 0.776f): new Color(0.521f, 0.521f, 0.521f);
            }
        }

        public void CheckEquipmentListEmpty(bool loadScene)
        {
          
        }


        /// <summary>
        /// True when no template is unlimited and the number of lab object keys equals the summed
        /// limit. With labEquipmentCount 4 and four keys it returns true; with three keys it
        /// returns false.
        /// </summary>
        public bool isEquipmentListEmpty()
        {
            return  !isNotLimit && Singleton<LabObjectManager>.Instance.GetAllKeys().Count == labEquipmentCount;
        }

        private void CheckBtnSetInteractable()
        {

            if (btnReset == null)
            {
                return;
            }
            // Reset can be pressed only while FreeCameraController.Instance reports
            // m_isCameraChange.
            btnReset.interactable = FreeCameraController.Instance.m_isCameraChange;
            resetBtnTxt.color = btnReset.interactable? new Color(0.937f, 0.89f, 0.776f): new Color(0.521f, 0.521f, 0.521f);
        }

        private void ShowLabSetWnd(bool isShow)
        {
            // The toggle follows the window: a close from outside turns it off.
            if (isShow)
            {
                var playerSettingWnd = VLabUIComponent.Instance.OpenWnd<PlayerSettingWnd>();
                playerSettingWnd.toggleTransform = toggleLibSet.transform;
                playerSettingWnd.wndClose = () => toggleLibSet.SetSelect(false);

                // The settings window is moved under the right-hand group before its InitWnd
                // receives the toggle's transform.
                playerSettingWnd.transform.SetParent(RightGroupTrans);
                playerSettingWnd.InitWnd(toggleLibSet.transform);
                // Registering it as the current window lets VLabEditor.CloseCurrentWnd close it.
                // The off branch below and the collapse control both call that.
                VLabEditor.Instance.SetCurrentWnd(playerSettingWnd.GetType().Name);

                VellaVel.AddEvent("playbackmode001006");
            }
            else
            {
                VLabEditor.Instance.CloseCurrentWnd();
            }


        }

        private void ShowLibTeachWnd()
        {
            VLabEditor.Instance.CloseCurrentWnd();
            gameObject.SetActive(false);

        }


        private void ResetCamera()
        {
            // Uses the FreeCameraController on Camera.main, not FreeCameraController.Instance,
            // which the enable check reads.
            var freeCameraController = Camera.main.gameObject.GetComponent<FreeCameraController>();
            if (freeCameraController)
            {
                CameraModel sceneCameraView = null;
                if (Singleton<LabModelInstance>.Instance.sceneModelInstance != null)
                {
                    sceneCameraView = Singleton<LabModelInstance>.Instance.sceneModelInstance.cameraModelInstance.data;
                }

                // A valid camera model stored with the scene is restored from its position, Euler
                // angles, distance and field of view; otherwise the controller's own reset runs.
                if (sceneCameraView != null && sceneCameraView.isValid)
                {
                    var curPos = new Vector3(sceneCameraView.posX, sceneCameraView.posY, sceneCameraView.posZ);
                    var curRotation = new Vector3(sceneCameraView.eulerAngleX, sceneCameraView.eulerAngleY, sceneCameraView.eulerAngleZ);
                    freeCameraController.SetCameraAngle(curPos, curRotation, sceneCameraView.distance, sceneCameraView.fieldOfView);
                }
                else
                {
                    freeCameraController.ResetCameraAngle();
                }
                // The button is greyed only when a controller was found, but the ParaDataManager
                // view reset and the event record run either way.
                btnReset.interactable = false;
                resetBtnTxt.color = new Color(0.521f,0.521f,0.521f);
            }
            MonoSingleton<ParaDataManager>.Instance.ResetCameraView();
            VellaVel.AddEvent("playbackmode001005");
        }

        private void ShowClearWnd()
        {
            // The clear button toggles the confirmation: a second press closes an open ClearTipWnd
            // instead of opening another.
            if (VLabUIComponent.Instance.FindWnd<ClearTipWnd>() != null)
            {
                VLabUIComponent.Instance.CloseWnd<ClearTipWnd>();
            }
            else
            {
                var clearWnd = VLabUIComponent.Instance.OpenWnd<ClearTipWnd>();
                clearWnd.SetPos(RightGroupTrans);
                // With this button's transform, ClearTipWnd counts clicks on the button as inside.
                // Its outside-click check then leaves those clicks to this toggle.
                clearWnd.clearWndButton = btnClear.transform;
                clearWnd.onYes.AddListener(()=> {
                    // A failure while clearing is logged and reported in a ShowTipWnd instead of
                    // escaping the listener. The clear button then keeps its previous state,
                    // because the greying lines come after ClearAll.
                    try
                    {
                        VLabEditor.Instance.ClearAll(true);
                        btnClear.interactable = false;
                        clearBtnTxt.color = new Color(0.521f, 0.521f, 0.521f);

                        VellaVel.AddEvent("playbackmode001004001");
                    }
                    catch (Exception e)
                    {
                        U3DUtil.LogAppError(e.ToString());

                        var showTipWnd = VLabUIComponent.Instance.OpenWnd<ShowTipWnd>();
                        showTipWnd.SetShowText("元件删除错误", 2);
                    }

                });
                clearWnd.onCancel.AddListener(() => {
                    VellaVel.AddEvent("playbackmode001004002");

                });

                // Registering it as current lets CloseCurrentWnd close it, for example when the
                // collapse control is released.
                VLabEditor.Instance.SetCurrentWnd(clearWnd.GetType().Name);

                VellaVel.AddEvent("playbackmode001004"); 



            }

        }

        /// <summary>
        /// Re-evaluates the clear button against the current lab object count.
        /// </summary>
        public void CheckBtns()
        {
            CheckBtnClearInteractable();
            CheckEquipmentListEmpty(false);
        }

        /// <summary>
        /// IWndMirror entry point; it forwards to SetmirrorUI.
        /// </summary>
        public void SetMirror(bool mirror)
        {
            SetmirrorUI(mirror);
        }
    }
}
