/*
 * Unit event action that packs its fields into an EffectData and starts it through the unit's
 * EffectManager. Each field is stored under a short JSON key, and a key missing on load leaves its
 * field unchanged, so a new instance keeps an empty prefab path and socket and a duration of
 * float.MaxValue.
 */
using System.Collections;
using UnityEngine;

public class PlayEffect : UnitEventAction
{

    public string effectName;
    public bool localCoordinates;
    public float delay;
    public bool immortal;
    public string prefabPath = string.Empty;
    public string socket = string.Empty;
    /// <summary>
    /// float.MaxValue is the duration used when JSON gives no "dr".
    /// </summary>
    public float duration = float.MaxValue;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);

        // A new EffectData is built on each invocation, so a change to these fields affects only
        // later invocations.
        EffectData effectData = new EffectData();
        effectData.name = effectName;
        effectData.prefabPath = prefabPath;
        effectData.socket = socket;
        effectData.delay = delay;
        effectData.duration = duration;
        effectData.isLocal = localCoordinates;
        effectData.immortal = immortal;
        unit.EffectManager.StartEffect(effectData);
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains("en")) { effectName = (string)json["en"]; }
        if (json.Contains("pp")) { prefabPath = (string)json["pp"]; }
        if (json.Contains("il")) { localCoordinates = (bool)json["il"]; }
        if (json.Contains("s")) { socket = (string)json["s"]; }
        if (json.Contains("dl")) { delay = json.GetFloat("dl"); }
        if (json.Contains("dr")) { duration = json.GetFloat("dr"); }
        if (json.Contains("im")) { immortal = (bool)json["im"]; }
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

        json["en"] = effectName;
        json["pp"] = prefabPath;
        json["il"] = localCoordinates;
        json["s"] = socket;
        json["dl"] = delay;
        json["dr"] = duration;
        json["im"] = immortal;
    }
}
