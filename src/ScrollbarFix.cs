/*
 * On pointer release, deselects the target Scrollbar, taking it from the same object when none is
 * assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollbarFix : MonoBehaviour, IPointerUpHandler
{	
	public Scrollbar scrollbar;
	
	void Start()
	{
		if (scrollbar==null)
		{
			scrollbar = gameObject.GetComponent<Scrollbar>();
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		if (scrollbar!=null)
		{
			scrollbar.OnDeselect(eventData);
		}
	}
}
