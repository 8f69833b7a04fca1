/*
 * Reads the current TeamConfig from the TeamDescriptionPopup on the same object and broadcasts it
 * as OnTryTeam or OnChooseTeam for listeners to handle.
 */
using UnityEngine;

public class FreeTeamSelector : MonoBehaviour
{
	public void SM_TryTeam()
	{
		TeamConfig teamConfig = gameObject.GetComponent<TeamDescriptionPopup>().GetCurrentConfig();
		
		Messenger.Broadcast<TeamConfig>("OnTryTeam",teamConfig);
	}
	
	
	public void SM_ChooseTeam()
	{
		TeamConfig teamConfig = gameObject.GetComponent<TeamDescriptionPopup>().GetCurrentConfig();
		
		Messenger.Broadcast<TeamConfig>("OnChooseTeam",teamConfig);
	}
}
