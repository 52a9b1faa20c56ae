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

        protected override void InitWnd()
        {
            // The circuit and electromagnetism displays, and the chemistry ones, that the lab offers.
            PlayerSettingWnd.InitClassifyMenus(_electromagnetismPage.transform, 5, 9, 10, 11);
            PlayerSettingWnd.InitClassifyMenus(_chemistryPage.transform, 20, 21, 22, 23, 24, 25);
        }

        public void Init(BottomMenuItemType type)
        {
            WndType = type;
            _chemistryPage.SetActive(type == BottomMenuItemType.Chemistry);
            _electromagnetismPage.SetActive(type == BottomMenuItemType.Electromagnetism);
        }
    }
}
