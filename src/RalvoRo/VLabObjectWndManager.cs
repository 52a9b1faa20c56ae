/*
 * Keeps the floating windows attached to lab objects in step with the lab's messages and display
 * settings. There are three kinds: reading/serial-number windows, fix windows and custom
 * self-reading windows, each kept in its own dictionary keyed by entity ID. Create messages open
 * the windows an object needs and Delete messages close them. Settings toggles, drags and camera
 * moves change their visibility or reposition them. A CameraViewState message enters or leaves a
 * best-view mode that hides every other active UI window and later restores it. The constructor
 * registers every handler, and the owner must call OnDestroy so they are removed again.
 */
using LabModel;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;

namespace RalvoRo {
    /// <summary>
    /// Passed as the receiver to the MsgReceiverExtent calls, so a registration and its removal are
    /// matched by this instance together with the message name.
    /// </summary>
    public class VLabObjectWndManager : IMsgReceiver {

        /// <summary>
        /// Keyed by entity ID. Code that needs the scene object first turns the key into a guid
        /// with LabObjectIdManager.GetGuid.
        /// </summary>
        private Dictionary<string, LabObjShowReadingItem> _labObjReadingWnds = new Dictionary<string, LabObjShowReadingItem>();
        /// <summary>
        /// Filled by OnLabObjectCreate when GetElementState is false, and filled on demand by
        /// FixItemUpdate when a state message arrives for an object that has no fix window yet.
        /// </summary>
        private Dictionary<string, LabObjFixItem> _labObjFixWnds = new Dictionary<string, LabObjFixItem>();
        /// <summary>
        /// Filled only for entities where ParaDataManager.NeedCustomItem is true.
        /// </summary>
        private Dictionary<string, LabObjSelfReadingWnd> _labObjCustomWnds = new Dictionary<string, LabObjSelfReadingWnd>();
        /// <summary>
        /// Master switch set by ShowReadingItem. It is ANDed with the XianShiDuShu and XianShiXuHao
        /// settings, so when it is false no settings change can show readings or serial numbers
        /// through ShowReadingItem.
        /// </summary>
        private bool _showLabobjectUI = true;
        /// <summary>
        /// Entity whose reading was hidden by CloseItemReadingText. ReadingItemUpdate keeps that
        /// reading hidden until FadeInReadingItem empties this field. Only one entity is tracked,
        /// so a second close replaces the first.
        /// </summary>
        private string _closeReadingEId;
        /// <summary>
        /// Snapshot of the UI windows hidden on entering best view, reactivated on exit.
        /// </summary>
        private List<Transform> _currentActiveWnds = new List<Transform>();

        /// <summary>
        /// Last CameraViewState payload that CameraBestViewChange accepted. Null until the first
        /// one arrives.
        /// </summary>
        private LabObjectBoolData _viewChangeData;
        /// <summary>
        /// True only while the last accepted payload has isTrue set. It is false before any payload
        /// arrives.
        /// </summary>
        public bool IsGuanChaMoShi
        {
            get
            {
                if (_viewChangeData != null && _viewChangeData.isTrue)
                { return true; }

                return false;
            }
        }
        
        /// <summary>
        /// Registration happens here, so each instance starts receiving messages as soon as it is
        /// constructed.
        /// </summary>
        public VLabObjectWndManager() {
            RegisterEvents();
        }

        /// <summary>
        /// Must be called by the owner. Without it the message channels and settings events keep
        /// references to this instance and its handlers.
        /// </summary>
        public void OnDestroy() {
            UnregisterEvents();
        }

        /// <summary>
        /// The four change messages all go to OnLabObjectUpdate, which chooses its action by
        /// msgName. A name added here must also be removed in UnregisterEvents, because removal is
        /// by name.
        /// </summary>
        protected virtual void RegisterEvents() {
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "Create", OnLabObjectCreate);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "Delete", OnLabObjectDelete);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "LabObjectReadingValueChanged", OnLabObjectUpdate);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "LabObjectShowCustomItemChanged", OnLabObjectUpdate);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "LabObjectShowReadingItemChanged", OnLabObjectUpdate);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "LabObjectStateChanged", OnLabObjectUpdate);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "IsCanObserveChange", OnIsCanObserveChange);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "ObserveCameraChange", OnObserveCameraChange);
            LabEvent.MsgReceiverExtent.RegisterMsgLabAction(this, "CameraViewChanged", OnCameraViewChanged);
            // These settings events pass the new bool value straight to the handler as its isShow
            // argument.
            LabModelInstance.Instance.settingModelInstance.OnXianShiDuShuChanged.AddListener(OnReadngItemValueChanged);
            LabModelInstance.Instance.settingModelInstance.OnXianShiXuHaoChanged.AddListener(OnSerialItemValueChanged);
            LabModelInstance.Instance.settingModelInstance.OnXianShiSunHuaiChanged.AddListener(OnFixItemValueChanged);
            LabEvent.MsgReceiverExtent.RegisterMsgLabAction(this, "Dragging", OnLabObjectDragging);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Data, "CameraViewState", CameraBestViewChange);
            LabEvent.MsgReceiverExtent.RegisterMsgByChannel(this, MsgChannel.Event, "ReadingItemPosReset", OnReadingItemPosReset);
        }
        /// <summary>
        /// Mirrors RegisterEvents entry for entry. Message registrations are removed by channel and
        /// name, and settings listeners by the same method group.
        /// </summary>
        protected virtual void UnregisterEvents() {
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "Create");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "Delete");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "LabObjectStateChanged");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "LabObjectShowReadingItemChanged");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "LabObjectShowCustomItemChanged");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "LabObjectReadingValueChanged");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "IsCanObserveChange");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "ObserveCameraChange");
            LabModelInstance.Instance.settingModelInstance.OnXianShiDuShuChanged.RemoveListener(OnReadngItemValueChanged);
            LabModelInstance.Instance.settingModelInstance.OnXianShiXuHaoChanged.RemoveListener(OnSerialItemValueChanged);
            LabModelInstance.Instance.settingModelInstance.OnXianShiSunHuaiChanged.RemoveListener(OnFixItemValueChanged);
            LabEvent.MsgReceiverExtent.UnRegisterMsgLabAction(this, "Dragging");
            LabEvent.MsgReceiverExtent.UnRegisterMsgLabAction(this, "CameraViewChanged");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Data, "CameraViewState");
            LabEvent.MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.Event, "ReadingItemPosReset");
        }

        /// <summary>
        /// 读数与序号显隐
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowReadingItem (bool isShow)
        {
            // Stored before the two calls below, so later ReadingItemUpdate calls also use the new
            // value.
            _showLabobjectUI = isShow;
            // Example: isShow true with XianShiXuHao false passes false, so serial numbers stay
            // hidden even though the master switch is on.
            OnSerialItemValueChanged(_showLabobjectUI && LabModelInstance.Instance.settingModelInstance.XianShiXuHao);
            OnReadngItemValueChanged(_showLabobjectUI && LabModelInstance.Instance.settingModelInstance.XianShiDuShu);
        }
        /// <summary>
        /// 损坏性质显隐
        /// </summary>
        /// <param name="isShow"></param>
        private void OnFixItemValueChanged(bool isShow) {
            // Covers every fix window, including those whose scene object is inactive, unlike the
            // reading and serial toggles.
            foreach (var item in _labObjFixWnds) {
                item.Value.SetWndActive(isShow);
            }
            // Recomputes reading and serial visibility from the current settings and master switch
            // whenever the fix setting flips.
            ShowReadingItem(_showLabobjectUI);
        }

        /// <summary>
        /// 序号显隐
        /// </summary>
        /// <param name="isShow"></param>
        private void OnSerialItemValueChanged(bool isShow) {
            // Windows whose object is missing or inactive are skipped, so their number text keeps
            // its previous state.
            foreach (var item in _labObjReadingWnds) {
                string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(item.Key);
                GameObject go = LabObjectManager.Instance.GetLabObjGoByID(guid);
                // The Unity bool test also fails for a destroyed GameObject, not only for null.
                if (go && go.activeSelf) {
                    item.Value.SetNumberTextActive(isShow);
                }
            }
        }
        /// <summary>
        /// 隐藏序号
        /// </summary>
        /// <param name="entityId"></param>
        public void CloseItemNumberText(string entityId) {
            // Hides only the serial number text. Unlike CloseItemReadingText, nothing here stops a
            // later settings change from showing it again.
            LabObjShowReadingItem item = null;
            if (_labObjReadingWnds.TryGetValue(entityId, out item)) {
                item.SetNumberTextActive(false);
            }
        }

        /// <summary>
        /// 隐藏读数
        /// </summary>
        /// <param name="entityId"></param>
        public void CloseItemReadingText(string entityId) {
            // Also records the entity so that later reading-value updates keep the reading hidden.
            LabObjShowReadingItem item = null;
            if (_labObjReadingWnds.TryGetValue(entityId, out item)) {
                item.SetReadingActive(false);
                _closeReadingEId = entityId;
            }
        }
        /// <summary>
        /// Clearing _closeReadingEId lets the next ReadingItemUpdate follow the XianShiDuShu
        /// setting again. This happens only when the entity has a reading window.
        /// </summary>
        public void FadeInReadingItem(string entityId) {
            LabObjShowReadingItem item = null;
            if (_labObjReadingWnds.TryGetValue(entityId, out item)) {
                item.FadeInItem();
                _closeReadingEId = string.Empty;
            }
        }
        /// <summary>
        /// 读数显隐
        /// </summary>
        /// <param name="isShow"></param>
        private void OnReadngItemValueChanged(bool isShow) {
            // Same skip rule as OnSerialItemValueChanged: windows of missing or inactive objects
            // keep their current reading state.
            foreach (var item in _labObjReadingWnds) {
                string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(item.Key);
                GameObject go = LabObjectManager.Instance.GetLabObjGoByID(guid);
                if (go && go.activeSelf) {
                    item.Value.SetReadingActive(isShow);
                }
            }
        }
        /// <summary>
        /// 接收拖拽消息
        /// </summary>
        /// <param name="msgName"></param>
        /// <param name="msgData"></param>
        private void OnLabObjectDragging(string msgName, object msgData) {
            // Repositions the dragged object's windows. Reading and fix windows are moved only
            // when their setting makes them visible, and custom windows are always moved.
            if (msgData == null) {
                return;
            }

            LabObjectActionData data = msgData as LabObjectActionData;
            if (data == null) {
                return;
            }

            if (string.IsNullOrEmpty(data.id)) {
                return;
            }
            // One reading window shows both the reading and the serial number, so either setting
            // is enough to reposition it.
            if (LabModelInstance.Instance.settingModelInstance.XianShiDuShu || LabModelInstance.Instance.settingModelInstance.XianShiXuHao) {
                OnReadngItemPosChanged(data.id);
            }

            if (LabModelInstance.Instance.settingModelInstance.XianShiSunHuai) {
                OnFixItemPosChanged(data.id);
            }

            OnCustomItemPosChanged(data.id);
        }

        /// <summary>
        /// Same gating as dragging, but applied to every tracked window because a camera move
        /// shifts them all.
        /// </summary>
        public void OnCameraViewChanged(string msgName, object msgData) {
            if (LabModelInstance.Instance.settingModelInstance.XianShiDuShu || LabModelInstance.Instance.settingModelInstance.XianShiXuHao) {
                foreach (var item in _labObjReadingWnds) {
                    item.Value.SetItemPos();

                }
            }
            if (LabModelInstance.Instance.settingModelInstance.XianShiSunHuai) {
                foreach (var item in _labObjFixWnds) {
                    item.Value.SetItemPos();
                }
            }
            foreach (var item in _labObjCustomWnds) {
                item.Value.SetItemsPosition();
            }
        }
        /// <summary>
        /// 更新缺陷位置
        /// </summary>
        /// <param name="id"></param>
        private void OnFixItemPosChanged(string id) {
            // No effect when the entity has no fix window.
            LabObjFixItem fixItem;
            if (_labObjFixWnds.TryGetValue(id, out fixItem)) {
                fixItem.SetItemPos();
            }
        }
        private void OnCustomItemPosChanged(string id) {
            // No effect when the entity has no custom window.
            LabObjSelfReadingWnd customWnd;
            if (_labObjCustomWnds.TryGetValue(id, out customWnd)) {
                customWnd.SetItemsPosition();
            }
        }
        /// <summary>
        /// 更新读数位置
        /// </summary>
        public void OnReadngItemPosChanged(string id) {
            // Public so other code can re-anchor a single reading window by entity ID.
            LabObjShowReadingItem item;
            if (_labObjReadingWnds.TryGetValue(id, out item)) {
                item.SetItemPos();
            }
        }
        /// <summary>
        /// 当实验仪器被生成时调用
        /// </summary>
        /// <param name="msgName"></param>
        /// <param name="msgData"></param>
        private void OnLabObjectCreate(string msgName, object msgData) {

            // Steps run in order: record the entity-to-guid mapping, return early for objects
            // flagged isDisplay, then open reading, custom and fix windows as ParaDataManager
            // requires.
            if (msgData == null) {
                return;
            }
            LabObjectId data = msgData as LabObjectId;
            if (string.IsNullOrEmpty(data.entityID) || string.IsNullOrEmpty(data.guid)) {
                return;
            }
            // Must come first, because GetGuid lookups in later handlers depend on this mapping.
            MonoSingleton<LabObjectIdManager>.Instance.AddId(data.entityID, data.guid);
            JsonData labObjJsonData = LabObjectManager.Instance.GetLabObjJsonDataByID(data.guid);
            // An object whose JSON has isDisplay set to true gets no windows of any kind, because
            // this return happens before any window is created.
            if (labObjJsonData.ContainsKey("isDisplay") && labObjJsonData["isDisplay"].AsBool) {
                return;
            }
            // An object still being dragged in from the equipment list gets its reading window
            // with the number and reading hidden. Settings are applied to it only by later
            // messages.
            bool isDraggingObj = EquipmentListDataControl.draggingGUID == data.guid;
            if (ParaDataManager.Instance.NeedReadingItem(data.entityID)) {
                if (!_labObjReadingWnds.ContainsKey(data.entityID)) {
                    LabObjShowReadingItem readingWnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd("LabObjShowReadingItem", data) as LabObjShowReadingItem;
                    _labObjReadingWnds.Add(data.entityID, readingWnd);
                    if (!isDraggingObj) {
                        SetReadingItemActive(data.entityID);
                    }
                    else {
                        CloseItemNumberText(data.entityID);
                        CloseItemReadingText(data.entityID);
                    }
                }
                else {
                    // A repeated Create keeps the existing window and only logs a warning.
                    U3DUtil.LogAppWarn($"[VLabObjWndHandler] repeat creation, labobject:{data.entityID}");
                }
            }
            if (ParaDataManager.Instance.NeedCustomItem(data.entityID)) {
                if (!_labObjCustomWnds.ContainsKey(data.entityID)) {
                    LabObjSelfReadingWnd customWnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd("LabObjSelfReadingWnd", data) as LabObjSelfReadingWnd;
                    _labObjCustomWnds.Add(data.entityID, customWnd);
                    // Lets the new custom window decide its own visibility straight away.
                    CustomItemUpdate(data.entityID);
                }
                else {
                    U3DUtil.LogAppWarn($"[VLabObjWndHandler] repeat creation, labobject:{data.entityID}");

                }
            }
            // A fix window is opened only when GetElementState reports false and none exists yet.
            if (!ParaDataManager.Instance.GetElementState(data.entityID) && !_labObjFixWnds.ContainsKey(data.entityID)) {
                CreateFixItem(data);

            }
        }

        /// <summary>
        /// The new window is shown or hidden at once according to XianShiSunHuai.
        /// </summary>
        private void CreateFixItem(LabObjectId data) {
            LabObjFixItem fixItem = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd("LabObjFixItem", data) as LabObjFixItem;
            _labObjFixWnds.Add(data.entityID, fixItem);
            LabObjFixItem labobjfixitem;
            if (_labObjFixWnds.TryGetValue(data.entityID, out labobjfixitem)) {
                labobjfixitem.SetWndActive(LabModelInstance.Instance.settingModelInstance.XianShiSunHuai);
            }
        }
        /// <summary>
        /// Receives guids, not entity IDs, and maps each one through GetEntityId. Each window is
        /// removed from its dictionary before it is closed.
        /// </summary>
        public void OnLabObjectDelete(string[] ids) {
            if (ids == null || ids.Length == 0) {
                return;
            }
            for (int i = ids.Length - 1; i >= 0; --i) {
                string entityId = MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(ids[i]);
                LabObjShowReadingItem readingItem;
                if (_labObjReadingWnds.TryGetValue(entityId, out readingItem)) {
                    _labObjReadingWnds.Remove(entityId);
                    ((VLabWndBase)readingItem).CloseWnd();
                }

                LabObjSelfReadingWnd customWnd;
                if (_labObjCustomWnds.TryGetValue(entityId, out customWnd)) {
                    _labObjCustomWnds.Remove(entityId);
                    ((VLabWndBase)customWnd).CloseWnd();
                }

                LabObjFixItem fixItem;
                if (_labObjFixWnds.TryGetValue(entityId, out fixItem)) {
                    _labObjFixWnds.Remove(entityId);
                    ((VLabWndBase)fixItem).CloseWnd();
                }
            }
        }

        /// <summary>
        /// Unlike the public overload, the payload here is already an entity ID and is used as the
        /// key directly.
        /// </summary>
        private void OnLabObjectDelete(string msgName, object data) {
            if (data == null) {
                return;
            }

            string id = data as string;
            if (string.IsNullOrEmpty(id)) {
                return;
            }

            LabObjShowReadingItem readingItem;
            if (_labObjReadingWnds.TryGetValue(id, out readingItem)) {
                _labObjReadingWnds.Remove(id);
                ((VLabWndBase)readingItem).CloseWnd();
            }

            LabObjSelfReadingWnd customWnd;
            if (_labObjCustomWnds.TryGetValue(id, out customWnd)) {
                _labObjCustomWnds.Remove(id);
                ((VLabWndBase)customWnd).CloseWnd();
            }

            LabObjFixItem fixItem;
            if (_labObjFixWnds.TryGetValue(id, out fixItem)) {
                _labObjFixWnds.Remove(id);
                ((VLabWndBase)fixItem).CloseWnd();
            }
            Debug.Log("** OnLabObjectDelete **");
        }

        /// <summary>
        /// Closes every window before clearing each dictionary. Closing does not touch the
        /// dictionaries, so iterating them stays valid.
        /// </summary>
        public void Clear() {
            foreach (var item in _labObjFixWnds) {
                ((VLabWndBase)item.Value).CloseWnd();
            }
            _labObjFixWnds.Clear();
            foreach (var item in _labObjReadingWnds) {
                ((VLabWndBase)item.Value).CloseWnd();
            }
            _labObjReadingWnds.Clear();
            foreach (var item in _labObjCustomWnds) {
                ((VLabWndBase)item.Value).CloseWnd();
            }
            _labObjCustomWnds.Clear();
        }
        /// <summary>
        /// Forwards to ReadingItemUpdate after rejecting a null payload or an empty id.
        /// </summary>
        private void OnLabObjectReadingUpdate(string msgName, object msgData) {
            if (msgData == null) {
                return;
            }
            LabObjectReadingData data = msgData as LabObjectReadingData;
            if (string.IsNullOrEmpty(data.id)) {
                return;
            }
            ReadingItemUpdate(data);
        }
        /// <summary>
        /// The payload must be a LabObjectInfoData. Each case casts it down to the subtype its
        /// handler needs.
        /// </summary>
        private void OnLabObjectUpdate(string msgName, object msgData) {
            if (msgData == null) {
                return;
            }

            LabObjectInfoData data = msgData as LabObjectInfoData;
            if (data == null) {
                return;
            }

            if (string.IsNullOrEmpty(data.id)) {
                return;
            }

            switch (msgName) {
                case "LabObjectReadingValueChanged": {
                        // If the payload is not a LabObjectReadingData the cast yields null, and
                        // ReadingItemUpdate returns without doing anything.
                        ReadingItemUpdate(data as LabObjectReadingData);
                        break;
                    }
                case "LabObjectStateChanged": {
                        // A state change updates the fix window, creating it if needed, and then
                        // re-applies the reading and serial settings to that entity.
                        FixItemUpdate(data as LabObjectBoolData);
                        SetReadingItemActive(data.id);
                        break;
                    }
                case "LabObjectShowCustomItemChanged": {
                        CustomItemUpdate(data.id);
                        break;
                    }
                case "LabObjectShowReadingItemChanged": {
                        SetReadingItemActive(data.id);
                        break;
                    }
                // Any other message name is ignored.
                default: {
                        return;

                    };
            }
        }

        /// <summary>
        /// Passes the entity's observe flag on to VLabEditor once the payload type and entity ID
        /// check out.
        /// </summary>
        private void OnIsCanObserveChange(string msgName, object msgData) {
            if (msgData == null) {
                return;
            }

            IsCanObserveChange data = msgData as IsCanObserveChange;
            if (data == null) {
                return;
            }
            if (string.IsNullOrEmpty(data.entityId)) {
                return;
            }
            MonoSingleton<VLabEditor>.Instance.IsCanObserveChange(data.entityId, data.isCanObserve);
        }
        /// <summary>
        /// Passes a non-empty string payload on to VLabEditor.ObserveCameraChange.
        /// </summary>
        private void OnObserveCameraChange(string msgName, object msgData) {
            if (msgData == null) {
                return;
            }

            string data = msgData as string;
            if (data == null) {
                return;
            }
            if (string.IsNullOrEmpty(data)) {
                return;
            }
            MonoSingleton<VLabEditor>.Instance.ObserveCameraChange(data);
        }
        private void CustomItemUpdate(string id) {
            LabObjSelfReadingWnd customWnd;
            if (_labObjCustomWnds.TryGetValue(id, out customWnd)) {
                // Called without an argument, so the window itself decides whether to show.
                customWnd.SetWndActive();
            }
        }

        /// <summary>
        /// The window is shown only when XianShiSunHuai is on and isTrue is false. Example: setting
        /// on and isTrue false gives UpdateState(true); isTrue true gives UpdateState(false).
        /// </summary>
        private void FixItemUpdate(LabObjectBoolData data) {
            LabObjFixItem fixItem;
            if (_labObjFixWnds.TryGetValue(data.id, out fixItem)) {
                fixItem.UpdateState(LabModelInstance.Instance.settingModelInstance.XianShiSunHuai && !data.isTrue);
            }
            else {
                // No window yet: one is opened from the entity ID and its guid, and the recursive
                // call then finds it and applies the state. It recurses once only.
                string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(data.id);
                LabObjectId labObjData = new LabObjectId {
                    entityID = data.id,
                    guid = guid,
                };
                LabObjFixItem labObj = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd("LabObjFixItem", labObjData) as LabObjFixItem;
                _labObjFixWnds.Add(labObjData.entityID, labObj);
                FixItemUpdate(data);
            }
        }
        /// <summary>
        /// Applies the settings directly and ignores _showLabobjectUI and _closeReadingEId.
        /// </summary>
        private void SetReadingItemActive(string id) {
            LabObjShowReadingItem readingItem;
            if (_labObjReadingWnds.TryGetValue(id, out readingItem)) {
                readingItem.SetReadingActive(LabModelInstance.Instance.settingModelInstance.XianShiDuShu);
                readingItem.SetNumberTextActive(LabModelInstance.Instance.settingModelInstance.XianShiXuHao);
            }
        }

        /// <summary>
        /// If the entity no longer needs a reading window, its reading is hidden. Otherwise the
        /// window is created if it is missing and then updated with the new text.
        /// </summary>
        private void ReadingItemUpdate(LabObjectReadingData data) {
            if (data == null) {
                return;
            }

            LabObjShowReadingItem readingItem;
            if (!ParaDataManager.Instance.NeedReadingItem(data.id)) {
                if (_labObjReadingWnds.TryGetValue(data.id, out readingItem)) {
                    readingItem.SetReadingActive(false);
                }
            }
            else {
                string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(data.id);
                JsonData labObjJsonData = LabObjectManager.Instance.GetLabObjJsonDataByID(guid);
                // Uses the same isDisplay rule as OnLabObjectCreate, so flagged objects never get
                // a reading window created here.
                bool isDisplay = labObjJsonData.ContainsKey("isDisplay") && labObjJsonData["isDisplay"].AsBool;
                if (!_labObjReadingWnds.ContainsKey(data.id) && !isDisplay) {

                    LabObjectId labObjData = new LabObjectId();
                    labObjData.entityID = data.id;
                    labObjData.guid = guid;
                    LabObjShowReadingItem labObj = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd("LabObjShowReadingItem", labObjData) as LabObjShowReadingItem;
                    _labObjReadingWnds.Add(labObjData.entityID, labObj);
                    SetReadingItemActive(data.id);
                }
                if (_labObjReadingWnds.TryGetValue(data.id, out readingItem)) {
                    // Example: XianShiDuShu on, master switch on, and this entity closed by
                    // CloseItemReadingText. The text is still updated, but the reading stays
                    // hidden.
                    bool isForceHideItem = _closeReadingEId == data.id;
                    readingItem.UpdateReading(data.readingText, LabModelInstance.Instance.settingModelInstance.XianShiDuShu && _showLabobjectUI && !isForceHideItem);
                }
            }
        }

        /// <summary>
        /// Enters best view when isTrue is set and leaves it when it is not.
        /// </summary>
        private void CameraBestViewChange(string msgName, object content) {
            LabObjectBoolData readingItem = content as LabObjectBoolData;
            if (readingItem == null) {
                return;
            }
            // Reference equality, so sending the same payload object twice has no effect.
            if (_viewChangeData == readingItem) {
                return;
            }
            // A leave message carrying a different non-empty id while a view is active is ignored.
            // Example: the active id is "A" and a message with id "B" and isTrue false arrives, so
            // nothing changes. An empty id is accepted as a leave.
            if(_viewChangeData!=null && !readingItem.isTrue && !string.IsNullOrEmpty(readingItem.id) && readingItem.id != _viewChangeData.id) {
                return;
            }
            _viewChangeData = readingItem;
            List<Transform> wndGroupRoots = SingletonBehaviour<VLabUIComponent>.Instance.GetAllWndGroupRoot();
            if (readingItem.isTrue) {
                string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(readingItem.id);
                ObverseModeWnd obverseWnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<ObverseModeWnd>();
                bool isExist = true;
                // The snapshot is taken only when the observe window is newly opened. A second
                // enter while it is open keeps the first snapshot.
                if (!obverseWnd) {
                    obverseWnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<ObverseModeWnd>();
                    isExist = false;
                }
                obverseWnd.SetData(guid);
                if (!isExist) {
                    // Collects active children of every group root except "[SceneObject]", leaving
                    // out the observe window itself.
                    _currentActiveWnds.Clear();
                    for (int i = 0; i < wndGroupRoots.Count; i++) {
                        if (!wndGroupRoots[i].name.Equals("[SceneObject]")) {
                            for (int j = 0; j < wndGroupRoots[i].childCount; j++) {
                                if (!wndGroupRoots[i].GetChild(j).name.Equals(obverseWnd.name)&&wndGroupRoots[i].GetChild(j).gameObject.activeSelf) {
                                    _currentActiveWnds.Add(wndGroupRoots[i].GetChild(j));
                                }
                            }
                        }
                    }
                }


                // Runs on every enter, so windows in the snapshot that were reactivated in the
                // meantime are hidden again.
                for (int i = 0; i < _currentActiveWnds.Count; i++) {
                    _currentActiveWnds[i].gameObject.SetActive(false);
                }
            }
            else {
                ObverseModeWnd obverseWnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<ObverseModeWnd>();
                if (obverseWnd) {
                    obverseWnd.ExitBestView();
                    obverseWnd.CloseWnd();
                }
                // Entries whose Transform has been destroyed compare equal to null and are
                // dropped. The i-- keeps the loop from skipping the element that shifts into slot
                // i.
                for (int i = 0; i < _currentActiveWnds.Count; i++) {
                    if (_currentActiveWnds[i]==null) {
                        _currentActiveWnds.RemoveAt(i);
                        i--;
                    }
                    else {
                        _currentActiveWnds[i].gameObject.SetActive(true);
                    }
                }
                // After leaving best view, VLabEditor reopens its observe window for the last
                // operated equipment. The snapshot is not cleared here; the next new observe
                // window replaces it.
                MonoSingleton<VLabEditor>.Instance.ShowObserveWnd(MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId);
            }

        }
        /// <summary>
        /// When isShow is false, curEntityId's windows are shown as the settings allow. All other
        /// windows are set to isShow, but other reading windows are changed only if their entity
        /// has no fix window. Example: isShow false and current "A": A's reading is shown if
        /// XianShiDuShu is on, and B's is hidden unless B has a fix window.
        /// </summary>
        public void HideOtherReadingAndFixItem(string curEntityId,bool isShow) {
            foreach (var item in _labObjReadingWnds) {
                if (item.Key.Equals(curEntityId)&&!isShow) {
                    if (LabModelInstance.Instance.settingModelInstance.XianShiDuShu) {
                        item.Value.SetReadingActive(true);
                    }
                    if (LabModelInstance.Instance.settingModelInstance.XianShiXuHao) {
                        item.Value.SetNumberTextActive(true);
                    }
                }
                else {
                    if (LabModelInstance.Instance.settingModelInstance.XianShiDuShu || LabModelInstance.Instance.settingModelInstance.XianShiXuHao) {
                        if (!_labObjFixWnds.ContainsKey(item.Key)) {
                            if (LabModelInstance.Instance.settingModelInstance.XianShiDuShu) {
                                item.Value.SetReadingActive(isShow);
                            }
                            if (LabModelInstance.Instance.settingModelInstance.XianShiXuHao) {
                                item.Value.SetNumberTextActive(isShow);
                            }
                        }
                    }
                }
               
            }
            // Fix windows follow the same rule but depend only on XianShiSunHuai.
            foreach (var item in _labObjFixWnds) {
                if (item.Key.Equals(curEntityId)&&!isShow) {
                    if (LabModelInstance.Instance.settingModelInstance.XianShiSunHuai) {
                        item.Value.SetWndActive(true);
                    }
                }
                else {
                    if (LabModelInstance.Instance.settingModelInstance.XianShiSunHuai) {
                        item.Value.SetWndActive(isShow);
                    }
                }
            }
        }

        /// <summary>
        /// Only the window whose key equals the payload entity ID is reset, and a non-string or
        /// empty payload is ignored.
        /// </summary>
        private void OnReadingItemPosReset(string msgName, object content) {
            string entityid = content as string;
            if (string.IsNullOrEmpty(entityid)) {
                return;
            }
            foreach (var item in _labObjReadingWnds) {
                if (item.Key.Equals(entityid)) {
                    item.Value.ResetItemPos();
                }
            }
        }
    }
}
