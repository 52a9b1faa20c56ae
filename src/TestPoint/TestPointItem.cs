using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace TestPoint
{
    /// <summary>
    /// A row of the key-points list: number, title and text; its expand button opens the key point in
    /// TestPointExpandWnd.
    /// </summary>
    public class TestPointItem : MonoBehaviour
    {
        Button _btnExpand;
        Text _txtTitle;
        Text _txtContent;
        Text _txtNumber;
        RectTransform _line;
        RectTransform _backGround;
        Vector2 _txtContentInitPos;
        Vector2 _backGroundInitSize;

        List<TestPointData> _listData;
        int _index;

        void Awake()
        {
            _btnExpand = transform.Find("Title/BtnExpand").GetComponent<Button>();
            _btnExpand.onClick.AddListener(OnClickBtnExpand);
            _txtTitle = transform.Find("Title/Text").GetComponent<Text>();
            _txtContent = transform.Find("Content").GetComponent<Text>();
            _txtContentInitPos = _txtContent.rectTransform.anchoredPosition;
            _txtNumber = transform.Find("Number/Text").GetComponent<Text>();
            _line = transform.Find("Line") as RectTransform;
            _backGround = transform.Find("BackGround") as RectTransform;
            _backGroundInitSize = _backGround.sizeDelta;
        }

        void OnClickBtnExpand()
        {
            VLabUIComponent.Instance.OpenWnd<TestPointExpandWnd>(null).UpdateData(_listData, _index);
        }

        /// <summary>
        /// Shows the key point at index; the row grows with its text, never below the background's height.
        /// </summary>
        public void UpdateData(TestPointWnd wnd, List<TestPointData> list, int index, float spacing)
        {
            _listData = list;
            _index = index;

            TestPointData data = list[index];
            // Titles over 21 characters keep 20 and get "...", as the steps list does.
            const int len = 21;
            string title = data.title ?? "";
            _txtTitle.text = title.Length > len ? title.Substring(0, len - 1) + "..." : title;
            _txtNumber.text = "" + (index + 1);
            _txtContent.text = data.contents == null ? "" : string.Join("\n", data.contents.ToArray());

            float height = Mathf.Max(-_txtContentInitPos.y + _txtContent.preferredHeight, _backGroundInitSize.y);
            _backGround.sizeDelta = new Vector2(_backGroundInitSize.x, height);
            RectTransform rect = transform as RectTransform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            LayoutElement layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.preferredHeight = height;
            }
            // The last row has no separator.
            _line.gameObject.SetActive(index != list.Count - 1);
        }
    }
}
