/*
 * A name and value row with a helper button that is hidden at Awake and has an empty click
 * handler. InitWidth measures the row from the current texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabElementSetNameItem : MonoBehaviour
    {
        [SerializeField]
        private Text _paraName;
        [SerializeField]
        private Text _para;
        [SerializeField]
        private Button _helperBtn;

        [SerializeField]
        private Color _color;

        private float _width;

        private int _labObjType;
        public float Width
        {
            get { return _width; }
        }

        public int LabObjType
        {
            set { _labObjType = value; }
            get { return _labObjType; }
        }

        public void Awake()
        {
            _helperBtn.gameObject.SetActive(false);
            _helperBtn.onClick.AddListener(OnParaBtnClick);
        }

        public void OnParaBtnClick()
        {
        }

        public float InitWidth()
        {
            // For example, a name width of 80 and a value preferred width of 50 give 80 + 50 + 26
            // + 12 = 168.
            _width = _paraName.GetComponent<RectTransform>().sizeDelta.x + _para.preferredWidth + 26 + 12;
            return _width;
        }

        public void SetName(string name, string para)
        {
            _paraName.text = name;
            _para.text = para;
        }

        public void SetColor()
        {
            // Only the value text is recoloured, and nothing here restores it.
            _para.color = _color;
        }
    }
}
