/*
 * Shows the lab's diagram images as a paged viewer. Load reads image paths from the teach-info
 * model, turns each into a sprite and keeps only those that CheckImageType accepts, then opens on
 * page 0. Each page goes through UpdateDataByPage, which sizes the image box from the picture's
 * width-to-height ratio and refreshes the page indicator. Pages turn through the prev/next buttons
 * or a horizontal drag. A drag is armed in OnPointerDown, acted on in Update, and disarmed on
 * pointer up or click. The "PickFullSceen" UI message shows or hides the whole window.
 */
using System.Collections.Generic;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using MultiLanguage;
using System;

namespace RalvoRo
{
    public class LabDiagramWnd : VLabWndBase, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IMsgReceiver, IWndMirror
    {
        public Image DiagramImg;
        public RectTransform imgRect;
        public Text pageNum;
        public Transform pageTrans;
        private int _currentPage = 0;
        /// <summary>
        /// Sprites that passed CheckImageType; _currentPage is always an index into this list while
        /// it is non-empty.
        /// </summary>
        private List<Sprite> _ImgList = new List<Sprite>();

        public ButtonAdvanced btnPrePage;
        public ButtonAdvanced btnNextPage;

        /// <summary>
        /// Set by OnPointerDown when a drag starts over the image background. Update turns pages
        /// only while it is true.
        /// </summary>
        private bool isChangeTab = false;
        private DiagramType _diagramType;

        public Text titleTxt;
        private RectTransform titleRect;
        private Vector2 titleOriginPos;
        private RectTransform bgImgRect;

        /// <summary>
        /// The window starts hidden and only appears once Load or SetDiagramImage has something to
        /// show.
        /// </summary>
        private void Awake()
        {
            gameObject.SetActive(false);
            this.RegisterMsgByChannel(MsgChannel.UI, "PickFullSceen", FullScreenCallBack);

            titleRect = titleTxt.transform.parent as RectTransform;
            // The title's starting position is kept so SetMirror can return to it.
            titleOriginPos = titleRect.anchoredPosition;
            // The image box's parent is the area tested for pointer hits when arming and reading
            // swipes.
            bgImgRect = imgRect.parent as RectTransform;
        }

        private void OnDestroy()
        {
            // Unregisters the same channel and message name that Awake registered.
            this.UnRegisterMsgByChannel(MsgChannel.UI, "PickFullSceen");
        }

        protected void FullScreenCallBack(string msgName, object msgData)
        {
            // The message data must be a boxed bool. Any other type makes this cast throw.
            bool needShow = (bool)msgData;
            gameObject.SetActive(needShow);
        }

        protected override void BindEvents()
        {
            // Listeners are removed before adding, so binding more than once still turns one page
            // per click.
            if (btnPrePage != null)
            {
                btnPrePage.onClick.RemoveAllListeners();
                btnPrePage.onClick.AddListener(PrePage);
            }

            if (btnNextPage != null)
            {
                btnNextPage.onClick.RemoveAllListeners();
                btnNextPage.onClick.AddListener(NextPage);
            }
        }

        /// <summary>
        /// 清除实验文档数据，不会销毁窗体和节点
        /// </summary>
        public void Clear()
        {
            _ImgList.Clear();
            _currentPage = 0;
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the title from the lab name and rebuilds the page list from the teach-info images.
        /// The window is hidden when no usable image is found.
        /// </summary>
        public void Load()
        {

            titleTxt.text = "实验文档";
            string labName = RaldeDor.LabName;
            if (!string.IsNullOrEmpty(labName) && titleTxt)
            {
                // Font size steps down as the name grows: under 10 characters gives 28, 10 to 19
                // gives 24, and 20 or more gives 22.
                int byteCount = labName.Length;
                if (byteCount < 10)
                {
                    titleTxt.fontSize = 28;
                }
                else if (byteCount >= 10 && byteCount < 20)
                {
                    titleTxt.fontSize = 24;
                }
                else if (byteCount >= 20)
                {
                    titleTxt.fontSize = 22;
                }

                // Names of 28 characters or more are cut to their first 26 characters plus an
                // ellipsis. A 30-character name therefore shows 26 characters. Shorter names only
                // get two trailing spaces.
                if (byteCount >= 28)
                {
                    labName = labName.Substring(0, 26) + "...  ";
                }
                else
                {
                    labName += "  ";
                }
                titleTxt.text = labName;
                if (!gameObject.activeSelf)
                    gameObject.SetActive(true);
                // The window shows the title, but the image area stays hidden until at least one
                // image loads.
                imgRect.parent.gameObject.SetActive(false);
            }

            _ImgList.Clear();
            _currentPage = 0;

            var teachInfoData = LabModelInstance.Instance.sceneModelInstance.teachInfoModelInstance.data;
            if (teachInfoData == null || teachInfoData.diagramInfo.images == null || teachInfoData.diagramInfo.images.Count == 0)
            {
                return;
            }

            if (teachInfoData.diagramInfo.images.Count >= 1)
            {

                foreach (var str in teachInfoData.diagramInfo.images)
                {
                    // Each path is relative to the resource save path. Images that CheckImageType
                    // rejects, including ones that failed to load, are dropped.
                    if (str == null) continue;
                    Sprite sprite = Image2Sprite.LoadNewSprite(RaldeDor.GetResourceSavePath() + str, 100);
                    float scale;
                    if (CheckImageType(sprite, out scale) != DiagramType.failed)
                    {
                        _ImgList.Add(sprite);
                    }
                }
                // If no image passed, the image area stays hidden.
                if (_ImgList.Count == 0)
                    return;

                OnEditorBtnInsertClick();
                if (!gameObject.activeSelf)
                    gameObject.SetActive(true);
                if (!imgRect.parent.gameObject.activeSelf)
                    imgRect.parent.gameObject.SetActive(true);


            }


        }

        private void NextPage()
        {
            // Stops at the last page. With 3 images, page index 2 is the last and a further call
            // does nothing.
            if (_currentPage + 1 >= _ImgList.Count)
            {
                return;
            }
            ++_currentPage;
            UpdateDataByPage(_currentPage);
        }

        private void PrePage()
        {
            // Stops at the first page.
            if (_currentPage <= 0)
            {
                return;
            }
            --_currentPage;
            UpdateDataByPage(_currentPage);
        }

        private void OnEditorBtnInsertClick()
        {
            UpdateDataByPage(0);
        }

        /// <summary>
        /// The page indicator is shown only for more than one image. Prev is disabled on the first
        /// page and next on the last. The text shows the 1-based page over the total, for example 2
        /// / 3.
        /// </summary>
        public void SetPageNum()
        {
            int count = _ImgList.Count;
            pageTrans.gameObject.SetActive(count > 1);
            btnPrePage.interactable = _currentPage != 0;
            btnNextPage.interactable = _currentPage + 1 != count;
            pageNum.text = string.Format("<color=#4cb5e1><size=18>" + ((_currentPage + 1).ToString()) + "</size></color> <color=#4cb5e1>/ " + count.ToString() + "</color>");
            // The text's rect is resized to its preferred height so the rich-text sizes fit.
            pageNum.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pageNum.preferredHeight);
        }

        /// <summary>
        /// The page must be a valid index into _ImgList, or the indexer throws.
        /// </summary>
        public void UpdateDataByPage(int page)
        {
            Sprite sprite = _ImgList[page];
            SetDiagramImage(sprite);
            SetPageNum();

        }
        /// <summary>
        /// 设置示意图
        /// </summary>
        /// <param name="sprite"></param>
        public void SetDiagramImage(Sprite sprite)
        {
            LabModelInstance labModelInstance = LabModelInstance.Instance;
            // Without a scene model instance the call does nothing.
            if (labModelInstance.sceneModelInstance != null)
            {
                float scale;
                DiagramType type = CheckImageType(sprite, out scale);
                if (sprite != null)
                {
                    SetDiagramType(type, scale);
                    LoadDiagramImage(sprite);
                    this.gameObject.SetActive(true);
                }
                else
                {  // 没有示意图时关闭本窗体
                    this.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// 检测图片的类型
        /// </summary>
        /// <param name="sprite"></param>
        public DiagramType CheckImageType(Sprite sprite, out float scale)
        {
            // A null sprite returns failed with a scale of 0 and leaves _diagramType unchanged.
            if (sprite == null)
            {
                scale = 0f;
                return DiagramType.failed;
            }
            _diagramType = DiagramType.failed;
            // Scale is width over height. It is worked out before the size checks, so rejected
            // sprites still report their ratio.
            scale = sprite.rect.width / sprite.rect.height;
            // Images narrower than 100 or shorter than 50 are rejected.
            if (sprite.rect.width < 100)
            {
                _diagramType = DiagramType.failed;
                return _diagramType;
            }

            if (sprite.rect.height < 50)
            {
                _diagramType = DiagramType.failed;
                return _diagramType;
            }

            // The ratio picks the layout: below 0.7 is veryWide, 0.7 to 1.3 is normal, above 1.3
            // is wide. For example, 800x400 gives 2.0, which is wide.
            if (scale < 0.7f)
            {
                _diagramType = DiagramType.veryWide;
                return _diagramType;
            }
            else if (scale <= 1.3f && scale >= 0.7f)
            {
                _diagramType = DiagramType.normal;
                return _diagramType;
            }
            else
            {
                _diagramType = DiagramType.wide;
                return _diagramType;

            }
        }

        private void SetDiagramType(DiagramType type, float scale)
        {
            switch (type)
            {
                case DiagramType.failed:
                    CloseWnd();
                    break;
                case DiagramType.normal:
                    // Normal images get a fixed 320x300 box, raised 10 units.
                    imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 320);
                    imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300);
                    imgRect.anchoredPosition = new Vector2(0, 10);
                    break;
                case DiagramType.wide:
                    // Wide images get a fixed width of 340, and the height follows the ratio. A
                    // ratio of 2.0 gives 340x170. The anchored position is left as it was.
                    imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 340);
                    float height1 = 340f / scale;
                    imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height1);
                    break;
                case DiagramType.veryWide:
                    imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 310);
                    // Here the height is fixed at 310 and the width keeps the ratio. For example,
                    // a ratio of 0.5 gives 155x310.
                    float width1 = 310 * scale;
                    imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width1);
                    imgRect.anchoredPosition = new Vector2(0, 20); 
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 加载实验示意图
        /// </summary>
        /// <param name="sprite"></param>
        private void LoadDiagramImage(Sprite sprite)
        {
            // The native size is set first, then replaced by the box size chosen in
            // SetDiagramType, so the image fills the box.
            DiagramImg.sprite = sprite;
            DiagramImg.SetNativeSize();
            var scale = DiagramImg.rectTransform.sizeDelta.x / DiagramImg.rectTransform.sizeDelta.y;
            DiagramImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgRect.rect.width);
            DiagramImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imgRect.rect.height);
        }

        public void OnPointerDown(PointerEventData eventData)
        {

            // A drag is armed only when it starts over the image background and the list does not
            // hold exactly one image.
            if (U3DUtil.IsPointerOnUI(Input.mousePosition, bgImgRect, Singleton<LabFramework.LabCameraMgr>.Instance.GetCamera(LabFramework.LabCameraType.ExplorationAndOSD).CameraObject) && _ImgList.Count != 1)
            {
                isChangeTab = true;
            }
        }

        /// <summary>
        /// Tracks the first touch so a swipe is measured from where that finger went down.
        /// </summary>
        int _fingerId = 0;
        Vector2 _touchBeganPos;
        private void Update()
        {
            bool mouseHit = false;
            bool touchHit = false;
            Vector2 pointerPos = Vector2.zero;
            // A held left mouse button counts as a drag on every frame it is down.
            if (Input.GetMouseButton(0))
            {
                mouseHit = true;
                pointerPos = Input.mousePosition;
            }

            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                // A new touch records its finger and start point. Later phases count only for the
                // same finger, and ending or cancelling releases it.
                if (t.phase == TouchPhase.Began)
                {
                    _fingerId = t.fingerId;
                    _touchBeganPos = t.position;
                }
                else if (_fingerId == t.fingerId)
                {
                    if (t.phase == TouchPhase.Moved)
                    {
                        touchHit = true;
                        pointerPos = t.position;
                    }
                    else if (t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended)
                    {
                        _fingerId = 0;
                    }
                }
            }

            if (isChangeTab && (mouseHit || touchHit))
            {
                if (U3DUtil.IsPointerOnUI(pointerPos, bgImgRect, Singleton<LabFramework.LabCameraMgr>.Instance.GetCamera(LabFramework.LabCameraType.ExplorationAndOSD).CameraObject))
                {
                    float val = 0.0f;
                    if (mouseHit)
                    {
                        // For the mouse, the value is this frame's horizontal axis movement. For
                        // touch, it is the total distance since the touch began, and touch wins
                        // when both are active.
                        val = Input.GetAxis("Mouse X");
                    }

                    if (touchHit)
                    {
                        val = pointerPos.x - _touchBeganPos.x;
                    }

                    // A leftward movement past 0.3 (a negative value) goes to the next page, and a
                    // rightward one to the previous page.
                    if (Math.Abs(val) > 0.3f)
                    {
                        ChangeImageInfo(val < 0f);
                    }
                }
            }
        }

        public void ChangeImageInfo(bool isNext)
        {

            // Clearing the flag first means one drag turns at most one page until the pointer goes
            // down again.
            isChangeTab = false;
            if (isNext)
            {
                if (_currentPage + 1 != _ImgList.Count)
                {
                    NextPage();
                }
            }
            else if (_currentPage != 0)
            {
                PrePage();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isChangeTab)
            {
                isChangeTab = false;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            isChangeTab = false;
        }

        public void SetMirror(bool mirror)
        {
            if (mirror)
            {
                // In mirror mode the title moves left by its own width minus 360. A 500-wide title
                // at x 0 ends at x -140.
                titleRect.anchoredPosition = new Vector2(titleOriginPos.x - titleRect.sizeDelta.x + 360, titleOriginPos.y);
            }
            else
            {
                titleRect.anchoredPosition = titleOriginPos;
            }
        }
    }
}
