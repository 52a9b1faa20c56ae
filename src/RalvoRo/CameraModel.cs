namespace RalvoRo
{
    /// <summary>
    /// The scene camera's saved view; isValid says whether one was saved.
    /// </summary>
    public class CameraModel
    {
        public bool isValid;
        public float posX;
        public float posY;
        public float posZ;
        public float eulerAngleX;
        public float eulerAngleY;
        public float eulerAngleZ;
        public float distance;
        public float fieldOfView;
    }
}
