using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo.UI
{
    /// <summary>
    /// Shows how far the download of the lab's equipment packages has come.
    /// </summary>
    [VLabWnd(WndGroupType.Remind)]
    public class LabObjUpdateProgressWnd : VLabWndBase
    {
        public static LabObjUpdateProgressWnd Instance;

        [SerializeField]
        private Image _fill;
        [SerializeField]
        private Text _text;

        void Awake()
        {
            Instance = this;
        }

        public void SetProgress(float progress)
        {
            _fill.fillAmount = progress;
            _text.text = Mathf.RoundToInt(progress * 100) + "%";
        }
    }
}
