/*
 * Builds one settings row for a two-part parameter: a number, edited with an integer or a float
 * spinner, and a single choice shown as a grid of toggles. InitValue reads the two sub-parameters,
 * shows the matching spinner and fills the toggles from pools that are reused across calls.
 * BindEvent then wires whichever spinner is active. Each change is reported through SetValue with
 * the outer key and the changed sub-parameter's key, then written back into that sub-parameter's
 * DisplayValue. The isNum flag, set while filling the toggles, picks the pool, column count,
 * height and width used afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;
using TMPro;
using WorthGodFramework;
using EasyLayout;
using System.Text.RegularExpressions;

namespace RalvoRo
{
    internal class LabElementSetCompositItemV2 : LabElementSetBaseItem
    {
        /// <summary>
        /// 浮点数数值改变的事件
        /// </summary>
        [SerializeField]
        private SpinnerFloat _SpnnrFloatValue;
        /// <summary>
        /// 整数数值改变的事件
        /// </summary>
        [SerializeField]
        private Spinner _SpnnrIntValue;
        /// <summary>
        /// Sub-parameters taken from the composite's DisplayValue; InitValue treats index 0 as the
        /// number and index 1 as the option list.
        /// </summary>
        [SerializeField]
        protected VLabDataManager.ValuePara[] _paras;

        [SerializeField]
        private List<ChildPointEvent> intchildPointEvents = new List<ChildPointEvent>();
        [SerializeField]
        private List<ChildPointEvent> floatchildPointEvents = new List<ChildPointEvent>();
        [SerializeField]
        private List<Text> spinnerls = new List<Text>();

        [SerializeField]
        GameObject numTogPrefab;
        [SerializeField]
        GameObject strTogPrefab;
        [SerializeField]
        Transform togGrid;
        [SerializeField]
        ToggleGroup toggleGroup;


        [SerializeField]
        EasyLayout.EasyLayout gridLayoutGroup;

        Vector2 numCellSize = new Vector2(60, 30);
        Vector2 strCellSize = new Vector2(120, 30);


        /// <summary>
        /// Columns per toggle row, applied as the layout's CompactConstraintCount. SetHeight
        /// divides by the literals 4 and 3 instead of these fields, so changing a column count
        /// means changing SetHeight too.
        /// </summary>
        int numCellCount = 4;
        int strCellCount = 3;

        /// <summary>
        /// Toggle pools kept across fills, so InitTogs reuses, shows or hides toggles instead of
        /// creating them each time; only the pool matching isNum has visible toggles.
        /// </summary>
        List<TogEvent> numtogs = new List<TogEvent>();
        List<TogEvent> strtogs = new List<TogEvent>();

        private int currenttogid;
        /// <summary>
        /// Starts true, so SetHeight, OnTogClick and InitWidth use the numeric pool and sizes until
        /// InitTogs has run on a text list.
        /// </summary>
        bool isNum = true;
        #region Color
        Color clickcolor = Color.yellow;
        Color norcolor = new Color(0.2f, 0.2f, 0.2f, 1);
        #endregion

        private void Start()
        {
            // Hovering any integer hover area turns the first spinnerls label yellow until the
            // pointer leaves, when it turns white; the float areas do the same for the second
            // label, so spinnerls needs at least two entries.
            for (int i = 0; i < intchildPointEvents.Count; i++)
            {
                intchildPointEvents[i].onPointerEnter.AddListener(intOnPointerEnter);
                intchildPointEvents[i].onPointerExit.AddListener(intOnPointerExit);
            }
            for (int i = 0; i < floatchildPointEvents.Count; i++)
            {
                floatchildPointEvents[i].onPointerEnter.AddListener(floatOnPointerEnter);
                floatchildPointEvents[i].onPointerExit.AddListener(floatOnPointerExit);
            }
        }
        private void intOnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            spinnerls[0].color = Color.yellow;
        }
        private void intOnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            spinnerls[0].color = Color.white;
        }
        private void floatOnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            spinnerls[1].color = Color.yellow;

        }
        private void floatOnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            spinnerls[1].color = Color.white;
        }

        #region Override Methods
        protected override void InitValue()
        {
            // The cast requires _Para to be a CompositeValuePara. Any length other than two only
            // logs an error and leaves the row unconfigured.
            _paras = (_Para as VLabDataManager.CompositeValuePara).DisplayValue;
            if (_paras.Length == 2)
            {
                // Exactly one spinner object is left active, and BindIntEvent and BindFloatEvent
                // bind only an active spinner, so this choice decides which one reports changes. A
                // first entry of any other type leaves both objects as they were.
                if (_paras[0].ParaType == VLabDataManager.ValueParaType.Int)
                {
                    U3DUtil.FindChild(gameObject, "SpinnerGroup/SpinnerFloat").SetActive(false);
                    U3DUtil.FindChild(gameObject, "SpinnerGroup/SpinnerInteger").SetActive(true);
                    InitIntValue((_paras[0] as VLabDataManager.IntValuePara));
                }
                if (_paras[0].ParaType == VLabDataManager.ValueParaType.Float || _paras[0].ParaType == VLabDataManager.ValueParaType.FloatWithUnit)
                {
                    U3DUtil.FindChild(gameObject, "SpinnerGroup/SpinnerFloat").SetActive(true);
                    U3DUtil.FindChild(gameObject, "SpinnerGroup/SpinnerInteger").SetActive(false);
                    InitFloatValue((_paras[0] as VLabDataManager.FloatValuePara));
                }
                // A second entry that is not Enum skips the toggles, so the grid keeps whatever it
                // showed before.
                if (_paras[1].ParaType == VLabDataManager.ValueParaType.Enum)
                {
                    InitTogs(_paras[1] as VLabDataManager.RadioValuePara);
                }
            }
            else {
                U3DUtil.LogAppError("Not Support");
            }
        }

        protected override void BindEvent()
        {
            // Each call skips a spinner that is null or inactive, so which one gets bound depends
            // on InitValue having already switched the spinner objects.
            BindIntEvent();
            BindFloatEvent();
        }

        protected override void InitOthers()
        {
            InitEnumOthers();
        }
        #endregion

        #region 整数参数设置
        protected void InitIntValue(VLabDataManager.IntValuePara para)
        {
            var editable = this._Para.Editable;
            _SpnnrIntValue.enabled = editable;
            _SpnnrIntValue.interactable = editable;
            _SpnnrIntValue.Step = para.StepValue;
            // Editable above comes from the outer composite, not the sub-parameter. Bounds are
            // applied only when Max exceeds Min; with Min 5 and Max 5 the spinner keeps its
            // current limits.
            if (para.MaxValue > para.MinValue)
            {
                _SpnnrIntValue.Max = para.MaxValue;
                _SpnnrIntValue.Min = para.MinValue;
            }
            // Set after the range, as in InitFloatValue, so it is limited by the new bounds.
            _SpnnrIntValue.Value = para.DisplayValue;
        }

        /// <summary>
        /// 浮点数类型参数设置
        /// </summary>
        /// <param name="para">浮点数类型参数对象</param>
        protected void InitFloatValue(VLabDataManager.FloatValuePara para)
        {
            var editable = this._Para.Editable;
            _SpnnrFloatValue.enabled = editable;
            _SpnnrFloatValue.interactable = editable;
            _SpnnrFloatValue.Step = para.StepValue;
            _SpnnrFloatValue.Format = para.FormatValue;
            if (para.MaxValue > para.MinValue)
            {
                _SpnnrFloatValue.Max = para.MaxValue;
                _SpnnrFloatValue.Min = para.MinValue;
            }
            _SpnnrFloatValue.Value = para.DisplayValue;
        }

        protected void BindIntEvent()
        {
            if (this._SpnnrIntValue != null && this._SpnnrIntValue.gameObject.activeInHierarchy)
            {
                // Removing before adding keeps a single listener when BindEvent runs more than
                // once.
                this._SpnnrIntValue.onValueChangeInt.RemoveListener(this.OnIntValueChange);
                this._SpnnrIntValue.onValueChangeInt.AddListener(this.OnIntValueChange);
            }
        }

        private void OnIntValueChange(int value)
        {
            // The message is an empty entry, the composite's key, the number's key and the value
            // as text. SetValue runs before DisplayValue is updated, and the write-back happens
            // only when the first entry is an IntValuePara.
            this.SetValue(new string[] { string.Empty, this._Para.ParaKey, this._paras[0].ParaKey , value.ToString()});
            if (_paras.Length == 2)
            {
                if (_paras[0].ParaType == VLabDataManager.ValueParaType.Int)
                {
                    VLabDataManager.IntValuePara para = _paras[0] as VLabDataManager.IntValuePara;
                    if (para != null)
                    {
                        para.DisplayValue = value;
                    }
                }
            }

        }
        protected void BindFloatEvent()
        {
            if (this._SpnnrFloatValue != null && this._SpnnrFloatValue.gameObject.activeInHierarchy)
            {
                this._SpnnrFloatValue.onValueChangeFloat.RemoveListener(this.OnFloatValueChange);
                this._SpnnrFloatValue.onValueChangeFloat.AddListener(this.OnFloatValueChange);
            }
        }

        private void OnFloatValueChange(float value)
        {
            // The value is formatted with the spinner's Format; with "F2", 3.14159 is sent as
            // "3.14".
            this.SetValue(new string[] { string.Empty, this._Para.ParaKey, this._paras[0].ParaKey, value.ToString(_SpnnrFloatValue.Format)});
            if (_paras.Length == 2)
            {
                if (_paras[0].ParaType == VLabDataManager.ValueParaType.Float || _paras[0].ParaType == VLabDataManager.ValueParaType.FloatWithUnit)
                {
                    VLabDataManager.FloatValuePara para = _paras[0] as VLabDataManager.FloatValuePara;
                    if (para != null)
                    {
                        para.DisplayValue = value;
                    }
                }
            }
        }
        #endregion

        #region 单选参数设置
        protected void InitEnumOthers()
        {
            // A read-only composite hides the option grid rather than showing disabled toggles.
            this.togGrid.gameObject.SetActive(this._Para.Editable);
        }
        private void InitTogs(VLabDataManager.RadioValuePara para)
        {
            if (para == null)
            {
                return;
            }

            // A null parameter or an empty option list returns early, so the toggles, isNum and
            // the height keep their previous state.
            string[] valueArray = para.TypeValue;
            int count = valueArray.Length;

            if (valueArray.Length == 0)
            {
                return;
            }
            int result = 0;

            // Only the first option is tested and the whole list follows it: {"10","20","30"}
            // gives numeric toggles, while a first entry of "Low", "-5" or "1.5" gives text
            // toggles. The parsed number is not used.
            isNum = isNumberic(valueArray[0], out result);
            
            if (isNum)
            {
                numTogFunc(count, valueArray, para);
            }
            else
            {
                strTogFunc(count, valueArray, para);
            }
            SetHeight(count);
        }

        public void SetHeight(int count)
        {
            // Rows are the option count divided by the column count, rounded up: 6 numeric options
            // give 6 / 4 = 1 remainder 2, so 2 rows and height 2 × 35 + 32 = 102. A count of 0
            // gives 32.
            int hang = 1;
            if (isNum)
            {
                hang = count / 4;
                if(count % 4 != 0)
                {
                    hang++;
                }
            }
            else
            {
                hang = count / 3;
                if (count % 3 != 0)
                {
                    hang++;
                }
            }

            float preferedheight = hang * 35 + 32;
            RectTransform rect =transform.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, preferedheight);
        }

        public void numTogFunc(int count, string[] values, VLabDataManager.RadioValuePara para)
        {
            // The other pool is hidden, then pooled toggles beyond count, so after the loop
            // exactly count numeric toggles are visible.
            for (int i = 0; i < strtogs.Count; i++)
            {
                strtogs[i].gameObject.SetActive(false);
            }

            if (numtogs.Count > count)
            {
                for (int i = count; i < numtogs.Count; i++)
                {
                    numtogs[i].gameObject.SetActive(false);
                }
            }

            gridLayoutGroup.CompactConstraintCount = numCellCount;

            // Index of the option equal to DisplayValue; if several match the last wins, and if
            // none match the first toggle is selected. Values {"1","2","3"} with DisplayValue "2"
            // select index 1.
            int value = 0;
            for (int index = 0; index < count; index++)
            {
                
                String name = values[index];

               if (para.DisplayValue.Equals(values[index]))
                {
                    value = index;
                }

                TogEvent tog = null;
                // OnTogClick is subscribed only when a toggle is created, so a reused toggle keeps
                // one subscription.
                if (index >= numtogs.Count)
                {
                    GameObject ga = GameObject.Instantiate(numTogPrefab);
                
                    ga.transform.SetParent(this.togGrid.transform, false);
                    tog = ga.GetComponent<TogEvent>();
                    numtogs.Add(tog);
                    tog.onPointEvent += OnTogClick;
                }
                else
                { 
                    tog = numtogs[index];
                    tog.gameObject.SetActive(true);
                }

                // Every toggle is reset to off and the normal color before the chosen one is
                // turned on below. The label adds _PostName, while des keeps the bare option that
                // OnEnumValueChange sends; the callback holds the index that OnTogClick casts back
                // to int.
                tog.tog.group = toggleGroup;
                tog.tog.isOn = false;
                    tog.text.text = name + _PostName;
                    tog.des = name;
                    tog.text.color = norcolor;
                    tog.callback = new object[] { index };
            }

            // When called from InitTogs, count is at least 1, so value indexes a toggle filled
            // above.
            numtogs[value].tog.isOn = true;
            numtogs[value].text.color = clickcolor;
        }
        /// <summary>
        /// Mirrors numTogFunc with the text pool, the text prefab and three columns; the selection
        /// rules are the same.
        /// </summary>
        public void strTogFunc(int count, string[] values, VLabDataManager.RadioValuePara para)
        {
            for (int i = 0; i < numtogs.Count; i++)
            {
                numtogs[i].gameObject.SetActive(false);
            }

            if (strtogs.Count > count)
            {
                for (int i = count; i < strtogs.Count; i++)
                {
                    strtogs[i].gameObject.SetActive(false);
                }
            }

            gridLayoutGroup.CompactConstraintCount = strCellCount;

            int value = 0;
            for (int index = 0; index < count; index++)
            {
                string name = values[index];

                if (para.DisplayValue.Equals(values[index]))
                {
                    value = index;
                }

                TogEvent tog = null;
                if (index >= strtogs.Count)
                {
                    GameObject ga = GameObject.Instantiate(strTogPrefab);

                    ga.transform.SetParent(this.togGrid.transform, false);
                    tog = ga.GetComponent<TogEvent>();
                    strtogs.Add(tog);
                    tog.onPointEvent += OnTogClick;
                }
                else
                {
                    tog = strtogs[index];
                    tog.gameObject.SetActive(true);
                }

                tog.tog.group = toggleGroup;
                tog.tog.isOn = false;
                tog.text.text = name + _PostName;
                tog.des = name;
                tog.text.color = norcolor;
                tog.callback = new object[] { index };
            }

            strtogs[value].tog.isOn = true;
            strtogs[value].text.color = clickcolor;
        }

        public void OnTogClick(object[] objs, bool value)
        {
            // The index comes from the callback and indexes the pool chosen by the current isNum.
            // Turning on highlights and reports the choice; turning off only restores the normal
            // color, so nothing is sent for the deselected toggle.
            int index = (int)objs[0];
            if (value)
            {
                if (isNum)
                {
                    numtogs[index].text.color = clickcolor;
                }
                else
                {
                    strtogs[index].text.color = clickcolor;
                }
                OnEnumValueChange(index);
            }
            else
            {
                if (isNum)
                {
                    numtogs[index].text.color = norcolor;
                }
                else
                {
                    strtogs[index].text.color = norcolor;
                }
            }
        }

        protected bool isNumberic(string message, out int result)
        {
            // Matches strings made only of digits, with no sign, point or spaces; result stays -1
            // when there is no match.
            Regex rex = new Regex(@"^\d+$");
            result = -1;
            if (rex.IsMatch(message))
            {
                result = int.Parse(message);
                return true;
            }
            else
                return false;
        }
        private void OnEnumValueChange(int value)
        {
            // Sends the bare option under the second sub-parameter's key, then updates
            // DisplayValue so a later InitTogs selects the same option.
            string newValue="";
            if (isNum)
            {
                newValue = numtogs[value].des;
            }
            else
            {
                newValue = strtogs[value].des;
            }


            this.SetValue(new string[] { string.Empty, this._Para.ParaKey, this._paras[1].ParaKey, newValue });
            if (_paras.Length == 2)
            {
                if (_paras[1].ParaType == VLabDataManager.ValueParaType.Enum)
                {
                    VLabDataManager.RadioValuePara para = _paras[1] as VLabDataManager.RadioValuePara;
                    if (para != null)
                    {
                        para.DisplayValue = newValue;
                    }
                }
            }
        }
        #endregion

        #region 设置宽度的方法

        float _width;

        bool _IsFloat;

        /// <summary>
        /// 获取初始化Item的宽度
        /// </summary>
        public float Width { get { return _width; } }

        /// <summary>
        /// 初始化计算Item的宽度
        /// </summary>
        /// <returns></returns>
        public float InitWidth()
        {
            // Fixed widths: 200 for numeric toggles, 300 for text. Since isNum starts true, a call
            // before InitTogs returns 200.
            if (isNum)
            {
                _width = 200;
            }
            else
            {
                _width = 300;
            }

            return _width;
        }
        #endregion
    }
}
