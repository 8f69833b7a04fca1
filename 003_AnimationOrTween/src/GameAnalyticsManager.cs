/*
 * Sends gameplay analytics through the GA API. At Start it submits the configured game and secret
 * keys. While enabled it listens on the Messenger for the login and completion messages and turns
 * each into events queued with GA_Queue. OnCallEvent is public, so other code can queue events by
 * the same path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAnalyticsManager : MonoBehaviour 
{
	public string gameKey = "YOUR_GAME_KEY";
	public string secretKey = "YOUR_SECRET_KEY";
	public void Start()
	{
		GA.API.Submit(gameKey, secretKey);
	}

	private void OnEnable()
	{
		// Each listener added here is removed in OnDisable with the same delegate and generic
		// type, so a disabled object gets no further messages.
		Messenger.AddListener("OnLogedIn", OnLogedIn);
		Messenger.AddListener<bool>("OnCompletion", OnCompletion);
	}
	
	private void OnDisable()
	{
		Messenger.RemoveListener("OnLogedIn", OnLogedIn);
		Messenger.RemoveListener<bool>("OnCompletion",OnCompletion);
	}
	
	private void OnLogedIn()
	{
		// Registers the stored user_id as the GA user before the LogedIn event is queued, so that
		// event follows the user change.
		GA.API.User.NewUser(PlayerPrefsExt.GetInt("user_id").ToString());
		OnCallEvent("LogedIn",null);
	}

    void OnCompletion(bool arg1)
    {
        // Only a true completion yields an Activated event; false is dropped.
        if (arg1)
        {
            OnCallEvent("Activated", null);
        }
    }
	
	public void OnCallEvent (string _event, Dictionary<string, string> multiEvent)
	{
		// With a dictionary, each entry becomes its own event whose ID is "event:key" and whose
		// value is the entry's value: ("Level", {"score":"40"}) queues "Level:score" with "40". An
		// empty dictionary queues nothing. With null, one event named _event is queued with value
		// "1".
		if (multiEvent != null) 
		{
			foreach (var item in multiEvent)
			{
				Hashtable param = new Hashtable ();
				param [GA_ServerFieldTypes.FieldNames [GA_ServerFieldTypes.FieldType.EventID]] = _event+":"+item.Key;
				param [GA_ServerFieldTypes.FieldNames [GA_ServerFieldTypes.FieldType.Value]] = item.Value;
				GA_Queue.AddItem(param,GA_Submit.CategoryType.GA_Event,false);
			}
		}
		else 
		{
			Hashtable param = new Hashtable ();
			param [GA_ServerFieldTypes.FieldNames [GA_ServerFieldTypes.FieldType.EventID]] = _event;
			param [GA_ServerFieldTypes.FieldNames [GA_ServerFieldTypes.FieldType.Value]] = "1";
			GA_Queue.AddItem(param,GA_Submit.CategoryType.GA_Event,false);
		}
	}
}
