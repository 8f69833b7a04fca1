using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Maps pack fields to short JSON keys for server exchange; FromJson and ToJsonObject must use the
/// same key for each field.
/// </summary>
public class ChallengePack : JsonInterface
{
	public List<Challenge> challenges = new List<Challenge>();

	public string name;

	public int progress;

	public string thumbnailUrl;

	public string datePublished = string.Empty;

	public string thumbnailBorder = string.Empty;

	public string monsterStatus = string.Empty;

	public string fleeStatus = string.Empty;

	public string startingStatus = string.Empty;

	public int timeLimit;

	public ChallengePack() { }

	/// <summary>
	/// Keys absent from the table leave the current field value unchanged, so a partial table only
	/// updates what it carries.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains("ch"))
		{
			challenges = MiniJsonExtensions.toList<Challenge>((ArrayList)json["ch"]);
		}
		if (json.Contains("n"))
		{
			name = (string)json["n"];
		}
		if (json.Contains("u"))
		{
			// A direct cast to int throws if the parsed number arrives boxed as another numeric
			// type.
			progress = (int)json["u"];
		}
		if (json.Contains("i"))
		{
			thumbnailUrl = (string)json["i"];
		}
		if (json.Contains("ts"))
		{
			datePublished = (string)json["ts"];
		}
		if (json.Contains("tb"))
		{
			thumbnailBorder = (string)json["tb"];
		}
		if (json.Contains("m"))
		{
			monsterStatus = (string)json["m"];
		}
		if (json.Contains("f"))
		{
			fleeStatus = (string)json["f"];
		}
		if (json.Contains("s"))
		{
			startingStatus = (string)json["s"];
		}
		if (json.Contains("ti"))
		{
			timeLimit = (int)json["ti"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		// Writes every key, including null or empty strings.
		json["ch"] = challenges;
		json["n"] = name;
		json["u"] = progress;
		json["i"] = thumbnailUrl;
		json["ts"] = datePublished;
		json["tb"] = thumbnailBorder;
		json["m"] = monsterStatus;
		json["f"] = fleeStatus;
		json["s"] = startingStatus;
		json["ti"] = timeLimit;
	}
}
