/*
 * Shows one step as a title and text without an image, reusing StepsExpandStyle1.UpdateContent for
 * the title shortening, hover text and sizing. UpdateData fills the content, then passes the list
 * to StepsExpandWnd.UpdateSteps for the items. The scrollbar and the content ScrollRect are linked
 * both ways.
 */
using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StepsExpandStyle3 : MonoBehaviour
{
	public StepsExpandWnd wnd;
	public Text txtStepTitle;
	public Text txtStepContent;
	public Button btnClose;
	public VerticalLayoutGroup itemParent;
	public ScrollRect scrollRect;
	public Scrollbar scrollbar;
	public ScrollRect scrollRectContent;
	public VerticalLayoutGroup scrollRectContentParent;
	/// <summary>
	/// Optional; when it is unset, updateScrollbar skips it, and otherwise it is visible exactly
	/// while the scrollbar is hidden.
	/// </summary>
	public RectTransform titleSpace;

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
		UpdateStyle3(list, index);

		RalvoRo.StepsExpandWnd.UpdateSteps(list, index, wnd, this.itemParent, ref this.listItem);
	}

	public void UpdateStyle3(List<StepData> list, int index) {
		updateContent(list[index], index);

		// 显示响应状态
		RalvoRo.StepsExpandWnd.UpdateItems(this.listItem);
	}

	/// <summary>
	/// index only feeds the step prefix in the title; passing this makes the hover-text coroutine
	/// run on this behaviour, and it is skipped while this behaviour is inactive.
	/// </summary>
	void updateContent(StepData data, int index) {
		// 按显示的字符数量截取、按Style1调整大小
		StepsExpandStyle1.UpdateContent(this, data, index, this.txtStepTitle, this.txtStepContent);

		updateScrollbar();
		scrollRectContent.verticalNormalizedPosition = 1f;
		updateScrollbarValue();
	}

	/// <summary>
	/// Compares the summed child heights, without spacing or padding, with the ScrollRect height,
	/// then forces the layout rebuild after both toggles.
	/// </summary>
	void updateScrollbar() {
		float totalHeight = 0f;
		for (int i = 0; i < scrollRectContentParent.transform.childCount; i++) {
			totalHeight += (scrollRectContentParent.transform.GetChild(i) as RectTransform).rect.height;
		}

		if (totalHeight > (scrollRectContent.transform as RectTransform).rect.height)
        {
			scrollbar.gameObject.SetActive(true);

			if (null != titleSpace)
			{
				titleSpace.gameObject.SetActive(false);
			}
		}
		else
        {
			scrollbar.gameObject.SetActive(false);

			if (null != titleSpace)
			{
				titleSpace.gameObject.SetActive(true);
			}
		}

		LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRectContentParent.transform as RectTransform);
	}
}
