using PriviZo.FlyingText3D;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// A text of a page of the steps or key-points panel, drawn as 3D text from the item's top left.
    /// </summary>
    public class LabTxt3DContentItem : MonoBehaviour
    {
        [SerializeField]
        float _fontSize = 20;

        /// <summary>
        /// Makes the 3D text of the content, wrapped at the width, in place of the one shown before.
        /// </summary>
        public void SetContent(string content, float width)
        {
            U3DUtil.DestroyAllChild(gameObject, true);
            GameObject text = FlyingText.GetObject(content, _fontSize, width);
            text.transform.SetParent(transform, false);
        }
    }
}
