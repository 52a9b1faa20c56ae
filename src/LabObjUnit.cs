using RalvoRo;

/// <summary>
/// One kind of equipment in the catalogue, as its package describes it.
/// </summary>
public class LabObjUnit
{
    public int type;
    public string Name;
    public string ResourceName;
    public string Introduce;
    public string LuaAgent;
    public string NumberName;
    public bool IsDrug;
    public DrugData DrugInfo;
}
