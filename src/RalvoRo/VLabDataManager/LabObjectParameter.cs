using RalvoRo.VLabElement;

namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// An element's parameters: its name and type, whether it works and may be deleted, its value
    /// parameters and its operations.
    /// </summary>
    public class LabObjectParameter
    {
        public string LabObjectName;
        public string LabObjectType;
        public bool LabObjectState = true;
        public bool CanDelete;
        public ValuePara[] ValueParas;
        public OperatePara[] OperateParas;
    }

    /// <summary>
    /// A node a wire is linked to: the node's entity id and the path of the wire's end under the
    /// wire object.
    /// </summary>
    public class LineNodeData
    {
        public string id;
        public string path;
    }
}
