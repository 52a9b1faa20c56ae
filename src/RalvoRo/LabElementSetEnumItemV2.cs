/*
 * Builds a settings row for a single-choice parameter shown as a grid of toggles. InitValue fills
 * the grid from the parameter's options, reusing pooled toggles, and sizes the row. A selected
 * toggle writes its option into the parameter's DisplayValue and reports it through SetValue. The
 * isNum flag, set while filling, picks the pool, column count, height and width for later calls,
 * and InitWidth measures whichever toggles are then visible.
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
	internal class LabElementSetEnumItemV2 : LabElementSetBaseItem
    {
        /// <summary>
        /// Columns per row for numeric and text toggles; numCellSize and strCellSize give the cell
        /// widths InitWidth adds up. SetHeight and InitTogs use the literals 4 and 3, so a change
        /// here needs changing them as well.
        /// </summary>
        int numCellCount = 4;
        int strCellCount = 3;
        Vector2 numCellSize = new Vector2(60, 30);
        Vector2 strCellSize = new Vector2(120, 30);


        /// <summary>
        /// 列表参数的下拉框对象
        /// </summary>
        [SerializeField]
        private Dropdown _DropDownValue;
        [SerializeField]
        private Text _postName;
        [SerializeField]
        GameObject numTogPrefab;
        [SerializeField]
        GameObject strTogPrefab;
        [SerializeField]
        Transform togGrid;
        [SerializeField]
        ToggleGroup toggleGroup;


        /// <summary>
        /// Toggle pools kept across fills; only the pool matching isNum has visible toggles.
        /// </summary>
        List<TogEvent> numtogs = new List<TogEvent>();
        List<TogEvent> strtogs = new List<TogEvent>();
        [SerializeField]
        EasyLayout.EasyLayout gridLayoutGroup;

        private Dictionary<string, System.Reflection.FieldInfo> _Display2EnumNames = new Dictionary<string, System.Reflection.FieldInfo>();

        private int currenttogid;
        /// <summary>
        /// Starts true, so the numeric pool and sizes are used until InitTogs runs on a text list.
        /// </summary>
        bool isNum =true;
        #region Color
        Color clickcolor = Color.yellow;
        Color norcolor = new Color(0.2f,0.2f,0.2f,1);
        #endregion
        /// <summary>
        /// 初始化枚举类型的值
        /// </summary>
        protected override void InitValue()
        {
            // A parameter that is not a RadioValuePara gives null, and InitTogs then returns
            // without changing anything.
            VLabDataManager.RadioValuePara rpara = _Para as VLabDataManager.RadioValuePara;
            InitTogs(rpara);
        }

        /// <summary>
        /// 其他的初始化
        /// </summary>
        protected override void InitOthers()
        {
            // The dropdown follows Editable here; the toggles follow it as they are filled.
            if (this._DropDownValue != null)
            {
                this._DropDownValue.enabled = this._Para.Editable;
            }
        }


        private void InitTogs(VLabDataManager.RadioValuePara para)
        {
            if (para == null)
            {
                return;
            }

            string[] valueArray = para.TypeValue;
            int count = valueArray.Length;
            if (valueArray.Length == 0)
            {
                return;
            }
            int result=0;

            // Only the first option is tested: {"10","20"} lays everything out as numbers, while a
            // first entry such as "Low" or "-5" gives text toggles.
            isNum = isNumberic(valueArray[0], out result);
            // This local takes the EasyLayout on the toggle group's object and hides the
            // serialized field of the same name, which numTogFunc and strTogFunc set through this.
            // The grid is fixed to 4 columns for numbers and 3 for text.
            EasyLayout.EasyLayout gridLayoutGroup = toggleGroup.GetComponent<EasyLayout.EasyLayout>();
            gridLayoutGroup.GridConstraint = EasyLayout.GridConstraints.FixedColumnCount;
            if (isNum)
			{
                gridLayoutGroup.GridConstraintCount = 4;
                numTogFunc(count, valueArray, para);
			}
            else
			{
                gridLayoutGroup.GridConstraintCount = 3;
                strTogFunc(count, valueArray, para);
			}
            SetHeight(count);
        }


        public void numTogFunc(int count, string[] values, VLabDataManager.RadioValuePara para)
        {
            for (int i = 0; i < strtogs.Count; i++)
            {
                strtogs[i].gameObject.SetActive(false);
            }

            // The other pool is hidden entirely and pooled toggles beyond count are hidden, so
            // exactly count numeric toggles remain visible.
            if (numtogs.Count > count)
            {
                for (int i = count; i < numtogs.Count; i++)
                {
                    numtogs[i].gameObject.SetActive(false);
                }
            }

            this.gridLayoutGroup.CompactConstraintCount = numCellCount;

            // Index of the option equal to DisplayValue; the last match wins, and no match selects
            // the first toggle. {"5","10","15"} with DisplayValue "15" selects index 2.
            int value = 0;
            for (int index = 0; index < count; index++)
            {

                String name = values[index];

                if (para.DisplayValue.Equals(values[index]))
                {
                    value = index;
                }

                TogEvent tog = null;
                // OnTogClick is subscribed only when a toggle is created, so reused toggles are
                // not subscribed twice.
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

                tog.tog.group = toggleGroup;
                // A read-only parameter keeps its toggles visible but not clickable. Each toggle
                // is reset to off before the chosen one is turned on below; the label adds
                // _PostName, but des holds the bare option that is sent.
                tog.tog.interactable = this._Para.Editable;
                tog.tog.isOn = false;
                tog.text.text = name + _PostName;
                tog.des = name;
                tog.text.color = norcolor;
                tog.callback = new object[] { index };
            }

            numtogs[value].tog.isOn = true;
            numtogs[value].text.color = clickcolor;
        }
        /// <summary>
        /// Same as numTogFunc, but with the text pool, the text prefab and three columns.
        /// </summary>
        public void strTogFunc(int count, string[] values, VLabDataManager.RadioValuePara para)
        {
            for (int i = 0; i < numtogs.Count; i++)
            {
                numtogs[i].gameObject.SetActive(false);
            }

            if (strtogs.Count>count)
            {
                for (int i = count; i < strtogs.Count; i++)
                {
                    strtogs[i].gameObject.SetActive(false);
                }
            }

            this.gridLayoutGroup.CompactConstraintCount = strCellCount;

            int value = 0;
            for (int index = 0; index < count; index++)
            {
                String name = values[index];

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
                tog.tog.interactable = this._Para.Editable;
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
            // The index is the one stored in the callback and indexes the pool chosen by isNum.
            // Only turning on reports a change; turning off just restores the normal color.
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
                OnValueChange(index);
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
            // Accepts strings made only of digits, with no sign, point or spaces; result stays -1
            // on no match and is not used by callers.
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
        /// <summary>
        /// 值变化了
        /// </summary>
        /// <param name="value"></param>
        private void OnValueChange(int value)
        {
            // DisplayValue is updated before SetValue. If _Para is not a RadioValuePara, an empty
            // string is sent. The message has three entries: empty, the parameter key and the
            // option.
            VLabDataManager.RadioValuePara rpara = _Para as VLabDataManager.RadioValuePara;
            string valueStr = "";
            if (rpara != null)
            {
                if (isNum)
                {
                    valueStr = numtogs[value].des;
                }
                else
                {
                    valueStr = strtogs[value].des;
                }
                rpara.DisplayValue = valueStr;
            }
            this.SetValue(new string[] { string.Empty, this._Para.ParaKey, valueStr });
        }

        #region 设置宽度的方法

        float _width;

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
            // Width is the label width plus at most one row of cells and the gaps between them.
            // Example: 6 numeric options → 4 × 60 + 3 × spacing. Hidden pooled toggles do not
            // count.
            float CellWidth = 0;
            int count = (isNum ? numtogs : strtogs).FindAll(t => t.gameObject.activeSelf).Count;
            if (isNum)
			{
                count = Mathf.Min(count, 4);
                CellWidth = numCellSize.x * count + toggleGroup.GetComponent<EasyLayout.EasyLayout>().Spacing.x * (count - 1);
            }
            else
			{
                count = Mathf.Min(count, 3);
                CellWidth = strCellSize.x * count + toggleGroup.GetComponent<EasyLayout.EasyLayout>().Spacing.x * (count - 1);
            }

            // The label is found as a direct child named "Text", and its sizeDelta.x is added to
            // the cell width.
            _width = transform.Find("Text").GetComponent<RectTransform>().sizeDelta.x + CellWidth;
            return _width;
        }


        public void SetHeight(int count)
        {
            // Rows are the option count divided by the column count, rounded up, at 35 per row
            // with no extra margin: 7 text options give 7 / 3 = 2 remainder 1, so 3 rows and
            // height 105.
            int hang = 1;
            if (isNum)
            {
                hang = count / 4;
                if (count % 4 != 0)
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

            float preferedheight = hang * 35 ;
            RectTransform rect = transform.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, preferedheight);
        }
        #endregion
    }
}
