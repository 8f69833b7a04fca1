/*
 * Stores a deck's card records as an array under the key "c".
 */
using System;
using System.Collections;

public class DeckDataJson : JsonInterface
{
    public CardDataJson[] cardsData = null;

    public DeckDataJson()
    {

    }

    public DeckDataJson(Hashtable json) : base(json)
    {

    }

    public override void FromJson(Hashtable json)
    {
        // Without "c", cardsData keeps its previous value.
        if (json.Contains("c"))
            cardsData = MiniJsonExtensions.toArray<CardDataJson>((ArrayList)json["c"]);
    }
    
    public override void ToJsonObject(Hashtable json)
    {
        // The array is written even when it is null.
        json["c"] = cardsData;
    }
}
