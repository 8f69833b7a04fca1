using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tab button. Checking a tab unchecks the other tabs under the same parent, shows its
/// checkedSprite and, while startEvent is on, runs onChecked (with current set to this tab).
/// A click checks the tab.
/// </summary>
public class UITab : MonoBehaviour
{
	public static UITab current;

	public UIWidget checkedSprite;
	public bool startEvent = true;
	public List<EventDelegate> onChecked = new List<EventDelegate>();

	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (value && transform.parent != null)
			{
				foreach (UITab other in transform.parent.GetComponentsInChildren<UITab>(true))
					if (other != this && other.transform.parent == transform.parent) other.SetChecked(false);
			}
			SetChecked(value);
			if (value && startEvent)
			{
				UITab before = current;
				current = this;
				EventDelegate.Execute(onChecked);
				current = before;
			}
		}
	}

	void SetChecked(bool state)
	{
		mChecked = state;
		if (checkedSprite != null) checkedSprite.alpha = state ? 1f : 0f;
	}

	void OnClick()
	{
		isChecked = true;
	}
}
