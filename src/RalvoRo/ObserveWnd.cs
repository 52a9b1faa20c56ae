/*
 * Keeps a strip of observation items, one per entity ID, under the BackGround child and switches
 * them between an expanded and a collapsed view. AddObserveItem creates and selects an item; the
 * last entry in _listObserveItem is the current one, and MoveObserveItem moves an item to that
 * position and to the last sibling. Expansion depends on _autoUnExpandTime: DoExpand and
 * FreshAutoUnExpandTime set it to five seconds, and FixedUpdate counts it down and collapses every
 * item when it runs out. At most three fixed, active items are allowed; AddObserveItem enforces
 * this and SortObserveItems hides items past the third. The first-show and first-close flags are
 * static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{
    [VLabWnd(WndGroupType.UI)]
    public class ObserveWnd : VLabWndBase, IMsgReceiver
    {
        /// <summary>
        /// Static, so these first-time behaviours happen once for all ObserveWnd instances, not
        /// once per window.
        /// </summary>
        private static bool isFirstShow = true;
        private static bool isFirstClickClose = true;

        public GameObject prefabObserveItem;

        private List<ObserveItem> _listObserveItem = new List<ObserveItem>();

        private Button _btnExpand;
        /// <summary>
        /// The three properties look up their child by path on first use and cache the result.
        /// </summary>
        private Button BtnExpand
        {
            get
            {
                if (_btnExpand == null)
                {
                    _btnExpand = transform.Find("BtnExpand").GetComponent<Button>();
                }
                return _btnExpand;
            }
        }
        private Button _btnClose;
        private Button BtnClose
        {
            get
            {
                if (_btnClose == null)
                {
                    _btnClose = transform.Find("BackGround/BtnClose").GetComponent<Button>();
                }
                return _btnClose;
            }
        }
        private Transform _itemParent;
        private Transform itemParent
        {
            get
            {
                if (_itemParent == null)
                {
                    _itemParent = transform.Find("BackGround");
                }
                return _itemParent;
            }
        }

        private void Start()
        {
            BtnExpand.onClick.AddListener(onClickBtnExpand);
            BtnClose.onClick.AddListener(onClickBtnClose);
        }
        private void onClickBtnExpand()
        {
            DoExpand();
        }
        private void onClickBtnClose()
        {
            // The first click ever only shows a guide hint; later clicks close the window and set
            // settingModelInstance.XuanZhongGuanChaChuangKou to false.
            if (isFirstClickClose)
            {
                isFirstClickClose = false;
                HintWndData data = new HintWndData(HitType.Guide, "在选项中可设置是否显示观察窗口", 2);
                VLabUIComponent.Instance.OpenWnd<HintWnd>(data);
            }
            else
            {
                CloseWnd();
                Singleton<LabModelInstance>.Instance.settingModelInstance.XuanZhongGuanChaChuangKou = false;
            }
        }
        private void doUnExpand()
        {
            // In the collapsed state the expand button is shown and the close button hidden;
            // DoExpand does the reverse.
            BtnExpand.gameObject.SetActive(true);
            BtnClose.gameObject.SetActive(false);
            foreach (ObserveItem item in _listObserveItem)
            {
                item.UnExpand();
            }
        }

        private const float CAutoUnExpandTime = 5f;
        private float _autoUnExpandTime = 0;
        private void FixedUpdate()
        {
            // The countdown advances by the fixed timestep, once per physics step.
            float deltaTime = Time.fixedDeltaTime;
            updateAutoUnExpand(deltaTime);
        }
        private void updateAutoUnExpand(float deltaTime)
        {
            // The timer only runs while it is positive; for example, 0.01 left with a step of 0.02
            // gives -0.01, doUnExpand runs once, and IsExpand then returns false so it is not
            // repeated.
            if (IsExpand())
            {
                _autoUnExpandTime -= deltaTime;
                if (_autoUnExpandTime <= 0)
                {
                    this.doUnExpand();
                }
            }
        }
        private ObserveItem getObserveItem(string entityId)
        {
            foreach (ObserveItem item in _listObserveItem)
            {
                if (item.entityId == entityId)
                {
                    return item;
                }
            }
            return null;
        }

        #region 标准方法定义
        public void DoExpand()
        {
            BtnExpand.gameObject.SetActive(false);
            BtnClose.gameObject.SetActive(true);
            foreach (ObserveItem item in _listObserveItem)
            {
                item.Expand();
            }
            FreshAutoUnExpandTime();
        }
        /// <summary>
        /// The expanded state is simply the timer being above zero; there is no separate flag to
        /// keep in step.
        /// </summary>
        public bool IsExpand()
        {
            if (_autoUnExpandTime > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public void FreshAutoUnExpandTime()
        {
            _autoUnExpandTime = CAutoUnExpandTime;
        }
        #endregion

        #region 单项定义

        /// <summary>
        /// This limit counts only items that are both fixed and active.
        /// </summary>
        private const int CMaxObserveItemCount = 3;

        private int getFixedObserveItemCount()
        {
            int iCount = 0;
            foreach (ObserveItem item in _listObserveItem)
            {
                if (item.IsFixed && item.gameObject.activeSelf)
                {
                    iCount++;
                }
            }
            return iCount;
        }
        public bool ContainsObserveItem(string entityId)
        {
            if (GetObserveItem(entityId) != null)
            {
                return true;
            }
            return false;
        }
        public ObserveItem GetObserveItem(string entityId)
        {
            foreach (ObserveItem item in _listObserveItem)
            {
                if (item.entityId == entityId)
                {
                    return item;
                }
            }
            return null;
        }
        public void AddObserveItem(string entityId)
        {
            // Adding an ID that is already present does nothing, not even selecting it.
            if (ContainsObserveItem(entityId))
            {
                return;
            }

            // Non-fixed items do not count here, so three fixed, active items block every new add,
            // whatever else is in the list.
            if (getFixedObserveItemCount() >= CMaxObserveItemCount)
            {
                return;
            }

            // SetParent keeps the world pose by default, so the local position, rotation and scale
            // are reset afterwards to place the item at the parent's origin at unit size.
            GameObject go = GameObject.Instantiate(prefabObserveItem);
            go.transform.SetParent(itemParent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            ObserveItem observeItem = go.GetComponent<ObserveItem>();
            _listObserveItem.Add(observeItem);
            // The new item is appended, so it becomes the current one and is then selected on its
            // own.
            observeItem.UpdateData(this, entityId);
            Select(observeItem);

            // The very first item across all instances expands the whole window; later adds follow
            // the current state, and an add while expanded restarts the five-second timer.
            if (isFirstShow)
            {
                isFirstShow = false;
                DoExpand();
            }
            else
            {
                if (IsExpand())
                {
                    observeItem.Expand();
                    BtnExpand.gameObject.SetActive(false);
                    BtnClose.gameObject.SetActive(true);
                    FreshAutoUnExpandTime();
                }
                else
                {
                    observeItem.UnExpand();
                    BtnExpand.gameObject.SetActive(true);
                    BtnClose.gameObject.SetActive(false);
                }
            }
        }
        public bool IsCurrentObserveItem(string entityId)
        {
            // The current item is the last entry of the list; an empty list has none.
            if (_listObserveItem.Count > 0 && _listObserveItem[_listObserveItem.Count - 1].entityId == entityId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public void RemoveCurrentObserveItem()
        {
            if (_listObserveItem.Count > 0)
            {
                ObserveItem observeItem = _listObserveItem[_listObserveItem.Count - 1];
                // The current item is always unselected, but it is removed only if it is not
                // fixed.
                observeItem.Unselect();
                if (!observeItem.IsFixed)
                {
                    RemoveObserveItem(observeItem);
                }
            }
        }
        public void RemoveObserveItem(string entityId)
        {
            foreach (ObserveItem item in _listObserveItem)
            {
                if (item.entityId == entityId)
                {
                    RemoveObserveItem(item);
                    // The break is required: RemoveObserveItem changes the list, and continuing
                    // the foreach would throw InvalidOperationException.
                    break;
                }
            }
        }
        public void RemoveObserveItem(ObserveItem observeItem)
        {
            if (observeItem != null)
            {
                if (_listObserveItem.Contains(observeItem))
                {
                    observeItem.Unselect();
                    // After the item is destroyed and removed, SortObserveItems applies the cap
                    // again; it only hides items and never shows hidden ones again.
                    Destroy(observeItem.gameObject);
                    _listObserveItem.Remove(observeItem);

                    SortObserveItems();
                }
            }
        }
        public void AutoClose()
        {
            // Closes only when no items are left.
            if (_listObserveItem.Count == 0)
            {
                CloseWnd();
            }
        }
        public void Select(string entityId)
        {
            ObserveItem observeItem = getObserveItem(entityId);
            Select(observeItem);
        }
        public void Select(ObserveItem observeItem)
        {
            // An unknown ID gives null here, and the selection then stays as it was.
            if (observeItem != null)
            {
                foreach (ObserveItem item in _listObserveItem)
                {
                    if (item == observeItem)
                    {
                        item.Select();
                    }
                    else
                    {
                        item.Unselect();
                    }
                }
            }
        }
        public void SortObserveItems()
        {
            // Example: [fixed, fixed, non-fixed, fixed, non-fixed] counts 1, 2, skips the third,
            // reaches 3, and then hides the fifth item.
            int iCount = 0;
            foreach (ObserveItem item in _listObserveItem)
            {
                if (iCount < CMaxObserveItemCount)
                {
                    if (item.IsFixed && item.gameObject.activeSelf)
                    {
                        iCount++;
                    } 
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
        public void MoveObserveItem(ObserveItem observeItem)
        {
            if (observeItem != null)
            {
                if (_listObserveItem.Contains(observeItem))
                {
                    // Removing first keeps a single entry for the item; an item not yet in the
                    // list is simply added.
                    _listObserveItem.Remove(observeItem);
                }
                _listObserveItem.Add(observeItem);
                observeItem.transform.SetAsLastSibling();
            }
        }
        #endregion
    }
}
