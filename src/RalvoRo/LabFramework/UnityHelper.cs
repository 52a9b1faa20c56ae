using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo.LabFramework
{
    public static class UnityHelper
    {
        /// <summary>
        /// A UI sprite of the folder under Resources/UITextures.
        /// </summary>
        public static Sprite LoadUISprite(string name, string folder)
        {
            return Resources.Load<Sprite>("UITextures/" + folder + "/" + name);
        }

        /// <summary>
        /// A sprite of the given size from an image file; null when the file is missing.
        /// </summary>
        public static Sprite LoadSpriteFromFile(string path, int width, int height)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            var texture = new Texture2D(width, height);
            texture.LoadImage(File.ReadAllBytes(path));
            return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Shows a package's picture, &lt;name&gt;.png in its downloaded folder, on the next frame, then tells onLoaded;
        /// a missing file leaves the image as it was.
        /// </summary>
        public static void LoadImageByFile(this Image image, string name, Action<Image> onLoaded = null)
        {
            Scheduler.Instance.StartCoroutine(LoadImage(image, ConstantData.LabObjDownLoadPath + "/" + name + LabConstants.PublishStandalone + "/" + name + ".png", onLoaded));
        }

        private static IEnumerator LoadImage(Image image, string path, Action<Image> onLoaded)
        {
            yield return null;
            if (image == null || !File.Exists(path))
            {
                yield break;
            }
            image.sprite = Image2Sprite.LoadNewSprite(path);
            if (onLoaded != null)
            {
                onLoaded(image);
            }
        }
    }
}
