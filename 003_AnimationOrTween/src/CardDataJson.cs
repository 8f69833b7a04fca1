/*
 * Converts a card's state and update number to and from a hashtable under the short keys "s" and
 * "u", with an optional nested card record under "cardData".
 */
using System;
using System.Collections;

public class CardDataJson : JsonInterface
{
    public Card.CardState state;
    public int updateNumber;
    /// <summary>A deck entry's saved card state (Deck keeps id + cardData per card).</summary>
    public CardDataJson cardData;

	public CardDataJson()
	{

	}

	public CardDataJson(int updateNumber, Card.CardState state)
	{
		this.updateNumber = updateNumber;
		this.state = state;
	}

    public override void FromJson(Hashtable json)
    {
        // If a key is missing, the matching field keeps its current value.
        if (json.Contains("s"))
            state = (Card.CardState)((int)json["s"]);

        if (json.Contains("u"))
            updateNumber = (int)json["u"];

        if (json.Contains("cardData"))
            cardData = ((Hashtable)json["cardData"]).toObject<CardDataJson>();
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["s"] = state;
        json["u"] = updateNumber;
        // The nested record is written only when it is set, which matches the Contains check in
        // FromJson.
        if (cardData != null)
            json["cardData"] = cardData;
    }
}
