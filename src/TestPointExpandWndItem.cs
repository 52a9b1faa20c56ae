/*
 * Draws one row of the expanded test-point list, following the same flow as the step rows.
 * UpdateData stores the owning TestPointExpandWnd, the TestPointData list and the index.
 * UpdateItem then picks one of four buttons from selection and title length, fills its number and
 * title, sets the row height from that button and places the separator once the height is set.
 * Only the two unselected buttons send clicks back through wnd.OnClickBtnStep. Titles are used as
 * given, with no fallback for empty ones.
 */
using LabModel_2_0_0;
using RalvoRo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WorthGodFramework;


//步骤改名为实验点（测试点）
/// <summary>
/// title长度限制在20以内
/// </summary>
public class TestPointExpandWndItem : MonoBehaviour
{
    /// <summary>
    /// A selected row goes big past 7 characters and an unselected one past 10, so a 9-character
    /// title is big when selected and small otherwise.
    /// </summary>
    const int CSelectBigButtonTitleLen = 7;
    const int CBigButtonTitleLen = 10;

    public Sprite sprSelectBig;
    public Sprite sprSelectSmall;

    public Sprite sprStepBigNormal;
    public Sprite sprStepSmallNormal;
    public Sprite sprStepBigHover;
    public Sprite sprStepSmallHover;
    public Sprite sprStepBigPressed;
    public Sprite sprStepSmallPressed;

    /// <summary>
    /// Digit sprites indexed 0 to 9, used for the selected row's number.
    /// </summary>
    public Sprite[] sprNumbers = new Sprite[10];

    public Button btnStepSelectBig;
    public Image imgNumberSelectBig;
    
    public Text txtBtnStepSelectBig;
    public Image imgNumberSelectBigShi;
    public Image imgNumberSelectBigGe;

    public Button btnStepSelectSmall;
    public Image imgNumberSelectSmall;
    public Image imgNumberSelectSmallShi;
    public Image imgNumberSelectSmallGe;
    public Text txtBtnStepSelectSmall;

    public Button btnStepBig;
    public Text txtNumberBig;
    public Text txtBtnStepBig;

    public Button btnStepSmall;
    public Text txtNumberSmall;
    public Text txtBtnStepSmall;

    public Image imgLine;
    /// <summary>
    /// Separator position saved in Awake, so updateLine always starts from the prefab's x.
    /// </summary>
    private Vector2 _lineInitPos;


    [HideInInspector]
    public LayoutElement layoutElement;

    [HideInInspector]
    public TestPointExpandWnd wnd;

    public List<TestPointData> listData;
    public int index;
    public float spacing;

    void Awake()
    {
        _lineInitPos = imgLine.rectTransform.anchoredPosition;
        layoutElement = gameObject.GetComponent<LayoutElement>();
        // Only the unselected buttons forward clicks to the window.
        btnStepBig.onClick.AddListener(onClickBtnStep);
        btnStepSmall.onClick.AddListener(onClickBtnStep);
    }

    void onClickBtnStep()
    {
        wnd.OnClickBtnStep(index);
    }

    public void UpdateData(TestPointExpandWnd testpointexpandwnd, List<TestPointData> list, int index, float spacing)
    {
        wnd = testpointexpandwnd;
        listData = list;
        this.index = index;
        this.spacing = spacing;
        UpdateItem();
    }

    public void UpdateItem()
    {
        // updateLine must follow updateLayoutElement because it reads the preferredHeight just
        // written.
        var isSelected = wnd.index == index;
        var isBig = isButtonStepBig(isSelected);
        updateButtonStep(isSelected, isBig);
        updateLayoutElement(isSelected, isBig);
        updateLine();
    }

    /// <summary>
    /// Copies the shown button's height into the row's sizeDelta.y, keeping the width, and into
    /// preferredHeight for layout.
    /// </summary>
    private void updateLayoutElement(bool isSelected, bool isBig)
    {
        float height;
        if (isSelected)
        {
            if (isBig)
            {
                height = (btnStepSelectBig.transform as RectTransform).rect.height;
            }
            else
            {
                height = (btnStepSelectSmall.transform as RectTransform).rect.height;
            }
        }
        else
        {
            if (isBig)
            {
                height = (btnStepBig.transform as RectTransform).rect.height;
            }
            else
            {
                height = (btnStepSmall.transform as RectTransform).rect.height;
            }
        }

        Vector2 deltaSize = (layoutElement.transform as RectTransform).sizeDelta;
        deltaSize.y = height;
        (transform as RectTransform).sizeDelta = deltaSize;
        layoutElement.preferredHeight = height;
    }

    private bool isButtonStepBig(bool isSelected)
    {
        // The title must be non-null here because its Length is read with no null check; an empty
        // title gives the small button.
        var testPointData = listData[index];
        if (isSelected)
        {
            if (testPointData.title.Length > CSelectBigButtonTitleLen) return true;
        }
        else
        {
            if (testPointData.title.Length > CBigButtonTitleLen) return true;
        }
        return false;
    }

    /// <summary>
    /// Hides all four buttons first, so only the chosen one stays active.
    /// </summary>
    private void updateButtonStep(bool isSelected, bool isBig)
    {
        btnStepSelectBig.gameObject.SetActive(false);
        btnStepSelectSmall.gameObject.SetActive(false);
        btnStepBig.gameObject.SetActive(false);
        btnStepSmall.gameObject.SetActive(false);

        if (isSelected)
        {
            if (isBig)
            {
                btnStepSelectBig.gameObject.SetActive(true);
            }
            else
            {
                btnStepSelectSmall.gameObject.SetActive(true);
            }
        }
        else
        {
            if (isBig)
            {
                btnStepBig.gameObject.SetActive(true);
            }
            else
            {
                btnStepSmall.gameObject.SetActive(true);
            }
        }

        updateImageNumber(isSelected, isBig);
        updateTextStep(isSelected, isBig);
    }

    private void updateLine()
    {
        if (index == listData.Count - 1)
        {
            //最后一个隐藏分割线
            imgLine.gameObject.SetActive(false);
            return;
        }

        imgLine.gameObject.SetActive(true);
        var lineHeight = 50;
        // Example: a preferredHeight of 60 puts the line's centre at -60 - 18 - 25 = -103, with
        // its height fixed at 50.
        imgLine.rectTransform.anchoredPosition = new Vector2(_lineInitPos.x, -layoutElement.preferredHeight - 18f - lineHeight / 2);
        imgLine.rectTransform.sizeDelta = new Vector2(imgLine.rectTransform.sizeDelta.x, lineHeight);
    }

    private void updateImageNumber(bool isSelected, bool isBig)
    {
        // Numbers start at 1, so index 0 displays 1.
        var num = index + 1;
        if (isSelected)
        {
            //两位数
            var shi = num / CBigButtonTitleLen;
            // The split divides by CBigButtonTitleLen, which is 10. So num 15 gives shi 1 and ge
            // 5, and num 4 gives shi 0.
            var ge = num % CBigButtonTitleLen;

            //初始化两位数对应的imgNumberSelect*Shi和imgNumberSelect*Ge
            if (imgNumberSelectBigShi == null)
            {
                // The four digit clones are made on the first selected update and then reused.
                // Both the big and small pairs are built together, each placed half the single
                // image's width minus 2 to its left or right.
                imgNumberSelectBigShi = InstantiateImgNumberSelect(imgNumberSelectBig);
                imgNumberSelectBigShi.rectTransform.anchoredPosition = imgNumberSelectBig.rectTransform.anchoredPosition + new Vector2(-imgNumberSelectBig.rectTransform.sizeDelta.x / 2 + 2, 0);
            }

            if (imgNumberSelectBigGe == null)
            {
                imgNumberSelectBigGe = InstantiateImgNumberSelect(imgNumberSelectBig);
                imgNumberSelectBigGe.rectTransform.anchoredPosition = imgNumberSelectBig.rectTransform.anchoredPosition + new Vector2(imgNumberSelectBig.rectTransform.sizeDelta.x / 2 - 2, 0);
            }

            if (imgNumberSelectSmallShi == null)
            {
                imgNumberSelectSmallShi = InstantiateImgNumberSelect(imgNumberSelectSmall);
                imgNumberSelectSmallShi.rectTransform.anchoredPosition = imgNumberSelectSmall.rectTransform.anchoredPosition + new Vector2(-imgNumberSelectSmall.rectTransform.sizeDelta.x / 2 + 2, 0);
            }

            if (imgNumberSelectSmallGe == null)
            {
                imgNumberSelectSmallGe = InstantiateImgNumberSelect(imgNumberSelectSmall);
                imgNumberSelectSmallGe.rectTransform.anchoredPosition = imgNumberSelectSmall.rectTransform.anchoredPosition + new Vector2(imgNumberSelectSmall.rectTransform.sizeDelta.x / 2 - 2, 0);
            }

            // With two digits, the pair shows sprNumbers[shi] and sprNumbers[ge] and the single
            // image hides. With one digit it is the reverse, using sprNumbers[num].
            if (shi > 0)
            {
                if (isBig)
                {
                    imgNumberSelectBig.gameObject.SetActive(false);
                    imgNumberSelectBigShi.gameObject.SetActive(true);
                    imgNumberSelectBigGe.gameObject.SetActive(true);
                    imgNumberSelectBigShi.sprite = sprNumbers[shi];
                    imgNumberSelectBigGe.sprite = sprNumbers[ge];
                }
                else
                {
                    imgNumberSelectSmall.gameObject.SetActive(false);
                    imgNumberSelectSmallShi.gameObject.SetActive(true);
                    imgNumberSelectSmallGe.gameObject.SetActive(true);
                    imgNumberSelectSmallShi.sprite = sprNumbers[shi];
                    imgNumberSelectSmallGe.sprite = sprNumbers[ge];
                }
            }
            else
            {
                if (isBig)
                {
                    imgNumberSelectBig.gameObject.SetActive(true);
                    imgNumberSelectBigShi.gameObject.SetActive(false);
                    imgNumberSelectBigGe.gameObject.SetActive(false);
                    imgNumberSelectBig.sprite = sprNumbers[num];
                }
                else
                {
                    imgNumberSelectSmall.gameObject.SetActive(true);
                    imgNumberSelectSmallShi.gameObject.SetActive(false);
                    imgNumberSelectSmallGe.gameObject.SetActive(false);
                    imgNumberSelectSmall.sprite = sprNumbers[num];
                }
            }
        }
        else
        {
            // Unselected rows show the number as text.
            if (isBig)
            {
                txtNumberBig.text = "" + num;
            }
            else
            {
                txtNumberSmall.text = "" + num;
            }
        }
    }

    private Image InstantiateImgNumberSelect(Image target)
    {
        // The clone is reparented next to the source and given its local position, rotation and
        // scale, so it starts exactly on top of the source before the caller offsets it.
        var instance = Instantiate(target.gameObject);
        instance.transform.SetParent(target.transform.parent);
        instance.transform.localPosition = target.transform.localPosition;
        instance.transform.localRotation = target.transform.localRotation;
        instance.transform.localScale = target.transform.localScale;

        return instance.GetComponent<Image>();
    }

    private void updateTextStep(bool isSelected, bool isBig)
    {
        if (isSelected)
        {
            if (isBig)
            {
                // Selected big rows cut titles over 14 characters to the first 13 plus "...", so a
                // 20-character title shows 13 characters and then the ellipsis.
                const int len = 14;
                if (listData[index].title.Length > len)
                {
                    var content = "...";
                    var title = listData[index].title.Substring(0, len - 1) + content;
                    txtBtnStepSelectBig.text = title;
                }
                else
                {
                    txtBtnStepSelectBig.text = listData[index].title;
                }
            }
            else
            {
                // Selected small rows only receive titles of 7 characters or fewer, so no cut is
                // applied.
                txtBtnStepSelectSmall.text = listData[index].title;
            }
        }
        else
        {
            if (isBig)
            {
                // Unselected big rows cut titles over 20 characters to the first 19 plus "...".
                // Unselected small rows hold at most 10 characters.
                const int len = 20;
                if (listData[index].title.Length > len)
                {
                    var content = "...";
                    var title = listData[index].title.Substring(0, len - 1) + content;
                    txtBtnStepBig.text = title;
                }
                else
                {

                    txtBtnStepBig.text = listData[index].title;
                }
            }
            else
            {
                txtBtnStepSmall.text = listData[index].title;
            }
        }
    }
}
