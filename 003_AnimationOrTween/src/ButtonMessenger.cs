/*
 * Broadcasts eventName through Messenger when the NGUI input chosen by trigger arrives, while
 * enabled.
 */
using UnityEngine;

public class ButtonMessenger : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}
	
	/// <summary>
	/// Name of the event to broadcast.
	/// </summary>
	public string eventName;
	
	/// <summary>
	/// The condition that will trigger the click event.
	/// </summary>
	public Trigger trigger = Trigger.OnClick;
	
	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start () { mStarted = true; }
	/// <summary>
	/// After re-enabling a button that was hovered, this checks the hover again, so a mouse-out
	/// missed while disabled can still fire. Start must have run first.
	/// </summary>
	void OnEnable () { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }
	
	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut)) 
			{
				Send();
			}
			// Remembers the hover state for that re-check.
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease)) 
			{
				Send();
			}
		}
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send()
	{
		// An empty or null eventName sends nothing.
		if(string.IsNullOrEmpty(eventName)) {
			return;
		}
		Messenger.Broadcast(eventName);
	}
}
