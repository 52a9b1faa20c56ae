using UnityEngine;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    /// <summary>
    /// Turns the previewed model about the vertical axis as the pointer drags sideways over the preview.
    /// </summary>
    public class LabObj3DShowDrag : MonoBehaviour, IDragHandler
    {
        private Transform _model;

        public void SetModel(Transform model)
        {
            _model = model;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_model != null)
            {
                _model.localRotation = Quaternion.AngleAxis(-eventData.delta.x, Vector3.up) * _model.localRotation;
            }
        }
    }
}
