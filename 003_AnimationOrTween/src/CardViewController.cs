/*
 * Keeps a card view's drag state and raised position in step with the game. Action and replay
 * events re-check dragging, and releasing the card lifts it 50 units if it is the selected card,
 * else returns it to zero.
 */
using UnityEngine;

public class CardViewController : MonoBehaviour {
	public Card card;
	
	private void OnEnable()
	{
		Messenger.AddListener<GameAction>("OnActionExecuting", HandleOnGameActionExecute);
		Messenger.AddListener<GameAction>("OnActionExecuted", HandleOnGameActionExecute);
		
		Messenger.AddListener("OnActionCanceled", HandleOnGameActionCancel);
		Messenger.AddListener("ReplayEnd", HandleOnGameActionCancel);
		
	}
	
	private void OnDisable()
	{
		Messenger.RemoveListener<GameAction>("OnActionExecuting", HandleOnGameActionExecute);
		Messenger.RemoveListener<GameAction>("OnActionExecuted", HandleOnGameActionExecute);
		
		Messenger.RemoveListener("OnActionCanceled", HandleOnGameActionCancel);
		Messenger.RemoveListener("ReplayEnd", HandleOnGameActionCancel);
	}
	private void OnPress(bool isPressed)
	{
		if(!isPressed){
			if(card == GameController.Instance.SelectedCard){
				transform.localPosition = Vector3.up * 50;
			}else{
				transform.localPosition = Vector3.zero;
			}

		}
	}
	
	private void HandleOnGameActionExecute(GameAction action)
	{
		HandleOnGameActionCancel();
	}
	
	private void HandleOnGameActionCancel()
	{
		// Dragging is enabled only when the controller allows it and it is this player's turn; if
		// either check fails, dragging is turned off.
		GetComponent<UIDragObject>().enabled = GameController.Instance.CanBeDragged() && GameController.IsMyTurn();
	}
}
