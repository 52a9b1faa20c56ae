using System.Collections;
using RalvoRo.LabFramework;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public static class UGUIUtil
    {
        public static void SetImageAlpha(Image image, float alpha)
        {
            Color c = image.color;
            c.a = alpha;
            image.color = c;
        }

        /// <summary>
        /// Keeps a UI object over a scene object, as seen by the camera of the type, plus an offset.
        /// </summary>
        public static void SetUIPos(GameObject align, GameObject ui, Vector2 offset, LabCameraType cameraType)
        {
            Camera cam = LabCameraMgr.Instance.GetCamera(cameraType).CameraObject;
            UIUtil.SetUIPos(ui, cam.WorldToScreenPoint(align.transform.position), offset);
        }

        /// <summary>
        /// Runs a value from one x to another over the time, sending it each frame to the GameObject's
        /// method of that name.
        /// </summary>
        public static void TweenRectTransformPosX(GameObject go, float from, float to, float time, string onUpdate)
        {
            Scheduler.Instance.StartCoroutine(Tween(go, from, to, time, onUpdate));
        }

        private static IEnumerator Tween(GameObject go, float from, float to, float time, string onUpdate)
        {
            for (float t = 0; t < time; t += Time.deltaTime)
            {
                if (go == null)
                {
                    yield break;
                }
                go.SendMessage(onUpdate, Mathf.Lerp(from, to, t / time), SendMessageOptions.DontRequireReceiver);
                yield return null;
            }
            if (go != null)
            {
                go.SendMessage(onUpdate, to, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
