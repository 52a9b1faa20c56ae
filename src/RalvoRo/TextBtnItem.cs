using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A text button whose caption turns grey while it is disabled.
    /// </summary>
    public class TextBtnItem : MonoBehaviour
    {
        [SerializeField]
        private Text _text;
        [SerializeField]
        private Color _normalColor = Color.white;
        [SerializeField]
        private Color _disColor = Color.grey;

        public void SetDisColor(bool isDis)
        {
            _text.color = isDis ? _disColor : _normalColor;
        }
    }
}
