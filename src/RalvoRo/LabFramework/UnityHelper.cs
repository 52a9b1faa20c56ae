using System.IO;
using UnityEngine;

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
    }
}
