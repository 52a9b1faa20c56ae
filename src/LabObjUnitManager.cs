using System.Collections.Generic;

/// <summary>
/// The equipment catalogue: the units by their type.
/// </summary>
public class LabObjUnitManager
{
    private readonly Dictionary<int, LabObjUnit> m_Units = new Dictionary<int, LabObjUnit>();

    public LabObjUnit FindObjUnit(int type)
    {
        LabObjUnit unit;
        m_Units.TryGetValue(type, out unit);
        return unit;
    }

    /// <summary>
    /// The unit of the package with that resource name, or null.
    /// </summary>
    public LabObjUnit FindObjUnit(string resourceName)
    {
        foreach (LabObjUnit unit in m_Units.Values)
        {
            if (unit.ResourceName == resourceName)
            {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the unit, replacing one of the same type.
    /// </summary>
    public void AddObjUnit(LabObjUnit unit)
    {
        m_Units[unit.type] = unit;
    }

    public void Clear()
    {
        m_Units.Clear();
    }
}
