/*
 * Shows a list of steps with the current step expanded in one of three layouts, chosen from that
 * step's image: a width/height aspect of 0.7 or more picks style1, a smaller one style2, and no
 * image style3. UpdateData hands the list and index to all three layouts, shows the matching one
 * and scrolls to the current step. OnClickBtnStep switches steps and copies the previous layout's
 * scroll position to all three. The static UpdateSteps and UpdateItems rebuild and refresh a
 * layout's rows.
 */
using DG.Tweening;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LabModel_2_0_0;

namespace RalvoRo
{
/// <summary>
/// 步骤
/// </summary>
[VLabWnd(WndGroupType.LabEquipment_General, WndModelType.Default)]
public class StepsExpandWnd : VLabWndBase, IMsgReceiver, IWndMirror
{
    /// <summary>
    /// Shared by all three layouts; index points into it and must be within its range.
    /// </summary>
    public List<StepData> listData;
    public int index;

    public void UpdateData(List<StepData> list, int index)
    {
        this.listData = list;
        this.index = index;

        gameObject.SetActive(true);
        style1.UpdateData(listData, index);
        style2.UpdateData(listData, index);
        style3.UpdateData(listData, index);
        UpdateStyle();
        updateScrollRectNormalizedPosition();
    }

    /// <summary>
    /// Rebuilds the active layout first so preferredHeight reflects the current rows, then turns
    /// the item's position into a normalized scroll value; for example item y -300, first item rect
    /// y -50 and content height 1000 give 1 + (-250 / 1000) = 0.75.
    /// </summary>
    private void updateScrollRectNormalizedPosition()
    {
        float firstItemRectY = 0;
        float itemParentHeight = 0;
        StepsExpandWndItem wndItem;

        if (IsStyle1(index))
        {
            wndItem = style1.listItem[index];
            firstItemRectY = (style1.listItem[0].transform as RectTransform).rect.y;
            LayoutRebuilder.ForceRebuildLayoutImmediate(style1.itemParent.transform as RectTransform);
            itemParentHeight = style1.itemParent.preferredHeight;
        }
        else if (IsStyle2(index))
        {
            wndItem = style2.listItem[index];
            firstItemRectY = (style2.listItem[0].transform as RectTransform).rect.y;
            LayoutRebuilder.ForceRebuildLayoutImmediate(style2.itemParent.transform as RectTransform);
            itemParentHeight = style2.itemParent.preferredHeight;
        }
        else
        {
            wndItem = style3.listItem[index];
            firstItemRectY = (style3.listItem[0].transform as RectTransform).rect.y;
            LayoutRebuilder.ForceRebuildLayoutImmediate(style3.itemParent.transform as RectTransform);
            itemParentHeight = style3.itemParent.preferredHeight;
        }

        float wndItemRectY = (wndItem.transform as RectTransform).anchoredPosition.y;
        // Items in the second half are measured from their lower edge; with 5 steps, 5 / 2 is 2 in
        // integer division, so indexes 2 to 4 subtract their height.
        if (index >= listData.Count / 2)
        {
            wndItemRectY -= (wndItem.transform as RectTransform).rect.height;
        }

        Vector2 normalizedPosition = new Vector2(0, 1 + (wndItemRectY - firstItemRectY) / itemParentHeight);
        // The last step pins the view to the bottom.
        if (index == listData.Count - 1)
        {
            normalizedPosition.y = 0;
        }

        setScrollRectNormalizedPosition(normalizedPosition);
    }

    /// <summary>
    /// All three layouts get the same value, so switching layout keeps the view in place.
    /// </summary>
    private void setScrollRectNormalizedPosition(Vector2 normalizedPosition)
    {
        style1.scrollRect.normalizedPosition = normalizedPosition;
        style2.scrollRect.normalizedPosition = normalizedPosition;
        style3.scrollRect.normalizedPosition = normalizedPosition;
    }

    /// <summary>
    /// Loads the image from the resource save path only to read width / height, so 800x600 gives
    /// about 1.33; an empty path or a failed load returns 0.
    /// </summary>
    private float getImageAspect(string imgPath)
    {
        if (!string.IsNullOrEmpty(imgPath))
        {
            Sprite sprite = Image2Sprite.LoadNewSprite(RaldeDor.GetResourceSavePath() + imgPath);
            if (sprite != null)
            {
                // Made only to be measured, so let go of at once.
                float aspect = sprite.textureRect.width / sprite.textureRect.height;
                Destroy(sprite.texture);
                Destroy(sprite);
                return aspect;
            }
            else
            {
                Debug.Log(RaldeDor.GetResourceSavePath() + imgPath + " is null !!!!!!!!!!!!!!");
            }
        }
        return 0;
    }

    /// <summary>
    /// Each call loads the image again to measure it.
    /// </summary>
    public bool IsStyle1(int index)
    {
        string imgPath = listData[index].image;
        if (!string.IsNullOrEmpty(imgPath))
        {
            if (getImageAspect(imgPath) >= 0.7f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An image that fails to load measures 0, which is under 0.7, so that step counts as style2,
    /// not style3.
    /// </summary>
    public bool IsStyle2(int index)
    {
        string imgPath = listData[index].image;
        if (!string.IsNullOrEmpty(imgPath))
        {
            if (getImageAspect(imgPath) < 0.7f)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsStyle3(int index)
    {
        string imgPath = listData[index].image;
        if (string.IsNullOrEmpty(imgPath))
        {
            return true;
        }
        return false;
    }

    public void UpdateStyle()
    {
        if (IsStyle1(index))
        {
            style1.gameObject.SetActive(true);
            style2.gameObject.SetActive(false);
            style3.gameObject.SetActive(false);
        }
        else if (IsStyle2(index))
        {
            style1.gameObject.SetActive(false);
            style2.gameObject.SetActive(true);
            style3.gameObject.SetActive(false);
        }
        else
        {
            style1.gameObject.SetActive(false);
            style2.gameObject.SetActive(false);
            style3.gameObject.SetActive(true);
        }
    }

    public StepsExpandStyle1 style1;
    public StepsExpandStyle2 style2;
    public StepsExpandStyle3 style3;

    public GameObject itemPrefab;

    public void OnClickBtnClose()
    {
        CloseWnd();
    }

    /// <summary>
    /// UpdateStyle runs with the new index, while updateScrollRect reads the scroll position from
    /// the old step's layout and copies it to all three.
    /// </summary>
    public void OnClickBtnStep(int index)
    {
        int temp = this.index;
        this.index = index;
        UpdateStyle();
        updateScrollRect(temp);

        if (IsStyle1(index))
        {
            style1.UpdateStyle1(listData, index);
        }
        else if (IsStyle2(index))
        {
            style2.UpdateStyle2(listData, index);
        }
        else
        {
            style3.UpdateStyle3(listData, index);
        }
    }

    private void updateScrollRect(int oldIndex)
    {
        Vector2 normalizedPosition;

        if (IsStyle1(oldIndex))
        {
            normalizedPosition = style1.scrollRect.normalizedPosition;
        }
        else if (IsStyle2(oldIndex))
        {
            normalizedPosition = style2.scrollRect.normalizedPosition;
        }
        else
        {
            normalizedPosition = style3.scrollRect.normalizedPosition;
        }

        setScrollRectNormalizedPosition(normalizedPosition);
    }

    /// <summary>
    /// DestroyImmediate removes each child at once, so childCount falls and the loop ends; a
    /// deferred Destroy would leave the count unchanged inside this loop.
    /// </summary>
    private static void destroySteps(VerticalLayoutGroup itemParent, ref List<StepsExpandWndItem> listItem)
    {
        listItem.Clear();
        while (itemParent.transform.childCount > 0)
        {
            DestroyImmediate(itemParent.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Clears listItem in place, then adds one row per step with its list index and the parent's
    /// spacing; wnd supplies itemPrefab.
    /// </summary>
    public static void UpdateSteps(List<StepData> list, int index, StepsExpandWnd wnd, VerticalLayoutGroup itemParent, ref List<StepsExpandWndItem> listItem)
    {
        destroySteps(itemParent, ref listItem);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject newItem = GameObject.Instantiate(wnd.itemPrefab);
            newItem.transform.SetParent(itemParent.transform);
            newItem.transform.localPosition = Vector3.zero;
            newItem.transform.localRotation = Quaternion.identity;
            newItem.transform.localScale = Vector3.one;
            StepsExpandWndItem wndItem = newItem.GetComponent<StepsExpandWndItem>();
            wndItem.UpdateData(wnd, list, i, itemParent.spacing);
            listItem.Add(wndItem);
        }
    }

    public static void UpdateItems(List<StepsExpandWndItem> listItem)
    {
        foreach (StepsExpandWndItem wndItem in listItem)
        {
            wndItem.UpdateItem();
        }
    }

    bool _mirror;

    /// <summary>
    /// Flips the layouts, the hidden ones too, only when the mirror state changes.
    /// </summary>
    public void SetMirror(bool mirror)
    {
        // _mirror starts false, so a first call with false changes nothing.
        if (mirror != _mirror)
        {
            _mirror = mirror;
            // Every Mirror component under each style gets one DoMirror call per change of state.
            var mirrors1 = style1.GetComponentsInChildren<Mirror>(true);
            if (mirrors1 != null)
            {
                foreach (var m in mirrors1)
                {
                    m.DoMirror();
                }
            }

            var mirrors2 = style2.GetComponentsInChildren<Mirror>(true);
            if (mirrors2 != null)
            {
                foreach (var m in mirrors2)
                {
                    m.DoMirror();
                }
            }

            var mirrors3 = style3.GetComponentsInChildren<Mirror>(true);
            if (mirrors3 != null)
            {
                foreach (var m in mirrors3)
                {
                    m.DoMirror();
                }
            }
        }
    }
}
}
