/*
 * Draws one row of the expanded step list. UpdateData stores the owning StepsExpandWnd, the shared
 * step list and this row's index, then calls UpdateItem. UpdateItem compares the index with
 * wnd.index to decide selection and picks a big or small button from the title length. It shows
 * only that one of the four buttons, writes its number and title, sizes the row to that button's
 * height and places the separator below it. Clicks on the two unselected buttons send the index
 * back to wnd.OnClickBtnStep. A row redraws only when UpdateData or UpdateItem is called again.
 */
using LabModel_2_0_0;
using RalvoRo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WorthGodFramework;

/// <summary>
/// title长度限制在20以内
/// </summary>
public class StepsExpandWndItem : MonoBehaviour
{
    /// <summary>
    /// A title longer than these counts switches to the big button. Both counts are 10, so an
    /// 11-character title is big whether or not the row is selected.
    /// </summary>
    const int CSelectBigButtonTitleLen = 10;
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
    /// Digit sprites indexed by digit value 0 to 9, used for the selected row's number.
    /// </summary>
    public Sprite[] sprNumbers = new Sprite[10];

    public Button btnStepSelectBig;
    public Image imgNumberSelectBig;
    public Image imgNumberSelectBigShi;
    public Image imgNumberSelectBigGe;
    public Text txtBtnStepSelectBig;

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
    /// Separator position captured in Awake, so each updateLine sets y from scratch and keeps the
    /// original x.
    /// </summary>
    private Vector2 _lineInitPos;

    [HideInInspector]
    public LayoutElement layoutElement;

    [HideInInspector]
    public StepsExpandWnd wnd;

    public List<StepData> listData;
    public int index;
    public float spacing;

    void Awake()
    {
        _lineInitPos = imgLine.rectTransform.anchoredPosition;
        layoutElement = gameObject.GetComponent<LayoutElement>();
        // Only the unselected buttons forward clicks; the selected buttons get no listener from
        // this script.
        btnStepBig.onClick.AddListener(onClickBtnStep);
        btnStepSmall.onClick.AddListener(onClickBtnStep);
    }

    void onClickBtnStep()
    {
        wnd.OnClickBtnStep(index);
    }

    public void UpdateData(StepsExpandWnd stepsExpandWnd, List<StepData> list, int index, float spacing)
    {
        wnd = stepsExpandWnd;
        listData = list;
        this.index = index;
        this.spacing = spacing;

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            // Only when running in the Unity editor is the GameObject renamed to its index, so
            // rows appear in the hierarchy under their numbers; built players keep the prefab
            // name.
            gameObject.name = "" + index;
        }

        UpdateItem();
    }

    public void UpdateItem()
    {
        // Order matters: updateLine reads layoutElement.preferredHeight, so it must run after
        // updateLayoutElement has set that value for the new variant.
        var isSelected = wnd.index == index;
        var isBig = isButtonStepBig(isSelected);
        updateButtonStep(isSelected, isBig);
        updateLayoutElement(isSelected, isBig);
        updateLine();
    }

    private void updateLayoutElement(bool isSelected, bool isBig)
    {
        // The height comes from whichever of the four buttons is shown. It is written both to the
        // row's sizeDelta.y, keeping the width, and to preferredHeight for layout.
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

        // layoutElement sits on this same GameObject (fetched with GetComponent in Awake), so this
        // reads and writes the row's own RectTransform.
        Vector2 deltaSize = (layoutElement.transform as RectTransform).sizeDelta;
        deltaSize.y = height;
        (transform as RectTransform).sizeDelta = deltaSize;
        layoutElement.preferredHeight = height;
    }

    private bool isButtonStepBig(bool isSelected)
    {
        // A null or empty title always gives the small button, which then shows the generated
        // fallback title from updateTextStep.
        var stepData = listData[index];
        if (isSelected)
        {
            if (string.IsNullOrEmpty(stepData.title)) return false;
            if (stepData.title.Length > CSelectBigButtonTitleLen) return true;
        }
        else
        {
            if (string.IsNullOrEmpty(stepData.title)) return false;
            if (stepData.title.Length > CBigButtonTitleLen) return true;
        }
        return false;
    }

    private void updateButtonStep(bool isSelected, bool isBig)
    {
        // All four variants are hidden first, so exactly one ends up active whatever the previous
        // state was.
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
        // Worked example: with preferredHeight 80, the line's centre goes to y = -80 - 18 - 25 =
        // -123, since lineHeight / 2 is the integer 25. Its height is forced to 50.
        var lineHeight = 50;
        imgLine.rectTransform.anchoredPosition = new Vector2(_lineInitPos.x, -layoutElement.preferredHeight - 18f - lineHeight / 2);
        imgLine.rectTransform.sizeDelta = new Vector2(imgLine.rectTransform.sizeDelta.x, lineHeight);
    }

    private Image InstantiateImgNumberSelect(Image target)
    {
        // The clone is reparented beside the source. Its local position, rotation and scale are
        // then copied because SetParent keeps the world pose and so changes the local values.
        var instance = Instantiate(target.gameObject);
        instance.transform.SetParent(target.transform.parent);
        instance.transform.localPosition = target.transform.localPosition;
        instance.transform.localRotation = target.transform.localRotation;
        instance.transform.localScale = target.transform.localScale;

        return instance.GetComponent<Image>();
    }

    private void updateImageNumber(bool isSelected, bool isBig)
    {
        // Rows are numbered from 1, so index 0 shows 1.
        var num = index + 1;
        if (isSelected)
        {
            //两位数
            var shi = num / 10;
            // Example: num 12 gives shi 1 and ge 2; num 7 gives shi 0 and ge 7.
            var ge = num % 10;

            //初始化两位数对应的imgNumberSelect*Shi和imgNumberSelect*Ge
            if (imgNumberSelectBigShi == null)
            {
                // The four digit images are cloned on the first selected update and cached in
                // these fields, so later calls reuse them. Both big and small pairs are built at
                // once, whichever variant is shown. Each clone is offset left or right of the
                // single image by half its width minus 2; a width of 40 gives -18 and +18.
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

            // With two digits, the single image is hidden and the pair shows sprNumbers[shi] and
            // sprNumbers[ge]. With one digit, the single image shows sprNumbers[num] and the pair
            // is hidden. Only the variant being shown is updated.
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
            // Unselected rows show the number as plain text instead of sprites.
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

    private void updateTextStep(bool isSelected, bool isBig)
    {
        var title = listData[index].title;
        // A null or empty title falls back to a fixed prefix plus the 1-based number, so index 2
        // gives the prefix followed by 3.
        if (string.IsNullOrEmpty(title))
        {
            title = "步骤" + (index + 1);
        }

        if (isSelected)
        {
            if (isBig)
            {
                // Big variants cut titles over 20 characters to the first 19 plus "...", so a
                // 25-character title shows 19 characters and then the ellipsis.
                const int len = 20;
                if (title.Length > len)
                {
                    var content = "...";
                    var title2 = title.Substring(0, len - 1) + content;
                    txtBtnStepSelectBig.text = title2;
                }
                else
                {
                    txtBtnStepSelectBig.text = title;
                }
            }
            else
            {
                // Small variants need no cut, because isButtonStepBig picks small only for titles
                // of 10 characters or fewer, or for empty ones that get the short fallback.
                txtBtnStepSelectSmall.text = title;
            }
        }
        else
        {
            if (isBig)
            {
                const int len = 20;
                if (title.Length > len)
                {
                    var content = "...";
                    var title2 = title.Substring(0, len - 1) + content;
                    txtBtnStepBig.text = title2;
                }
                else
                {

                    txtBtnStepBig.text = title;
                }
            }
            else
            {
                txtBtnStepSmall.text = title;
            }
        }
    }
}
