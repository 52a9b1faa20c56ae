/*
 * Lists test point entries taken from the lab model in a scrolling window. Start finds its
 * controls by child path, removes any placeholder children, then builds one item per entry that
 * has contents or images. The scrollbar and the scroll rect are kept in step both ways: Update
 * copies the scroll position to the scrollbar every frame, and the scrollbar's listener writes its
 * value back. The scrollbar is shown only when the items are taller than the scroll view.
 */
using System.Collections.Generic;
using LabModel_2_0_0;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using TestPoint;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class TestPointWnd : VLabWndBase
    {
        List<string> TitleList = new List<string>
        {
            "实验目的", "实验原理", "实验误差", "注意事项"
        };

        public GameObject itemPrefab;

        [HideInInspector] public Button btnClose;
        [HideInInspector] public List<TestPointItem> listItem = new List<TestPointItem>();
        [HideInInspector] public Scrollbar scrollbar;
        [HideInInspector] public VerticalLayoutGroup itemParent;
        [HideInInspector] public ScrollRect scrollRect;
        public RightToolBarWnd rightToolBarWnd;
        private List<TestPointData> testpoints;

        private void Start()
        {
            var tran = transform.Find("Title/BtnClose");
            btnClose = tran.gameObject.GetComponent<Button>();
            // The controls are looked up by fixed paths under this window, so renaming those
            // children in the prefab breaks Start.
            btnClose.onClick.AddListener(onClickBtnClose);
            scrollbar = transform.Find("Scrollbar").gameObject.GetComponent<Scrollbar>();
            scrollbar.onValueChanged.AddListener(onValueChangedScrollbar);
            scrollRect = transform.Find("Scroll View").gameObject.GetComponent<ScrollRect>();
            itemParent = transform.Find("Scroll View/Viewport/Content").gameObject.GetComponent<VerticalLayoutGroup>();
            destroyAllChild();
            initStepsWndItems();
        }


        void Update()
        {
            scrollbar.value = scrollRect.verticalNormalizedPosition;
        }

        private void onClickBtnClose()
        {
            // Besides closing, it turns off the matching toggle on the right toolbar if one was
            // assigned, then passes an event id to NDDataHelper.
            VLabUIComponent.Instance.CloseWnd<TestPointWnd>();
            if (rightToolBarWnd != null)
            {
                rightToolBarWnd.CloseTog(RightPanelTogType.PointTogType);
            }

            NDDataHelper.AddEvent("playbackmode001008003001");
        }

        private void onValueChangedScrollbar(float value)
        {
            scrollRect.verticalNormalizedPosition = value;
        }

        private void destroyAllChild()
        {
            listItem.Clear();
            while (itemParent.transform.childCount > 0)
            {
                Transform t = itemParent.transform.GetChild(0);
                GameObject.DestroyImmediate(t.gameObject);
            }
        }

        void initStepsWndItems()
        {
            var testPointModel = Singleton<LabModelInstance>.Instance.sceneModelInstance.teachInfoModelInstance.data;
            testpoints = testPointModel.listTeachInfoData;
            //delete empty item
            for (int i = testpoints.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so that RemoveAt leaves the indices of the entries not
                // yet checked unchanged; an entry is dropped only when it has neither contents nor
                // images.
                var testPointData = testpoints[i];
                if (testPointData.contents == null || testPointData.contents.Count <= 0)
                {
                    if (testPointData.images == null || testPointData.images.Count <= 0)
                    {
                        testpoints.RemoveAt(i);
                    }
                }
            }

            for (int j = 0; j < testpoints.Count; j++)
            {
                GameObject go = Instantiate(itemPrefab);
                go.transform.SetParent(itemParent.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;

                var item = go.GetComponent<TestPointItem>();
                item.UpdateData(this, testpoints, j, itemParent.spacing);

                listItem.Add(item);
            }

            // The scrollbar's visibility is decided after all items exist; the scroll position is
            // then set to 1, which is the top of the list.
            updateScrollbar();
            scrollRect.verticalNormalizedPosition = 1;
        }

        void updateScrollbar()
        {
            // The layout is rebuilt at once so that preferredHeight includes the items added in
            // this frame before it is compared with the viewport height.
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemParent.transform as RectTransform);
            if (itemParent.preferredHeight > (scrollRect.transform as RectTransform).rect.height)
            {
                scrollbar.gameObject.SetActive(true);
            }
            else
            {
                scrollbar.gameObject.SetActive(false);
            }
        }
    }
}
