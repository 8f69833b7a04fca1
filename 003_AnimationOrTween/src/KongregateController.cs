/*
 * Tracks whether the hosting canvas is available and broadcasts OnKongregateCanvas on each change.
 * On a login message it stores the user id and token in PlayerPrefsExt, then posts them to
 * NetworkController.
 */
using UnityEngine;
using System.Collections;

public class KongregateController : MonoBehaviour {
	public static bool IsAvailable
	{
		get
		{
			return _isAvailable;
		}
		set
		{
			// Broadcasts only on an actual change, so repeated logins send nothing.
			if(_isAvailable != value)
			{
				_isAvailable = value;
				Messenger.Broadcast<bool>("OnKongregateCanvas", _isAvailable);
			}
		}
	}
	
	private static bool _isAvailable = false;
	
	public void SM_kgLogin(string json)
	{
		IsAvailable = true;
		
		Hashtable ht = json.hashtableFromJson();
		PlayerPrefsExt.SetString("kongregate_id", (string)ht["user_id"]);
		PlayerPrefsExt.SetString("kongregate_token", (string)ht["oauth_token"]);
		PlayerPrefsExt.Save();	
		
		NetworkController.Instance.PostKongregateLogin(PlayerPrefsExt.GetString("kongregate_id"), PlayerPrefsExt.GetString("kongregate_token"), string.Empty);
	}
	
	public static string proposedName;
	private static Hashtable _statistics = new Hashtable();
}
