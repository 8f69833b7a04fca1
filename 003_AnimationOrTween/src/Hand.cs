/*
 * Holds a player's deck and maps it to and from a Hashtable under the key "d". On reading, the
 * nested table becomes a DeckDataJson through toObject; a missing key leaves the deck unchanged.
 */
using UnityEngine;
using System.Collections;
using System;

public class Hand : JsonInterface
{
    public DeckDataJson deck;

    public Hand() : base()
    {
    }

    public Hand(Hashtable obj)
        : base(obj)
    {
    }


    public override void FromJson(Hashtable json)
    {
        if(json.Contains("d"))
        deck = ((Hashtable)json["d"]).toObject<DeckDataJson>();
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["d"] = deck;
    }
}
