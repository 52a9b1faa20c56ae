/*
 * Shows one step with a separate number, a title split over two Text lines, text and an image.
 * UpdateData sets the number and content for the chosen index, then passes the list to
 * StepsExpandWnd.UpdateSteps to build the items. The title follows its own rules rather than
 * StepsExpandStyle1.UpdateContent: up to 5 characters go on the first line and 8 on the second,
 * and a longer remainder is cut to "..." with the full title given to a hover component. The
 * scrollbar and the content ScrollRect are linked both ways.
 */
using System.Collections;
using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StepsExpandStyle2 : MonoBehaviour
{
	public StepsExpandWnd wnd;
	public Image img;
	public Text txtStepNumber;
	public Text txtStepTitle1;
	public Text txtStepTitle2;
	public Text txtStepContent;
	public Button btnClose;
	public VerticalLayoutGroup itemParent;
	public ScrollRect scrollRect;
	public Scrollbar scrollbar;
	public ScrollRect scrollRectContent;
	public VerticalLayoutGroup scrollRectContentParent;

	private void Start() {
		btnClose.onClick.AddListener(wnd.OnClickBtnClose);

		// 隐藏图片
		transform.Find("Image").gameObject.SetActive(false);

		scrollbar.onValueChanged.AddListener(onValueChangedScrollbar);
	}

	void onValueChangedScrollbar(float value) {
		scrollRectContent.verticalNormalizedPosition = value;
	}

	private void Update() {
		updateScrollbarValue();
	}

	void updateScrollbarValue() {
		scrollbar.value = scrollRectContent.verticalNormalizedPosition;
	}

	public List<StepsExpandWndItem> listItem = new List<StepsExpandWndItem>();

	public void UpdateData(List<StepData> list, int index) {
		UpdateStyle2(list, index);

		RalvoRo.StepsExpandWnd.UpdateSteps(list, index, wnd, this.itemParent, ref this.listItem);
	}

	public void UpdateStyle2(List<StepData> list, int index) {
		// The number shown is index plus one, so index 0 shows 1; updateContent moves the title
		// once this reaches two digits.
		txtStepNumber.text = (index + 1) + "";

		updateContent(list[index], index);

		// 显示响应状态
		RalvoRo.StepsExpandWnd.UpdateItems(this.listItem);
	}

	IEnumerator cAddLabObjShowNameControl (GameObject go, int len, string name) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		LabObjShowNameControl cmp = go.AddComponent<LabObjShowNameControl>();
		if(cmp) {
			cmp.strLength = len;
			
	        cmp.acturalName = name;
	        cmp.offset = Vector2.zero;
		}
	}

	void updateContent(StepData data, int index) {
        int showCharNum1 = 5;
        int showCharNum2 = 8;

        // The hover component sits on the first child of the second title Text, not on the Text
        // itself; GetChild(0) throws if that child is missing.
        LabObjShowNameControl lonc = txtStepTitle2.transform.GetChild(0).gameObject.GetComponent<LabObjShowNameControl>();
        if (lonc)
        {
            lonc.OnPointerExit(null);
            GameObject.Destroy(lonc);   // 要在该MonoBehaviour中开启协程顺序加载
        }
        if (data.title.Length > showCharNum1) {
			string strSub1 = data.title.Substring(0, showCharNum1);
			string strSub2 = data.title.Substring(showCharNum1, data.title.Length - showCharNum1);
			txtStepTitle1.text = strSub1;
			
			if (strSub2.Length > showCharNum2) {
                string suffSymbol = "...";
				string strSubNew2 = strSub2.Substring(0, showCharNum2 - 1) + suffSymbol;
				txtStepTitle2.text = strSubNew2;

                // A coroutine cannot start on a behaviour inactive in the hierarchy, so then the
                // title is shortened with no hover text, as in Style1.
                if (this.isActiveAndEnabled)
                {
                    // 由于有滚动框，可能会导致对象2次Enable，会引起重复添加脚本的问题
                    GameObject go = txtStepTitle2.transform.GetChild(0).gameObject;
                    StartCoroutine(cAddLabObjShowNameControl(go, showCharNum1 + showCharNum2, data.title));
                }

            } else {
				txtStepTitle2.text = strSub2;
			}
			txtStepTitle2.gameObject.SetActive(true);
		} else {
			txtStepTitle1.text = data.title;
			txtStepTitle2.gameObject.SetActive(false);
		}

		if (index > 8)
		{
			txtStepTitle1.rectTransform.anchoredPosition = new Vector2(15, 0);
		}
		else
		{
			txtStepTitle1.rectTransform.anchoredPosition = Vector2.zero;
		}

		txtStepContent.text = data.content;
		txtStepContent.rectTransform.sizeDelta = new Vector2(txtStepContent.rectTransform.sizeDelta.x, txtStepContent.preferredHeight);
		(txtStepContent.transform.parent as RectTransform).sizeDelta = new Vector2((txtStepContent.transform.parent as RectTransform).sizeDelta.x, txtStepContent.preferredHeight);
		
		// A failed load disables the Image but keeps its old sprite, and no holder sizes change
		// here.
		string path = data.image;
		Sprite sprite = Image2Sprite.LoadNewSprite(RalvoRo.RaldeDor.GetResourceSavePath() + path, 100f);
		if(sprite != null) {
			this.img.sprite = sprite;
			this.img.enabled = true;
		} else {
			this.img.enabled = false;
		}

		updateScrollbar();
		scrollRectContent.verticalNormalizedPosition = 1f;
		updateScrollbarValue();
	}
	
	/// <summary>
	/// With no children the summed height is 0 and the scrollbar is hidden; layout spacing and
	/// padding are not counted.
	/// </summary>
	void updateScrollbar() {
		float totalHeight = 0f;
		for (int i = 0; i < scrollRectContentParent.transform.childCount; i++) {
			totalHeight += (scrollRectContentParent.transform.GetChild(i) as RectTransform).rect.height;
		}

		if (totalHeight > (scrollRectContent.transform as RectTransform).rect.height)
			scrollbar.gameObject.SetActive(true);
		else
			scrollbar.gameObject.SetActive(false);

		LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRectContentParent.transform as RectTransform);
	}
}
