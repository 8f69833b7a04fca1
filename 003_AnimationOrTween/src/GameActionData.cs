/*
 * Serialisable record of one action: a type UID, a card UID, source and destination points and two
 * tile ints, written under one-letter JSON keys and read back from the same keys. Clone copies
 * each field into a new instance.
 */
using UnityEngine;
using System.Collections;


public class GameActionData : JsonInterface
{
    public static int UNDO_ACTION_UID = 91;
    public static int SUBMIT_MESSAGE_UID = 92;
    public static int UNITINFO_ACTION_UID = 93;  

    //action parameters

    public int UID;

    public int cardUID;
    public Point from;
    public Point to;
    public int tile;
    public int tile2;


        

    public GameActionData() : base() { }

    public GameActionData(System.Collections.Hashtable val) : base(val) { }

    public GameActionData Clone()
    {
        GameActionData cloned = new GameActionData();
        cloned.UID = UID;
        cloned.cardUID = cardUID;
        cloned.from = from;
        cloned.to = to;
        cloned.tile = tile;
        cloned.tile2 = tile2;
        return cloned;
    }

	public override void FromJson(System.Collections.Hashtable json)
	{
        // Each key is optional; a missing key leaves its field unchanged, so reading into an
        // existing instance overwrites only what the JSON holds.
        if (json.Contains("t"))
        {
            // The direct int cast needs the parser to have produced a boxed int for this key.
            UID = (int)json["t"];
        }
        if (json.Contains("c"))
        {
            cardUID = (int)json["c"];
        }
        if (json.Contains("s"))
        {
            from = ((System.Collections.Hashtable)json["s"]).toObject<Point>();
        }
        if (json.Contains("d"))
        {
            to = ((System.Collections.Hashtable)json["d"]).toObject<Point>();
        }
        if (json.Contains("a"))
        {
            tile = (int)json["a"];
        }
        if (json.Contains("b"))
        {
            tile2 = (int)json["b"];
        }
    }

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
        // Every field is written, under the same keys that FromJson reads.
        json["t"] = UID;
        json["c"] = cardUID;
        json["s"] = from;
        json["d"] = to;
        json["a"] = tile;
        json["b"] = tile2;
    }
}
