/*
 * Fills a two-button popup: it localizes the title, the message and both button labels, then
 * stores the two callbacks. The overridden callback setters show a button only when it has a
 * callback and hide it otherwise.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class MultiButtonsPopup : Popup
{
	public GameObject buttonOk;
	public GameObject buttonCancel;
	public UILabel Title;
	public UILabel Message;

	public void Show (string title, string message, string textCancel, string textOk, Callback pressedCancel, Callback pressedOk)
	{
		// A null or empty string leaves that label's current text unchanged.
		if (!string.IsNullOrEmpty (title) && Title != null) {
			Title.text = Localization.Localize (title);
		}
		
		if (!string.IsNullOrEmpty (message) && Message != null) {
			Message.text = Localization.Localize (message);
		}
		
		if (!string.IsNullOrEmpty (textCancel) && buttonCancel != null) {
			buttonCancel.GetComponentInChildren<UILabel> ().text = Localization.Localize (textCancel);
		}
		
		if (!string.IsNullOrEmpty (textOk) && buttonOk != null) {
			buttonOk.GetComponentInChildren<UILabel> ().text = Localization.Localize (textOk);
		}
		
		// Assigning through the overridden properties also toggles the button, so passing a null
		// callback hides that button.
		if (buttonCancel != null) {
			onChoice1 = pressedCancel;
		}

		if (buttonOk != null) {
			onChoice2 = pressedOk;
		}
	}

	//Alternate way with properties
	public override Callback onChoice1 {
		get {
			return base.onChoice1; }
		// buttonCancel must be assigned before this setter runs; Show checks that before
		// assigning.
		set { buttonCancel.SetActive(value!=null); base.onChoice1=value; }
	}
	
	//Alternate way with properties
	public override Callback onChoice2 {
		get { return base.onChoice2; }
		set { buttonOk.SetActive(value!=null); base.onChoice2=value; }
	}
}
