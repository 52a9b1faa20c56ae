/*
 * Lays out a fixed list of UI elements inside a ScrollRect. CalculateContentSize sizes the scroll
 * content from the elements' summed heights and then places them. Placement runs again on every
 * frame and on every scroll change. One to three elements go to preset positions. With more than
 * three, the elements are spread along a circular arc whose start angle turns with the scroll
 * position, and each one is active only while it lies inside the viewport.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CircleLayoutGroup : MonoBehaviour
{
	public ScrollRect scrollRect;
	public List<RectTransform> listLayoutElement = new List<RectTransform>();
	public Vector2 c;
	public float r;
	public float startAngle;
	/// <summary>
	/// Degrees between neighbouring elements on the arc; also the amount the arc turns for each
	/// element beyond visibleLayoutElementCount over a full scroll.
	/// </summary>
	public float angleOffset;
	/// <summary>
	/// Only when the list holds more elements than this does scrolling rotate the arc.
	/// </summary>
	public int visibleLayoutElementCount;
	/// <summary>
	/// Added to every computed position, in all four layout cases.
	/// </summary>
	public Vector2 layoutElementOffset;
	//当列表中只有1个item时，item的坐标分布
	public Vector2 oneLayoutElementPos;
	//两个item时，item的坐标
	public Vector2[] twoLayoutElementPos = new Vector2[2];
	//三个item时，item的坐标
	public Vector2[] threeLayoutElementPos = new Vector2[3];
	
	RectTransform rectTransform
	{
		get { return transform as RectTransform; }
	}

	void Awake()
	{
		if (scrollRect!=null)
		{
			scrollRect.onValueChanged.AddListener(onValueChangedScrollRect);
		}
		// Reads scrollRect and its content directly, so both must be assigned before Awake runs.
		CalculateContentSize();
	}
	
	void onValueChangedScrollRect(Vector2 pos)
	{
		UpdateChildrenPosition();
	}
	
	// 计算元素总高度和contentSize
	public void CalculateContentSize()
	{
		float height = 0;
		foreach (RectTransform rectTransform in listLayoutElement)
		{
			height += rectTransform.rect.height;
		}
		RectTransform scrollRectTransform = scrollRect.transform as RectTransform;
		// The content is never smaller than the scroll view itself, e.g. elements summing to 200
		// in a 500-high view give 500.
		if (height < scrollRectTransform.rect.height)
		{
			height = scrollRectTransform.rect.height;
		}
		// The width is kept from this component's own rect; only the height is computed.
		Vector2 sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
		scrollRect.content.sizeDelta = sizeDelta;
		UpdateChildrenPosition();
	}

	// 判断坐标在scrollRect的视图中
	bool isInScrollRect(Vector2 position)
	{	
		Bounds localBounds = new Bounds(scrollRect.viewport.rect.center, scrollRect.viewport.rect.size);
		Matrix4x4 worldToLocalMatrix = scrollRect.viewport.worldToLocalMatrix;
		Vector3 localPosition = worldToLocalMatrix.MultiplyPoint(position);
		// The bounds are built from 2D values and have zero depth, so any leftover z would make
		// Contains fail.
		localPosition.z = 0;

		if (localBounds.Contains(localPosition))
		{
			return true;
		}
		return false;
	}

	// 更新子节点坐标
	void UpdateChildrenPosition()
	{
		// Inverted so 0 means scrolled to the top and 1 to the bottom.
		float verticalNormalizedPosition = 1 - scrollRect.verticalNormalizedPosition;

		// With no elements no branch runs. Counts of one to three ignore the circle and scrolling,
		// read the preset arrays and keep every element active.
		if (listLayoutElement.Count == 1)
		{
			listLayoutElement[0].anchoredPosition = layoutElementOffset + oneLayoutElementPos;
			listLayoutElement[0].gameObject.SetActive(true);
		}
		else if (listLayoutElement.Count == 2)
		{
			listLayoutElement[0].anchoredPosition = layoutElementOffset + twoLayoutElementPos[0];
			listLayoutElement[0].gameObject.SetActive(true);
			listLayoutElement[1].anchoredPosition = layoutElementOffset + twoLayoutElementPos[1];
			listLayoutElement[1].gameObject.SetActive(true);
		}
		else if (listLayoutElement.Count == 3)
		{
			listLayoutElement[0].anchoredPosition = layoutElementOffset + threeLayoutElementPos[0];
			listLayoutElement[0].gameObject.SetActive(true);
			listLayoutElement[1].anchoredPosition = layoutElementOffset + threeLayoutElementPos[1];
			listLayoutElement[1].gameObject.SetActive(true);
			listLayoutElement[2].anchoredPosition = layoutElementOffset + threeLayoutElementPos[2];
			listLayoutElement[2].gameObject.SetActive(true);
		}
		else if (listLayoutElement.Count > 3)
		{
			float startAngle = this.startAngle; // 当前起始角度
			if (listLayoutElement.Count > visibleLayoutElementCount)
			{
				// E.g. start 90, angleOffset 20, 8 elements, 5 visible, scrolled halfway: 90 - 0.5
				// * 3 * 20 = 60.
				startAngle -= verticalNormalizedPosition * (listLayoutElement.Count - visibleLayoutElementCount) * angleOffset;
			}

			for (int i = 0; i < listLayoutElement.Count; i++)
			{
				RectTransform rectTransform = listLayoutElement[i];
				// Incremented before use, so the first element sits one angleOffset past the start
				// angle, at 80 in the example above.
				startAngle += angleOffset;
				float x = c.x + r * Mathf.Cos(startAngle * Mathf.Deg2Rad);
				float y = c.y + r * Mathf.Sin(startAngle * Mathf.Deg2Rad);
				rectTransform.anchoredPosition = layoutElementOffset + new Vector2(x, y);
				// The world position tested here already reflects the anchoredPosition just set.
				if (isInScrollRect(rectTransform.position))
				{
					rectTransform.gameObject.SetActive(true);
				}
				else
				{
					rectTransform.gameObject.SetActive(false);
				}
			}
		}
	}
	
	void Update()
	{
		UpdateChildrenPosition();
	}
}
