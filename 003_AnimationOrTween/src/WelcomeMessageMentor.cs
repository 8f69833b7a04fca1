using UnityEngine;

/// <summary>
/// The mentor's welcome popup at the start of a tutorial or challenge: the map's welcome title and
/// message, and a continue button (SM_Continue) that calls the close callback.
/// </summary>
public class WelcomeMessageMentor : MonoBehaviour {
	public UILabel title;
	public UILabel description;
	public GameObject messagePanel;

	private Callback onClose;

	public void Setup(GameData2 data, bool hasWelcomeMessage, Callback onClosed) {
		onClose = onClosed;
		if (messagePanel != null)
			messagePanel.SetActive(hasWelcomeMessage);
		if (data == null)
			return;
		if (title != null)
			title.text = Localization.Get(data.welcomeTitle);
		if (description != null)
			description.text = Localization.Get(data.welcomeMessage);
	}

	void SM_Continue() {
		if (onClose != null)
			onClose();
	}
}
