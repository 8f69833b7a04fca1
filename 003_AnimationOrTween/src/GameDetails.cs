/*
 * Holds a game's setup timings and opponent profile, read from the nested "su" and "o" tables and
 * written back under the same keys.
 */
using System.Collections;

public class GameDetails : JsonInterface {
	public GameSetup setup;
	public PreferencesResponse opponent;
	
	public GameDetails() { }
	public GameDetails(Hashtable json) : base(json) { }
	public override void FromJson (Hashtable json) {
		if (json.Contains("su")) setup = ((Hashtable)json["su"]).toObject<GameSetup>();
		if (json.Contains("o")) opponent = ((Hashtable)json["o"]).toObject<PreferencesResponse>();
	}
	
	public override void ToJsonObject (Hashtable json) {
		json["su"] = setup;
		json["o"] = opponent;
	}
}
