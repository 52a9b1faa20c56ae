/*
 * Opens a tooltip window showing a full name while the pointer hovers this UI element, but only
 * when that name is longer than the set length. A click or the pointer leaving closes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using RalvoRo.LabFramework;
using RalvoRo.UI;
namespace RalvoRo
{
    public class LabObjShowNameControl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,IPointerClickHandler
    {
        private string _acturalName;
        private int _strLength;

        public string acturalName
        {
            set
            {
                _acturalName = value;
            }
        }

        public int strLength
        {
            set
            {
                _strLength = value;
            }
        }

        /// <summary>
        /// Only its comparison with zero matters: zero selects the bottom-center anchored layout,
        /// and any other value selects the left-side layout.
        /// </summary>
        public Vector2 offset { get; set; }
        LabObjShowNameItem item;

        public void OnPointerClick(PointerEventData eventData)
        {
            CloseTipItem();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Checking item == null keeps a second enter event from opening another window while
            // one is already open.
            if (!string.IsNullOrEmpty(_acturalName) && _acturalName.Length > _strLength && item == null)
            {
                item = VLabUIComponent.Instance.OpenWnd<LabObjShowNameItem>(null);
                if (offset == Vector2.zero)
                {
                    item.SetData(_acturalName, 500);
                    item.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
                    item.transform.position = new Vector3(transform.position.x, transform.position.y - .2f, transform.position.z);
                }
                else
                {
                    item.SetData(_acturalName, 200);
                    item.GetComponent<RectTransform>().pivot = new Vector2(1f, 0.5f);
                    Vector3 tmp = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject.WorldToScreenPoint(transform.position);
                    // The offset is worked out in screen pixels. With the element at screen (800,
                    // 300) and a sizeDelta of (200, 40), the point becomes (690, 280): half the
                    // width plus 10 pixels to the left and half the height down. The tooltip's
                    // right-middle pivot is then placed at that point.
                    Vector3 tmp2 = new Vector3(tmp.x - 0.5f * (transform as RectTransform).sizeDelta.x - 10, tmp.y - 0.5f * (transform as RectTransform).sizeDelta.y, tmp.z);
                    Vector3 tmp3 = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject.ScreenToWorldPoint(tmp2);
                    item.transform.position = tmp3;
                }

            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            CloseTipItem();
        }

        /// <summary>
        /// Clearing item lets the next pointer enter open a new window.
        /// </summary>
        public void CloseTipItem()
        {
            if (item != null)
            {
                item.CloseWnd();
                item = null;
            }
        }
    }
}
