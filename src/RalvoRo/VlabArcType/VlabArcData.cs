namespace RalvoRo.VlabArcType
{
    public enum ObjType
    {
        Liquid,
        Solid
    }

    /// <summary>
    /// An amount poured into the receiving vessel: ml of a liquid or g of a solid.
    /// </summary>
    public class VlabArcData
    {
        public ObjType objType;
        public float count;
    }
}
