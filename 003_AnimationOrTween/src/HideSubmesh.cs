/// <summary>
/// Unit event action that removes the effect named submeshName from the unit, passing true as the
/// second argument, and stores the name under the "sn" JSON key.
/// </summary>
public class HideSubmesh : UnitEventAction
{
    public string submeshName;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);
        unit.RemoveEffect(submeshName, true);
    }

    public override void FromJson(System.Collections.Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains("sn")) { submeshName = (string)json["sn"]; }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        base.ToJsonObject(json);

        json["sn"] = submeshName;
    }
}
