/*
 * Holds one challenge pack (its challenges, identity and the texts, images, music and rewards
 * shown for it) and converts it to and from a Hashtable of JSON values. FromJson reads short keys
 * such as ch, n and u and longer keys that match the field names. It sets only the fields whose
 * keys are present. ToJsonObject writes every field back under those same keys. The challengesUIDS
 * list is derived from challenges on each read, so it always follows the current list.
 */
using System.Collections;
using System.Collections.Generic;

public class ChallengePack : JsonInterface
{
	public List<Challenge> challenges = new List<Challenge>();

	/// <summary>
	/// No initializer, so this stays null unless FromJson finds key n; ToJsonObject then writes
	/// null.
	/// </summary>
	public string name;

	public int uid;

	/// <summary>Textures and texts of the pack on the mission screens (resource paths, keys).</summary>
	public string icon = string.Empty;
	public string mode = string.Empty;
	public string mentor = string.Empty;
	public string mentorTexture = string.Empty;
	public string musicURL = string.Empty;
	public string musicBuiltin = string.Empty;
	/// <summary>Team whose avatar leads the pack.</summary>
	public int AvatarUID;
	/// <summary>Card UIDs the mentor gives when the pack is completed.</summary>
	public int[] Cards = new int[0];
	/// <summary>Pictures of the pack: blocker popup, small and big flags, mission backs (name + index).</summary>
	public string iconPopup = string.Empty;
	public string _SmallImageName = string.Empty;
	public string _BigImageName = string.Empty;
	public string IconName = string.Empty;

	/// <summary>UIDs of the pack's challenges, in order.</summary>
	public List<int> challengesUIDS
	{
		// Builds a new list on every read by mapping each challenge to its uid in list order, so
		// editing the result leaves challenges unchanged; an empty pack gives an empty list.
		get { return challenges.ConvertAll(challenge => challenge.uid); }
	}

	/// <summary>
	/// Unlike the string fields around it this starts null, not empty, and stays so unless key i is
	/// present.
	/// </summary>
	public string thumbnailUrl;

	public string datePublished = string.Empty;

	public string thumbnailBorder = string.Empty;

	public string monsterStatus = string.Empty;

	public string fleeStatus = string.Empty;

	public string startingStatus = string.Empty;

	public int timeLimit;

	public ChallengePack() { }

	/// <summary>
	/// Every key is optional: an absent key leaves the field at its current value, so calling this
	/// on a filled pack updates only the keys present, e.g. a table with just ti changes timeLimit
	/// alone.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains("ch"))
		{
			// Replaces the whole list rather than appending to it.
			challenges = MiniJsonExtensions.toList<Challenge>((ArrayList)json["ch"]);
		}
		if (json.Contains("n"))
		{
			name = (string)json["n"];
		}
		if (json.Contains("u"))
		{
			uid = (int)json["u"];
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
		if (json.Contains("icon")) icon = (string)json["icon"];
		if (json.Contains("mode")) mode = (string)json["mode"];
		if (json.Contains("mentor")) mentor = (string)json["mentor"];
		if (json.Contains("mentorTexture")) mentorTexture = (string)json["mentorTexture"];
		if (json.Contains("musicURL")) musicURL = (string)json["musicURL"];
		if (json.Contains("musicBuiltin")) musicBuiltin = (string)json["musicBuiltin"];
		if (json.Contains("AvatarUID")) AvatarUID = (int)json["AvatarUID"];
		// The ArrayList is copied into a new int array; without the key, Cards stays the empty
		// array rather than null.
		if (json.Contains("Cards")) Cards = ((ArrayList)json["Cards"]).asArray<int>();
		if (json.Contains("iconPopup")) iconPopup = (string)json["iconPopup"];
		if (json.Contains("_SmallImageName")) _SmallImageName = (string)json["_SmallImageName"];
		if (json.Contains("_BigImageName")) _BigImageName = (string)json["_BigImageName"];
		if (json.Contains("IconName")) IconName = (string)json["IconName"];
	}

	/// <summary>
	/// Writes all fields, nulls and empty strings included; challenges and Cards are stored as the
	/// List and array objects themselves, not as ArrayLists.
	/// </summary>
	public override void ToJsonObject(Hashtable json)
	{
		json["ch"] = challenges;
		json["n"] = name;
		json["u"] = uid;
		json["i"] = thumbnailUrl;
		json["ts"] = datePublished;
		json["tb"] = thumbnailBorder;
		json["m"] = monsterStatus;
		json["f"] = fleeStatus;
		json["s"] = startingStatus;
		json["ti"] = timeLimit;
		json["icon"] = icon;
		json["mode"] = mode;
		json["mentor"] = mentor;
		json["mentorTexture"] = mentorTexture;
		json["musicURL"] = musicURL;
		json["musicBuiltin"] = musicBuiltin;
		json["AvatarUID"] = AvatarUID;
		json["Cards"] = Cards;
		json["iconPopup"] = iconPopup;
		json["_SmallImageName"] = _SmallImageName;
		json["_BigImageName"] = _BigImageName;
		json["IconName"] = IconName;
	}
}
