using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// Sorts by id only, so two nodes with the same id rank as equal whatever their level or
    /// parent.
    /// </summary>
    public class MenuNode : System.IComparable<MenuNode>
    {
        public int id;          //节点标识
        public int level;       //层级标识
        public int parentId;    //父节点标识
        public string displayName;     //菜单显示名称
        public string type;     //对象类型
        /// <summary>
        /// nodeTag tells the source apart, for example 0 for equipment and 1 for drugs.
        /// </summary>
        public int nodeTag;     //节点所属标识，例如0器材，1药品
        public float value;     //备注
        public string category;     //分类名称
        public string resources;    // 资源清单
        public int myIndex;     //布局index序号
        public int parentIndex; //所属列表序号
        public bool clickCloseable;  //点击后的菜单是否自动关闭 默认false

        public int CompareTo(MenuNode node)//排序使用
        {
            return this.id.CompareTo(node.id);
        }
    }
}
