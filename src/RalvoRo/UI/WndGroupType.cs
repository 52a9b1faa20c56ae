namespace RalvoRo.UI
{
    /// <summary>
    /// The group root a window sits under; a later group is drawn over an earlier one.
    /// </summary>
    public enum WndGroupType
    {
        UI3D,
        World,
        Normal,
        InLab,
        Common,
        UI,
        LabEquipment_General,
        NdpRoot,
        Calculation,
        LabOp,
        Menu,
        Com_Common,
        Remind
    }
}
