/*
 * Shows one entry of a list of test point data in one of three layouts, chosen from the aspect
 * ratio of that entry's first image. Style 1 is used for a ratio of at least 0.7, style 2 for a
 * lower ratio or an image that fails to load, and style 3 when there is no image. All three style
 * objects get the same data, and the window copies one scroll position to all three scroll rects
 * so that switching layouts keeps the reader's place. The static helpers rebuild a style's item
 * list, one item per data entry.
 */
using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using TestPoint;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    [VLabWnd(WndGroupType.NdpRoot, WndModelType.Default)]
    public class TestPointExpandWnd : VLabWndBase, IMsgReceiver
    {
        public List<TestPointData> listData;
        public int index;
        public TestPointExpandStyle1 style1;
        public TestPointExpandStyle2 style2;
        public TestPointExpandStyle3 style3;
        public GameObject itemPrefab;


        /// <summary>
        /// listData and index are set first because every IsStyle check reads them. UpdateStyle
        /// also runs before the scroll update, so the chosen style is active when its layout is
        /// rebuilt and measured.
        /// </summary>
        public void UpdateData(List<TestPointData> list, int index)
        {
            this.listData = list;
            this.index = index;
            this.gameObject.SetActive(true);
            this.style1.UpdateData(listData, index);
            this.style2.UpdateData(listData, index);
            this.style3.UpdateData(listData, index);
            UpdateStyle();
            updateScrollRectNormalizedPosition();
        }

        /// <summary>
        /// Converts the selected item's vertical offset from the first item into a normalized
        /// scroll value, where 1 is the top. For example, if the first item's rect.y is -50, the
        /// selected item's anchoredPosition.y is -350 and the content's preferred height is 1000,
        /// the value is 1 + (-350 - -50) / 1000 = 0.7. The index into listItem lines up with the
        /// data index when the list was filled by UpdateSteps.
        /// </summary>
        void updateScrollRectNormalizedPosition()
        {
            //计算和style1.listItem[0]之间的距离 和style1.itemParent的高度之间的比例
            float num1 = 0;
            float num2 = 0;
            TestPointExpandWndItem child;
            if (IsStyle1(index))
            {
                child = style1.listItem[index];
                num1 = (style1.listItem[0].transform as RectTransform).rect.y;
                // The layout is rebuilt right away so that preferredHeight reflects the items
                // created in this frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(style1.itemParent.transform as RectTransform);
                num2 = style1.itemParent.preferredHeight;
            }
            else if (IsStyle2(index))
            {
                child = style2.listItem[index];
                num1 = (style2.listItem[0].transform as RectTransform).rect.y;
                LayoutRebuilder.ForceRebuildLayoutImmediate(style2.itemParent.transform as RectTransform);
                num2 = style2.itemParent.preferredHeight;
            }
            else
            {
                child = style3.listItem[index];
                num1 = (style3.listItem[0].transform as RectTransform).rect.y;
                LayoutRebuilder.ForceRebuildLayoutImmediate(style3.itemParent.transform as RectTransform);
                num2 = style3.itemParent.preferredHeight;
            }

            float num3 = (child.transform as RectTransform).anchoredPosition.y;

            Vector2 normalizedPosition = new Vector2(0, 1 + (num3 - num1) / num2);
            setScrollRectNormalizedPosition(normalizedPosition);
        }

        /// <summary>
        /// The same position goes to all three scroll rects, so whichever style is active next
        /// opens at that place.
        /// </summary>
        void setScrollRectNormalizedPosition(Vector2 normalizedPosition)
        {
            style1.scrollRect.normalizedPosition = normalizedPosition;
            style2.scrollRect.normalizedPosition = normalizedPosition;
            style3.scrollRect.normalizedPosition = normalizedPosition;
        }

        /// <summary>
        /// Loads the image from the resource save path only to read its width-to-height ratio, and
        /// destroys the texture and sprite straight away. It returns 0 for an empty path or a
        /// failed load, and IsStyle2 counts that 0 as below 0.7.
        /// </summary>
        float getImageAspect(string imgPath)
        {
            if (!string.IsNullOrEmpty(imgPath))
            {
                Sprite tmpImg = Image2Sprite.LoadNewSprite(RaldeDor.GetResourceSavePath() + imgPath, 100);
                if (tmpImg != null)
                {
                    // Made only to be measured, so let go of at once.
                    float aspect = tmpImg.textureRect.width / tmpImg.textureRect.height;
                    Destroy(tmpImg.texture);
                    Destroy(tmpImg);
                    return aspect;
                }

                Debug.Log(RaldeDor.GetResourceSavePath() + imgPath + " is null !!!!!!!!!!!!!!");
            }

            return 0;
        }

        /// <summary>
        /// Every IsStyle call loads the image file again through getImageAspect. For example, an
        /// 800x600 first image gives 1.33, which is style 1, and a 600x1000 image gives 0.6, which
        /// is style 2.
        /// </summary>
        public bool IsStyle1(int index)
        {
            TestPointData data = listData[index];
            string img = "";
            if (data.images != null && data.images.Count > 0)
            {
                img = data.images[0];
            }

            if (!string.IsNullOrEmpty(img) && getImageAspect(img) >= 0.7f)
            {
                return true;
            }

            return false;
        }

        public bool IsStyle2(int index)
        {
            TestPointData data = listData[index];
            string img = "";
            if (data.images != null && data.images.Count > 0)
            {
                img = data.images[0];
            }

            if (!string.IsNullOrEmpty(img) && getImageAspect(img) < 0.7f)
            {
                return true;
            }

            return false;
        }

        public bool IsStyle3(int index)
        {
            TestPointData data = listData[index];
            string img = "";
            if (data.images != null && data.images.Count > 0)
            {
                img = data.images[0];
            }

            if (string.IsNullOrEmpty(img))
            {
                return true;
            }

            return false;
        }

        public void UpdateStyle()
        {
            // The checks run in the same order as in updateScrollRectNormalizedPosition and
            // OnClickBtnStep, so all three agree on which style is active.
            if (IsStyle1(index))
            {
                style1.gameObject.SetActive(true);
                style2.gameObject.SetActive(false);
                style3.gameObject.SetActive(false);
                return;
            }

            if (IsStyle2(index))
            {
                style1.gameObject.SetActive(false);
                style2.gameObject.SetActive(true);
                style3.gameObject.SetActive(false);
                return;
            }

            style1.gameObject.SetActive(false);
            style2.gameObject.SetActive(false);
            style3.gameObject.SetActive(true);
        }


        public void OnClickBtnClose()
        {
            CloseWnd();
        }

        /// <summary>
        /// The old index is kept so that updateScrollRect can read the scroll rect the reader was
        /// just using. Only then does the newly chosen style refresh its content for the new index.
        /// </summary>
        public void OnClickBtnStep(int index)
        {
            int oldIndex = this.index;
            this.index = index;
            UpdateStyle();
            updateScrollRect(oldIndex);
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

        /// <summary>
        /// Classifies the old index to find the scroll rect that was visible and copies its
        /// position to all three.
        /// </summary>
        void updateScrollRect(int oldIndex)
        {
            Vector2 pos;
            if (IsStyle1(oldIndex))
            {
                pos = style1.scrollRect.normalizedPosition;
            }
            else if (IsStyle2(oldIndex))
            {
                pos = style2.scrollRect.normalizedPosition;
            }
            else
            {
                pos = style3.scrollRect.normalizedPosition;
            }

            setScrollRectNormalizedPosition(pos);
        }

        private static void destroySteps(VerticalLayoutGroup itemParent, ref List<TestPointExpandWndItem> listItem)
        {
            listItem.Clear();
            // DestroyImmediate is needed here: Destroy only removes objects at the end of the
            // frame, so childCount would never drop and this loop would not end.
            while (itemParent.transform.childCount > 0)
            {
                Transform t = itemParent.transform.GetChild(0);
                GameObject.DestroyImmediate(t.gameObject);
            }
        }

        public static void UpdateSteps(List<TestPointData> list, int index, TestPointExpandWnd wnd,
            VerticalLayoutGroup itemParent, ref List<TestPointExpandWndItem> listItem)
        {
            // Clears both the caller's item list and every child under itemParent before building
            // one new item per data entry.
            destroySteps(itemParent, ref listItem);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go = Instantiate(wnd.itemPrefab);
                go.transform.SetParent(itemParent.transform);
                // SetParent keeps the world transform by default, so the local position, rotation
                // and scale are reset to match the parent.
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;

                var item = go.GetComponent<TestPointExpandWndItem>();
                // Each item gets the window, the whole list, its own index and the layout spacing.
                item.UpdateData(wnd, list, i, itemParent.spacing);

                listItem.Add(item);
            }
        }

        public static void UpdateItems(List<TestPointExpandWndItem> listItem)
        {
            foreach (var item in listItem)
            {
                item.UpdateItem();
            }
        }
        
    }
}
