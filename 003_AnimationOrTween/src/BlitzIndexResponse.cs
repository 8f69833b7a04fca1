using System.Collections;

/// <summary>
/// Reply of blitz/index and blitz/ping, and the "ping" push: the player's blitz match ("blitz") or the
/// pinged game ("game").
/// </summary>
public class BlitzIndexResponse : CommonResponse
{
	public GameReference blitz;
	public GameReference game;

	public BlitzIndexResponse() { }

	public BlitzIndexResponse(Hashtable json) : base(json) { }

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if (json.Contains("blitz"))
		{
			blitz = ((Hashtable)json["blitz"]).toObject<GameReference>();
		}
		if (json.Contains("game"))
		{
			game = ((Hashtable)json["game"]).toObject<GameReference>();
		}
	}
}
