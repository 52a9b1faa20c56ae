/*
 * Singleton that builds the editor's UI panels and keeps them in step with the lab scene.
 * InitVLabEditor, a coroutine, creates the two window managers and opens or adopts the panels. It
 * then registers the delete message and a listener on the XuanZhongGuanChaChuangKou setting. Load
 * follows: it switches to the first scene, loads stage, toolbar and diagram data a frame apart,
 * then sets loadCompleted. The equipment create and delete callbacks update the equipment list, id
 * manager, toolbars and observe window. Several methods use _RightToolWnd or _LabObjectWndManager
 * unchecked, so they expect InitVLabEditor to have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalvoRo.UI;
using RalvoRo.LabEvent;
using RalvoRo.VLabDataManager;
using RalvoRo.LabFramework;
using Autofac;
using VLabObjectMgr;

namespace RalvoRo
{
    public class VLabEditor : MonoSingleton<VLabEditor>,IMsgReceiver
    {
        public string lastOperateEquipObjectEntityId;

        private bool _mirror = false;
        /// <summary>
        /// The setter does not compare with the old value. Every assignment flips each panel's
        /// position once more, and MirrorUI's toggle keeps the flag and the panel layout in step.
        /// </summary>
        public bool Mirror
        {
            get { return _mirror; }
            set
            {
                _mirror = value;
                mirrorUI();
            }
        }

        #region wnd

        private LabDiagramWnd _LeftWnd;
        private LabTitleWnd _TopWnd;
        private BottomToolBarWnd _BottomWnd;
        private RightToolBarWnd _RightToolWnd;
        private FlipWnd _FlipWnd;
        public LabDiagramWnd LeftWnd
        {
            get { return _LeftWnd; }
            set { _LeftWnd = value; }
        }
        public LabTitleWnd TopWnd
        {
            get { return _TopWnd; }
            set { _TopWnd = value; }
        }
        public BottomToolBarWnd BottomWnd
        {
            get { return _BottomWnd; }
            set { _BottomWnd = value; }
        }
        public RightToolBarWnd RightToolWnd
        {
            get { return _RightToolWnd; }
            set { _RightToolWnd = value; }
        }
        public FlipWnd FlipWnd
        {
            get { return _FlipWnd; }
            set { _FlipWnd = value; }
        }

        #endregion

        /// <summary>
        /// Created only in InitVLabEditor and null before then. ClearAll and ShowLabObjectUI check
        /// for null, but OnEquipmentDelete and ShowObserveWnd do not.
        /// </summary>
        private VLabObjectWndManager _LabObjectWndManager;
        public VLabObjectWndManager LabObjectWndManager
        {
            get { return _LabObjectWndManager; }
        }
        private VLabSingleWndManager _LabSingleWndManager;

        /// <summary>
        /// Set true only at the end of DelayLoadWndData, after the panels have loaded and the
        /// observe window step has run. Nothing in this class resets it.
        /// </summary>
        public bool loadCompleted = false;   //数据加载完成

        /// <summary>
        /// Opens each panel only if no instance already exists; a field stays null if the window
        /// was opened elsewhere, except the right toolbar's, which OpenInit needs.
        /// </summary>
        public IEnumerator InitVLabEditor()
        {
            // Each manager is created only on the first run, so calling InitVLabEditor again keeps
            // its state.
            if (_LabObjectWndManager == null)
            {
                _LabObjectWndManager = new VLabObjectWndManager();
            }
            if (_LabSingleWndManager == null)
            {
                _LabSingleWndManager = new VLabSingleWndManager();
            }
            if (_RightToolWnd == null)
            {
                // The right toolbar is adopted if it is already open and opened otherwise, because
                // OpenInit below is called on it without a check.
                _RightToolWnd = VLabUIComponent.Instance.FindWnd<RightToolBarWnd>() ?? VLabUIComponent.Instance.OpenWnd<RightToolBarWnd>(null);
            }
            if (_LeftWnd == null && VLabUIComponent.Instance.FindWnd<LabDiagramWnd>() == null)
            {
                _LeftWnd = VLabUIComponent.Instance.OpenWnd<LabDiagramWnd>(null);
            }
            if (_TopWnd == null && VLabUIComponent.Instance.FindWnd<LabTitleWnd>() == null)
            {
                _TopWnd = VLabUIComponent.Instance.OpenWnd<LabTitleWnd>(null);
            }
            if (_BottomWnd == null && VLabUIComponent.Instance.FindWnd<BottomToolBarWnd>() == null)
            {
                _BottomWnd = VLabUIComponent.Instance.OpenWnd<BottomToolBarWnd>(null);
            }
            if (_FlipWnd == null && VLabUIComponent.Instance.FindWnd<FlipWnd>() == null)
            {
                _FlipWnd = VLabUIComponent.Instance.OpenWnd<FlipWnd>(null);
            }
            // OpenInit runs one frame after the windows were opened. The delete message and the
            // setting listener are registered only after that frame.
            yield return null;
            _RightToolWnd.OpenInit();//切换窗口

            this.RegisterMsgByChannel(MsgChannel.Stage, "LuaProactiveDeleteLabObj", OnLuaProactiveDeleteLabObj);

            Singleton<LabModelInstance>.Instance.settingModelInstance.AddListener("XuanZhongGuanChaChuangKou", onValueChangeXuanZhongGuanChaChuangKou);
        }

        private void onValueChangeXuanZhongGuanChaChuangKou(object v)
        {
            // The setting value must be a boxed bool. True shows the observe window for no
            // particular item (an empty id), and false closes it.
            if ((bool)v)
            {
                ShowObserveWnd("");
            }
            else
            {
                HideObserveWnd();
            }
        }
        void OnLuaProactiveDeleteLabObj(string name, object content)
        {
            if (content != null)
            {
                // The content must be an array of guid strings. An empty array deletes nothing,
                // and a null content, as the Delete key message carries, skips deletion entirely.
                string[] ids = content as string[];
                Debug.Log("delete ids content : ** :"+ids.Length);
                if (ids.Length > 0)
                {
                    SceneObjectHelper.DeleteLabObjectData(ids, true);
                }
            }
            // The cursor step runs for every message, including those that delete nothing.
            SRInputInteractiveLib.CursorUtility.Instance.DisactiveCursor("BeginDrag", 0);
        }

        public void ClearAll(bool isOnlyClearStage = false)
        {
            // Stage objects are always cleared, while panel data is cleared only when
            // isOnlyClearStage is false.
            ClearStageLabObjects(isOnlyClearStage);
            if (_LabObjectWndManager != null)
            {
                _LabObjectWndManager.Clear();
            }
            if (!isOnlyClearStage)
            {
                ClearWndData();
            }
        }

        void ClearWndData()
        {
            if (_BottomWnd)
            {
                _BottomWnd.Clear();
            }
            if (_LeftWnd)
            {
                _LeftWnd.Clear();
            }
        }

        void ClearStageLabObjects(bool isOnlyClearStage)
        {

            // Each registered guid is deleted one by one, and then the Lua-side manager destroys
            // all remaining lab objects.
            string[] allIds = MonoSingleton<LabObjectIdManager>.Instance.GetAllGuids();
            if (allIds != null)
            {
                foreach (string id in allIds)
                {
                    SceneObjectHelper.DeleteLabObject(id, true);
                }
            }
            Singleton<VLabObjectMgrForLua>.Instance.DestroyAllLabObject();
            if (isOnlyClearStage && _BottomWnd)    //如果是删除全部或者打开则会在Load中调用CheckBtns
            {
                _BottomWnd.CheckBtns();
            }
            if (_BottomWnd)
            {
                _BottomWnd.CheckBtns();
            }
        }

        public IEnumerator Load()
        {
            // Waits one frame before switching to the first scene. The data load then runs as a
            // nested coroutine, so a caller yielding on Load also waits for it.
            yield return null;
            Singleton<LabModelInstance>.Instance.SwitchFirstScene();

            yield return DelayLoadWndData();
        }

        IEnumerator DelayLoadWndData()
        {
            // A failed stage load is logged and a tip window is shown. Loading then continues with
            // the panels, so the editor still reaches loadCompleted.
            try
            {
                VLabApplication.GameStage.Load();
            }
            catch (System.Exception ex)
            {
                U3DUtil.LogAppError("GameStage Load error:" + ex.Message);
                VLabUIComponent.Instance.OpenWnd<ShowTipWnd>(null).SetShowText("实验所需部分元件版本不符，请更新", 2);
            }
            // These null yields spread the stage, toolbar and diagram loads over separate frames.
            yield return null;
            yield return null;
            if (_BottomWnd)
            {
                _BottomWnd.Load();
            }
            yield return null;
            if (_LeftWnd)
            {
                _LeftWnd.Load();
            }
            yield return null;

            // Turning XianShiGuanChaChuangKou on meets the first half of ShowObserveWnd's check.
            // The window still opens only if XuanZhongGuanChaChuangKou is also on.
            Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiGuanChaChuangKou = true;
            ShowObserveWnd("");//解决VLab一启动镜头视角和观察窗口不相同的问题
			
            loadCompleted = true;
            Debug.Log("*** load scene completed ********");
        }


        public void ShowLabObjectUI(bool isShow)
        {
            if (_LabObjectWndManager != null)
            {
                _LabObjectWndManager.ShowReadingItem(isShow);
            }
        }

        public void SetCurrentWnd(string wndName)
        {
            if (_LabSingleWndManager != null)
            {
                _LabSingleWndManager.SetCurrentWnd(wndName);
            }
        }
        public void CloseCurrentWnd()
        {
            SetCurrentWnd(null);
        }
        /// <summary>
        /// Returns null until InitVLabEditor has created the single-window manager.
        /// </summary>
        public Transform GetCurrentWnd()
        {
            if (_LabSingleWndManager != null)
            {
                return _LabSingleWndManager.GetCurrentWnd();
            }
            return null;
        }

        public void CheckSingleClick(Vector3 pos)
        {
            // Does nothing before InitVLabEditor has created the manager.
            if (_LabSingleWndManager != null)
            {
                _LabSingleWndManager.CheckSingleClick(pos);
            }
        }

        public void OnEquipmentDelete(string[] ids)
        {
            //删除观察窗口
            if (ids != null)
            {
                // Each guid is mapped to its entity id for the observe window, and AutoClose runs
                // once after all removals.
                ObserveWnd observeWnd = VLabUIComponent.Instance.FindWnd<ObserveWnd>();
                if (observeWnd != null)
                {
                    foreach (string guid in ids)
                    {
                        string entityId = MonoSingleton<LabObjectIdManager>.instance.GetEntityId(guid);
                        observeWnd.RemoveObserveItem(entityId);
                    }
                    observeWnd.AutoClose();
                }
            }

            // Only in Simulate mode does the equipment list update its items, and the ids are
            // passed through even when null.
            if (DependencyInjection.Container.Resolve<IVLabCommon>().ApplicationType == ApplicationType.Simulate)
            {
                if(_RightToolWnd.EquipmentWnd != null)
                    _RightToolWnd.EquipmentWnd.UpdateItems(ids);
            }

            // After the list update, which skips the objects placed from the all-equipment panel.
            MonoSingleton<LabObjectIdManager>.instance.RemoveGuidInAllEquipPanelList(ids);

            if (_BottomWnd != null)
            {
                _BottomWnd.CheckBtns();
            }

            // Used without a null check, so the object window manager must already exist.
            _LabObjectWndManager.OnLabObjectDelete(ids);

            // RemoveGuids comes last, after every step above that reads ids through the id
            // manager.
            MonoSingleton<LabObjectIdManager>.Instance.RemoveGuids(ids);
        }

        public void OnEquipmentCreate(string id, bool isAllPanel)
        {
            // Objects placed from the all-equipment panel skip the equipment list update. The
            // bottom toolbar buttons are rechecked in both cases.
            if (!isAllPanel)
            {
                if (DependencyInjection.Container.Resolve<IVLabCommon>().ApplicationType == ApplicationType.Simulate)
                {
                    if (_RightToolWnd.EquipmentWnd)
                    {
                        _RightToolWnd.EquipmentWnd.UpdateItem(id, -1);
                    }
                }
            }
            if (_BottomWnd != null)
            {
                _BottomWnd.CheckBtns();
            }
        }


        public void MirrorUI()
        {
            // Toggling through the property flips all panels, and the analytics event sent depends
            // on the new state.
            Mirror = !Mirror;
            if (Mirror)
            {
                NDDataHelper.AddEvent("playbackmode001008005");
            }
            else
            {
                NDDataHelper.AddEvent("playbackmode001008006");
            }
        }

        private void mirrorUI()
        {
            // Each present panel has its RectTransform mirrored. If it implements IWndMirror it is
            // also told the new state; otherwise the as-cast gives null and MirrorUI skips it.
            if (FlipWnd != null)
            {
                MirrorUIPosition(FlipWnd.transform as RectTransform);
                MirrorUI(FlipWnd as IWndMirror);
            }
            if (RightToolWnd != null)
            {
                MirrorUIPosition(RightToolWnd.transform as RectTransform);
                MirrorUI(RightToolWnd as IWndMirror);
            }
            if (LeftWnd != null)
            {
                MirrorUIPosition(LeftWnd.transform as RectTransform);
                MirrorUI(LeftWnd as IWndMirror);
            }
            if (BottomWnd != null)
            {
                MirrorUIPosition(BottomWnd.transform as RectTransform);
                MirrorUI(BottomWnd as IWndMirror);
            }
        }

        void MirrorUI(IWndMirror iWndMirror)
        {
            if (iWndMirror != null)
            {
                iWndMirror.SetMirror(Mirror);
            }
        }

        /// <summary>
        /// Flips horizontally about the parent's centre. Example: anchors 0..0.2, pivot 0, x=30
        /// become anchors 0.8..1, pivot 1, x=-30.
        /// </summary>
        public static void MirrorUIPosition(RectTransform rectTransform)
        {
            // Applying this twice restores the original values, since 1 - (1 - x) = x and -(-x) =
            // x.
            Vector2 targetAnchorPos = rectTransform.anchoredPosition;
            Vector2 targetAnchorMin = rectTransform.anchorMin;
            Vector2 targetAnchorMax = rectTransform.anchorMax;
            Vector2 targetPivot = rectTransform.pivot;
            Vector2 newTargetPos = new Vector2(-targetAnchorPos.x, targetAnchorPos.y);
            Vector2 newMin = new Vector2(1 - targetAnchorMax.x, targetAnchorMin.y);
            Vector2 newMax = new Vector2(1 - targetAnchorMin.x, targetAnchorMax.y);
            Vector2 newTargetPivot = new Vector2(1 - targetPivot.x, targetPivot.y);
            rectTransform.anchorMin = newMin;
            rectTransform.anchorMax = newMax;
            rectTransform.pivot = newTargetPivot;
            rectTransform.anchoredPosition = newTargetPos;
        }




        #region ObserveWnd


        public void ShowObserveWnd(string entityId)
        {
            // Both observe settings must be on. While IsGuanChaMoShi is true the method returns
            // without changing anything.
            if (Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiGuanChaChuangKou&& Singleton<LabModelInstance>.Instance.settingModelInstance.XuanZhongGuanChaChuangKou)
            {
                if (LabObjectWndManager.IsGuanChaMoShi)
                {
                    return;
                }
                ObserveWnd observWnd = VLabUIComponent.Instance.FindWnd<ObserveWnd>();
                // A newly opened window is filled with every fixed equipment whose entity supports
                // the observe camera, while an already open window keeps its items.
                if (observWnd == null)
                {
                    observWnd = VLabUIComponent.Instance.OpenWnd<ObserveWnd>(null);

                    Dictionary<string, EquipObjectInstance> dict = Singleton<LabModelInstance>.Instance.sceneModelInstance.equipObjectModelInstance.GetAllEquipObjectInstance();
                    if (dict != null)
                    {
                        foreach (KeyValuePair<string, EquipObjectInstance> kv in dict)
                        {
                            EquipObjectInstance equipObjectInstance = kv.Value;
                            if (equipObjectInstance.IsFixed)
                            {
                                string guid = equipObjectInstance.GUID;
                                string curEntityId = MonoSingleton<LabObjectIdManager>.instance.GetEntityId(guid);

                                bool isSupport = DependencyInjection.Container.Resolve<VLabObjectData>().GetElementIsSupportObserveCamera(curEntityId);//器材是否支持看镜调取
                                if (isSupport)
                                {
                                    observWnd.AddObserveItem(curEntityId);
                                }
                            }
                        }
                    }

                }
                // Asking again for the current item only reselects it and leaves the list
                // unchanged.
                if (observWnd.IsCurrentObserveItem(entityId))
                {
                    observWnd.Select(entityId);
                }
                else
                {
                    // Checked before RemoveCurrentObserveItem, so an id that is already listed is
                    // selected after the current item is removed.
                    bool contains = observWnd.ContainsObserveItem(entityId);
                    observWnd.RemoveCurrentObserveItem();
                    if (contains)
                    {
                        observWnd.Select(entityId);
                    }


                    // A new id is added only when it is non-empty, not yet listed, supports the
                    // observe camera and can currently be observed. An empty id, as Load passes,
                    // only removes the current item.
                    if (!string.IsNullOrEmpty(entityId)&&!contains)
                    {                        
                        VLabObjectData vlabObjectData = DependencyInjection.Container.Resolve<VLabObjectData>();
                        bool isSupport = vlabObjectData.GetElementIsSupportObserveCamera(entityId);//器材是否支持看镜调取
                        bool isCanObserve = vlabObjectData.GetIsCanObserve(entityId);
                        if (isSupport && isCanObserve)
                        {
                            observWnd.AddObserveItem(entityId);
                        }
                    }
                    // AutoClose follows every change in this branch, but not the reselect path
                    // above.
                    observWnd.AutoClose();
                }
            }
        }

        public void HideObserveWnd()
        {
            // Closes the window only if it is open, and leaves the settings untouched.
            ObserveWnd observWnd = VLabUIComponent.Instance.FindWnd<ObserveWnd>();
            if (observWnd != null)
            {
                observWnd.CloseWnd();
            }
        }

        public void RemoveCurrentObserveItemAndAutoClose()
        {
            ObserveWnd observWnd = VLabUIComponent.Instance.FindWnd<ObserveWnd>();
            if (observWnd != null)
            {
                observWnd.RemoveCurrentObserveItem();
                observWnd.AutoClose();
            }
        }

        public void IsCanObserveChange(string entityId, bool isCanObserve)    //isCanObserve非反射更新进来的，从数据层读取下
        {
            // If the entity has no equipment instance or does not support the observe camera,
            // nothing changes.
            string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(entityId);
            EquipObjectInstance equip = Singleton<LabModelInstance>.Instance.sceneModelInstance.equipObjectModelInstance.GetEquipObjectInstance(guid);
            bool isSupport = DependencyInjection.Container.Resolve<VLabObjectData>().GetElementIsSupportObserveCamera(entityId);
            if (equip != null && isSupport)
            {
                ObserveWnd observWnd = VLabUIComponent.Instance.FindWnd<ObserveWnd>();
                // For fixed equipment with the window open, observability shows or hides the item
                // and re-sorts, or adds a missing item. Becoming unobservable with no item does
                // nothing.
                if (equip.IsFixed)
                {
                    if (observWnd != null)
                    {
                        ObserveItem item = observWnd.GetObserveItem(entityId);
                        if (isCanObserve)
                        {
                            if (item != null)
                            {
                                item.gameObject.SetActive(true);
                                observWnd.SortObserveItems();
                            }
                            else
                            {
                                observWnd.AddObserveItem(entityId);
                            }
                        }
                        else
                        {

                            if (item != null)
                            {
                                item.gameObject.SetActive(false);
                                observWnd.SortObserveItems();
                            }
                        }
                    }
                    else if (isCanObserve && Singleton<LabModelInstance>.Instance.settingModelInstance.XianShiGuanChaChuangKou && Singleton<LabModelInstance>.Instance.settingModelInstance.XuanZhongGuanChaChuangKou)
                    {
                        // With no window open, fixed equipment that becomes observable opens it
                        // when both observe settings are on.
                        observWnd = VLabUIComponent.Instance.OpenWnd<ObserveWnd>(null);
                        observWnd.AddObserveItem(entityId);
                    }
                }
                else
                {
                    // Equipment that is not fixed is removed from the window only when it becomes
                    // unobservable, after which the window may close. Becoming observable adds
                    // nothing.
                    if (!isCanObserve && observWnd != null)
                    {
                        observWnd.RemoveObserveItem(entityId);
                        observWnd.AutoClose();
                    }
                }

            }
        }

        public void ObserveCameraChange(string entityId)
        {
            // Refreshes only items already in an open window, and unknown ids are ignored.
            ObserveWnd observeWnd = VLabUIComponent.Instance.FindWnd<ObserveWnd>();
            if (observeWnd != null)
            {
                ObserveItem item = observeWnd.GetObserveItem(entityId);
                if (item != null)
                {
                    item.UpdateObserveCamera();
                }
            }
        }

        public void UnselectCurrentObserveItem(string entityId)
        {
            // Unselects only an item already in an open window, and other ids are ignored.
            ObserveWnd observeWnd = VLabUIComponent.Instance.FindWnd<ObserveWnd>();
            if (observeWnd != null)
            {
                ObserveItem item = observeWnd.GetObserveItem(entityId);
                if (item != null)
                {
                    item.Unselect();
                }
            }
        }

        #endregion
    }
}
