/*
 * The two kinds of application the lab runs as.
 */
namespace RalvoRo.LabFramework
{
    public enum ApplicationType
    {
        Desktop,
        Simulate
    }
}
