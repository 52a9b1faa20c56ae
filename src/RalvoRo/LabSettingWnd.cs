using RalvoRo.UI;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The display settings panel that the chemistry and the electromagnetism buttons of the bottom
    /// menu share; it shows the page of the discipline it was opened for.
    /// </summary>
    public class LabSettingWnd : VLabWndBase
    {
        [SerializeField]
        private GameObject _chemistryPage;
        [SerializeField]
        private GameObject _electromagnetismPage;

        public BottomMenuItemType WndType { get; private set; }

        public void Init(BottomMenuItemType type)
        {
            WndType = type;
            _chemistryPage.SetActive(type == BottomMenuItemType.Chemistry);
            _electromagnetismPage.SetActive(type == BottomMenuItemType.Electromagnetism);
        }
    }
}
