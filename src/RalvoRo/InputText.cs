using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// The text field of the equipment search: an input field whose text changes are heard through onValueChanged.
    /// </summary>
    public class InputText : InputField
    {
    }
}
