using System;

namespace RalvoRo.UI
{
    /// <summary>
    /// A window's group and model; a window without it is Normal in both.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class VLabWndAttribute : Attribute
    {
        public WndGroupType GroupType { get; private set; }
        public WndModelType ModelType { get; private set; }

        public VLabWndAttribute(WndGroupType groupType, WndModelType modelType = WndModelType.Normal)
        {
            GroupType = groupType;
            ModelType = modelType;
        }
    }
}
