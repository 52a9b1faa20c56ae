namespace RalvoRo.StandaLone
{
    /// <summary>
    /// The platform the equipment packages were published for.
    /// </summary>
    public enum StandaLoneType
    {
        AssetBundleAndroidNoETCSimulator
    }
}
