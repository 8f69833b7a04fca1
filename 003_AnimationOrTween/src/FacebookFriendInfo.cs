using System;
using System.Collections;

/// <summary>
/// A Facebook friend as the friends query returns it (uid, name, first_name, pic_square);
/// ingameFriend is the player's game account when the friend plays too.
/// </summary>
public class FacebookFriendInfo : JsonInterface
{
	public string uid;
	public string name;
	public string first_name;
	public string pic_square;
	public PreferencesResponse ingameFriend;

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("uid")) uid = Convert.ToString(json["uid"]);
		if (json.Contains("name")) name = (string)json["name"];
		if (json.Contains("first_name")) first_name = (string)json["first_name"];
		if (json.Contains("pic_square")) pic_square = (string)json["pic_square"];
	}
}

/// <summary>
/// The friends query's answer: {"data": [friend, ...]}.
/// </summary>
public class FacebookList : JsonInterface
{
	public FacebookFriendInfo[] data = new FacebookFriendInfo[0];

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("data")) data = MiniJsonExtensions.toArray<FacebookFriendInfo>((ArrayList)json["data"]);
	}
}
