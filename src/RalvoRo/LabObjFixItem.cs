using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// The damage marker beside a broken element; a click opens the damage dialog for it. One opens
    /// for each element, with its LabObjectId.
    /// </summary>
    [VLabWnd(WndGroupType.World, WndModelType.UI_Model_Auto)]
    public class LabObjFixItem : VLabWndBase, IPointerClickHandler
    {
        [SerializeField]
        private Vector2 _offset;

        private string _entityId;
        private GameObject _target;

        protected override void OnRefresh(object wndData)
        {
            LabObjectId data = wndData as LabObjectId;
            if (data == null)
            {
                return;
            }
            _entityId = data.entityID;
            _target = LabObjectManager.Instance.GetLabObjGoByID(data.guid);
            SetItemPos();
        }

        /// <summary>
        /// Shown or hidden with the damage setting; a working element's marker stays hidden.
        /// </summary>
        public void SetWndActive(bool isActive)
        {
            gameObject.SetActive(isActive && !ParaDataManager.Instance.GetElementState(_entityId));
        }

        public void UpdateState(bool isShow)
        {
            gameObject.SetActive(isShow);
            SetItemPos();
        }

        public void SetItemPos()
        {
            if (_target != null)
            {
                UGUIUtil.SetUIPos(_target, gameObject, _offset, LabCameraType.Main);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            VLabUIComponent.Instance.OpenWnd("LabObjFixClickWnd", new LabObjectFixWndData
            {
                id = _entityId,
                isRightClick = eventData.button == PointerEventData.InputButton.Right
            });
        }
    }
}
