/*
 * Lets an entry in the equipment list put a lab object into the scene, either by a click or by a
 * drag. SetData gives the key and the zip. The first OnDrag, or a click, calls CreateObject.
 * CreateObject refreshes the zip through GetObjZip and then builds a drug base, a subject object
 * or a lab object. After that, the new GameObject gets the forwarded SRVL drag events and follows
 * the pointer on the lab move plane. OnEndDrag can come from the event system, from Update on
 * mouse-up, or from a loss of focus; it records the creation and clears the pending object. While
 * no object exists, a drag made inside the equipment window goes to the parent ScrollRect instead.
 */
using System;
using System.IO;
using MultiLanguage;
using UnityEngine;
using UnityEngine.EventSystems;
using VLabObjDownLoad;
using SRDevice.VLEventSystems;
using RalvoRo;
using RalvoRo.UI;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    public class EquipmentDragHandle : MonoBehaviour, IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler,IMsgSender
    {
        /// <summary>
        /// An empty or null key sends CreateObject down the drug-base or subject-object path; any
        /// other value goes to CreateLabObject.
        /// </summary>
        private string _equipGUID;
        /// <summary>
        /// The object being created. It is set from creation until the drag ends or the click
        /// finishes, and while it is set a second creation only shows a tip.
        /// </summary>
        private GameObject _go;
        private string _goId;
        /// <summary>
        /// Set in OnBeginDrag. It is cleared in OnEndDrag, in OnPointerClick and when
        /// CreateLabObject fails, and later drag events are ignored while it is false.
        /// </summary>
        private bool _isDrag;

        private LabCamera _camera;
        private UnityEngine.UI.ScrollRect _scrollRect;
        /// <summary>
        /// OnEndDrag uses this in place of the null event data it gets from Update or
        /// OnApplicationFocus.
        /// </summary>
        private PointerEventData lastEventData;
        private LabObjZip _labObjZip;
        private bool _isAllEquipPanel;

        private LaboratoryEquipmentWnd  _EquipmentWnd;

        protected void Awake()
        {
            // SetDraggedPosition projects the pointer through this camera onto the move plane.
            _camera = LabCameraMgr.Instance.GetCamera(LabCameraType.Camera) as LabCamera;
            // Begin and end drag are passed to this parent scroll rect so that the list itself
            // scrolls when no object is spawned.
            _scrollRect = GetComponentInParent<UnityEngine.UI.ScrollRect>();
        }

        public void SetData(string key, LocalLabObjZip labObjZip, bool isAllEquipPanel)
        {
            _equipGUID = key;
            _labObjZip = labObjZip.linkObjZip as LabObjZip;
            _isAllEquipPanel = isAllEquipPanel;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Only a left-button drag starts handling, and a second begin while already dragging
            // is dropped.
            if (eventData.button != PointerEventData.InputButton.Left || _isDrag)
            {
                return;
            }

            _isDrag = true;

            lastEventData = eventData;
            
            // The scroll rect only sees the drag when the window exists and the pointer is inside
            // it.
            if (EquipmentWnd != null
              && EquipmentWnd.IsPointerIn
              && null!=_scrollRect)
            {
                _scrollRect.OnBeginDrag(eventData);
            }
            if (this.transform.GetComponent<LabEquipmentNewUIItem>())
            {
                this.transform.GetComponent<LabEquipmentNewUIItem>().CloseNameItemHint();
            }
        }

        /// <summary>
        /// On a click, the object is placed at its local origin; an "EleLine" type is raised on y
        /// by EleLineRaidus. On a drag, it moves to the world point under the pointer and stays put
        /// if that projection fails. Either way a "Dragging" action is sent with the entity id.
        /// </summary>
        private void SetDraggedPosition(PointerEventData eventData, int labObjType,bool isClick)
        {
            if (_go != null)
            {
                if (isClick) {
                    if (LabFramework.LabObjTypeDict.Instance.Get("EleLine") == labObjType) {
                        _go.transform.localPosition = new Vector3(0, LabModelInstance.Instance.settingModelInstance.EleLineRaidus, 0);
                    } else {
                        _go.transform.localPosition = Vector3.zero;
                    }
                } else {
                    Vector3 worldPoint;
                    if (_camera.ScreenPointToWorldPointInRectangle(LabEnv.NodeLab.LabMovePlane, eventData.position, out worldPoint))
                    {
                        _go.transform.position = worldPoint;
                    }
                }
                var id = LabObjectIdManager.Instance.GetEntityId(_goId);
                this.SendMsgLabAction("Dragging",new LabObjectActionData(){id = id});
            }
        }

        /// <summary>
        /// The first drag event after a begin creates the object and sends it a begin drag. Later
        /// events only forward the drag. If EquipmentWnd is not found, nothing is created.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !_isDrag)
            {
                return;
            }
            if (_go != null)
            {
                SRVLExecuteEvents.ExcuteEvent<ISRVLDragHandler>(_go, eventData, SRVLExecuteEvents.dragHandler);
                lastEventData = eventData;
                return;
            }
            if (null != EquipmentWnd)
            {
                CreateObject(eventData, false);
                SRVLExecuteEvents.ExcuteEvent<ISRVLBeginDragHandler>(_go, eventData, SRVLExecuteEvents.beginDragHandler);
            }
        }

        /// <summary>
        /// The argument is null when the call comes from Update or from a loss of focus. With no
        /// object, only the scroll rect is told the drag ended. With an object, the end drag is
        /// forwarded and the creation is registered through UpdateItem.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (_go == null)
            {
                if (eventData != null
                    && eventData.button == PointerEventData.InputButton.Left
                    && EquipmentWnd != null
                    && EquipmentWnd.IsPointerIn
                    && null != _scrollRect)
                {
                    _scrollRect.OnEndDrag(eventData);
                }
            }
            else
            {
                if (eventData == null)
                {
                    eventData = lastEventData;
                }
                SRVLExecuteEvents.ExcuteEvent<ISRVLEndDragHandler>(_go, eventData, SRVLExecuteEvents.endDragHandler);
                UpdateItem(true, _goId);
                _go = null;
                _goId = null;
            }
            _isDrag = false;
            // Clears the shared dragging GUID on every exit path, including a drag that never
            // created anything.
            EquipmentListDataControl.draggingGUID = string.Empty;
        }

        /// <summary>
        /// Looks for a downloaded describe file at download path / Name + PublishStandalone / Name
        /// + ".ndlab". If the file is missing or cannot be read, the source zip is returned
        /// unchanged. Otherwise the file's unit is registered with LabObjUnitManager. For a drug,
        /// the method recurses into the instrument and dependence zips only so their units get
        /// registered; the zips it returns for them are discarded.
        /// </summary>
        private LabObjZip GetObjZip(LabObjZip srcObjZip)
        {
            string objZipUpperPath = srcObjZip.Name;
            string objDescribFile = ConstantData.LabObjDownLoadPath + "/" + objZipUpperPath + LabConstants.PublishStandalone
                + "/" + objZipUpperPath + ".ndlab";
            if (!File.Exists(objDescribFile))
            {
                return srcObjZip;
            }
            var fileObjZip = LabObjDownLoad.GetObjZipFromDescribeFile(objDescribFile);
            if (null == fileObjZip)
            {
                return srcObjZip;
            }
            var newObjUnit = fileObjZip.ToLabObjUnit();
            if (null != newObjUnit)
            {
                AppData.LabObjUnitManager.AddObjUnit(newObjUnit);
            }
            if (fileObjZip.IsDrug)
            {
                var objZipInstrument = EquipmentWnd.GetLabObjZip(fileObjZip.DrugInfo.InstrumnetId);
                if (null != objZipInstrument)
                {
                    GetObjZip(objZipInstrument);
                }
                var objZipDependence = EquipmentWnd.GetLabObjZip(fileObjZip.DrugInfo.DependenceId);
                if (null != objZipDependence)
                {
                    GetObjZip(objZipDependence);
                }
            }
            return fileObjZip;
        }

        /// <summary>
        /// A click creates the object and drops it at once. It then zeroes the local x and z while
        /// keeping y, and reports the world position to the parameter data manager.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _isDrag = false;
            if (null != _go)
            {
                // While a drag still holds an object, a click does nothing.
                return;
            }
            
            CreateObject(eventData, true);
            if (null == _go)
            {
                return;
            }
            SRVLExecuteEvents.ExcuteEvent<ISRVLDropHandler>(_go, eventData, SRVLExecuteEvents.dropHandler);
            _go.transform.localPosition = new Vector3(0, _go.transform.localPosition.y, 0);
            var pos = _go.transform.position;
            var id = LabObjectIdManager.Instance.GetEntityId(_goId);
            VLabDataManager.ParaDataManager.Instance.LabObjPosUpdated(id,  new[] { pos.x, pos.y, pos.z });
            
            UpdateItem(true, _goId);
            _go = null;
            _goId = null;
        }

        /// <summary>
        /// Refuses to run while an object is pending. Otherwise it refreshes the zip and picks a
        /// builder: an empty key with a drug zip builds a drug base, an empty key otherwise builds
        /// a subject object, and a non-empty key builds a lab object.
        /// </summary>
        private void CreateObject(PointerEventData eventData, bool isClick) 
        {

            if (null != _go)
            {
                UI.VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText(
                    MultiLanguageManager.Instance.GetStringByID("Multi_CreationProgressIn"), 2f);
                return;
            }

            // The refreshed zip replaces the field, so later creations reuse it.
            _labObjZip = GetObjZip(_labObjZip);
            if (string.IsNullOrEmpty(_equipGUID))
            {
                if (_labObjZip.IsDrug)
                {
                    CreateDrugBase(eventData, isClick);
                    return;
                }
                    CreateSubjectObject(eventData, isClick);
                return;
            }
            CreateLabObject(eventData, isClick);
        }

        /// <summary>
        /// The unit must already be registered, which GetObjZip may have just done. Each call makes
        /// a new GUID, and the last argument is true only for drags.
        /// </summary>
        private void CreateSubjectObject(PointerEventData eventData,bool isClick)
        {
            if (null == AppData.LabObjUnitManager.FindObjUnit(_labObjZip.ID))
            {
                Debug.LogErrorFormat("[EquipmentDragHandle] can not find labobject unit id:{0}", _labObjZip.ID);
                return;
            }
            var equipObjData = RaldeDorFactory.CreateEquipObjectData(_labObjZip.ID.ToString());
            _goId = EquipmentListDataControl.CreateLabObject(equipObjData, Guid.NewGuid().ToString(), EquipObjectType.SUBJECTOBJECT, false
                , !isClick);
            _go = LabObjectManager.Instance.GetLabObjGoByID(_goId);
            SetDraggedPosition(eventData, _labObjZip.ID , isClick);
        }

        private void CreateLabObject(PointerEventData eventData, bool isClick)
        {
            if (_labObjZip.IsDrug)
            {
                _goId = EquipmentListDataControl.CreateDrugLabObject(_labObjZip.ID, _equipGUID, _labObjZip.DrugInfo, false);
            }
            else
            {
                _goId = EquipmentListDataControl.CreateLabObject(_labObjZip.ID, _equipGUID, false 
                    , !isClick);
            }
            _go = LabObjectManager.Instance.GetLabObjGoByID(_goId);
            // If creation failed, both the drag flag and the id are reset so that no further drag
            // events reach a missing object.
            if (_go != null)
            {
                SetDraggedPosition(eventData, _labObjZip.ID, isClick);
            }
            else
            {
                _isDrag = false;
                _goId = null;
            }
        }

        /// <summary>
        /// Objects made from the all-equipment panel have their id recorded first. The editor is
        /// then notified, and the object windows are refreshed on every call.
        /// </summary>
        private void UpdateItem(bool isSuccess, string id)
        {
            if (_isAllEquipPanel) {
                MonoSingleton<LabObjectIdManager>.Instance.AddGuidWhenCreateInAllEquipPanel(id);
            }

            if (isSuccess)
            {
                MonoSingleton<VLabEditor>.Instance.OnEquipmentCreate(id,_isAllEquipPanel);
            }

            MonoSingleton<VLabEditor>.Instance.LabObjectWndManager.OnCameraViewChanged("", null);

        }

        /// <summary>
        /// When the application loses focus, a drag in progress is ended so the object is not left
        /// half-dragged.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                OnEndDrag(null);
                _isDrag = false;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        private void Update()
        {
            // A left mouse-up anywhere ends a drag, even if the event system does not deliver
            // OnEndDrag.
            if (Input.GetMouseButtonUp(0) && _isDrag)
            {
                OnEndDrag(null);
            }
        }

        /// <summary>
        /// The window is looked up lazily and looked up again on each access while it is still
        /// null.
        /// </summary>
        private LaboratoryEquipmentWnd EquipmentWnd
        {
            get
            {
                if (null == _EquipmentWnd)
                {
                    _EquipmentWnd = GetEquipmentWnd();
                }
                return _EquipmentWnd;
            }
        }

        private LaboratoryEquipmentWnd GetEquipmentWnd()
        {
            return UI.VLabUIComponent.Instance.FindWnd<LaboratoryEquipmentWnd>();
        }

        /// <summary>
        /// If the instrument unit is not registered, the method returns with _go still null, so the
        /// callers skip the drop or drag.
        /// </summary>
        private void CreateDrugBase(PointerEventData eventData, bool isClick)
        {
            DrugData drugData = _labObjZip.DrugInfo;
            var fileObjUnit = AppData.LabObjUnitManager.FindObjUnit(drugData.InstrumnetId);
            if (null == fileObjUnit)
            {
                return; 
            }
            
            var equipObjData = RaldeDorFactory.CreateEquipObjectData(drugData);
            _goId = EquipmentListDataControl.CreateLabObject(equipObjData, Guid.NewGuid().ToString(), EquipObjectType.SUBJECTOBJECT, false, !isClick);
            _go = LabObjectManager.Instance.GetLabObjGoByID(_goId);
            SetDraggedPosition(eventData, _labObjZip.ID, isClick);
        }


    }
}
