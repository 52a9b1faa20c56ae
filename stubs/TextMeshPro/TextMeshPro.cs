// Stand-in for the TextMeshPro package: its UI text component.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Text
    {
    }
}
