/*
 * Keeps the observe window expanded while the pointer is over this element. Entering expands the
 * window, and its auto-collapse timer is refreshed every frame while hovered and once more on
 * exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ObserveItemHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ObserveItem observeItem;

    public bool isPointerEnter = false;

    private void Update()
    {
        if (isPointerEnter)
        {
            if (null != observeItem)
            {
                observeItem.wnd.FreshAutoUnExpandTime();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (null != observeItem)
        {
            observeItem.wnd.DoExpand();
        }

        isPointerEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (null != observeItem)
        {
            observeItem.wnd.FreshAutoUnExpandTime();
        }

        isPointerEnter = false;
    }
}
