/*
 * Shows a drop-down list of CommonDropItem rows built from DropItemInfo data, and reuses the row
 * objects between refreshes. RefreshList passes the data to CreateItemsWhileNotEnough, which grows
 * or trims the row list to match the data count and assigns the data by position. It then calls
 * ResetSize to fit the panel and content heights. Each row's selection is forwarded through
 * selectItemEvent, and the panel hides itself on an empty list or on a mouse press outside its
 * rect. Awake must run before any refresh, because ResetSize uses the rect and cell height it
 * caches.
 */
using RalvoRo.LabFramework;
using RalvoRo.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    public class DropList : UIBehaviour
    {
        /// <summary>
        /// Rows beyond this count are reached by scrolling, and the panel height stops growing at
        /// this many rows.
        /// </summary>
        public int maxVisibleItemCount = 10;
        /// <summary>
        /// Only its offsetMax.y is read; its absolute value is added to the panel height as extra
        /// margin.
        /// </summary>
        public RectTransform scrollRect;
        public RectTransform content;

        /// <summary>
        /// Raised with the info of whichever row reports a selection.
        /// </summary>
        public CommonEvent1<CommonDropItem.DropItemInfo> selectItemEvent = new CommonEvent1<CommonDropItem.DropItemInfo>();
        /// <summary>
        /// Live rows, in the same order as the data last assigned; they are kept between refreshes
        /// so that rows are reused rather than rebuilt.
        /// </summary>
        private List<CommonDropItem> items = new List<CommonDropItem>();
        private RectTransform rectTransform;
        private float cellHeight;

        protected override void Awake()
        {
            base.Awake();
            rectTransform = transform as RectTransform;
            // Requires a GridLayoutGroup on content, whose cell height is used as the per-row
            // height for all sizing.
            cellHeight = content.GetComponent<GridLayoutGroup>().cellSize.y;

        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        /// <param name="items"></param>
        public void RefreshList(List<CommonDropItem.DropItemInfo> items)
        {
            // An empty or null list only hides the panel, and the existing rows are left
            // untouched.
            if (items == null || items.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            CreateItemsWhileNotEnough(items);
        }

        private void CreateItemsWhileNotEnough(List<CommonDropItem.DropItemInfo> diis)
        {
            if (this.items == null)
            {
                Debug.Log("ScrollEquipmentsList CreateItemsWhileNotEnough ScrollEquipmentsListItem not set or equipmentsList is null . ");
                return;
            }

            int exsitCount = this.items.Count;
            int totalDataCount = diis.Count;
            // A positive offset means rows must be created and a negative one means surplus rows
            // are destroyed. For example, 3 rows and 5 entries give 2 new rows, while 5 rows and 3
            // entries remove rows 4 and then 3.
            int offset = totalDataCount - exsitCount;
            if (offset == 0)
            {
                for (int i = 0; i < exsitCount; i++)
                {
                    this.items[i].DropItem = diis[i];
                }
            }
            else if (offset < 0)
            {
                for (int i = 0; i < totalDataCount; i++)
                {
                    this.items[i].DropItem = diis[i];
                }
                // Walks backwards so that RemoveAt never shifts an index that has not been visited
                // yet.
                for (int i = exsitCount - 1; i >= totalDataCount; i--)
                {
                    CommonDropItem item = this.items[i];
                    this.items.RemoveAt(i);
                    if (item != null)
                    {
                        GameObject.Destroy(item.gameObject);
                    }
                }
            }
            else
            {
                for (int i = 0; i < offset; i++)
                {
                    // New rows are parented under content so that the grid layout positions them.
                    Transform t = SingletonBehaviour<VLabUIComponent>.Instance.LoadUIItem("CommonDropItem", content);
                    if (t == null)
                    {
                        break;
                    }
                    CommonDropItem sel = t.gameObject.GetComponent<CommonDropItem>();
                    sel.selectItemEvent.AddListener(this.OnSelectedEvent);
                    this.items.Add(sel);
                }
                for (int i = 0; i < totalDataCount; i++)
                {
                    this.items[i].DropItem = diis[i];
                }
            }
            ResetSize(totalDataCount);
        }

        /// <summary>
        /// 重新调整大小
        /// </summary>
        /// <param name="itemCount"></param>
        private void ResetSize(int itemCount)
        {
            gameObject.SetActive(itemCount != 0);
            if (itemCount == 0)
            {
                return;
            }

            // For example, a cellHeight of 30 and 4 rows gives 120. With 15 rows and a maximum of
            // 10, the panel is capped at 300 plus margins, while the content stays at 450 and
            // scrolls.
            float height = cellHeight * itemCount;

            if (itemCount > maxVisibleItemCount)
            {
                // 只显示10条的情况下, 设置展示界面大小为固定值
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, cellHeight * maxVisibleItemCount + 2 + Mathf.Abs(scrollRect.offsetMax.y));
            }
            else
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height + 2 + Mathf.Abs(scrollRect.offsetMax.y));
            }

            content.sizeDelta = new Vector2(content.sizeDelta.x, height);
        }

        private void OnSelectedEvent(CommonDropItem.DropItemInfo dii)
        {
            selectItemEvent.Invoke(dii);
        }

        /// <summary>
        /// 窗口
        /// </summary>
        private void LateUpdate()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            // Checks held buttons rather than presses, so any mouse hold whose position is outside
            // the panel closes it, and holds inside the panel keep it open.
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                if (!U3DUtil.IsPointerOnUI(Input.mousePosition, rectTransform, Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.E_UITOP).CameraObject))
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

}
