/*
 * Drives an in-game settings panel. On enable it subscribes to turn and state messages through
 * Messenger, loads the music, sound and accept-move toggles from GameSettings, and turns the
 * replay button into a reset button in Challenge and Tutorial modes. In online games, later turn
 * events show or hide the resign, leave and replay buttons. The SM_ handlers write toggle changes
 * back to GameSettings. Listeners added in OnEnable are removed in OnDisable, so messages are
 * handled only while the panel is active.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public GameObject buttonResign;
	public GameObject buttonLeaveGame;
	public ToggleCheckbox buttonMusic;
	public ToggleCheckbox buttonSound;
	public ToggleCheckbox buttonAccept;
	public GameObject buttonReplay;
	public UISprite buttonReplaySprite;

	void OnEnable()
	{
		Messenger.AddListener("OnTurnStarting", OnTurnStarting);
		Messenger.AddListener("ShowGameStateLabel", OnShowGameStateLabel);
		Messenger.AddListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", OnTurnSubmited);
		Messenger.AddListener<string>("SM_ButtonLanguageClicked", SM_ButtonLanguageClicked);

		//set the check boxes on the buttons
		buttonMusic.isChecked = !GameSettings.instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE);
		// GameSettings stores mute flags, so each checkbox shows the inverse: a checked box means
		// the matching mute option is false.
		buttonSound.isChecked = !GameSettings.instance.GetBoolOption(GameSettings.Options.SOUND_MUTE);
		buttonAccept.isChecked = GameSettings.instance.ShowAcceptMoveBlitz;

		//set the button text
		buttonReplay.GetComponentInChildren<UILabel>().text = Localization.Get("btn_Replay");
		buttonReplaySprite.spriteName = "ea_button_icon_replay";
		buttonReplaySprite.MakePixelPerfect();
		if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			buttonReplay.GetComponentInChildren<UILabel>().text = Localization.Get("const_Reset");
			buttonReplaySprite.spriteName = "ea_button_icon_restart";
			buttonReplaySprite.MakePixelPerfect();
			buttonResign.SetActive(false);
		}

		if (GameController.IsOnlineGame() && GameController.onlineGameMode == OnlineGameMode.Blitz)
			buttonLeaveGame.SetActive(false);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnTurnStarting", OnTurnStarting);
		Messenger.RemoveListener("ShowGameStateLabel", OnShowGameStateLabel);
		Messenger.RemoveListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", OnTurnSubmited);
		Messenger.RemoveListener<string>("SM_ButtonLanguageClicked", SM_ButtonLanguageClicked);
	}

	void OnTurnStarting()
	{
		if (GameController.IsOnlineGame())
		{
			if (GameController.Instance.CurrentGameState == GameState.Playing
			    && NetworkController.Instance.currentGame.currentTurnIndex == 0)
			{
				buttonResign.SetActive(true);
			}
			else
			{
				buttonResign.SetActive(false);
			}

			DisableReplayButton();
		}
	}

	public void DisableReplayButton()
	{
		// Replay is dimmed and made unclickable at turn zero and in any online Blitz game;
		// otherwise it is restored.
		if (GameController.Instance.CurrentTurnNumber() == 0 || GameController.onlineGameMode == OnlineGameMode.Blitz)
		{
			HideButton(buttonReplay.transform);
		}
		else
		{
			ShowButton(buttonReplay.transform);
		}
	}

	void OnTurnSubmited (GameSubmitState.SubmitStatus status)
	{
		DisableReplayButton();
	}

	void OnShowGameStateLabel()
	{
		if (GameController.IsOnlineGame())
		{
			if (GameController.Instance.CurrentGameState == GameState.Playing
			    && NetworkController.Instance.currentGame.currentTurnIndex == 0)
			{
				buttonResign.SetActive(true);
			}
			else
			{
				buttonResign.SetActive(false);
				// Showing leave-game here undoes the hide that OnEnable applies to Blitz games.
				buttonLeaveGame.SetActive(true);
			}
		}
	}

	//settings options
	public void SM_PlayMusic(bool state)
	{
		// The checkbox reports "on", so its value is negated into the mute flag.
		GameSettings.instance.SetBoolOption(GameSettings.Options.MUSIC_MUTE, !state);
	}

	public void SM_PlaySound(bool state)
	{
		GameSettings.instance.SetBoolOption(GameSettings.Options.SOUND_MUTE, !state);
	}

	public void SM_ShowAcceptMoveBlitz(bool state)
	{
		GameSettings.instance.ShowAcceptMoveBlitz = state;
	}

	public void SM_ButtonLanguageClicked(string language)
	{
		GameSettings.instance.SetStringOption(GameSettings.Options.LANGUAGE, language);
		// The chosen language is stored first, then broadcast so listeners read the saved value.
		Messenger.Broadcast<string>("OnLanguageChanged", language);
	}

	void HideButton(Transform _buttonTransform)
	{
		UIWidget[] widgets = _buttonTransform.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget wt in widgets)
		{
			// Widgets that are already fully transparent, such as the tween target hidden by
			// ShowButton, stay invisible instead of becoming half visible.
			if (wt.color.a == 0)
				continue;

			Color col = wt.color;
			col.a = 0.5f;
			wt.color = col;
		}
		// Turning off the collider blocks clicks; ShowButton turns it back on.
		_buttonTransform.collider.enabled = false;
	}

	void ShowButton(Transform _buttonTransform)
	{
		UIWidget[] widgets = _buttonTransform.GetComponentsInChildren<UIWidget>();
		Color col = new Color();
		foreach (UIWidget wt in widgets)
		{
			// The tween target is skipped here and set to alpha 0 below, so every other widget
			// returns to full opacity while the tween target stays hidden.
			if (wt != _buttonTransform.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>())
			{
				col = wt.color;
				col.a = 1f;
				wt.color = col;
			}
		}

		col = _buttonTransform.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
		col.a = 0f;
		_buttonTransform.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color = col;
		_buttonTransform.collider.enabled = true;
	}
}
