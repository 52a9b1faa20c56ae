/*
 * Shows one content block that can span several pages, with previous and next buttons. Init stores
 * the data, wires the buttons and builds page 0. Each page change discards the old items and loads
 * an image or 3D-text item for each entry of that page. Each item is placed from the entry's
 * stored 2D transform data and given a stencil material. The page height is then measured, and the
 * owning window reads it through ContentHeight. SetPageNum keeps the buttons and the page label in
 * step with _currentPage.
 */
using RalvoRo;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabInfoExpandItem : MonoBehaviour
    {
        [SerializeField]
        Button _btnPre;
        [SerializeField]
        Button _btnNext;

        [SerializeField]
        Text pageNum;

        [SerializeField]
        Transform contentTrans;
        OldLabData.LabParticleIntroduceData _contentData;
        /// <summary>
        /// Zero-based page index; it changes only in SetContentData, after the index has passed the
        /// range check.
        /// </summary>
        private int _currentPage = 0;

        /// <summary>
        /// Text items of the page being shown; cleared whenever a new page is built.
        /// </summary>
        List<LabTxt3DContentItem> _text3DList = new List<LabTxt3DContentItem>();

        /// <summary>
        /// Vertical extent of the current page's content in contentTrans local units, set by
        /// CaculateContentHeight.
        /// </summary>
        float contentHeight;
        public float ContentHeight { get => contentHeight; }

        Material textMat;
        /// <summary>
        /// Created on first use and then reused by this item for all 3D text renderers. It gets the
        /// same stencil settings as TexMat (compare LessEqual, reference 1, op Zero), so text and
        /// images draw under one stencil rule.
        /// </summary>
        protected Material TextMat
        {
            get
            {
                if (textMat == null)
                {
                    textMat = new Material(Shader.Find("Unlit/UnlitTextShader"));
                    textMat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.LessEqual);
                    textMat.SetInt("_Stencil", 1);
                    textMat.SetInt("_StencilOp", (int)UnityEngine.Rendering.StencilOp.Zero);
                }
                return textMat;
            }
        }
        Material texMat;

        /// <summary>
        /// Uses the same lazy pattern for the buttons, the page label and the images, with the same
        /// stencil settings plus render queue 3000.
        /// </summary>
        protected Material TexMat
        {
            get
            {
                if (texMat == null)
                {
                    texMat = new Material(Shader.Find("UI/GeometryDefault"));
                    texMat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.LessEqual);
                    texMat.SetInt("_Stencil", 1);
                    texMat.SetInt("_StencilOp", (int)UnityEngine.Rendering.StencilOp.Zero);
                    texMat.renderQueue = 3000;
                }
                return texMat;
            }
        }

        private void Start()
        {
            _btnPre.GetComponent<Image>().material = TexMat;
            _btnNext.GetComponent<Image>().material = TexMat;
            pageNum.material = TexMat;
        }

        public void Init(OldLabData.LabParticleIntroduceData data)
        {
            this._contentData = data;
            BindEvent();
            SetPageNum();
            SetContain();
        }

        void BindEvent()
        {
            _btnPre.onClick.RemoveAllListeners();
            _btnNext.onClick.RemoveAllListeners();
            _btnPre.onClick.AddListener(PrePage);
            _btnNext.onClick.AddListener(NextPage);
        }

        void SetContain()
        {
            // Every Init starts again at the first page.
            _currentPage = 0;
            SetContentData(0);
        }

        IEnumerator DelaySetContain()
        {
            yield return 1;
            SetContentData(0);
        }

        private void SetContentData(int index)
        {
            // An index outside 0 to Count-1 changes nothing, so the shown page and the counter
            // stay as they are. For example, PrePage on page 0 passes -1.
            if (_contentData.ContentDataList.Count > index && index >= 0)
            {
                _currentPage = index;
                _text3DList.Clear();
                U3DUtil.DestroyAllChild(contentTrans.gameObject,false);
                // Runs after _currentPage is set, so the counter and the button states show the
                // new page.
                SetPageNum();
                var list = _contentData.ContentDataList[index];
                // A null page leaves the area empty and keeps the earlier height and position.
                if (list != null)
                {
                    // Entries of any type other than Image or Text are skipped.
                    foreach (var dat in list)
                    {
                        if (dat.type == OldLabData.ContentType.Image)
                        {
                            LabImageContentItem item = null;
                            item = VLabUIComponent.Instance.LoadUIItem<LabImageContentItem>("LabImageContentItem", contentTrans);
                            if (item)
                            {
                                item.SetImage(dat.ContentText);
                                dat.transform2D.ResetTransformInfo(item.transform as RectTransform);
                                item.GetComponent<Image>().material= TexMat;
                            }

                        }
                        else if (dat.type == OldLabData.ContentType.Text)
                        {
                            LabTxt3DContentItem item = null;
                            item = VLabUIComponent.Instance.LoadUIItem<LabTxt3DContentItem>("LabTxt3DContentItem", contentTrans);
                            if (item)
                            {
                                // The text is laid out at the width stored for the entry, and the
                                // stored transform is applied after that.
                                item.SetContent(dat.ContentText, dat.transform2D.GetSize().x);
                                dat.transform2D.ResetTransformInfo(item.transform as RectTransform);
                                _text3DList.Add(item);
                                // Every renderer under the text item gets TextMat, replacing the
                                // material it came with.
                                MeshRenderer[] meshRenderers= item.GetComponentsInChildren<MeshRenderer>();
                                foreach(MeshRenderer mr in meshRenderers)
                                {
                                    mr.material = TextMat;
                                }
                            }
                        }
                    }
                    CaculateContentHeight();
                    GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                }

            }
        }

        /// <summary>
        /// Finds the lowest bottom-left corner and the highest top-right corner among the
        /// RectTransforms under contentTrans. Both points go through the window camera to screen
        /// space and then back into contentTrans local space, and the height is their difference in
        /// y. Example: corners at local y -300 and 120 give a height of 420.
        /// </summary>
        private void CaculateContentHeight()
        {
            var rts= contentTrans.GetComponentsInChildren<RectTransform>();
            // The start values lie far outside normal positions, so any corner within ±10000
            // replaces them. upWorldPoint then holds the smallest bottom-left y, and
            // downWorldPoint the largest top-right y.
            Vector3 upWorldPoint = new Vector3(10000f, 10000f, 10000f);
            Vector3 downWorldPoint = new Vector3(-10000f, -10000f, -10000f);
            for (int i = 0; i < rts.Length; i++)
            {
                Vector3[] worldCorners=new Vector3[4];
                rts[i].GetWorldCorners(worldCorners);
                if (upWorldPoint.y > worldCorners[0].y)
                {
                    upWorldPoint = worldCorners[0];
                }
                if (downWorldPoint.y < worldCorners[2].y)
                {
                    downWorldPoint = worldCorners[2];
                }
            }

            Camera cam = LabCameraMgr.Instance.GetCamera(LabCameraType.windows).CameraObject;

            //屏幕坐标
            Vector2 upPos = RectTransformUtility.WorldToScreenPoint(cam, upWorldPoint);
            Vector2 downPos= RectTransformUtility.WorldToScreenPoint(cam, downWorldPoint);

            //实际坐标
            Vector2 _currentPos2D = Vector2.zero;
            Vector2 _prePos2D = Vector2.zero;
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle(contentTrans as RectTransform, upPos, cam, out _currentPos2D);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(contentTrans as RectTransform, downPos, cam, out _prePos2D);
            // Abs keeps the height positive whichever point ends up higher.
            contentHeight = Mathf.Abs(_prePos2D.y - _currentPos2D.y);
        }

        private void NextPage()
        {
            // Next and previous move one page; SetContentData ignores a step past either end.
            UpdateDataByPage(_currentPage + 1);
        }

        private void PrePage()
        {
            UpdateDataByPage(_currentPage - 1);
        }
        void UpdateDataByPage(int page)
        {
            SetContentData(page);
        }

        void SetPageNum()
        {
            int num = _contentData.ContentDataList.Count;
            // The counter shows only when there is more than one page. Example: 3 pages on index 2
            // give an enabled previous button, a disabled next button and the label 3/3, with the
            // current page number in the first colour.
            pageNum.gameObject.SetActive(num > 1);
            _btnPre.interactable = _currentPage == 0 ? false : true;
            _btnNext.interactable = _currentPage + 1 == num ? false : true;
            pageNum.text = string.Format("<color=#01bbd6>" + (_currentPage + 1).ToString() + "</color><color=#FFFFFF>/" + num.ToString() + "</color>");
        }


    }
}
