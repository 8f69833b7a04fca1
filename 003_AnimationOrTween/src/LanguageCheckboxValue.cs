/*
 * Broadcasts the configured language when its toggle reports a change through the SM_OnActivate
 * message.
 */
using UnityEngine;
using System;

using Random = UnityEngine.Random;

public class LanguageCheckboxValue : MonoBehaviour
{
	public string language;

	private void OnEnable ()
	{
		UIToggle checkbox = GetComponent<UIToggle> ();
		if (checkbox != null) {
		}
	}
	#region Send Messages
	private void SM_OnActivate (bool isActive)
	{
		// Deactivation and an unset language are ignored, so only switching the toggle on sends
		// the language.
		if (language != null && isActive) {
			Messenger.Broadcast<string> ("SM_ButtonLanguageClicked", language);
		}
	}
	#endregion
}
