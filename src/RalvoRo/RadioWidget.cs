/*
 * A toggle button that stores a zoom value, shows a checked or unchecked sprite, and reports state
 * changes together with its Index. Clicking the Button flips Checked, refreshes the sprite and
 * raises CheckedEvent. Setting IsChecked from code only refreshes the sprite, which lets a group
 * change options without event loops.
 */
using RalvoRo;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{

    /// <summary>
    /// 支持单选的按钮
    /// </summary>
    public class RadioWidget : MonoBehaviour
    {
        [SerializeField]
        protected Button Widget;
        [SerializeField]
        protected Image Icon;
        [SerializeField]
        protected Text Description;
        [SerializeField]
        public int Index;
        [SerializeField]
        protected string DisplayName;
        [SerializeField]
        protected float RealZoomValue;
        [SerializeField]
        protected bool Checked;
        [SerializeField]
        protected Sprite RadioCheckedSprite;
        [SerializeField]
        protected Sprite RadioUncheckedSprite;

        /// <summary>
        /// 选中状态改变事件
        /// </summary>
        public class RadioWidgetCheckedEvent : UnityEvent<int, bool>
        {
        }

        [HideInInspector]
        public RadioWidgetCheckedEvent CheckedEvent = new RadioWidgetCheckedEvent();

        /// <summary>
        /// Text form of the zoom value returned to the group. It is filled from RealZoomValue in
        /// Awake and overwritten by input text in the input subclass.
        /// </summary>
        protected string _RealZoomValueStr;
        public string RealZoomValueStr
        {
            get { return _RealZoomValueStr; }
            set { _RealZoomValueStr = value; }
        }

        public bool IsChecked
        {
            get { return Checked; }
            set { Checked = value; ChangeSprites(); }
        }

        protected virtual void Awake()
        {
            _RealZoomValueStr = RealZoomValue.ToString();
            // 如果选项有描述，则按照描述显示，否则不显示有名字文本
            if (Description != null)
            {
                // A null DisplayName shows empty text.
                Description.text = DisplayName == null ? "" : DisplayName;
            }

            // 设置点击按钮的回调函数
            if (Widget != null)
            {
                Widget.onClick.AddListener(() =>
                {
                    // Toggles the state, so a second click on a checked option unchecks it and
                    // reports false.
                    Checked = !Checked;

                    ChangeSprites();

                    CheckedEvent.Invoke(Index, Checked);
                });
            }
        }

        // Use this for initialization
        protected virtual void Start()
        {
        }

        // Update is called once per frame
        protected virtual void Update()
        {
        }

        /// <summary>
        /// 改变放大缩小按钮的图片
        /// </summary>
        protected void ChangeSprites()
        {
            if (Icon != null)
            {
                // Checked selects the sprite; with no Icon assigned, state changes are not shown
                // visually.
                Icon.sprite = Checked ? RadioCheckedSprite : RadioUncheckedSprite;
            }
        }
    }
}
