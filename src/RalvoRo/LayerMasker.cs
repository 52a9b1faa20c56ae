namespace RalvoRo
{
    /// <summary>
    /// The layers of the scene: lab objects, and the 3D models shown in the intro window.
    /// </summary>
    public static class LayerMasker
    {
        public const int LabObjectLayer = 8;
        public const int Model3DLayer = 9;
    }
}
