/*
 * Loads an image file under the resource save path into ImageContent and hides its own GameObject
 * when no sprite could be made.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.

namespace RalvoRo
{
    public class LabImageContentItem : MonoBehaviour
    {
        public Image ImageContent;
        public void SetImage(string filePath)
        {
            // filePath is appended directly, so it must carry any separator the save path lacks.
            string imgPath = RaldeDor.GetResourceSavePath() + filePath;
            Sprite sprite = Image2Sprite.LoadNewSprite(imgPath, 100);
            ImageContent.sprite = sprite;
            if (sprite == null)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
