/*
 * Shows one step of a step list with a title, text and an image. UpdateData fills the view for the
 * chosen index, then passes the list to StepsExpandWnd.UpdateSteps to build the items. The
 * scrollbar and the content ScrollRect are linked both ways: the scrollbar moves the content, and
 * Update copies the content position back every frame. The static UpdateContent is shared with
 * StepsExpandStyle3.
 */
using System.Collections;
using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StepsExpandStyle1 : MonoBehaviour
{
	public StepsExpandWnd wnd;
	public Image img;
	public Text txtStepTitle;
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

	/// <summary>
	/// Content is filled before UpdateSteps runs, so the UpdateItems call in UpdateStyle1 works on
	/// the items left by the previous update; on the first call listItem is still empty.
	/// </summary>
	public void UpdateData(List<StepData> list, int index) {
		UpdateStyle1(list, index);

		RalvoRo.StepsExpandWnd.UpdateSteps(list, index, wnd, this.itemParent, ref this.listItem);
	}

	public void UpdateStyle1(List<StepData> list, int index) {
		updateContent(list[index], index);

		// 显示响应状态
		RalvoRo.StepsExpandWnd.UpdateItems(this.listItem);
	}

	void updateContent(StepData data, int index) {
		// 按显示的字符数量截取、按Style1调整大小
		UpdateContent(this, data, index, this.txtStepTitle, this.txtStepContent);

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
	/// Destroy on a component only takes effect after the current frame, so the frame-end waits let
	/// the old hover component in UpdateContent go before a new one is added.
	/// </summary>
	static IEnumerator cAddLabObjShowNameControl (GameObject go, int len, string name) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		var cmp = go.AddComponent<LabObjShowNameControl>();
		if(cmp) {
			cmp.strLength = len;

			cmp.acturalName = name;
			cmp.offset = Vector2.zero;
		}
	}

	/// <summary>
	/// 用于 StepsExpandStyle1/3
	/// </summary>
	public static void UpdateContent(MonoBehaviour monoBehaviour, StepData data, int index, Text txtStepTitle, Text txtStepContent) {
		// 按显示的字符数量截取
		int showCharNum = 19;

		// Example: index 0 with a 20-character title gives the 4-character step prefix plus the
		// title, 24 characters; that is over 19, so the Text shows the first 18 plus "...", and
		// all 24 go to the hover component.
		string str = string.Format("步骤{0} {1}", index + 1, data.title);
		// Any hover component from an earlier title is removed first, so a title short enough to
		// show whole keeps no stale hover text.
		LabObjShowNameControl lonc = txtStepTitle.gameObject.GetComponent<LabObjShowNameControl>();
		if(lonc) {
			lonc.OnPointerExit(null);
			GameObject.Destroy(lonc);   // 要在该MonoBehaviour中开启协程顺序加载
        }
		if (str.Length > showCharNum) {
			string suffSymbol = "...";
			string strSub = str.Substring(0, showCharNum - 1) + suffSymbol;
			txtStepTitle.text = strSub;

			if(monoBehaviour.isActiveAndEnabled) {
				GameObject go = txtStepTitle.gameObject;
				monoBehaviour.StartCoroutine(cAddLabObjShowNameControl(go, showCharNum, str));
			}
		} else {
			txtStepTitle.text = str;
		}

		txtStepContent.text = data.content;
		txtStepContent.rectTransform.sizeDelta = new Vector2(txtStepContent.rectTransform.sizeDelta.x, txtStepContent.preferredHeight);
		(txtStepContent.transform.parent as RectTransform).sizeDelta = new Vector2((txtStepContent.transform.parent as RectTransform).sizeDelta.x, txtStepContent.preferredHeight);
	}

	/// <summary>
	/// Sums the heights of the content parent's direct children, without layout spacing or padding,
	/// and shows the scrollbar only when the sum exceeds the ScrollRect's height; with no children
	/// it stays hidden.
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
