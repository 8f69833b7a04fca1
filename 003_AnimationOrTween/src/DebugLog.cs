/// <summary>
/// Unit event action that writes its message to the debug log when invoked, skips null or empty
/// messages, and stores the message under the "m" JSON key.
/// </summary>
public class DebugLog : UnitEventAction
{
    public string message;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);
        if (!string.IsNullOrEmpty(message))
        {
            DebugUtils.Log(message);
        }
    }

    public override void FromJson(System.Collections.Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains("m")) { message = (string)json["m"]; }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        base.ToJsonObject(json);

        json["m"] = message;
    }
}
