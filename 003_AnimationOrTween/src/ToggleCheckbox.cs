using UnityEngine;

/// <summary>
/// An on/off button (settings panel). A click flips isChecked, shows or hides checkSprite and sends
/// functionName(bool state) to eventReceiver.
/// </summary>
public class ToggleCheckbox : MonoBehaviour
{
	public UIWidget checkSprite;
	public GameObject eventReceiver;
	public string functionName;

	bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			mChecked = value;
			if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f;
		}
	}

	void OnClick()
	{
		isChecked = !isChecked;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, isChecked, SendMessageOptions.DontRequireReceiver);
	}
}
