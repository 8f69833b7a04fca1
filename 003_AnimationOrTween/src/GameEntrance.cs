/*
 * On click, sends the game reference to the named method on the target, or on this object when no
 * target is set.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GameEntrance : MonoBehaviour {

    public GameReference game;

	public UnityEngine.GameObject target;
	
	public string functionName;


	public UILabel label;
	
	void OnClick(){
		if(string.IsNullOrEmpty(functionName)){
			return;
		}
		if(target == null){
			target = gameObject;
		}
		
		target.SendMessage(functionName, game, SendMessageOptions.DontRequireReceiver);
	}
}
