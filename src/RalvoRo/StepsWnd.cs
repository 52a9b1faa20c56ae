/*
 * Lists the steps of the newer-format lab model in a scroll view, one row per step. Awake finds
 * its close button, scroll view and content by child path, so the prefab must contain
 * Title/BtnClose, Scroll View and Scroll View/Viewport/Content. UpdateData destroys all rows and
 * builds them again, and the close button turns off the steps tab on the toolbar that created this
 * window.
 */
using DG.Tweening;
using RalvoRo.LabFramework;
using System;
using System.Collections.Generic;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using LabModel_2_0_0;

namespace RalvoRo
{
/// <summary>
/// 步骤界面
/// </summary>
public class StepsWnd :MonoBehaviour
{
	[HideInInspector]
	public Button btnClose;
	[HideInInspector]
	public VerticalLayoutGroup itemParent;
	[HideInInspector]
	public ScrollRect scrollRect;

	[HideInInspector]
	public List<StepsWndItem> listItem = new List<StepsWndItem>();

	public GameObject itemPrefab;
	public RightToolBarWnd rightToolBarWnd;

	void Awake()
	{
		var tran_title = transform.Find("Title");
		var tran_btn_close = tran_title.Find("BtnClose");
		btnClose = tran_btn_close.gameObject.GetComponent<Button>();
		btnClose.onClick.AddListener(onClickBtnClose);

		var tran_scroll_view = transform.Find("Scroll View");
		scrollRect = tran_scroll_view.gameObject.GetComponent<ScrollRect>();

		var tran_content = transform.Find("Scroll View/Viewport/Content");
		itemParent = tran_content.gameObject.GetComponent<VerticalLayoutGroup>();
	}

    /// <summary>
    /// 更新数据
    /// </summary>
	public void UpdateData()
	{
		destroyAllChild();
		initStepsWndItems();
	}

	/// <summary>
	/// With no rightToolBarWnd set the toolbar is left alone, but the event is still recorded.
	/// </summary>
	void onClickBtnClose()
	{
        if (rightToolBarWnd != null)
        {
            rightToolBarWnd.CloseTog(RightPanelTogType.StepTogType);
        }
        NDDataHelper.AddEvent("playbackmode001008002001");
	}

    private void onValueChangedScrollbar(float value)
    {
        scrollRect.verticalNormalizedPosition = value;
    }

	/// <summary>
	/// DestroyImmediate makes childCount drop on each pass; Destroy would not within the same
	/// frame.
	/// </summary>
	private void destroyAllChild()
	{
		listItem.Clear();
		while (itemParent.transform.childCount > 0)
		{
			DestroyImmediate(itemParent.transform.GetChild(0).gameObject);
		}
	}

    private void replaceSpace(ref string str)
    {
        if (str.Contains(" "))
        {
            str = str.Replace(" ", "\u00A0");
        }
    }

	/// <summary>
	/// Titles and contents are rewritten in the shared model list itself, so other readers of that
	/// data see the changed text.
	/// </summary>
	private void initStepsWndItems()
	{
		OldLabData.LabParticleIntroduceData step = OldLabDataAccessor.GetOldStepData();
	    List<OldLabData.LabParticleIntroduceData> testPoint = OldLabDataAccessor.GetOldTestPointData();
	    List<StepData> list = Singleton<LabModelInstance>.Instance.sceneModelInstance.stepsDataModelInstance.data.listStepData;

		int count = list.Count;
		for (int i = 0; i < count; i++)
		{
            list[i].title = RalvoRo.LabFramework.NDUtil.TitleReplaceSpecialCharacters(list[i].title);
            // Non-breaking spaces stop text layout from wrapping at those spaces.
            replaceSpace(ref list[i].title);
            replaceSpace(ref list[i].content);
            GameObject newItem = GameObject.Instantiate(itemPrefab);
			newItem.transform.SetParent(itemParent.transform);
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localRotation = Quaternion.identity;
			newItem.transform.localScale = Vector3.one;
			StepsWndItem wndItem = newItem.GetComponent<StepsWndItem>();
			wndItem.UpdateData(this, list, i, itemParent.spacing);
			listItem.Add(wndItem);
		}

		updateScrollbar();
		// A value of 1 scrolls to the top of the list.
		scrollRect.verticalNormalizedPosition = 1;
	}

	private void updateScrollbar()
	{
	}
}
}
