using Autofac;
using LitJson;

namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// What the elements' data says about observing them: the "ObserveCamera" of an element's
    /// JSON gives the path of its observe camera under the element, the camera's size, near and
    /// far planes, and whether it can be observed now.
    /// </summary>
    [Register(Singleton = true)]
    public class VLabObjectData
    {
        public bool GetElementIsSupportObserveCamera(string id)
        {
            return ObserveCamera(id) != null;
        }

        public bool GetIsCanObserve(string id)
        {
            JsonData canObserve = ParaDataManager.Member(ObserveCamera(id), "IsCanObserve");
            return canObserve != null && (bool)canObserve;
        }

        public string GetObserveCameraObjectPath(string id)
        {
            JsonData path = ParaDataManager.Member(ObserveCamera(id), "Path");
            return path != null ? path.ToString() : null;
        }

        public float GetObserveCameraSize(string id)
        {
            return Number(id, "Size");
        }

        public float GetObserveCameraNear(string id)
        {
            return Number(id, "Near");
        }

        public float GetObserveCameraFar(string id)
        {
            return Number(id, "Far");
        }

        private static JsonData ObserveCamera(string id)
        {
            return ParaDataManager.Member(ParaDataManager.GetLabObjJsonData(id), "ObserveCamera");
        }

        private static float Number(string id, string key)
        {
            JsonData number = ParaDataManager.Member(ObserveCamera(id), key);
            return number != null ? (float)(number.IsInt ? (int)number : (double)number) : 0f;
        }
    }
}
