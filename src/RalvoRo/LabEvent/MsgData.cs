using UnityEngine;

namespace RalvoRo.LabEvent
{
    /// <summary>
    /// A lab action on an object: its id, the screen point and, for drags, the phase ("Moving", "EndMove").
    /// </summary>
    public class LabObjectActionData
    {
        public string id;
        public Vector3 screenPos;
        public string type;
    }

    /// <summary>
    /// A user operation on the stage: the action ("Click", "Move", "PointEnter", ...), its flag and the object path.
    /// </summary>
    public class LabObjectTypeData
    {
        public string actType;
        public string flag;
        public string path;
    }

    /// <summary>
    /// A lab object made in the scene: its entity id and the guid of its data.
    /// </summary>
    public class LabObjectId
    {
        public string entityID;
        public string guid;
    }

    /// <summary>
    /// A change of one lab object's data, by its entity id.
    /// </summary>
    public class LabObjectInfoData
    {
        public string id;
    }

    public class LabObjectReadingData : LabObjectInfoData
    {
        public string readingText;
    }

    public class LabObjectBoolData : LabObjectInfoData
    {
        public bool isTrue;
    }

    /// <summary>
    /// Whether a lab object can now be observed.
    /// </summary>
    public class IsCanObserveChange
    {
        public string entityId;
        public bool isCanObserve;
    }
}
