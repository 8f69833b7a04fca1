/*
 * Holds a named variable whose value is stored as a string and read back as a bool or an int
 * according to its type; FromJson and ToJsonObject move name, type and value through a Hashtable
 * under the short keys n, t and v.
 */
using System;

public class ExpressionVariable : JsonInterface
{
    public enum Type
    {
        INT = 1,
        /// <summary>
        /// Takes the value 2, following INT = 1.
        /// </summary>
        BOOL
    }

    public string name;

    public string value;

    public ExpressionVariable.Type type = ExpressionVariable.Type.BOOL;

    public ExpressionVariable()
    {
    }

    /// <summary>
    /// Parses by type: BOOL with "true" gives true, INT with "12" gives 12; an unparsable value, or
    /// a type that is neither, logs the name and returns null.
    /// </summary>
    public object GetValue()
    {
        if (this.type == ExpressionVariable.Type.BOOL)
        {
            bool result;
            if (bool.TryParse(this.value, out result))
            {
                return result;
            }
        }
        else
        {
            int num;
            if (this.type == ExpressionVariable.Type.INT && int.TryParse(this.value, out num))
            {
                return num;
            }
        }
        DebugUtils.Log("Wrong variable '" + this.name + "' value");
        return null;
    }

    public override void FromJson(System.Collections.Hashtable json)
    {
        if (json.Contains("n"))
        {
            this.name = (string)json["n"];
        }
        if (json.Contains("t"))
        {
            this.type = (ExpressionVariable.Type)((int)json["t"]);
        }
        if (json.Contains("v"))
        {
            this.value = (string)json["v"];
        }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        json["n"] = this.name;
        // Stores the enum value itself under t, not a plain int.
        json["t"] = this.type;
        json["v"] = this.value;
    }
}
