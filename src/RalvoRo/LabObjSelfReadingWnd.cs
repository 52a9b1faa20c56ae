using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// The readings an element shows of itself: a line for each read-only value of its parameters,
    /// beside the element on the screen. One opens for each element that needs it, with its
    /// LabObjectId.
    /// </summary>
    [VLabWnd(WndGroupType.World, WndModelType.UI_Model_Auto)]
    public class LabObjSelfReadingWnd : VLabWndBase
    {
        [SerializeField]
        private RectTransform _content;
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
        }

        /// <summary>
        /// Shown while the element needs it, with the values it has now.
        /// </summary>
        public void SetWndActive()
        {
            bool isActive = ParaDataManager.Instance.NeedCustomItem(_entityId);
            gameObject.SetActive(isActive);
            if (!isActive)
            {
                return;
            }
            U3DUtil.DestroyAllChild(_content.gameObject, true);
            LabObjectParameter para = ParaDataManager.Instance.GetParams(_entityId);
            if (para != null && para.ValueParas != null)
            {
                foreach (ValuePara valuePara in para.ValueParas)
                {
                    LabelValuePara value = valuePara as LabelValuePara;
                    if (value != null)
                    {
                        Text line = VLabUIComponent.Instance.LoadUIItem<Text>("LabObjSelfReadingItem", _content);
                        line.text = value.ParaName + "：" + value.DisplayValue + value.ParaUnit;
                    }
                }
            }
            SetItemsPosition();
        }

        public void SetItemsPosition()
        {
            if (_target != null)
            {
                UGUIUtil.SetUIPos(_target, gameObject, _offset, LabCameraType.Main);
            }
        }
    }
}
