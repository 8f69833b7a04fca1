/*
 * Holds the pregame and per-round times under keys "t1" and "t2"; a missing key keeps the current
 * value, 0 on a fresh object.
 */
using System.Collections;

public class GameSetup : JsonInterface {
	public int timePregame = 0;
	public int timePerRound = 0;
	
	public GameSetup() { }
	public GameSetup(Hashtable json) : base(json) { }
	public override void FromJson (Hashtable json) {
		if (json.Contains("t1")) timePregame = (int)json["t1"];
		if (json.Contains("t2")) timePerRound = (int)json["t2"];
	}
	
	public override void ToJsonObject (Hashtable json) {
		json["t1"] = timePregame;
		json["t2"] = timePerRound;
	}
}
