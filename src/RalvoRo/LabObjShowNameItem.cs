/*
 * A window item that takes the lab name as its own object name and sizes itself to the text. Width
 * is capped by a given limit, and height is the text's preferred height plus 10.
 */
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    [VLabWnd(WndGroupType.Normal, WndModelType.Type_DontDestory)]
    public class LabObjShowNameItem : VLabWndBase
    {
        [SerializeField]
        private Text _text;
        public void SetData(string labName, float _width)
        {
            this.name = labName;
            _text.text = labName.ToString();
            float TextWidth = _text.preferredWidth; 
            // Example with _width 200: text 250 wide gives a text rect of 190 and an item of 200;
            // text 100 wide gives 128 for both.
            _text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, TextWidth > _width ? _width - 10 : TextWidth+28);
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, TextWidth > _width ? _width : TextWidth+28);
            float textHight= _text.preferredHeight;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textHight+10);
        }
    }
}
