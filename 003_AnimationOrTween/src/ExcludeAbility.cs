/*
 * Holds an on flag and an id string that round-trip through a Hashtable under the keys "o" and
 * "i". ToJsonObject writes only the fields that differ from DEFAULT, and FromJson keeps current
 * values for absent keys.
 */
using System.Collections;

public class ExcludeAbility : JsonInterface
{
    public static readonly ExcludeAbility DEFAULT = new ExcludeAbility();

    public bool on = false;
    public string id = string.Empty;

    public ExcludeAbility Clone()
    {
        ExcludeAbility clone = new ExcludeAbility();
        clone.on = on;
        clone.id = id;
        return clone;
    }

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("o")) {
            on = (bool)json["o"];
        }
        if (json.Contains("i")) {
            id = (string)json["i"];
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        if (on != DEFAULT.on) {
            json["o"] = on;
        }
        if (id != DEFAULT.id) {
            json["i"] = id;
        }
    }    
}
