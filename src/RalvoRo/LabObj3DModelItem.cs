/*
 * Shows a draggable 3D preview of a lab object inside a UI panel and turns horizontal swipes over
 * its side areas into tab changes. Show3DLabObject releases the previous preview's lab objects
 * through OnDisable and clears the holder. Create3DModel then builds the model, scales it to the
 * middle area's width, puts it on the model layer and turns the preview on. The model camera is
 * switched with the preview and with this component's own enable state. modelGuid keeps the
 * created object's GUID so that OnDisable can destroy it and its slave equipment and remove them
 * from the equipment list. OnPointerDown and OnPointerUp together report swipes through ChangeTab.
 */
using System.Collections;
using RalvoRo.LabFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabObj3DModelItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Invoked by the create button, but only once Show3DLabObject has wired it with
        /// isShowBtnCreate set to true.
        /// </summary>
        public UnityAction BtnClick;

        /// <summary>
        /// Receives true for a swipe to the left and false for a swipe to the right.
        /// </summary>
        public UnityAction<bool> ChangeTab;

        /// <summary>
        /// Parent of the preview model. Its children are destroyed before each new model, and
        /// SetModelActive shows or hides it.
        /// </summary>
        [SerializeField] private Transform _model3DTrans;

        [SerializeField] private Button _btnCreate;

        /// <summary>
        /// Given the model transform in Create3DModel, and kept disabled until one frame after
        /// SetModelActive(true).
        /// </summary>
        [SerializeField] private LabObj3DShowDrag _modelDrag;

        /// <summary>
        /// Together with _rightTrans, the area where a press can start a swipe. Both are read as
        /// RectTransform in OnPointerDown.
        /// </summary>
        [SerializeField] private Transform _leftTrans;

        [SerializeField] private Transform _rightTrans;

        /// <summary>
        /// The width of this rect sets the model's size in Create3DModel.
        /// </summary>
        [SerializeField] private RectTransform _middleTrans;

        /// <summary>
        /// Mouse x at the press that started the current swipe.
        /// </summary>
        private float x;
        /// <summary>
        /// GUID of the lab object behind the current preview. It is empty when there is nothing to
        /// release.
        /// </summary>
        private string modelGuid = string.Empty;

        /// <summary>
        /// Set by a press on a side area and cleared by the next release.
        /// </summary>
        private bool _isChangeTab;


        public void Show3DLabObject(LabObjUnit labUnit, out string objGuid, bool isShowBtnCreate = false)
        {
            // The previous preview's lab objects are released as a disable releases them.
            OnDisable();
            // Removes the old model GameObjects from the holder so the new model is the only
            // child.
            U3DUtil.DestroyAllChild(_model3DTrans.gameObject);
            Create3DModel(labUnit, _model3DTrans, out objGuid);
            // The listener is wired only when asked for. Removing the old listeners first keeps
            // repeated calls from firing OnBtnClick more than once per click.
            if (_btnCreate != null && isShowBtnCreate)
            {
                _btnCreate.onClick.RemoveAllListeners();
                _btnCreate.onClick.AddListener(OnBtnClick);
            }
        }

        private void OnBtnClick()
        {
            if (BtnClick != null)
            {
                BtnClick();
            }
        }

        /// <summary>
        /// Switches the preview and its dedicated model camera together. Dragging is turned on one
        /// frame later and turned off at once, with a turn-on still pending.
        /// </summary>
        public void SetModelActive(bool isActive)
        {
            if (_model3DTrans != null)
            {
                _model3DTrans.gameObject.SetActive(isActive);
                if (isActive)
                {
                    LabCameraMgr.Instance.GetCamera(LabCameraType.Model3D_ForAPP).CameraObject.enabled = true;
                }
                else
                {
                    LabCameraMgr.Instance.GetCamera(LabCameraType.Model3D_ForAPP).CameraObject.enabled = false;
                }
            }

            if (isActive)
            {
                StartCoroutine(SetModelDragActive());
            }
            else
            {
                // Cancels a pending SetModelDragActive; otherwise it would enable dragging after
                // the preview has been hidden.
                StopAllCoroutines();
                _modelDrag.enabled = false;
            }
        }

        IEnumerator SetModelDragActive()
        {
            yield return null;
            _modelDrag.enabled = true;
        }

        void OnEnable()
        {
            LabCameraMgr.Instance.GetCamera(LabCameraType.Model3D_ForAPP).CameraObject.enabled = true;
        }

        /// <summary>
        /// Show3DLabObject also calls this directly, so the camera is switched off there too.
        /// SetModelActive(true) at the end of Create3DModel switches it back on.
        /// </summary>
        void OnDisable()
        {
            LabCameraMgr.Instance.GetCamera(LabCameraType.Model3D_ForAPP).CameraObject.enabled = false;
            if (!string.IsNullOrEmpty(modelGuid))
            {
                var modelInstance = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.GetEquipObjectInstance(modelGuid);
                if (modelInstance != null)
                {
                    // Each slave equipment object is destroyed and removed from the list before
                    // the main object is.
                    foreach (var e in modelInstance.equipInstance.ListSlaveEquipInstance)
                    {
                        VLabObjectMgr.VLabObjectMgrForLua.Instance.DestroyLabObject(e.GUID);
                        MonoSingleton<LabEquipmentListDataManger>.Instance.RemoveItem(e.GUID);
                    }
                }

                VLabObjectMgr.VLabObjectMgrForLua.Instance.DestroyLabObject(modelGuid);
                MonoSingleton<LabEquipmentListDataManger>.Instance.RemoveItem(modelGuid);
                // Reset so that a second disable, or the next Show3DLabObject, does not release
                // the same object again.
                modelGuid = string.Empty;
            }
        }

        public void SetBtnCreateShow(bool isShow)
        {
            if (_btnCreate != null)
            {
                _btnCreate.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// objGuid is empty when unit is null and null when the lab has no template of it; the
        /// preview is shown in either case.
        /// </summary>
        public void Create3DModel(LabObjUnit unit, Transform parent, out string objGuid)
        {
            objGuid = "";
            GameObject go = unit != null ? Model3DHelper.CreateLabObject3DModel(unit, parent, out objGuid) : null;
            if (go != null)
            {
                modelGuid = objGuid;
                // The model is scaled up tenfold before its bounds are measured, so the
                // measurement includes this factor.
                go.transform.localScale = go.transform.localScale * 10;


                Bounds bounds = BoundsHelper.GetRenderBounds(go.transform);
                // maxSize is the largest full extent of the bounds in any axis.
                float maxSize = Mathf.Max(2 * bounds.extents.x, 2 * bounds.extents.y, 2 * bounds.extents.z);
                float boundX = bounds.size.x;
                float boundY = bounds.size.y;
                bool isModelVertical = false;
                // A model counts as vertical when it is less than half as wide as it is tall. The
                // tiny lower limit skips models with no height. Example: bounds of 1 x 3 give 1 <
                // 1.5, so the model is vertical.
                if (boundY >= 0.000001f && boundX < boundY * 0.5f)
                {
                    isModelVertical = true;
                }
                // Without renderers the bounds give no usable size, so a fixed factor of 100 is
                // applied instead of a fitted one.
                if (BoundsHelper.GetBoundRenderers(go.transform).Length == 0)
                {
                    go.transform.localScale *= 100;
                }
                else
                {
                    // Example with a middle width of 500 and maxSize 2: a non-vertical model gets
                    // 0.05*500/2 = 12.5; a vertical one gets 0.04*500/(2*0.5) = 20.
                    float federSize = isModelVertical ? 0.04f * _middleTrans.rect.width / (maxSize * 0.5f) : 0.05f * _middleTrans.rect.width / maxSize;
                    go.transform.localScale *= (go.transform.lossyScale.x * federSize);
                }
                // Vertical models are placed lower, at y -160 instead of -80.
                go.transform.localPosition = isModelVertical ? new Vector3(0, -160, 0) : new Vector3(0, -80, 0);
                if (unit.type == LabObjTypeDict.Instance.Get("DianHeJianGalviRiaLiYanShiQi"))
                {
                    go.AddComponent<DianHeJianGalviRiaLiHelper>();
                }
                U3DUtil.SetLayer(go, LayerMasker.Model3DLayer);
                _modelDrag.SetModel(go.transform);
                // Dragging stays off here and is turned on by the coroutine that SetModelActive
                // starts below.
                _modelDrag.enabled = false;

                BoundsHelper.GetRenderBounds(go.transform);

                // Slave equipment objects are moved beside the model under the same parent, put on
                // the model layer and given the model's local scale.
                var modelInstance = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.GetEquipObjectInstance(modelGuid);
                if (modelInstance != null)
                {
                    foreach (var e in modelInstance.equipInstance.ListSlaveEquipInstance)
                    {
                        GameObject labObjGo = LabObjectManager.Instance.GetLabObjGoByID(e.GUID);
                        labObjGo.transform.SetParent(go.transform.parent);
                        U3DUtil.SetLayer(labObjGo, LayerMasker.Model3DLayer);
                        labObjGo.transform.localScale = go.transform.localScale;
                    }
                }
            }
            // Runs even when no model was created, so the holder and camera are on in every case.
            SetModelActive(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Only a release that follows a press on a side area is treated as a swipe.
            if (_isChangeTab)
            {
                _isChangeTab = false;
                // A horizontal move past the drag threshold counts as a swipe. Moving left, a
                // negative distance, means the next tab.
                var disX = Input.mousePosition.x - x;
                if (System.Math.Abs(disX) > EventSystem.current.pixelDragThreshold && ChangeTab != null)
                {
                    ChangeTab(disX < 0);
                }
            }
        }

        /// <summary>
        /// A press inside either side area starts swipe tracking. The hit test uses the
        /// orthographic UI camera.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            var camera = LabCameraMgr.Instance.GetCamera(LabCameraType.OrthographicUI)
                .CameraObject;
            if (U3DUtil.IsPointerOnUI(Input.mousePosition, _leftTrans as RectTransform, camera) ||
                U3DUtil.IsPointerOnUI(Input.mousePosition, _rightTrans as RectTransform, camera))
            {
                _isChangeTab = true;
                x = Input.mousePosition.x;
            }
        }
    }
}
