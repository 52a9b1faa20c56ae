/*
 * Builds one intro tab page: an image plus a column of text and image items made from a config
 * subject, with swipe detection over the whole item. SetData wires the create button when asked,
 * starts loading the image by file with ImageLoadFinish as the callback, and rebuilds the contents
 * under _trans. AddContents measures the width of _trans before creating any items, so AddImgItem
 * can cap image widths to it. OnPointerDown and OnPointerUp report swipes through ChangeTab.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RalvoRo.LabFramework;
using RalvoRo.UI;

namespace RalvoRo
{
    public class LabObjIntroItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Invoked by the create button once SetData has wired it with isShowBtnCreate set to true.
        /// </summary>
        public UnityAction BtnClick;

        [SerializeField]
        private Image _image;

        [SerializeField]
        private Button _btnCreate;

        [SerializeField]
        private Transform _trans;

        /// <summary>
        /// Width of _trans, set by AddContents and passed to each image item.
        /// </summary>
        private float _width;

        /// <summary>
        /// Receives true for a swipe to the left and false for a swipe to the right.
        /// </summary>
        public UnityAction<bool> ChangeTab;

        private bool _isChangeTab;

        private float x;

        public void SetData(LabObjIntroConfig.Subject sub, string imageName, bool isShowBtnCreate = false)
        {
            if (_btnCreate != null && isShowBtnCreate)
            {
                _btnCreate.onClick.RemoveAllListeners();
                _btnCreate.onClick.AddListener(OnBtnClick);
            }
            LoadImage(imageName);

            AddContents(sub);
        }

        public void LoadImage(string imageName)
        {
            if (_image != null && !string.IsNullOrEmpty(imageName))
            {
                UnityHelper.LoadImageByFile(_image, imageName, ImageLoadFinish);
            }
        }

        /// <summary>
        /// The size is read back from _image, the image that LoadImage passed in.
        /// </summary>
        void ImageLoadFinish(Image image)
        {
            image.SetNativeSize();
            RectTransform rect = _image.GetComponent<RectTransform>();
            // Caps the width at 400 and keeps the aspect ratio, but only when both sides are
            // over 400.
            if (rect.sizeDelta.x > 400 && rect.sizeDelta.y > 400)
            {
                // Example: 1000x800 gives s = 0.4, so the size becomes 400x320. A 1000x300 image
                // is left unchanged.
                float s = 400 / rect.sizeDelta.x;
                _image.GetComponent<RectTransform>().sizeDelta = new Vector2(400, rect.sizeDelta.y * s);
            }
        }

        private void AddContents(LabObjIntroConfig.Subject sub)
        {
            // Old items are destroyed first, so repeated SetData calls do not stack content.
            U3DUtil.DestroyAllChild(_trans.gameObject);
            _width = (_trans as RectTransform).rect.width;
            // The subject name becomes a title framed by line breaks, set to size 24 and bold.
            AddTextItem(System.Environment.NewLine + sub.Name + System.Environment.NewLine).SetText(24, FontStyle.Bold);
            if (sub.Contents != null)
            {
                foreach (LabObjIntroConfig.Content content in sub.Contents)
                {
                     // Only the types "Text" and "Image" produce items; any other content type is
                     // skipped.
                     if (content.Type == "Text")
                    {
                        AddTextItem(content.Data);
                    }
                    else if (content.Type == "Image")
                    {
                        AddImgItem(content.Data);
                    }
                }
                // The trailing blank text item is added only when Contents exists.
                AddTextItem(" ");
            }
        }

        private LabObjImgItem AddImgItem(string content)
        {
            LabObjImgItem item = VLabUIComponent.Instance.LoadUIItem<LabObjImgItem>("LabObjIntroImgItem", _trans);
            item.LoadImage(content, _width);
            return item;
        }

        private LabObjTextItem AddTextItem(string content)
        {
            LabObjTextItem item = VLabUIComponent.Instance.LoadUIItem<LabObjTextItem>("LabObjIntroTextItem", _trans);
            item.SetTextContent(content);
            return item;
        }

        public void SetBtnCreateShow(bool isShow)
        {
            if (_btnCreate != null)
            {
                _btnCreate.gameObject.SetActive(isShow);
            }
        }

        void OnBtnClick()
        {
            if (BtnClick != null)
            {
                BtnClick();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_isChangeTab)
            {
                _isChangeTab = false;
                // A horizontal move past the drag threshold counts as a swipe; moving left means
                // the next tab.
                var disX = Input.mousePosition.x - x;
                if (System.Math.Abs(disX) > EventSystem.current.pixelDragThreshold && ChangeTab != null)
                {
                    ChangeTab(disX < 0);
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Unlike the 3D preview, a swipe here can start anywhere on the item.
            if (U3DUtil.IsPointerOnUI(Input.mousePosition, transform as RectTransform, LabCameraMgr.Instance.GetCamera(LabCameraType.OrthographicUI).CameraObject))
            {
                _isChangeTab = true;
                x = Input.mousePosition.x;
            }
        }
    }
}
