/*
 * Polls for indicator counts while the player is authenticated. On enable and on each
 * OnAuthentication message, it cancels any running poll. If authenticated, it starts calling
 * PendingGetIndicators after 2 s and then every ClientGetNotificationDelay seconds; if not, it
 * broadcasts OnDeactivateIndicator so the indicators hide.
 */
using UnityEngine;

public class YourTurnIndicatorController : MonoBehaviour {

	private void OnEnable()
	{
		// Applied at once with the current state, because OnAuthentication may have fired before
		// this object was enabled.
		OnPlayerAuthenticated(NetworkController.IsAuthenticated);
        Messenger.AddListener<bool>("OnAuthentication", OnPlayerAuthenticated);
	}
	
	private void OnDisable()
	{
		Messenger.RemoveListener<bool>("OnAuthentication", OnPlayerAuthenticated);
        if(IsInvoking("IM_CheckGamesCount"))
        {
            CancelInvoke("IM_CheckGamesCount");
        }
	}

	public void IM_CheckGamesCount()
	{
		CheckGamesCount();
	}
	
	public void OnPlayerAuthenticated(bool Authenticated)
    {
		// Cancelling first keeps a second authentication from starting a second repeating poll.
		if (IsInvoking("IM_CheckGamesCount"))
		{
			CancelInvoke("IM_CheckGamesCount");
		}

		if (Authenticated)
		{
			// InvokeRepeating calls by method name, so IM_CheckGamesCount must keep that exact
			// name.
			InvokeRepeating("IM_CheckGamesCount", 2.0f, GameSettings.instance.ClientGetNotificationDelay);
		}
		else
		{
			Messenger.Broadcast("OnDeactivateIndicator");
		}
    }
	
	public void IM_GetGameById(string id)
	{
		NetworkController.Instance.PollCurrentGame(true);
	}
	
	public void CheckGamesCount()
	{
		NetworkController.Instance.PendingGetIndicators();
	}
}
