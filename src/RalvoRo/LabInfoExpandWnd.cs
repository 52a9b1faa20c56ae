/*
 * Window that shows lab steps or lab points as tabbed pages. InitData sets the title from the
 * window kind and destroys the pages and tabs of the earlier call. It then clones one
 * LabInfoExpandItem and one LabExpandLabelItem for each content entry, except entries with the two
 * skipped titles, and shows page 0. A tab click calls UpdateCurrentData with the tab's index,
 * which shows that page, sizes the scroll content to fit it and highlights the tab. Closing hides
 * the window and switches off the matching toggle on RightToolBarWnd.
 */
using MultiLanguage;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    [VLabWnd(WndGroupType.InLab, WndModelType.None)]
    public class LabInfoExpandWnd : VLabWndBase, LabEvent.IMsgReceiver
    {
        [SerializeField]
        Text _title;
        [SerializeField]
        Button _closeBtn;
        [SerializeField]
        RectTransform _contentTrans;

        [SerializeField]
        GameObject _expandItemPrefab;

        [SerializeField]
        GameObject _labelItemPrefab;
        List<LabInfoExpandItem> _listExpandItem = new List<LabInfoExpandItem>();
        List<LabExpandLabelItem> _listLabelItem = new List<LabExpandLabelItem>();
        List<OldLabData.LabParticleIntroduceData> _contentDatas;

        ScrollRect _scrollRect;
        Text _closeTxt;

        /// <summary>
        /// Kind of data last passed to InitData; Setlanguage and ClickCloseBtn pick the title and
        /// the toggle from it.
        /// </summary>
        WndType _curWndType = WndType.None;
        public enum WndType
        {
            None,
            LabSteps,
            LabPoints
        }

        void Start()
        {
            // The ScrollRect is looked up two levels above the content; it scrolls vertically only
            // and stops at its edges.
            _scrollRect = _contentTrans.transform.parent.parent.GetComponent<ScrollRect>();
            _scrollRect.horizontal = false;
            _scrollRect.vertical= true;
            _scrollRect.movementType = ScrollRect.MovementType.Clamped;
        }

        protected override void BindEvents()
        {
            _closeBtn.onClick.RemoveAllListeners();
            _closeBtn.onClick.AddListener(ClickCloseBtn);
        }

        protected override void InitWnd()
        {
            _closeTxt= _closeBtn.transform.Find("Text").GetComponent<Text>();
        }

        /// <summary>
        /// Reapplies the close label and, once InitData has set a kind, the matching title; with
        /// None the title is left as it is.
        /// </summary>
        protected override void Setlanguage()
        {
            _closeTxt.text = MultiLanguageManager.Instance.GetStringByID("Multi_GuanBi");
            if (_curWndType != WndType.None)
            {
                if (_curWndType == WndType.LabPoints)
                {
                    _title.text = MultiLanguageManager.Instance.GetStringByID("Multi_KaoDianShuJu");
                }
                else if (_curWndType == WndType.LabSteps)
                {
                    _title.text = MultiLanguageManager.Instance.GetStringByID("Multi_ShiYanBuZhou");
                }
            }
        }

        private void ClickCloseBtn()
        {
            // The window only deactivates itself here. Any kind other than LabSteps, None
            // included, switches off the point toggle.
            gameObject.SetActive(false);
            RightToolBarWnd tbw = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<RightToolBarWnd>();
            if (tbw != null)
            {
                if (_curWndType == WndType.LabSteps)
                {
                    tbw.CloseTog(RightPanelTogType.StepTogType);
                }
                else
                {
                    tbw.CloseTog(RightPanelTogType.PointTogType);
                }
            }
        }
        
        public void InitData(WndType wndType,List<OldLabData.LabParticleIntroduceData> contentDatas)
        {
            // A kind of None keeps the previous title.
            if (wndType == WndType.LabSteps)
            {
                _title.text = MultiLanguageManager.Instance.GetStringByID("Multi_ShiYanBuZhou");
            }
            else if (wndType == WndType.LabPoints)
            {
                _title.text  = MultiLanguageManager.Instance.GetStringByID("Multi_KaoDianShuJu");
            }
            _curWndType = wndType;
            this._contentDatas = contentDatas;
            // Filled again, the window lets go of the pages and tabs of the data before.
            foreach (var item in _listExpandItem)
            {
                Destroy(item.gameObject);
            }
            _listExpandItem.Clear();
            foreach (var label in _listLabelItem)
            {
                Destroy(label.gameObject);
            }
            _listLabelItem.Clear();
            AddContentItems();
            AddLabelItems();
            // Needs at least one built page, because UpdateCurrentData indexes that page directly.
            UpdateCurrentData(0);
        }

        private void AddLabelItems()
        {
            // A single entry with this fixed title gets no tabs: the prefab's parent, which holds
            // the tabs, is hidden and no tabs are made.
            if (_contentDatas.Count == 1 && _contentDatas[0].Title == "实验步骤")
            {
                _labelItemPrefab.transform.parent.gameObject.SetActive(false);
                return;
            }
            else
            {
                _labelItemPrefab.transform.parent.gameObject.SetActive(true);
            }
            int realNum = 0;
            for (int i = 0; i < _contentDatas.Count; i++)
            {
                // The same two titles are skipped here as in AddContentItems, so tab number
                // realNum matches the page index. UpdateCurrentData relies on this when a tab
                // reports its index.
                if (!(_contentDatas[i].Title == "实验器材") && !(_contentDatas[i].Title == "实验用品"))
                {
                    // The template may already be inactive from an earlier call, so each clone is
                    // activated explicitly.
                    GameObject item = GameObject.Instantiate(_labelItemPrefab);
                    item.transform.SetParent(_labelItemPrefab.transform.parent, false);
                    item.transform.localPosition = Vector3.zero;

                    LabExpandLabelItem labelItem = item.GetComponent<LabExpandLabelItem>();
                    labelItem.Init(realNum, _contentDatas[i].Title);
                    labelItem.BtnClick = UpdateCurrentData;
                    labelItem.gameObject.SetActive(true);
                    _listLabelItem.Add(labelItem);
                    realNum++;
                }
            }
            // The last shown tab hides its line, also when the last entries were left out.
            if (realNum > 0)
            {
                _listLabelItem[realNum - 1].CloseLine();
            }

            // The template stays under the tab bar but hidden, ready to be cloned by the next
            // InitData.
            _labelItemPrefab.gameObject.SetActive(false);
        }

        private void AddContentItems()
        {
            for (int i = 0; i < _contentDatas.Count; i++)
            {
                if (!(_contentDatas[i].Title == "实验器材") && !(_contentDatas[i].Title == "实验用品"))
                {
                    GameObject item = GameObject.Instantiate(_expandItemPrefab);
                    item.transform.SetParent(_expandItemPrefab.transform.parent, false);
                    item.transform.localPosition = Vector3.zero;
                    // UpdateCurrentData scales the page's measured height and size by this same
                    // 1.2 factor.
                    item.transform.localScale = Vector3.one * 1.2f;
                    LabInfoExpandItem labItem = item.GetComponent<LabInfoExpandItem>();
                    labItem.Init(_contentDatas[i]);
                    _listExpandItem.Add(labItem);
                }
            }
            // Clones keep the template's active state; UpdateCurrentData activates only the page
            // to show.
            _expandItemPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// index must be a valid page index; it also selects the tab with the same number.
        /// </summary>
        public void UpdateCurrentData(int index)
        {
            for (int i = 0; i < _listExpandItem.Count; i++)
            {
                _listExpandItem[i].gameObject.SetActive(false);
            }
            _listExpandItem[index].gameObject.SetActive(true);
            var rectTransform = _listExpandItem[index].GetComponent<RectTransform>();
            // ContentHeight is in the page's own local units, so it is multiplied by the page's
            // 1.2 scale. Example: a height of 500 gives a content height of 600. With a page
            // sizeDelta.y of 400 (480 scaled), offY is (600 - 480) / 2 = 60.
            _contentTrans.sizeDelta = new Vector2(_contentTrans.sizeDelta.x, _listExpandItem[index].ContentHeight*1.2f);
            float offY =( _contentTrans.sizeDelta.y- rectTransform.sizeDelta.y*1.2f)*0.5f;
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, offY);
            for (int i = 0; i < _listLabelItem.Count; i++)
            {
                if (i == index)
                {
                    _listLabelItem[i].SetBtnHighlight(true);
                }
                else
                {
                    _listLabelItem[i].SetBtnHighlight(false);
                }
            }
        }
    }
}
