/*
 * On click, sends the configured tracking event, with each listOfParams entry becoming one format
 * argument.
 */
using UnityEngine;

public class KontagentEventListener : MonoBehaviour {
	public string eventId;
	public string[] listOfParams;
	void OnClick () {
		KontagentEventTracker.Instance.SendEvent(eventId, listOfParams);
	}
}
