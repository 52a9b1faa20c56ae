using System.Collections;
using LitJson;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A lab object's number and reading, kept beside the object on the screen. One opens for each
    /// object, with its LabObjectId.
    /// </summary>
    [VLabWnd(WndGroupType.World, WndModelType.UI_Model_Auto)]
    public class LabObjShowReadingItem : VLabWndBase
    {
        private const float FadeTime = 0.3f;

        [SerializeField]
        private Text _numberText;
        [SerializeField]
        private Text _readingText;
        [SerializeField]
        private Vector2 _offset;

        private string _guid;
        private GameObject _target;

        protected override void OnRefresh(object wndData)
        {
            LabObjectId data = wndData as LabObjectId;
            if (data == null)
            {
                return;
            }
            _guid = data.guid;
            JsonData json = LabObjectManager.Instance.GetLabObjJsonDataByID(_guid);
            _numberText.text = json != null && json.ContainsKey("NumberText") ? json["NumberText"].ToString() : string.Empty;
            ResetItemPos();
        }

        public void SetReadingActive(bool isActive)
        {
            _readingText.gameObject.SetActive(isActive);
        }

        public void SetNumberTextActive(bool isActive)
        {
            _numberText.gameObject.SetActive(isActive);
        }

        public void UpdateReading(string reading, bool isShow)
        {
            _readingText.text = reading;
            SetReadingActive(isShow);
        }

        /// <summary>
        /// Back after a drag: at the object's new place, the number and reading fade in as the
        /// settings show them.
        /// </summary>
        public void FadeInItem()
        {
            SetItemPos();
            SetReadingActive(LabModelInstance.Instance.settingModelInstance.XianShiDuShu);
            SetNumberTextActive(LabModelInstance.Instance.settingModelInstance.XianShiXuHao);
            StopAllCoroutines();
            StartCoroutine(FadeIn());
        }

        public void SetItemPos()
        {
            if (_target != null)
            {
                UGUIUtil.SetUIPos(_target, gameObject, _offset, LabCameraType.Main);
            }
        }

        /// <summary>
        /// Finds the object again by its guid, as it may have been made anew, and goes beside it.
        /// </summary>
        public void ResetItemPos()
        {
            _target = LabObjectManager.Instance.GetLabObjGoByID(_guid);
            SetItemPos();
        }

        private IEnumerator FadeIn()
        {
            for (float t = 0; t < FadeTime; t += Time.deltaTime)
            {
                SetAlpha(t / FadeTime);
                yield return null;
            }
            SetAlpha(1);
        }

        private void SetAlpha(float alpha)
        {
            foreach (Text text in new[] { _numberText, _readingText })
            {
                Color color = text.color;
                color.a = alpha;
                text.color = color;
            }
        }
    }
}
