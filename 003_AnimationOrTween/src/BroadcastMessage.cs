/// <summary>
/// Unit event action that, when invoked, sends the message named by messageName to the unit with
/// targetUnit as its argument, or logs an error if the name is null or empty; the name is stored
/// under the "mn" JSON key.
/// </summary>
public class BroadcastMessage : UnitEventAction
{

    public string messageName;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);

        if (!string.IsNullOrEmpty(messageName))
        {
            unit.SendMessage(messageName, targetUnit);
        }
        else
        {
            DebugUtils.LogError("BroadcastMessage: message name cannot be empty.");
        }
    }

    public override void FromJson(System.Collections.Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains("mn")) { messageName = (string)json["mn"]; }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        base.ToJsonObject(json);

        json["mn"] = messageName;
    }
}
