/*
 * Fills one Text component; content and font look are set by separate calls, so either can change
 * without the other.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A paragraph of an equipment intro page.
    /// </summary>
    public class LabObjTextItem : MonoBehaviour
    {
        [SerializeField]
        private Text _text;

        public void SetTextContent(string content)
        {
            _text.text = content;
        }

        /// <summary>
        /// Leaves the text itself as SetTextContent last set it.
        /// </summary>
        public void SetText(int fontSize, FontStyle fontStyle)
        {
            _text.fontSize = fontSize;
            _text.fontStyle = fontStyle;
        }
    }
}
