/*
 * Registers its GameObject as NGUI's fall-through target, so input that hits no other collider
 * arrives here. Clicks broadcast OnFallThroughClick, and presses and drags go to SmallInfoManager.
 */
using UnityEngine;

public class FallThroughTouchListener : MonoBehaviour 
{
	private void Awake()
	{

		UICamera.fallThrough = gameObject;
	}

	void OnClick()
	{
		Messenger.Broadcast("OnFallThroughClick");
	}
	
	void OnPress (bool pressed)
	{
        SmallInfoManager.OnPress(pressed);
	}
	
	void OnDrag (Vector2 delta)
	{
        SmallInfoManager.OnDrag(delta);
	}
}
