/*
 * Builds and sizes the right-click parameter menu for one lab element. SetData stores the element
 * ID and its LabObjectParameter, then InitMenu rebuilds the rows under rectTransParaContent: a
 * name row from SetParamName plus one row for each ValuePara, chosen by its ParaType. After that
 * the label widths are aligned and the window is resized to fit its rows. Edits made in a row flow
 * back through SetPara to ParaDataManager, and an ElementParamsUpdate message on the UIEHS channel
 * for the same ID refreshes the rows in place. CloseSelf and OnDestoryed both unregister that
 * message, and IsPointerOn counts clicks on the window or on a Dropdown List child as hits on it.
 */
using System;
using System.Collections.Generic;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EasyLayout;

namespace RalvoRo
{
    /// <summary>
    /// 主界面右键元件的出现菜单
    /// </summary>
    [VLabWnd(WndGroupType.Menu)]
    public class LabObjEdit : VLabWndBase, IMsgReceiver,IMsgSender
    {
        /// <summary>
        /// Raised only from OnDestoryed; CloseSelf does not invoke it directly.
        /// </summary>
        public UnityEvent CloseWndEvent=new UnityEvent();
        [SerializeField] private AudioClip fixAudioClip;
        /// <summary>
        /// 位置右键菜单
        /// </summary>
        [SerializeField] private RectTransform rectTransParaContent;

        /// <summary>
        /// 参数
        /// </summary>
        [SerializeField] private RectTransform rectTransPara;

       

        [SerializeField] private Button closeBtn;

        /// <summary>
        /// Fixed part of the window height; InitWndHeight adds the measured content height on top
        /// of this value.
        /// </summary>
        private int _height = 84; //高度
        //---修改宽度
        private float _width = 25; //宽度
        private int _paraHeight = 38;//参数行高度

        /// <summary>
        /// Holds the rows in the same order as _para.ValueParas, because UpdateParameterItems pairs
        /// entry i with ValueParas[i]; null entries for unsupported types are kept so that this
        /// pairing stays aligned.
        /// </summary>
        private List<LabElementSetBaseItem> _paramsItemList = new List<LabElementSetBaseItem>();
        protected string _id;
        private LabObjectParameter _para;
        /// <summary>
        /// Parsed once in InitMenu and reused by SetPara, which refreshes the name row without
        /// reading LabObjectType again.
        /// </summary>
        private int labObjType;
        //动态修改宽度
        private float MaxTextWidth=0f;
        /// <summary>
        /// MaxTextWidth and MaxWidth are never reset, so over repeated SetData calls on one
        /// instance the label and window widths can only grow.
        /// </summary>
        private float MaxWidth = 0f;
        private float currentWidth = 0f;
        /// <summary>
        /// Assigned in InitWndHeight, which must run before InitWndWidth and the button sizing,
        /// since both read it.
        /// </summary>
        private RectTransform rectTrans;
        Camera _UICamera;
        /// <summary>
        /// Loaded by SetParamName the first time and reused afterwards; it is loaded again only
        /// when the field compares equal to null.
        /// </summary>
        private LabElementSetNameItem nameItem;
        // Use this for initialization
        void Awake()
        {
            // The UI camera is kept for the pointer hit tests in IsPointerOn and
            // IsPointerOnCurrent.
            _UICamera = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.UICamera).CameraObject;

            if (closeBtn != null)
            {
                // Clearing first leaves CloseSelf as the only runtime listener on the button.
                closeBtn.onClick.RemoveAllListeners();
                closeBtn.onClick.AddListener(CloseSelf);
            }
        }
        /// <summary>
        /// 传入UI数据
        /// 由父窗体调用
        /// </summary>
        public void SetData(string id, LabObjectParameter para)
        {
            _id = id;
            _para = para;
            // Scaling is applied before InitMenu measures and sizes the rows.
            UIUtil.SetScale(base.transform);
            InitMenu();
        }
        /// <summary>
        /// 初始化参数菜单
        /// </summary>
        private void InitMenu()
        {
            // With no parameter data there is nothing to show, so the window closes without
            // building any rows.
            if (_para == null)//参数不正确
            {
                // The menu has shown the tip already.
                CloseSelf();
                return;
            }
            
            // Rows from a previous SetData are destroyed and the list is cleared, so the rebuild
            // starts from an empty hierarchy.
            U3DUtil.DestroyAllChild(rectTransParaContent.gameObject, true);
            _paramsItemList.Clear();
            if (string.IsNullOrEmpty(_para.LabObjectName)  //没有名字
                || string.IsNullOrEmpty(_para.LabObjectType))//没有类型
            {
                // A missing name or type counts as invalid data: an error tip is shown and the
                // window closes before any row is created.
                VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText("元件参数错误",2f);
                CloseSelf();
                return;
            }
            labObjType = LabObjTypeHelper.Parse(_para.LabObjectType);
            // The name row is loaded before the parameter rows and is refreshed again by SetPara
            // after every edit.
            SetParamName(_para,labObjType);
            // Without ValueParas the window holds only the name row, and the label-width alignment
            // below is skipped.
            if (NeedToShowParameterMenu())  //需要添加参数设置菜单
            {
                InitParameterMenu();
                //动态修改名称的宽
                float paramTextWidth  = nameItem.GetComponentInChildren<Text>().preferredWidth;
                if (MaxTextWidth < paramTextWidth)
                {
                    MaxTextWidth = paramTextWidth;
                }
                #region 修改子物体大小
                // Every row's label is set to the same MaxTextWidth so the values line up; rows
                // are told apart by their exact GameObject name, and composite rows keep their
                // label under SpinnerGroup/Text.
                foreach (Transform child in rectTransParaContent)
                {
                    RectTransform textRect=null;
                    //由于参数名称那一栏预制体参数名区域组织结构不一样，故要分开写
                    if (child.name.Equals("LabObjSetCompositItemV2"))
                    {
                        textRect = child.Find("SpinnerGroup/Text").GetComponent<RectTransform>();
                    }else
                    { 
                         textRect=child.Find("Text").GetComponent<RectTransform>();
                    }
                    if (textRect)
                    {
                        textRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MaxTextWidth);
                    }
                    if (child.name.Equals("LabObjSetNameItemV2"))
                    {
                        // The EasyLayout on the name row's Text gets a left margin equal to that
                        // Text's newly set width.
                        child.Find("Text").GetComponent<EasyLayout.EasyLayout>().MarginLeft = child.Find("Text").GetComponent<RectTransform>().sizeDelta.x;
                    }
                   
                }
                #endregion

            }
            // Sizing runs even when there are no parameter rows; after it, the window registers
            // for ElementParamsUpdate on the UIEHS channel.
            InitWndWidthAndHeight();
            //为UI添加监听
            MsgReceiverExtent.RegisterMsgByChannel(this,MsgChannel.UIEHS,"ElementParamsUpdate", OnElementParamsUpdata);
        }

        /// <summary>
        /// 元件参数更新
        /// </summary>
        /// <param name="msgName"></param>
        /// <param name="content"></param>
        private void OnElementParamsUpdata(string msgName, object content)
        {
            // The payload is compared by its string form, so updates for other elements are
            // ignored.
            String id = content.ToString();
            if (id != _id) return;
            LabObjectParameter para =
                MonoSingleton< ParaDataManager>.Instance.GetParams(id);
            // This is a reference comparison: rows refresh only when ParaDataManager returns a
            // different object from the one held in _para.
            if (para != _para)
            {
                _para = para;
                UpdateParameterItems();
            }
        }


        /// <summary>
        /// 判断是否需要参数设置按钮
        /// </summary>
        private bool NeedToShowParameterMenu()
        {
            // Returns false for both a null and an empty ValueParas array.
            if (_para.ValueParas != null && _para.ValueParas.Length > 0)
            {
                //还有参数数据
                return true;
            }

            return false;
        }
        /// <summary>
        /// 初始化参数设置菜单
        /// </summary>
        private void InitParameterMenu()
        {
            
            // Makes one row per ValuePara in order; a null result from AddSettingItem is still
            // added to the list to keep the indices aligned.
            ValuePara[] paras = _para.ValueParas;

            int length = paras.Length;
            for (int i = 0; i < length; i++)
            {
                ValuePara para = paras[i];

                LabElementSetBaseItem item = AddSettingItem(para);
                _paramsItemList.Add(item);
               
            }
          

        }
        /// <summary>
        /// 根据参数类型添加不同的参数设置菜单
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private LabElementSetBaseItem AddSettingItem(ValuePara para)
        {
            // Null for a ParaType with no matching row prefab; in that case no width is measured
            // and no handler is attached.
            LabElementSetBaseItem item = GetLabElementSetBaseItem(para);
            if (item != null)
            {
                  // InitItem returns the row's label width, which feeds MaxTextWidth for the
                  // alignment done in InitMenu.
                  float itemWidth= item.InitItem(para);
                    if (MaxTextWidth < itemWidth)
                    {
                        MaxTextWidth = itemWidth;
                    }
                    // Every edit in the row is routed through SetPara, which writes it to
                    // ParaDataManager.
                    item.ValueChange = delegate (string[] paras)
                    {
                        SetPara(paras);
                    };
            }
            return item;
        }
        

        /// <summary>
        /// 更新
        /// </summary>
        private void UpdateParameterItems()
        {
            // Reuses the existing rows instead of rebuilding them; this requires ValueParas to
            // hold at least as many entries as the list.
            int length = _paramsItemList.Count;
            for (int i = 0; i < length; i++)
            {
                LabElementSetBaseItem item = _paramsItemList[i];
                if (item != null)
                {
                    // The handler is detached while InitItem repopulates the row and attached
                    // again afterwards, so SetPara is wired up only once the row holds the new
                    // values.
                    item.ValueChange = null;
                    float itemWidth=item.InitItem(_para.ValueParas[i]);
                    if (MaxTextWidth < itemWidth)
                    {
                        MaxTextWidth = itemWidth;
                    }
                    item.ValueChange = delegate (string[] paras)
                    {
                        SetPara(paras);
                    };
                }
            }
            // Only the height is recalculated here; the window width and the label widths are not
            // applied again.
            InitWndHeight();

        }
        /// <summary>
        /// 设置参数
        /// </summary>
        private void SetPara(string[] para)
        {
            // Slot 0 of the row's array is overwritten with the element ID before it is passed to
            // SetParam; for example, ["x","5"] is sent as [_id,"5"].
            para.SetValue(_id, 0);
            ParaDataManager.Instance.SetParam(para);
            // The parameters are read back so that the name row shows any RadioValuePara type name
            // produced by the change.
            _para = ParaDataManager.Instance.GetParams(_id);
            SetParamName(_para,labObjType);
        }
        /// <summary>
        /// 创建参数子菜单
        /// </summary>
        private LabElementSetBaseItem GetLabElementSetBaseItem(ValuePara para)
        {
            LabElementSetBaseItem item = null;
            // Percent and Temprature share the float row; any other unlisted type leaves item null
            // and loads nothing.
            switch (para.ParaType)
            {
                case ValueParaType.Double:
                    item = VLabUIComponent.Instance.LoadUIItem<LabObjSetValueItem>("LabObjSetValueItemV2", rectTransParaContent);
                    break;
                case ValueParaType.Integer:
                    item = VLabUIComponent.Instance.LoadUIItem<LabElementSetIntegerItemV2>("LabObjSetIntegerItemV2", rectTransParaContent);
                    break;
                case ValueParaType.Percent:
                case ValueParaType.Temprature:
                    item = VLabUIComponent.Instance.LoadUIItem<LabElementSetFloatItemV2>("LabObjSetFloatItemV2", rectTransParaContent);
                    break;
                case ValueParaType.Dropdown:
                    item = VLabUIComponent.Instance.LoadUIItem<LabElementSetEnumItemV2>("LabObjSetEnumItemV2", rectTransParaContent);
                    break;
                case ValueParaType.Radio:
                    item = VLabUIComponent.Instance.LoadUIItem<LabElementSetRadioItem>("LabObjSetRadioItemV2", rectTransParaContent);
                    break;
                case ValueParaType.Checkbox:
                    item = VLabUIComponent.Instance.LoadUIItem<LabElementSetCheckboxItem>("LabObjSetCheckboxItemV2", rectTransParaContent);
                    break;
                case ValueParaType.Slider:
                    item = VLabUIComponent.Instance.LoadUIItem<LabElementSetSliderItem>("LabObjSetSliderItemV2", rectTransParaContent);
                    break;
                case ValueParaType.Composite:
                    item = VLabUIComponent.Instance.LoadUIItem<LabElementSetCompositItemV2>("LabObjSetCompositItemV2",rectTransParaContent);
                    break;
            }
            return item;
        }
        /// <summary>
        /// 设置名称
        /// </summary>
        private void SetParamName(LabObjectParameter objParams,int objType)
        {
            // LabObjectName is the default; the first RadioValuePara with a non-empty GetTypeName
            // replaces it, and the loop stops there.
            string name=objParams.LabObjectName;
            if (objParams.ValueParas != null)
            {
                //找下拉菜单，看看是不是管口
                foreach (ValuePara variable in objParams.ValueParas)
                {
                    if (variable is RadioValuePara)
                    {
                        string typeName=(variable as RadioValuePara).GetTypeName();
                        if (!string.IsNullOrEmpty(typeName))
                        {
                            name = typeName;
                            break;
                        }
                    }
                }
            }
            if (null == nameItem)
            {
                nameItem=VLabUIComponent.Instance.LoadUIItem<LabElementSetNameItem>("LabObjSetNameItemV2", rectTransParaContent);
            }

            nameItem.SetName("名称：", name);
            nameItem.LabObjType = objType;
        }

        /// <summary>
        /// 更新高度和宽度
        /// </summary>
        private void InitWndWidthAndHeight()
        {
            //计算最大高度
            InitWndHeight();
            //计算最大长度
            InitWndWidth();
            // Button rows are sized after the window width is known: 90 less than the window, so a
            // 230 wide window gives a 140 wide button.
            foreach (Transform child in rectTransParaContent)
            {
                if (child.name.Equals("LabObjSetBtnItem"))
                {
                    child.Find("BtnItem").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTrans.sizeDelta.x - 90f);
                }
            }
        }
        /// <summary>
        /// 适应高度
        /// </summary>
        private void InitWndHeight()
        {
            // Example: three rows 38 high with a vertical spacing of 4 give 114+8=122, so
            // rectTransPara becomes 162 and the window 84+122=206.
            float originalWndHeight = _height;
            float totalHeight = 0;
            foreach (Transform child in rectTransParaContent)
            {
                RectTransform childRect = child.GetComponent<RectTransform>();
                
                totalHeight += childRect.sizeDelta.y;
            }
            // The spacing comes from the EasyLayout on the content and is counted once between
            // each pair of neighbouring rows.
            totalHeight += rectTransParaContent.GetComponent<EasyLayout.EasyLayout>().Spacing.y*(rectTransParaContent.childCount-1);

            
            // The total is rounded up so the window never ends up smaller than its rows.
            totalHeight = Mathf.CeilToInt(totalHeight);//向上取整
            originalWndHeight += totalHeight;
            // This is where rectTrans is first assigned, which InitWndWidth and the button sizing
            // then use.
            rectTrans = gameObject.GetComponent<RectTransform>();
            rectTransPara.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHeight + 40);
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,  originalWndHeight);
        }
        /// <summary>
        /// 适应长度
        /// </summary>
        private void InitWndWidth()
        {
            // The first pass asks the name, enum and composite rows through their own components;
            // the second pass asks every other row through LabObjInitWidth, skipping button rows,
            // which are sized from the window instead.
            float wndWidth = 0;
            foreach (Transform child in rectTransParaContent)
            {
                if (child.name.Equals("LabObjSetNameItemV2"))
                {
                    wndWidth = child.GetComponent<LabElementSetNameItem>().InitWidth();
                    if (MaxWidth < wndWidth)
                    {
                        MaxWidth = wndWidth;
                    }
                }else if (child.name.Equals("LabObjSetEnumItemV2"))
                { 
                    wndWidth = child.GetComponent<LabElementSetEnumItemV2>().InitWidth();
                    if (MaxWidth < wndWidth)
                    {
                        MaxWidth = wndWidth;
                    }
                }else if (child.name.Equals("LabObjSetCompositItemV2"))
                {
                     wndWidth=child.GetComponent<LabElementSetCompositItemV2>().InitWidth();
                    if (MaxWidth < wndWidth)
                    {
                        MaxWidth = wndWidth;
                    }
                }
            }
            foreach (Transform child in rectTransParaContent)
            {

                if (child.name.Equals("LabObjSetNameItemV2")||child.name.Equals("LabObjSetEnumItemV2")||child.name.Equals("LabObjSetCompositItemV2")||child.name.Equals("LabObjSetBtnItem"))
                {
                    continue;
                }
                else
                {
                    wndWidth = child.GetComponent<LabObjInitWidth>().InitWidth();
                    if (MaxWidth < wndWidth)
                    {
                        MaxWidth = wndWidth;
                    }
                }
              

              
                     
            }
            // If MaxWidth is above 25 it gets 50 added for padding, otherwise the minimum of 25 is
            // used; for example, 180 gives 230.
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MaxWidth>_width?MaxWidth+50:_width);//多50是因为左侧自带padding

        }
        /// <summary>
        /// 相关的事件传递
        /// </summary>
        public void CloseSelf()
        {
            //发送关闭通知
            CloseLabEditBtnSelectedIcon();
            // The click window is notified first, then the blocker is removed and the window
            // closed, and finally the message is unregistered.
            VLabWndHelper.DestroyBlockerGameObject();
            VLabUIComponent.Instance.CloseWnd<LabObjEdit>();
            MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.UIEHS, "ElementParamsUpdate");


        }
        /// <summary>
        /// 用来检测是否在UI上点击 防止穿透
        /// </summary>
        protected override bool IsPointerOn(Vector3 pos)
        {
            // Counts as a hit when the pointer is over the window rect or, through
            // IsPointerOnCurrent, over a Dropdown List found below it.
            return U3DUtil.IsPointerOnUI(pos, transform as RectTransform, _UICamera)||IsPointerOnCurrent(pos);
        }

        bool IsPointerOnCurrent(Vector2 position)
        {
            if (!U3DUtil.IsPointerOnUI(position, transform as RectTransform, _UICamera))
            {
                // Searched deeply on each call, so an open dropdown list placed under this object
                // also counts as part of the window.
                GameObject panel = U3DUtil.FindChildDeep(this.gameObject, "Dropdown List");
                if (panel != null)
                {
                    return U3DUtil.IsPointerOnUI(position, panel.transform as RectTransform, _UICamera);
                }
            }
            else
            {
                return true;
            }

            return false;
        }
       
        protected override void OnDestoryed()
        {
            CloseWndEvent.Invoke();
            // The same unregister call is made in CloseSelf, so the message is removed on
            // whichever of the two paths runs.
            MsgReceiverExtent.UnRegisterMsgByChannel(this, MsgChannel.UIEHS, "ElementParamsUpdate");
        }
        /// <summary>
        /// 发送关闭通知
        /// </summary>
        private void CloseLabEditBtnSelectedIcon()
        {
            // Does nothing when no LabObjClick window is open.
            LabObjClick click=VLabUIComponent.Instance.FindWnd<LabObjClick>();
            if (click)
            {
                click.OnLabObjEditWndClose();
            }
           
        }
    }

}
