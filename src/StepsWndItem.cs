/*
 * Fills one row of the collapsed step list. Awake looks up the child parts by fixed paths and
 * records their starting sizes and positions. UpdateData then sets the title and the 1-based
 * number and calls updateContent, which grows the row to fit the content text and places the
 * separator. The expand button opens a StepsExpandWnd for the same list and index, mirrored to
 * match the editor.
 */
using LabModel_2_0_0;
using RalvoRo;
using RalvoRo.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WorthGodFramework;

/// <summary>
/// title长度限制在21以内
/// </summary>
public class StepsWndItem : MonoBehaviour
{
    public List<StepData> listData;
    public int index;
    public float spacing;

    [HideInInspector]
    public Button btnExpand;

    [HideInInspector]
    public Text txtTitle;

    [HideInInspector]
    public Text txtContent;
    private Vector2 _txtContentInitPos;

    [HideInInspector]
    public Text txtNumber;

    [HideInInspector]
    public RectTransform line;
    private Vector2 _lineInitPos;

    [HideInInspector]
    public RectTransform backGround;
    private Vector2 _backGroundInitSize;

    [HideInInspector]
    public RectTransform rectTransform;

    [HideInInspector]
    public LayoutElement layoutElement;

    public StepsWnd wnd;

    void Awake()
    {
        // Transform.Find needs these exact child paths. If a child is renamed, the lookup returns
        // null and the following .gameObject access throws.
        var btn = transform.Find("Title/BtnExpand");
        btnExpand = btn.gameObject.GetComponent<Button>();
        btnExpand.onClick.AddListener(onClickBtnExpand);

        txtTitle = transform.Find("Title/Text").gameObject.GetComponent<Text>();
        txtContent = transform.Find("Content").gameObject.GetComponent<Text>();
        // Initial values are kept so each update measures from the prefab layout instead of from
        // the last resize.
        _txtContentInitPos = txtContent.rectTransform.anchoredPosition;
        txtNumber = transform.Find("Number/Text").gameObject.GetComponent<Text>();
        line = transform.Find("Line") as RectTransform;
        _lineInitPos = line.anchoredPosition;
        backGround = transform.Find("BackGround") as RectTransform;
        _backGroundInitSize = backGround.sizeDelta;
        rectTransform = transform as RectTransform;
        layoutElement = gameObject.GetComponent<LayoutElement>();
    }

    void onClickBtnExpand()
    {
        var wnd = VLabUIComponent.Instance.OpenWnd<StepsExpandWnd>(null);
        wnd.UpdateData(listData, index);
        wnd.SetMirror(VLabEditor.Instance.Mirror);
    }

    public void UpdateData(StepsWnd wnd, List<StepData> list, int index, float spacing)
    {
        this.wnd = wnd;
        listData = list;
        this.index = index;
        this.spacing = spacing;

        const int len = 21;

        // Empty titles use a fixed prefix plus the 1-based number. Titles over 21 characters keep
        // the first 20 and end in "...".
        if (string.IsNullOrEmpty(list[index].title))
        {
            txtTitle.text = "步骤" + (index + 1);
        }
        else if (list[index].title.Length > len)
        {
            var content = "...";
            var title = listData[index].title.Substring(0, len - 1) + content;
            txtTitle.text = title;
        }
        else
        {
            txtTitle.text = list[index].title;
        }
        txtNumber.text = "" + (index + 1);
        updateContent();
    }

    private void updateContent()
    {
        var stepData = listData[index];
        txtContent.text = stepData.content;
        var height = txtContent.preferredHeight;

        // The needed height is the content's top offset plus its text height; an initial y of -40
        // and a preferredHeight of 100 give 140. The row grows to that height only when it exceeds
        // the background's initial height; otherwise the background, row and layout all return to
        // that initial height.
        var newHeight = -_txtContentInitPos.y + height;
        if (newHeight > _backGroundInitSize.y)
        {
            backGround.sizeDelta = new Vector2(_backGroundInitSize.x, newHeight);
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newHeight);
            layoutElement.preferredHeight = newHeight;
        }
        else
        {
            backGround.sizeDelta = _backGroundInitSize;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, _backGroundInitSize.y);
            layoutElement.preferredHeight = _backGroundInitSize.y;
        }

        // The text box is resized to its preferred height so the full content is laid out.
        txtContent.rectTransform.sizeDelta = new Vector2(txtContent.rectTransform.rect.width, height);

        updateLine();
    }

    private void updateLine()
    {
        if (index == listData.Count - 1)
        {
            //最后一个隐藏分割线
            line.gameObject.SetActive(false);
            return;
        }

        line.gameObject.SetActive(true);
        // The line spans the background height less 6 and is moved down by half of that. A
        // background of 140 gives a length of 134, placed at the initial y minus 67.
        var height = backGround.rect.height - 6;
        line.anchoredPosition = new Vector2(_lineInitPos.x, _lineInitPos.y - height / 2);
        line.sizeDelta = new Vector2(line.sizeDelta.x, height);
    }
}
