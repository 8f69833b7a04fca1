/*
 * Holds one tutorial turn's actions, read from and written to the "aa" key.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialTurn : JsonInterface
{
    public TutorialAction[] Actions;

    public override void FromJson(System.Collections.Hashtable json)
    {
        // Without "aa", Actions keeps its previous value, possibly null.
        if (json.Contains("aa")) { Actions = ((ArrayList)json["aa"]).toArray<TutorialAction>(); }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        json["aa"] = Actions;
    }
}
