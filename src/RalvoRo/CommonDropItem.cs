/*
 * Shows one drop-down item on a button and, on click, passes that item's info to selectItemEvent's
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo;

namespace RalvoRo
{
    [RequireComponent(typeof(Button))]
    public class CommonDropItem : MonoBehaviour
    {
        public Text displayName;

        private DropItemInfo dropItem;
        /// <summary>
        /// 下拉项信息
        /// </summary>
        public DropItemInfo DropItem
        {
            get
            {
                return dropItem;
            }
            set
            {
                // A null value is stored but leaves the label as it was; a null or empty
                // displayName clears the label.
                dropItem = value;
                if (displayName != null && value != null)
                {
                    displayName.text = string.IsNullOrEmpty(value.displayName) ? "" : value.displayName;
                }
            }
        }

        void Awake()
        {
            // 加入Button的点击事件监听
            GetComponent<Button>().onClick.AddListener(() =>
            {
                selectItemEvent.Invoke(dropItem);
            });
        }

        /// <summary>
        /// 下拉菜单项
        /// </summary>
        public CommonEvent1<DropItemInfo> selectItemEvent = new CommonEvent1<DropItemInfo>();

        /// <summary>
        /// 下拉菜单项信息
        /// </summary>
        public class DropItemInfo
        {
            /// <summary>
            /// 下拉菜单索引
            /// </summary>
            public int index;

            /// <summary>
            /// 下拉菜单显示的项名字
            /// </summary>
            public string displayName;

        }
    }
}
