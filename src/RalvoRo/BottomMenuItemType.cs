namespace RalvoRo
{
    /// <summary>
    /// What a button of the bottom menu stands for: a discipline's settings, time control or the
    /// motion trail.
    /// </summary>
    public enum BottomMenuItemType
    {
        Chemistry,
        Electromagnetism,
        Lighting,
        Mechanics,
        Time,
        Trajectory
    }
}
