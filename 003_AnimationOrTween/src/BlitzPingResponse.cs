using System.Collections;

/// <summary>
/// Reply of blitz/accept: the accepted game ("game").
/// </summary>
public class BlitzPingResponse : CommonResponse
{
	public GameReference game;

	public BlitzPingResponse() { }

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if (json.Contains("game"))
		{
			game = ((Hashtable)json["game"]).toObject<GameReference>();
		}
	}
}
