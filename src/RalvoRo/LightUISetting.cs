using RalvoRo.UI;

namespace RalvoRo
{
    /// <summary>
    /// The optics display settings panel, opened above the lighting button of the bottom menu.
    /// </summary>
    public class LightUISetting : VLabWndBase
    {
    }
}
