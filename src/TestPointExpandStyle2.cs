/*
 * Shows one test point with a number, a two-line title, joined content and its first image.
 * UpdateData sets the number and fills the view for the chosen index, then passes the list to
 * TestPointExpandWnd.UpdateSteps to build the items. The title is split after 6 characters without
 * shortening or hover text. Content and image handling follow TestPointExpandStyle1, except that a
 * missing image also collapses the image holders. The layout is refreshed by toggling the content
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LabModel_2_0_0;
using RalvoRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TestPointExpandStyle2 : MonoBehaviour
{
	public TestPointExpandWnd wnd;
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
		scrollbar.value = scrollRectContent.verticalNormalizedPosition;
	}

	public List<TestPointExpandWndItem> listItem = new List<TestPointExpandWndItem>();

	public void UpdateData(List<TestPointData> list, int index) {
		UpdateStyle2(list, index);

		RalvoRo.TestPointExpandWnd.UpdateSteps(list, index, wnd, this.itemParent, ref this.listItem);
	}

	public void UpdateStyle2(List<TestPointData> list, int index) {
		txtStepNumber.text = (index + 1) + "";

		updateContent(list[index]);

		// 显示响应状态
		RalvoRo.TestPointExpandWnd.UpdateItems(this.listItem);
	}

	void updateContent(TestPointData data) {
		int showCharNum = 6;

		if (data.title.Length > showCharNum) {
			string strSub1 = data.title.Substring(0, showCharNum);
			string strSub2 = data.title.Substring(showCharNum, data.title.Length - showCharNum);
			txtStepTitle1.text = strSub1;
			txtStepTitle2.text = strSub2;
			txtStepTitle2.gameObject.SetActive(true);
		} else {
			txtStepTitle1.text = data.title;
			txtStepTitle2.gameObject.SetActive(false);
		}

		if (data.contents != null)
		{
			if (data.contents.Count > 0)
			{
				if (data.contents.Count > 1)
				{
					txtStepContent.text = string.Join("\n", data.contents.ToArray());
				}
				else
				{
					txtStepContent.text = data.contents[0];
				}
			}
			else
			{
				txtStepContent.text = string.Empty;
			}
		}
		else
		{
			txtStepContent.text = string.Empty;
		}
		
		// Spaces become non-breaking spaces, so Text wrapping does not break lines at them.
		if (txtStepContent.text.Contains(" "))
		{
			txtStepContent.text = txtStepContent.text.Replace(" ", "\u00A0");
		}

		txtStepContent.rectTransform.sizeDelta = new Vector2(txtStepContent.rectTransform.sizeDelta.x, txtStepContent.preferredHeight);
		(txtStepContent.transform.parent as RectTransform).sizeDelta = new Vector2((txtStepContent.transform.parent as RectTransform).sizeDelta.x, txtStepContent.preferredHeight);

		// 显示图片
		string sub = "";
		if (data.images != null && data.images.Count > 0)
		{
			if(!string.IsNullOrEmpty(data.images[0]))
				sub = data.images[0];
		}

		string path = sub;
		Sprite sprite = Image2Sprite.LoadNewSprite(RalvoRo.RaldeDor.GetResourceSavePath() + path, 100f);
		if(sprite != null) {
			this.img.sprite = sprite;
			(this.img.transform.parent as RectTransform).sizeDelta = sprite.rect.size;
			
			this.img.enabled = true;

			(this.img.transform.parent.parent as RectTransform).sizeDelta = new Vector2((this.img.transform.parent.parent as RectTransform).sizeDelta.x, sprite.rect.size.y);
        } else {
			// Without a sprite the parent shrinks to zero and the grandparent to zero height with
			// its width kept, so no gap from an earlier image remains.
			this.img.enabled = false;
			(this.img.transform.parent as RectTransform).sizeDelta = Vector2.zero;
			(this.img.transform.parent.parent as RectTransform).sizeDelta = new Vector2((this.img.transform.parent.parent as RectTransform).sizeDelta.x, 0);
        }
		
		// All sizes are set before the child heights are summed; the scrollbar follows the new
		// position on the next Update.
		updateScrollbar();
        scrollRectContent.verticalNormalizedPosition = 1f;
    }

	void updateScrollbar() {
		float totalHeight = 0f;
		for (int i = 0; i < scrollRectContentParent.transform.childCount; i++) {
			totalHeight += (scrollRectContentParent.transform.GetChild(i) as RectTransform).rect.height;
		}

		if (totalHeight > (scrollRectContent.transform as RectTransform).rect.height)
			scrollbar.gameObject.SetActive(true);
		else
			scrollbar.gameObject.SetActive(false);

		// Toggling the content parent marks its layout group for rebuild at the next layout pass.
		scrollRectContentParent.gameObject.SetActive(false);
        scrollRectContentParent.gameObject.SetActive(true);
    }
}
