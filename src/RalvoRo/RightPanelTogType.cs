namespace RalvoRo
{
    /// <summary>
    /// The panels of the right toolbar, one a toggle.
    /// </summary>
    public enum RightPanelTogType
    {
        EquipTogType,
        StepTogType,
        PointTogType,
        DataTogType
    }
}
