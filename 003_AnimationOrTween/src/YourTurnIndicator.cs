/*
 * Keeps a badge showing a count from NetworkController: games where it is your turn, friend
 * requests, or notifications, depending on typeOfIbdicator. The badge is shown only when
 * authenticated. It refreshes on enable and on the OnGamesList and OnIndicatorsUpdate messages,
 * and it hides on OnDeactivateIndicator. A nonzero count starts a looping pulse.
 */
using UnityEngine;
using System.Collections;

public class YourTurnIndicator : MonoBehaviour 
{
	public Indicator Indicator;
	public TypeOfIndicator typeOfIbdicator;

	private void OnEnable()
	{
		// Runs once on enable so the badge is correct before any message arrives.
		CheckNotificationsFromServer();
		
		
		Messenger.AddListener<GameReference[]>("OnGamesList", OnGamesList);
		Messenger.AddListener("OnDeactivateIndicator", IM_DeactivateIndicator);
		Messenger.AddListener("OnIndicatorsUpdate", CheckNotificationsFromServer);
	}
	
	
	private void OnDisable()
	{
		Messenger.RemoveListener<GameReference[]>("OnGamesList", OnGamesList);
		Messenger.RemoveListener("OnDeactivateIndicator", IM_DeactivateIndicator);
		Messenger.RemoveListener("OnIndicatorsUpdate", CheckNotificationsFromServer);
	}
	
	
	private void OnGamesList(GameReference[] obj)
	{
		CheckNotificationsFromServer();
	}


	private void IM_DeactivateIndicator()
	{
		Indicator.gameObject.SetActive(false);
	}

	private void CheckNotificationsFromServer()
	{
		// Shows the badge only when authenticated; otherwise it is hidden and its value and pulse
		// are left untouched.
		Indicator.gameObject.SetActive(NetworkController.IsAuthenticated);
		
		if (NetworkController.IsAuthenticated)
		{
			if (typeOfIbdicator == TypeOfIndicator.games)
			{
				Indicator.LablelValue = NetworkController.Instance.TotalCountYourTurnGames;
			}
			if (typeOfIbdicator == TypeOfIndicator.friends)
			{
				Indicator.LablelValue = NetworkController.Instance.TotalCountYourFriendRequests;
			}
			if (typeOfIbdicator == TypeOfIndicator.notifications)
			{
				Indicator.LablelValue = NetworkController.Instance.TotalCountYourNotifications;
			}
			
			// The running pulse is stopped by name before it may restart, so repeated refreshes
			// never stack loops, and a count of 0 leaves it stopped.
			StopCoroutine("SC_WarningFromNewMessages");
			if (Indicator.LablelValue != 0)
			{
				StartCoroutine("SC_WarningFromNewMessages");
			}
		}
	}
	
	/// <summary>
	/// Each cycle grows the badge to 1.5× over 0.2 s and starts the 0.2 s shrink back to 1×. It
	/// then waits 3 s without waiting for the shrink, so one cycle lasts 3.2 s.
	/// </summary>
	private IEnumerator SC_WarningFromNewMessages()
	{		
		while (true)
		{
			// GetComponentInChildren without arguments finds only active labels, so the badge
			// pulses only while one is active.
			if(gameObject.GetComponentInChildren<UILabel>() != null)
			{
				TweenScale.Begin(Indicator.gameObject, 0.2f, new Vector3(1.5f, 1.5f, 1.5f));
				yield return new WaitForSeconds(0.2f);
				TweenScale.Begin(Indicator.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
			}
			
			yield return new WaitForSeconds(3.0f);
		}
	}
	
	public enum TypeOfIndicator
	{
		games,
		friends,
		notifications
	}
}
