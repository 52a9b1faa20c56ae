namespace RalvoRo.VLabElement
{
    public enum OperateParaType
    {
        Button,
        Toggle
    }

    /// <summary>
    /// An operation an element offers in its menu.
    /// </summary>
    public class OperatePara
    {
        public OperateParaType ParaType;
        public string ParaKey;
        public bool CanOperate;
    }

    public class ButtonOperatePara : OperatePara
    {
        public string DisplayName;
    }

    /// <summary>
    /// An on/off operation, named TrueName while on and FalseName while off.
    /// </summary>
    public class ToggleOperatePara : OperatePara
    {
        public bool ParaState;
        public string TrueName;
        public string FalseName;
    }
}
