using System.Collections.Generic;
using UnityEngine;

namespace OldLabData
{
    public enum ContentType
    {
        Text,
        Image
    }

    /// <summary>
    /// A titled section of the lab's introduction in the older form: pages, each a list of texts
    /// and images placed on the page.
    /// </summary>
    public class LabParticleIntroduceData
    {
        public string Title;
        public List<List<LabParticleContentData>> ContentDataList = new List<List<LabParticleContentData>>();
    }

    /// <summary>
    /// A text, or an image by its name under the lab's resource folder, and where it sits.
    /// </summary>
    public class LabParticleContentData
    {
        public ContentType type;
        public string ContentText;
        public Transform2D transform2D = new Transform2D();
    }

    /// <summary>
    /// A place on the page: the anchored position and the size.
    /// </summary>
    public class Transform2D
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public void ResetTransformInfo(RectTransform rectTransform)
        {
            rectTransform.anchoredPosition = new Vector2(x, y);
            rectTransform.sizeDelta = GetSize();
        }

        public Vector2 GetSize()
        {
            return new Vector2(width, height);
        }
    }
}
