using RalvoRo.UI;

namespace RalvoRo
{
    /// <summary>
    /// The optics display settings panel, opened above the lighting button of the bottom menu: the
    /// angle, reflected ray and light path displays that the lab offers.
    /// </summary>
    public class LightUISetting : VLabWndBase
    {
        protected override void InitWnd()
        {
            PlayerSettingWnd.InitClassifyMenus(transform, 6, 7, 8);
        }
    }
}
