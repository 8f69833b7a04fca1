/*
 * Holds only inspector references for the popup's parts; Start and Update are empty.
 */
using UnityEngine;

public class MoveAcceptPopup : MonoBehaviour {

	public GameObject balloon;
	public UISprite typeOfAccept;
	public UILabel value;
	public UIEventTrigger triger;

	void Start () {
	
	}
	
	void Update () {
	}
}
