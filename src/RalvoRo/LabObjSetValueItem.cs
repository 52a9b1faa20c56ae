/*
 * Fills a value label and a suffix label from the base class's _Para, read as LabelValuePara, and
 * _PostName. It then widens each label to its preferred width plus 10. The base class decides when
 * InitValue runs.
 */
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabObjSetValueItem : LabElementSetBaseItem
    {

        [SerializeField]
        private Text _value;

        [SerializeField]
        private Text _postName;

        protected override void InitValue()
        {
            _value.text =  (_Para as LabelValuePara).DisplayValue;
            _postName.text = _PostName;
            _value.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,(float)_value.preferredWidth+10);
            _postName.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)_postName.preferredWidth+10);
        }

    }



}
