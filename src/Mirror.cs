/*
 * Flips this RectTransform's placement horizontally inside its parent when DoMirror is called,
 * mirroring its anchors, pivot and anchored position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mirror : MonoBehaviour
{
	// 镜像的宽度
	[Range(0, float.MaxValue)]
	public float horizontalWidth;
	public bool horizontal = true;

	public bool vertical = false;
	[Range(0, float.MaxValue)]
	public float verticalHeight;
	
	private RectTransform _rectTransform;
	public RectTransform rectTransform
	{
		get
		{
			if (_rectTransform == null)
			{
				_rectTransform = transform as RectTransform;
			}
			return _rectTransform;
		}
	}

	public void DoMirror()
	{
		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		Vector2 anchorMin = rectTransform.anchorMin;
		Vector2 anchorMax = rectTransform.anchorMax;
		Vector2 pivot = rectTransform.pivot;
	
		if (horizontal)
		{
			// 镜像的偏移
			float horizontalOffset = horizontalWidth;
						
			// Negated and then shifted by horizontalWidth, e.g. x 50 with width 10 becomes -60.
			Vector2 newAnchoredPosition = new Vector2(-anchoredPosition.x - horizontalOffset, anchoredPosition.y);
			// Min and max swap while mirroring so min stays at or below max, e.g. anchors 0..0.2
			// become 0.8..1.
			Vector2 newAnchorMin = new Vector2(1 - anchorMax.x, anchorMin.y);
			Vector2 newAnchorMax = new Vector2(1 - anchorMin.x, anchorMax.y);
			Vector2 newPivot = new Vector2(1 - pivot.x, pivot.y);

			rectTransform.anchorMin = newAnchorMin;
			rectTransform.anchorMax = newAnchorMax;
			rectTransform.pivot     = newPivot;
			rectTransform.anchoredPosition = newAnchoredPosition;
		}
	}
}
