/*
 * Shows the introduction panel for one lab object type: its name, a row of tabs built from the
 * object's XML intro, and the content of the selected tab. SetData binds the close button, looks
 * up the unit and builds the tabs through AddIntroItems. Turning a tab on calls AddContent, which
 * shows the 3D preview for tab 0 and a LabObjIntroItem with the matching subject for any other
 * tab. Swipes reported by either content item come back through ChangeTab and select the
 * neighbouring tab. A missing unit, or an exception while loading, hides the panel and opens a tip
 * window.
 */
using System.Collections.Generic;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabObjIntroductionItem : MonoBehaviour
    {
        public Text _labObjName;

        public Transform _contentTrans;

        public Transform _tabTrans;

        public RectTransform _tabTransViewRect;

        public Text _closeText;

        public Button _btnClose;

        public Image _mask;

        /// <summary>
        /// Stays -1 until AddContent first succeeds, and is then the index of the tab shown.
        /// </summary>
        private int _currentIndex = -1;

        private ToggleGroup _group;

        private List<ToggleItem> _items = new List<ToggleItem>();

        /// <summary>
        /// Indexed by tab index; AddContent reads it for tabs above 0.
        /// </summary>
        private LabObjIntroConfig.Subject[] _subs;

        /// <summary>
        /// The preview item while tab 0 is shown, and null once another tab is shown.
        /// SetModelActive acts on it.
        /// </summary>
        private LabObj3DModelItem _modelItem;

        /// <summary>
        /// Width of the tab view, read in BindEvent and used to size the tabs.
        /// </summary>
        private float _tabTransWidth;

        private int _labObjType;

        /// <summary>
        /// Receives the preview object's GUID from Show3DLabObject.
        /// </summary>
        private string _guid;

        /// <summary>
        /// Runs at the start of every SetData. Removing the old listeners keeps a single close
        /// handler.
        /// </summary>
        void BindEvent()
        {
            if (_btnClose != null)
            {
                _btnClose.onClick.RemoveAllListeners();
                _btnClose.onClick.AddListener(delegate { SetItemDisActive(); });
            }
            _group = _tabTrans.GetComponent<ToggleGroup>();
            _tabTransWidth = _tabTransViewRect.rect.width;
            _closeText.text = ResourcesManager.Instance.UIText("returnAll");
        }

        /// <summary>
        /// Hides the panel and then switches off the preview's model and camera.
        /// </summary>
        void SetItemDisActive()
        {
            gameObject.SetActive(false);
            SetModelActive(false);
        }


        public void SetData(int labObjType)
        {
            BindEvent();
            _labObjType = labObjType;
            LabObjUnit labObjUnit = AppData.LabObjUnitManager.FindObjUnit(_labObjType);
            if (labObjUnit != null)
            {
                if (_labObjName != null)
                {
                    _labObjName.text = labObjUnit.Name;
                }
                gameObject.SetActive(true);
                // This acts on a preview left from an earlier call, if there is one, because the
                // new tabs are built after it.
                SetModelActive(true);
                AddIntroItems(labObjUnit.Introduce);

            }
            else
            {
                // The unit was not found, so a tip window opens with a fixed message and the panel
                // is hidden.
                VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText("请更新版本");
                SetItemDisActive();
            }
        }

        public void SetModelActive(bool isActive)
        {
            if (_modelItem)
            {
                _modelItem.SetModelActive(isActive);
            }
        }

        /// <summary>
        ///标签页的内容 
        /// </summary>
        /// <param name="equipmentIntro"></param>
        private void AddIntroItems(string equipmentIntro)
        {
            LabObjIntroConfig.Equipment equipment = null;
            if (!string.IsNullOrEmpty(equipmentIntro))
            {
                // The intro string is parsed as XML into the Equipment config.
                equipment = XMLHelper.Deserialize<LabObjIntroConfig.Equipment>(equipmentIntro);
            }

            float width = _tabTransWidth;
            // Tabs from any earlier call are destroyed and forgotten before new ones are built.
            U3DUtil.DestroyAllChild(_tabTrans.gameObject);
            _items.Clear();
            if (equipment != null)
            {
                if (equipment.Subjects != null && equipment.Subjects.Length > 0)
                {
                    _subs = equipment.Subjects;
                    float x = 0;
                    // Tab width example for a view 600 wide: 3 subjects give 200 each; 4 give 150;
                    // 6 give 0.25*600*0.9 = 135, a row 810 wide. The mask is shown only when there
                    // are more than 4 subjects.
                    if (_subs.Length < 4)
                    {
                        x = width / _subs.Length;
                    }
                    else if (_subs.Length == 4)
                    {
                        x = 0.25f * width;
                    }
                    else
                    {
                        x = 0.25f * width * 0.9f;
                    }

                    for (int i = 0; i < _subs.Length; i++)
                    {
                        ToggleItem item = null;
                        // The first tab is made from its own prefab.
                        if (i == 0)
                        {
                            item = VLabUIComponent.Instance.LoadUIItem<ToggleItem>("LabObjIntroTabFirstItem", _tabTrans);
                        }
                        else
                        {
                            item = VLabUIComponent.Instance.LoadUIItem<ToggleItem>("LabObjIntroTabItem", _tabTrans);

                        }
                        // A tab loads its content only when it is turned on, not when it is turned
                        // off.
                        item.itemClick = delegate (bool isOn, int index)
                             {
                                 if (isOn)
                                 {
                                     AddContent(index);
                                 }
                             };

                        item.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, x);
                        item.SetData(_subs[i].Name, _group, i);
                        _items.Add(item);

                    }
                    if (_items.Count > 0)
                    {
                        // In this branch, content is loaded only by selecting the first tab; no
                        // AddContent call follows.
                        _items[0].SetSelect(true);

                    }
                    (_tabTrans as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, x * _subs.Length);
                    _mask.gameObject.SetActive(_subs.Length > 4);
                }
                else
                {
                    // Subjects is missing or empty. With no Start to select it, the single tab's
                    // content is loaded here.
                    InitFirstItem(width);
                    AddContent(0);
                }
            }
            else
            {
                InitFirstItem(width);
                AddContent(0);
            }
            // A lone tab cannot be toggled.
            if (_items.Count == 1)
            {
                _items[0].toggle.interactable = false;
            }
        }

        /// <summary>
        /// Makes a single full-width tab named after the object, with index 0 and no mask.
        /// </summary>
        private void InitFirstItem(float width)
        {
            ToggleItem item = VLabUIComponent.Instance.LoadUIItem<ToggleItem>("LabObjIntroTabFirstItem", _tabTrans);
            item.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            item.SetData(_labObjName.text, _group, 0);
            _items.Add(item);
            _mask.gameObject.SetActive(false);
        }

        private void AddContent(int index)
        {
            // The previous tab's content is destroyed before the new content is built.
            U3DUtil.DestroyAllChild(_contentTrans.gameObject);
            LabObjUnit labObjUnit = AppData.LabObjUnitManager.FindObjUnit(_labObjType);
            if (labObjUnit != null)
            {
                try
                {
                    // Tab 0 always shows the 3D preview. Other tabs show _subs[index], so the
                    // first subject's own contents are never shown as an intro page.
                    if (index == 0)
                    {

                        _modelItem = VLabUIComponent.Instance.LoadUIItem<LabObj3DModelItem>("LabObj3DModelItem", _contentTrans);
                        _modelItem.Show3DLabObject(labObjUnit, out _guid, false);
                        _modelItem.SetBtnCreateShow(false);
                        _modelItem.ChangeTab = delegate (bool isNext)
                             {
                                 ChangeTab(isNext);
                             };
                    }
                    else
                    {
                        LabObjIntroItem item = VLabUIComponent.Instance.LoadUIItem<LabObjIntroItem>("LabObjIntroItem", _contentTrans);
                        item.SetData(_subs[index], labObjUnit.ResourceName, false);
                        item.SetBtnCreateShow(false);
                        item.ChangeTab = delegate (bool isNext)
                             {
                                 ChangeTab(isNext);
                             };
                        if (_modelItem != null)
                        {
                            // The preview was destroyed with the content above, so the reference
                            // is dropped.
                            _modelItem = null;
                        }
                    }
                    // Updated only after the content has loaded without an exception.
                    _currentIndex = index;
                }

                catch (System.Exception)
                {
                    SetItemDisActive();
                    VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText("数据加载错误");
                }
            }
            else
            {
                SetItemDisActive();
                VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText("请更新版本");
            }

        }

        /// <summary>
        /// Selecting the neighbouring tab loads its content through that tab's itemClick. At either
        /// end nothing happens; for example, with 3 tabs and tab 2 shown, a swipe to the next tab
        /// is ignored.
        /// </summary>
        private void ChangeTab(bool isNext)
        {
            if (isNext)
            {
                if (_currentIndex + 1 < _items.Count)
                {
                    _items[_currentIndex + 1].SetSelect(true);
                }
            }
            else if (_currentIndex > 0)
            {
                _items[_currentIndex - 1].SetSelect(true);
            }
        }
    }
}
