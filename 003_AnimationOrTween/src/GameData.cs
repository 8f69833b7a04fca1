/*
 * Holds one game's state and maps it to and from a Hashtable keyed by short codes. The state
 * covers names, turn number, player IDs and teams, both hands, the map, and the hot-seat fields.
 * FromJson reads only the keys that are present and leaves every other field at its current value.
 * ToJsonObject always writes all fifteen keys.
 */
using System;
using UnityEngine;
using System.Collections;

public class GameData : JsonInterface
{
    public int turnNumber;
    public Hand myHand;
    public Hand opponentHand;
    public Map map;

    public string gameName = "Player1";
    public string opponentName = "Player2";

    public bool isMultiplayer = true;

    public int myID = -1;
    public int opponentID = -1;

    public int player1Team = 1;
    public int player2Team = 1;

    /// <summary>Hot seat: whose turn it is (the first player's), the map UID, the players' card IDs.</summary>
    public bool isFirstPlayer = true;
    public int mapID;
    public int[] cardsIDFirstPlayer;
    public int[] cardsIDSecondPlayer;

    public GameData() : base()
    {
    }

    public GameData(Hashtable obj)
        : base(obj)
    {
    }

    public override void FromJson(Hashtable json)
    {
        // Each value is cast directly, so scalars must arrive as a boxed string, int or bool of
        // exactly that type; a boxed long or double fails the int unboxing with an
        // InvalidCastException.
        if (json.Contains("nm1"))
            gameName = (string)json["nm1"];
        if (json.Contains("nm2"))
            opponentName = (string)json["nm2"];

        // The server sends the turn number under the key "tn".
        if (json.Contains("tn"))
            turnNumber = (int)json["tn"];

        if (json.Contains("ic"))
            isMultiplayer = (bool)json["ic"];
        if (json.Contains("a1"))
            myID = (int)json["a1"];
        if (json.Contains("a2"))
            opponentID = (int)json["a2"];

        if (json.Contains("t1"))
            player1Team = (int)json["t1"];
        if (json.Contains("t2"))
            player2Team = (int)json["t2"];

        // Nested objects come in as Hashtables and are built with toObject<T>, so Hand and Map
        // parse themselves by their own FromJson.
        if (json.Contains("h1"))
            myHand = ((Hashtable)json["h1"]).toObject<Hand>();

        if (json.Contains("h2"))
            opponentHand = ((Hashtable)json["h2"]).toObject<Hand>();

        if (json.Contains("m"))
            map = ((Hashtable)json["m"]).toObject<Map>();
        if (json.Contains("fp"))
            isFirstPlayer = (bool)json["fp"];
        if (json.Contains("mid"))
            mapID = (int)json["mid"];
        // Card ID lists arrive as ArrayLists and are turned into int arrays by asArray<int>.
        if (json.Contains("c1"))
            cardsIDFirstPlayer = ((ArrayList)json["c1"]).asArray<int>();
        if (json.Contains("c2"))
            cardsIDSecondPlayer = ((ArrayList)json["c2"]).asArray<int>();
    }

    /// <summary>
    /// Writes every field even when it is null, and it stores the Hand, Map and int arrays as the
    /// objects themselves rather than converting them to Hashtables here.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["nm1"] = gameName;
        json["nm2"] = opponentName;

        json["tn"] = turnNumber;

        json["ic"] = isMultiplayer;
        json["a1"] = myID;
        json["a2"] = opponentID;

        json["t1"] = player1Team;
        json["t2"] = player2Team;

        json["h1"] = myHand;
        json["h2"] = opponentHand;
        json["m"] = map;
        json["fp"] = isFirstPlayer;
        json["mid"] = mapID;
        json["c1"] = cardsIDFirstPlayer;
        json["c2"] = cardsIDSecondPlayer;
    }
}
