/*
 * Popup handlers for accepting, declining or withdrawing a lobby game. A SetNickName overload
 * stores the game reference, and optionally an accept callback. Each SM_ handler first sends
 * SM_ClosePopup to the components on this GameObject, then either runs the callback or asks
 * NetworkController to cancel the stored game.
 */
using UnityEngine;

public class AcceptOrDeclinePrefabController : MonoBehaviour
{
	public UILabel NickName;
	Callback AcceptCB;
	Callback DeclineCB;
	private GameReference temp_reference;

	public AcceptOrDeclinePrefabController ()
	{

	}
	public void SetNickName (Callback onClickAccepted, GameReference reference)
	{
		AcceptCB = onClickAccepted;
		temp_reference = reference;

	}
	public void SetNickName (GameReference reference)
	{
		temp_reference = reference;
	}

	
	public void SM_OnAccepted ()
	{
		SendMessage ("SM_ClosePopup");


		// Only the two-argument SetNickName sets this callback.
		AcceptCB ();
	}

	public void SM_OnDecline ()
	{

		SendMessage ("SM_ClosePopup");
		if (temp_reference.opponentAccepted) {
			NetworkController.Instance.CancelLobbyGame (temp_reference);
		} else {
			NetworkController.Instance.CancelLobbyGame (temp_reference);
		}
	}
	public void SM_UnChalengeGame ()
	{

		SendMessage ("SM_ClosePopup");
		if (temp_reference.opponentAccepted) {
			NetworkController.Instance.CancelLobbyGame (temp_reference);
		} else {
			NetworkController.Instance.CancelLobbyGame (temp_reference);
		}
	}
}
