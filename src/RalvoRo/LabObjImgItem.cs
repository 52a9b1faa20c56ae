/*
 * Loads a sprite from "LabObjIntro" and shrinks it to fit a given width, keeping its aspect ratio.
 */
using RalvoRo.LabFramework;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabObjImgItem : MonoBehaviour
    {
        [SerializeField]
        private Image _image;

        public void LoadImage(string imageName, float width)
        {
            if (_image != null && !string.IsNullOrEmpty(imageName))
            {
                _image.sprite = UnityHelper.LoadUISprite(imageName, "LabObjIntro");
                _image.SetNativeSize();
                // Example: a native size of 800x400 gives scale 2, and a width of 500 resizes it
                // to 500x250. Images no wider than width keep their native size.
                float scale = _image.rectTransform.rect.width / _image.rectTransform.rect.height;

                if (_image.rectTransform.rect.width > width)
                {
                    _image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    _image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, width / scale);
                }
            }
        }
    }
}
