/*
 * Shows one test point as a title and content without an image, reusing
 * TestPointExpandStyle1.UpdateContent for the title shortening, hover text, joined contents and
 * sizing. UpdateData fills the content, then passes the list to TestPointExpandWnd.UpdateSteps for
 * the items. The scrollbar and the content ScrollRect are linked both ways.
 */
using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TestPointExpandStyle3 : MonoBehaviour
{
	public TestPointExpandWnd wnd;
	public Text txtStepTitle;
	public Text txtStepContent;
	public Button btnClose;
	public VerticalLayoutGroup itemParent;
	public ScrollRect scrollRect;
	public Scrollbar scrollbar;
	public ScrollRect scrollRectContent;
	public VerticalLayoutGroup scrollRectContentParent;
	/// <summary>
	/// Optional; when it is unset, updateScrollbar skips it, and otherwise it shows only while the
	/// scrollbar is hidden.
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

	public List<TestPointExpandWndItem> listItem = new List<TestPointExpandWndItem>();

	public void UpdateData(List<TestPointData> list, int index) {
		UpdateStyle3(list, index);

		RalvoRo.TestPointExpandWnd.UpdateSteps(list, index, wnd, this.itemParent, ref this.listItem);
	}

	public void UpdateStyle3(List<TestPointData> list, int index) {
		updateContent(list[index], index);

		// 显示响应状态
		RalvoRo.TestPointExpandWnd.UpdateItems(this.listItem);
	}

	/// <summary>
	/// Passing this runs the hover-text coroutine on this behaviour, and it is skipped while this
	/// behaviour is inactive. Unlike TestPointExpandStyle1, the scrollbar is synced right after the
	/// scroll to the top.
	/// </summary>
	void updateContent(TestPointData data, int index) {
		// 按显示的字符数量截取、按Style1调整大小
		TestPointExpandStyle1.UpdateContent(this, data, index, this.txtStepTitle, this.txtStepContent);

		updateScrollbar();
		scrollRectContent.verticalNormalizedPosition = 1f;
		updateScrollbarValue();
	}

	/// <summary>
	/// With no children the sum is 0, so the scrollbar is hidden and titleSpace is shown; spacing
	/// and padding are not counted.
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
