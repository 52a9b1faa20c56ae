/*
 * Unity window for a related-lab panel that shows a title and binds its close, min/max and page
 * buttons; close and min/max don't change the window themselves but post UI messages through
 * VLabMsgUtil for another handler to act on.
 */
using RalvoRo.LabEvent;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabRelatedWnd : VLabWndBase, IMsgSender
    {
        //-------------------UI组件-------------------------
        //下一页
        public Button BtnNextPage;
        //上一页
        public Button BtnPrePage;
        //关闭
        public Button BtnClose;
        //标题
        public Text TitleTxt;
        //页码
        public Text PageNum;
        //最大化、最小化
        public Button BtnMinMax;

        /// <summary>
        /// 实验窗口的父物体
        /// </summary>
        public Transform ContentParent;

        /// <summary>
        /// 当前索引
        /// </summary>
        public int currentIndex = 0;

        protected override void BindEvents()
        {
            // Runs the base binding first so VLabWndBase's own listeners stay in place before this
            // window adds its buttons.
            base.BindEvents();
            //添加监听
            this.BtnClose.onClick.AddListener(OnClosed);
            // AddListener appends, so each extra call of BindEvents adds another handler that
            // fires on every click.
            this.BtnMinMax.onClick.AddListener(MinMaxWnd);
            this.BtnNextPage.onClick.AddListener(NextPage);
            this.BtnPrePage.onClick.AddListener(PrePage);
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="strTitle"></param>
        public void SetTitle(string strTitle)
        {
            TitleTxt.text = strTitle;
        }

        public void OnClosed()
        {
            // Sends the LabWndAction message with LabRelatedWndClose, leaving the actual close to
            // whatever handles that message.
            VLabMsgUtil.SendMsgUI("LabWndAction","LabRelatedWndClose");
        }

        /// <summary>
        /// 最大化和最小化窗口
        /// </summary>
        public void MinMaxWnd()
        {
            // Every click sends the same LabRelatedWndToMin action; no maximized or minimized
            // state is tracked here to toggle between.
            VLabMsgUtil.SendMsgUI("LabWndAction", "LabRelatedWndToMin");            
        }

        public void NextPage()
        {

        }

        public void PrePage()
        {

        }



    }
}
