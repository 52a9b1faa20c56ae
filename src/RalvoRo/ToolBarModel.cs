/*
 * Holds one toolbar tool's name, the sprites for its normal, pressed, hover and icon looks, and a
 * WndType; Serializable lets Unity store these public fields.
 */
using System;
using UnityEngine;

namespace RalvoRo
{
    [System.Serializable]
    public class ToolBarModel
    {
        public string ToolName = string.Empty; // 工具名称
        public Sprite sprNomal;                // 正常状态的图原
        public Sprite sprClick;                // 按下状态的图片
        public Sprite sprEnter;                // 高亮状态的图片
        public Sprite sprIcon;                 // 工具条上面显示的ICON
        public WndType type;                   // 跟TASKBAR上面的对应

        public ToolBarModel(string name)// 工具名称
        {
            ToolName = name;
        }
    }
}
