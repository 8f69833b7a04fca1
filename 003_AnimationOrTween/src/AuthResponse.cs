using System.Collections;

/// <summary>
/// Reply of the sign-in calls (user/connect, login, relogin, signup, name, validatelogin, merge, the social
/// logins): the player's preferences plus the session. Here code is the game error number ("e"), as the
/// auth handlers compare it (10148: new user to confirm).
/// </summary>
public class AuthResponse : PreferencesResponse
{
	public string authToken;
	public string token;
	public string suggestName;
	public Hashtable mergeData;
	public Hashtable results;
	public int count;
	public long facebookID;

	public AuthResponse() { }

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if (json.Contains("authToken"))
		{
			authToken = (string)json["authToken"];
		}
		else if (json.Contains("authtoken"))
		{
			authToken = (string)json["authtoken"];
		}
		if (json.Contains("token"))
		{
			token = (string)json["token"];
		}
		if (json.Contains("suggestName"))
		{
			suggestName = (string)json["suggestName"];
		}
		if (json.Contains("mergeData"))
		{
			mergeData = json["mergeData"] as Hashtable;
		}
		if (json.Contains("results"))
		{
			results = json["results"] as Hashtable;
		}
		if (json.Contains("count"))
		{
			count = (int)json["count"];
		}
		if (json.Contains("facebookID"))
		{
			facebookID = System.Convert.ToInt64(json["facebookID"]);
		}
	}
}
