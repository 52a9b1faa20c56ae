/*
 * Shows one test point with a title, joined content lines and its first image. UpdateData fills
 * the view for the chosen index, then passes the list to TestPointExpandWnd.UpdateSteps to build
 * the items. The static UpdateContent, shared with TestPointExpandStyle3, shortens the title to 19
 * characters with hover text and joins the contents. The layout is refreshed by switching the
 * content parent off and on rather than by a forced rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LabModel_2_0_0;
using RalvoRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TestPointExpandStyle1 : MonoBehaviour
{
	public TestPointExpandWnd wnd;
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
		scrollbar.value = scrollRectContent.verticalNormalizedPosition;
	}

	public List<TestPointExpandWndItem> listItem = new List<TestPointExpandWndItem>();

	public void UpdateData(List<TestPointData> list, int index) {
		UpdateStyle1(list, index);

		RalvoRo.TestPointExpandWnd.UpdateSteps(list, index, wnd, this.itemParent, ref this.listItem);
	}

	public void UpdateStyle1(List<TestPointData> list, int index) {
		updateContent(list[index], index);

		// 显示响应状态
		RalvoRo.TestPointExpandWnd.UpdateItems(this.listItem);
	}

	void updateContent(TestPointData data, int index) {
		// 按显示的字符数量截取、按Style1调整大小
		UpdateContent(this, data, index, this.txtStepTitle, this.txtStepContent);

		// 显示图片
		string sub = "";
		// Only images[0] is used; a null or empty list, or an empty first entry, leaves sub empty,
		// so the load is tried on the save path alone.
		if (data.images != null && data.images.Count > 0)
		{
			if (!string.IsNullOrEmpty(data.images[0]))
				sub = data.images[0];
		}

		string path = sub;
		Sprite sprite = Image2Sprite.LoadNewSprite(RalvoRo.RaldeDor.GetResourceSavePath() + path, 100f);
		// On success the image's parent takes the sprite's pixel size, and the grandparent keeps
		// its width but takes the sprite height.
		if (sprite != null)
		{
			this.img.sprite = sprite;
			(this.img.transform.parent as RectTransform).sizeDelta = sprite.rect.size;

			this.img.enabled = true;

			(this.img.transform.parent.parent as RectTransform).sizeDelta = new Vector2((this.img.transform.parent.parent as RectTransform).sizeDelta.x, sprite.rect.size.y);
		}
		else
		{
			// On failure only the Image is hidden; holder sizes from an earlier image remain.
			this.img.enabled = false;
		}

		// The scrollbar is not synced here; Update sets it from the new position on the next
		// frame.
		updateScrollbar();
		scrollRectContent.verticalNormalizedPosition = 1f;
    }

	/// <summary>
	/// Unlike StepsExpandStyle1.UpdateContent, the title has no step prefix; a 25-character title
	/// becomes its first 18 characters plus "...", and a null title throws at the Length check.
	/// </summary>
	public static void UpdateContent(MonoBehaviour monoBehaviour, TestPointData data, int index, Text txtpointTitle, Text txtpointContent) {
		// 按显示的字符数量截取
		int showCharNum = 19;
		
		var str = data.title;
		LabObjShowNameControl lonc = txtpointTitle.gameObject.GetComponent<LabObjShowNameControl>();
		if(lonc) {
			lonc.OnPointerExit(null);
			GameObject.Destroy(lonc);   // 要在该MonoBehaviour中开启协程顺序加载
        }
		if (str.Length > showCharNum) {
			string suffSymbol = "...";
			string strSub = str.Substring(0, showCharNum - 1) + suffSymbol;
			txtpointTitle.text = strSub;

			if(monoBehaviour.isActiveAndEnabled) {
				GameObject go = txtpointTitle.gameObject;
				monoBehaviour.StartCoroutine(cAddLabObjShowNameControl(go, showCharNum, str));
			}
		} else {
			txtpointTitle.text = str;
		}
		
		// Several entries are joined with newlines, a single entry is used as is, and a null or
		// empty list gives empty text.
		if (data.contents != null)
		{
			if (data.contents.Count > 0)
			{
				if (data.contents.Count > 1)
				{
					txtpointContent.text = string.Join("\n", data.contents.ToArray());
				}
				else
				{
					txtpointContent.text = data.contents[0];
				}
			}
			else
			{
				txtpointContent.text = string.Empty;
			}
		}
		else
		{
			txtpointContent.text = string.Empty;
		}

		// Ordinary spaces become non-breaking spaces (U+00A0), so Text wrapping does not break
		// lines at them.
		if (txtpointContent.text.Contains(" "))
		{
			txtpointContent.text = txtpointContent.text.Replace(" ", "\u00A0");
		}

		txtpointContent.rectTransform.sizeDelta = new Vector2(txtpointContent.rectTransform.sizeDelta.x, txtpointContent.preferredHeight);
        (txtpointContent.transform.parent as RectTransform).sizeDelta = new Vector2((txtpointContent.transform.parent as RectTransform).sizeDelta.x, txtpointContent.preferredHeight);
	}

	static IEnumerator cAddLabObjShowNameControl(GameObject go, int len, string name) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		var cmp = go.AddComponent<LabObjShowNameControl>();
		if(cmp) {
			cmp.strLength = len;
			
			cmp.acturalName = name;
	        cmp.offset = Vector2.zero;
		}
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

		// Disabling and re-enabling the layout group marks its layout for rebuild, so the new
		// sizes apply at the next layout pass rather than immediately.
		scrollRectContentParent.gameObject.SetActive(false);
        scrollRectContentParent.gameObject.SetActive(true);
    }
}
