/*
 * A tag that shows text on a background whose width follows the text. It is placed on _alignGo
 * through UGUIUtil.SetUIPos, with a zero offset and the Normal camera, in Start and again every
 * frame. Start also moves it first among its siblings, so it is drawn beneath them.
 */
using RalvoRo.LabFramework;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabObjSerialNumItem : MonoBehaviour
    {
        [SerializeField]
        private Text _contentText;
        [SerializeField]
        private RectTransform _rect;
        // The object the tag follows, set in its view as the other fields are.
        [SerializeField]
        private GameObject _alignGo;
        private GameObject _go;
        
        public void SetText(string str)
        {
            _contentText.text = str;
            if(_rect!=null){
                // The background is 60 wider than the text's preferred width.
                _rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _contentText.preferredWidth+60);}

		}

		void Start ()
        {
            _go = this.gameObject;
            UGUIUtil.SetUIPos(_alignGo, _go, new Vector2(0, 0), LabCameraType.Normal);
            transform.SetAsFirstSibling();

        }

		void Update ()
        {
            UGUIUtil.SetUIPos(_alignGo, _go, new Vector2(0, 0), LabCameraType.Normal);
        }
    }
}
