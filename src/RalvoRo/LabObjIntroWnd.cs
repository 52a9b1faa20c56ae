/*
 * Shows one instrument's introduction: its name, a strip of tabs built from the instrument's XML
 * introduction, and a content pane for the selected tab. A SetData overload looks the instrument
 * up by type, sets the name and calls AddIntroItems to rebuild the tabs. Turning a tab on calls
 * AddContent, which rebuilds the pane: page 0 is a 3D model view and later pages show subject
 * entries. The arrows on each page call ChangeTab, which selects the neighbouring tab. When the
 * two-argument SetData has stored a GUID, each page shows a create button that runs CreateLabObj
 * and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RalvoRo.UI;

namespace RalvoRo
{
    [VLabWnd(UI.WndGroupType.Remind, UI.WndModelType.VLabUI)]
    public class LabObjIntroWnd : VLabWndBase
    {
        /// <summary>
        /// 仪器名称
        /// </summary>
        Text _labObjName;

        /// <summary>
        /// 内容父节点
        /// </summary>
        Transform _contentTrans;

        /// <summary>
        /// 页签父节点
        /// </summary>
        Transform _tabTrans;

        /// <summary>
        /// 结束按钮
        /// </summary>
        Button _btnClose;
        /// <summary>
        /// Shown only when there are more than four subjects, which is when the tabs overflow the
        /// strip; InitFirstItem hides it.
        /// </summary>
        Image _mask;

        /// <summary>
        /// 当前激活的页签Index
        /// </summary>
        int _currentIndex = -1;

        /// <summary>
        /// Passed to every tab's SetData as the tabs' shared toggle group.
        /// </summary>
        ToggleGroup _group;
        /// <summary>
        /// Tabs in display order, so a tab's position here equals its subject index; ChangeTab
        /// steps through this list.
        /// </summary>
        List<ToggleItem> _items = new List<ToggleItem>();

        /// <summary>
        /// Subjects from the last parsed introduction; AddContent reads _subs[index] for every page
        /// after the first.
        /// </summary>
        LabObjIntroConfig.Subject[] _subs;

        /// <summary>
        /// Set while page 0 is shown and cleared when another page is shown.
        /// </summary>
        LabObj3DModelItem _modelItem;

        /// <summary>
        /// Width budget that AddIntroItems splits among the tabs.
        /// </summary>
        float _tabTransWidth;

        /// <summary>
        /// Set only by the two-argument SetData; a non-null value turns on the create button and is
        /// passed to CreateLabObject.
        /// </summary>
        string GUID;

        /// <summary>
        /// Lookup key for FindObjUnit in SetData and AddContent, and the type passed to
        /// CreateLabObject.
        /// </summary>
        int _labObjType;

        /// <summary>
        /// Receives the out value from Show3DLabObject.
        /// </summary>
        string _guid;

        /// <summary>
        /// Caches children by fixed hierarchy paths, so the prefab must keep these paths; both
        /// SetData overloads and AddIntroItems rely on these references.
        /// </summary>
        void Awake()
        {
            var titleText = transform.Find("Title").GetComponent<Text>();
            if (titleText != null)
            {
                titleText.text = ResourcesManager.Instance.UIText("labEquipment");
            }

            _labObjName = transform.Find("Image/Top/Text").GetComponent<Text>();
            _contentTrans = transform.Find("Image/Content");
            _tabTrans = transform.Find("Image/Bottom/Scroll View/Viewport/Content");

            var closeText = transform.Find("Image/Bottom/Right/Button/Text").GetComponent<Text>();
            if (closeText != null)
            {
                closeText.text = ResourcesManager.Instance.UIText("close");
            }

            _btnClose = transform.Find("Image/Bottom/Right/Button").GetComponent<Button>();
            if (_btnClose != null)
            {
                // Clearing first keeps exactly one CloseWnd listener on the button.
                _btnClose.onClick.RemoveAllListeners();
                _btnClose.onClick.AddListener(CloseWnd);
            }

            _mask = transform.Find("Image/Bottom/Right/Mask").GetComponent<Image>();
            _group = _tabTrans.GetComponent<ToggleGroup>();

            // The strip's current width minus 2 becomes the total width the tabs may share.
            _tabTransWidth = (_tabTrans as RectTransform).rect.width-2;
        }

        /// <summary>
        /// 收集任务包内物体
        /// </summary>
        /// <param name="Guid">收集任务物体的GUID</param>
        /// <param name="labObjType">仪器类型</param>
        public void SetData(string Guid,int labObjType)
        {
            try
            {
                // Storing the GUID here is what makes every page show the create button.
                GUID = Guid;
                _labObjType = labObjType;
                var unit = AppData.LabObjUnitManager.FindObjUnit(_labObjType);
                // An unknown type throws with the type number as its message, so the catch below
                // logs it, closes the window and shows a two-second tip.
                if (unit == null)
                {
                    throw new Exception(labObjType.ToString());
                }
                if (_labObjName != null)
                {
                    _labObjName.text = unit.Name;
                }

                AddIntroItems(unit.Introduce);
            }
            catch (Exception ex)
            {
                U3DUtil.LogAppError("LabObjIntroWnd SetData:" + ex.Message);
                CloseWnd();
                VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText("请更新版本", 2.0f);
            }
        }

        /// <summary>
        /// When there are several subjects, AddIntroItems builds no page itself, so the first page
        /// depends on turning the first tab on here.
        /// </summary>
        void Start()
        {
            //打开之后默认选中第一个
            if (_items.Count > 0)
            {
                _items[0].toggle.isOn = true;
            }
        }

        /// <summary>
        /// 播放脚本等设置仪器名称和页签（不允许操作）
        /// </summary>
        /// <param name="labObjType">仪器类型</param>
        public void SetData(int labObjType)
        {
            try
            {
                // This overload leaves GUID as it was; on a fresh window it is null, so the pages
                // hide the create button.
                _labObjType = labObjType;
                var unit = AppData.LabObjUnitManager.FindObjUnit(labObjType);
                if (unit == null)
                {
                    throw new Exception(labObjType.ToString());
                }
                if (_labObjName != null)
                {
                    _labObjName.text = unit.Name;
                }

                AddIntroItems(unit.Introduce);
            }
            catch (Exception ex)
            {
                U3DUtil.LogAppError("LabObjIntroWnd SetData:" + ex.Message);
                CloseWnd();
                VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText("请更新版本", 2.0f);
            }
        }

        public void SetBtnText(string btnName)
        {
        }

        /// <summary>
        /// 添加Appdata中存储的XML数据
        /// </summary>
        /// <param name="labIntroduct"></param>
        void AddIntroItems(string labIntroduct)
        {
            // intro stays null when the text is empty or does not deserialize to an Equipment, and
            // that leads to the single-tab fallback.
            LabObjIntroConfig.Equipment intro = null;
            float width = _tabTransWidth;

            // Old tabs and list entries are removed first, so calling SetData again does not stack
            // tabs.
            U3DUtil.DestroyAllChild(_tabTrans.gameObject, false);

            _items.Clear();

            if (!String.IsNullOrEmpty(labIntroduct))
            {
                intro = XMLHelper.Deserialize<LabObjIntroConfig.Equipment>(labIntroduct) as LabObjIntroConfig.Equipment;
            }

            if (intro != null)
            {
                if (intro.Subjects != null && intro.Subjects.Length > 0)
                {
                    _subs = intro.Subjects;

                    //页签Width计算
                    float tabWidth = 0f;
                    // With a width of 598, three subjects get 199.33 each and four get 149.5. Five
                    // or more get 134.55 each, which overflows the viewport and scrolls.
                    if (_subs.Length < 4)
                    {//小于四个平分
                        tabWidth = width / _subs.Length;
                    }
                    else if (_subs.Length == 4)
                    {//等于四个则为整个页面的25%
                        tabWidth = 0.25f * width;
                    }
                    else
                    {//大于四 每个页签为整个页面的22.5%
                        // 0.25 × 0.9 gives each tab 22.5% of the width, so five tabs need 112.5%
                        // of it.
                        tabWidth = 0.25f * width * 0.9f;
                    }
                    // The first tab uses its own prefab; every later tab uses the shared tab
                    // prefab.
                    for (int i = 0; i < _subs.Length; i++)
                    {
                        ToggleItem item = null;
                        if (i == 0)
                        {
                            item = VLabUIComponent.Instance.LoadUIItem<ToggleItem>("LabObjIntroTabFirstItem", _tabTrans);
                        }
                        else
                        {
                            item = VLabUIComponent.Instance.LoadUIItem<ToggleItem>("LabObjIntroTabItem", _tabTrans);
                        }

                        //item选中事件
                        item.itemClick = (isOn, index) =>
                        {
                            //是否为点击打开
                            if (isOn == true)
                            {
                                // Only a turn-on event builds a page; the turn-off event from the
                                // tab losing selection is ignored.
                                AddContent(index);
                            }
                        };
                        // Each tab gets the width chosen above, and the strip is then sized to
                        // tabWidth × count so that it can scroll.
                        item.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tabWidth);
                        item.SetData(_subs[i].Name, _group, i, null);
                        _items.Add(item);
                    }

                    (_tabTrans as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tabWidth * _subs.Length);
                    _mask.gameObject.SetActive(_subs.Length > 4);
                }
                else
                {
                    // Subjects is missing or empty, so a single tab named after the equipment is
                    // shown. It has no selection handler, so its page is built here.
                    InitFirstItem(width);
                    AddContent(0);
                }
            }
            else
            {
                // A null intro (empty text or failed parse) falls back to one tab named after the
                // instrument, with its page built here.
                InitFirstItem(width);
                AddContent(0);
            }

            // When there is only one tab, it is made non-interactable so the user cannot turn it
            // off.
            if (_items.Count == 1)
            {
                _items[0].toggle.interactable = false;
            }

        }

        /// <summary>
        /// Builds one full-width tab titled with the name already set on _labObjName, so SetData
        /// must set the name before this runs.
        /// </summary>
        void InitFirstItem(float width)
        {
            ToggleItem baseItem = VLabUIComponent.Instance.LoadUIItem<ToggleItem>("LabObjIntroTabFirstItem", _tabTrans);
            baseItem.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            baseItem.SetData(_labObjName.text, _group, 0, null);
            _items.Add(baseItem);
            _mask.gameObject.SetActive(false);
        }

        /// <summary>
        /// 添加右侧items
        /// </summary>
        void AddContent(int index)
        {
            // The pane is cleared on every selection, and the unit is looked up again by type.
            U3DUtil.DestroyAllChild(_contentTrans.gameObject, false);
            var unit = AppData.LabObjUnitManager.FindObjUnit(_labObjType);
            // Index 0 always shows the 3D model, even when subjects exist, so _subs[0] is never
            // shown as a text page.
            if (index == 0)
            {
                _modelItem = VLabUIComponent.Instance.LoadUIItem<LabObj3DModelItem>(
                    "LabObj3DModelItem", _contentTrans);
                
                _modelItem.Show3DLabObject(unit, out _guid, true);
                if (GUID != null)
                {
                    _modelItem.BtnClick = () => { CreateLabObj(); };
                    _modelItem.SetBtnCreateShow(true);
                }
                else
                {
                    _modelItem.SetBtnCreateShow(false);
                }

                // Each page's arrows route through ChangeTab, so the tab strip and the page stay
                // in step.
                _modelItem.ChangeTab = (isNext) => { ChangeTab(isNext); };
            }
            else
            {
                LabObjIntroItem intro = VLabUIComponent.Instance.LoadUIItem<LabObjIntroItem>(
                    "LabObjIntroItem", _contentTrans);
                // Later pages show the matching subject along with the unit's ResourceName.
                intro.SetData(_subs[index], unit.ResourceName, true);
                if (GUID != null)
                {
                    intro.BtnClick = () => { CreateLabObj(); };
                    intro.SetBtnCreateShow(true);
                }
                else
                {
                    intro.SetBtnCreateShow(false);
                }

                intro.ChangeTab = (isNext) => { ChangeTab(isNext); };

                // Leaving page 0 drops the model reference, so _modelItem is non-null only while
                // the model page is current.
                if (_modelItem != null)
                {
                    _modelItem = null;
                }
            }
            // ChangeTab uses this index; it stays -1 until the first page is built.
            _currentIndex = index;
        }

        /// <summary>
        /// 切换左右箭头
        /// </summary>
        /// <param name="isNext"></param>
        void ChangeTab(bool isNext)
        {
            // Example: with 3 tabs and _currentIndex 2, "next" gives 3 ≥ 3 and nothing happens.
            // Otherwise the neighbouring tab's SetSelect is called instead of AddContent.
            if (isNext)
            {
                if (_currentIndex + 1 >= _items.Count)
                {
                    return;
                }
                _items[_currentIndex + 1].SetSelect(true);
            }
            else
            {
                // This also returns when no page has been built yet (-1).
                if (_currentIndex <= 0)
                {
                    return;
                }
                _items[_currentIndex - 1].SetSelect(true);
            }
        }

        void CreateLabObj()
        {
            // Creates the object of this instrument type with the stored GUID and returns the new
            // object's guid.
            string guid = EquipmentListDataControl.CreateLabObject(_labObjType, GUID, false, true);
            GameObject labObjGo = Singleton<LabObjectManager>.Instance.GetLabObjGoByID(guid);
            if (null != labObjGo)
            {
                // The new object, if found, is placed at its parent's local origin.
                labObjGo.transform.localPosition = Vector3.zero;
            }
            // The editor is notified only when a guid came back; the window closes either way.
            if (!String.IsNullOrEmpty(guid))
            {
                MonoSingleton<VLabEditor>.Instance.OnEquipmentCreate(guid, false);
            }

            CloseWnd();
        }
    }
}
