/*
 * Builds the local player's hand of card views from the current deck, animates the deal into
 * slots, and routes each view's click, hold and hover events back to its Card object. Info popups
 * are opened for units and cards, with the prefab chosen by the info's Role string. Every frame,
 * Update walks an ordered chain of conditions to set the submit button's mode and label; the first
 * matching branch wins. Keyboard shortcuts open team panels, info popups or submit the turn. The
 * speech board slides in, then out through a chain of tween callbacks.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// HUD.
/// </summary>
public partial class HUD : MonoBehaviour {

    #region also!
    /// <summary>
    /// When called with true, cards are dealt with an iTween animation; when called with false,
    /// they snap into their slots. Cards that already have a view object are left untouched, so
    /// calling this again only adds views for newly drawable cards.
    /// </summary>
    private void OnShowDeckContent(bool isInstantly) {
        // The inner if has no braces and is the body of this if, so the AI-turn early return only
        // applies in Challenge and Tutorial modes; in other modes the method continues during AI
        // turns.
        if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
        if(GameController.Instance.IsAITurn) {
            return;
        }

        // Stops here when the current deck belongs to another team, so only the local team's cards
        // are ever instantiated.
        if(GameController.Instance.CurrentDeck.TeamId != TeamHelper.GetTeamId(GameController.Instance.OwnTeam)) {            
            DebugUtils.Log("Something went wrong. This should not happen in any case. Preventing from watching opponent's cards...");
            return;
        }

        // Animation is kept only while the cards panel is up. For example, a true argument with
        // cardsPanelDown true becomes false, and the cards are parented straight into their slots.
        isInstantly = !cardsPanelDown && isInstantly;


        HideDeckContent();

        // Drawable cards are copied into a list first, so the loop below indexes a fixed snapshot.
        BetterList<Card> tmpCards = new BetterList<Card>();
        Deck curDeck = GameController.Instance.CurrentDeck;
        foreach(Card _c in curDeck.GetDrawableCards()) {
            tmpCards.Add(_c);
        }

        BetterList<Card> activeCards = new BetterList<Card>();
        for(int i = 0; i < tmpCards.size; i++) {
            // Only cards without a viewObj get a new view, handlers and icon; an already shown
            // card keeps the components it was given on an earlier call.
            if(tmpCards[i].viewObj == null) {
                tmpCards[i].viewObj = Instantiate(tmpCards[i].cardView) as GameObject;
                tmpCards[i].viewObj.transform.Find("Pointer").gameObject.SetActive(false);
                // An existing slot is reused; GetFreeSlot is asked only when the card has none.
                if(tmpCards[i].slot == null) {
                    tmpCards[i].slot = GetFreeSlot();
                }
                activeCards.Add(tmpCards[i]);
            }
        }

        // Sorting by Index sets the deal order: the card with the smallest Index gets delay 0, and
        // each later card starts 0.1 s after the one before it.
        activeCards.Sort(delegate(Card c1, Card c2) {
            return c1.Index.CompareTo(c2.Index);
        });

        for(int i = 0; i < activeCards.size; i++) {
            GameObject _slot = activeCards[i].slot;
            GameObject card = activeCards[i].viewObj;

            if(activeCards[i].selectSound != null)
                card.GetComponent<CardSoundController>().selectSound = activeCards[i].selectSound;

            // The card starts at the deck's world position inside its slot. It then follows a
            // local path through a midpoint at half its x and at y 280, ending at the slot origin.
            // For example, a start of local x -400 gives a midpoint of (-200, 280, 0).
            if(isInstantly) {
                card.transform.parent = _slot.transform;
                card.transform.position = deck.transform.position;
                card.transform.localRotation = Quaternion.identity;

                Vector3 currentPosition = new Vector3(card.transform.localPosition.x / 2, 280, 0);
                Hashtable hashtable = new Hashtable();
                hashtable.Add("islocal", true);
                hashtable.Add("movetopath", false);
                hashtable.Add("path", new Vector3[] { card.transform.localPosition, currentPosition, Vector3.zero });
                hashtable.Add("speed", 3000);
                // The delay grows with the sorted position: the third card (i = 2) waits 0.2 s.
                // The value is a double, not a float.
                hashtable.Add("delay", i * 0.1);
                hashtable.Add("easetype", "easeInOutSine");

                // The deal sound plays once, on the first card, instead of once per card.
                if(i == 0 && cardDealSound != null) {
                    PlaySoundFX(cardDealSound);
                }
                iTween.MoveTo(card, hashtable);
            } else {
                // The instant path puts the card at its slot origin with no rotation and no tween.
                card.transform.parent = _slot.transform;
                card.transform.localPosition = Vector3.zero;
                card.transform.localRotation = Quaternion.identity;
            }

            // Four UIButtonMessage components are added, each sending one trigger to a method on
            // the Card's GameObject. The first keeps the component's default trigger and is the
            // only one with limitClickTime set.
            UIButtonMessage uibuttonmessage;
            uibuttonmessage = card.AddComponent<UIButtonMessage>();
            uibuttonmessage.target = activeCards[i].gameObject;
            uibuttonmessage.limitClickTime = true;
            uibuttonmessage.functionName = "SM_OnCardClick";

            uibuttonmessage = card.AddComponent<UIButtonMessage>();
            uibuttonmessage.trigger = UIButtonMessage.Trigger.OnPressAndHold;
            uibuttonmessage.target = activeCards[i].gameObject;
            uibuttonmessage.functionName = "SM_OnCardPressAndHold";

            uibuttonmessage = card.AddComponent<UIButtonMessage>();
            uibuttonmessage.trigger = UIButtonMessage.Trigger.OnMouseOver;
            uibuttonmessage.target = activeCards[i].gameObject;
            uibuttonmessage.functionName = "SM_OnCardMouseOver";

            uibuttonmessage = card.AddComponent<UIButtonMessage>();
            uibuttonmessage.trigger = UIButtonMessage.Trigger.OnMouseOut;
            uibuttonmessage.target = activeCards[i].gameObject;
            uibuttonmessage.functionName = "SM_OnCardMouseOut";
            

            // The icon is set only when both an atlas and a sprite name are present. The
            // _TeamColor is taken from CurrentTeam, not from the deck's team.
            if(activeCards[i].iconAtlas != null && !string.IsNullOrEmpty(activeCards[i].spriteName)) {
                UISprite iconSprite = card.transform.Find("Icon").GetComponent<UISprite>();
                iconSprite.atlas = activeCards[i].iconAtlas;
                iconSprite.spriteName = activeCards[i].spriteName;
                iconSprite.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam));
            }
            if(activeCards[i].IsVisible) {
                activeCards[i].UpdateDescription();
                activeCards[i].AnimateView();
            }

            // The CardViewController and UIDragObject on the new view are destroyed. Unity applies
            // Destroy at the end of the frame, not immediately.
            Destroy(card.GetComponent<CardViewController>());
            Destroy(card.GetComponent<UIDragObject>());
        }

        // The counter is refreshed after the views are built. It shows the base card count, not
        // the number of views.
        UpdateCardsCounter();

        // PlayerHandAppear runs only on the animated path.
        if(isInstantly) {
            PlayerHandAppear();
        }
	}

	/// <summary>
	/// Stops the card's listening first. The follow-up popup is shown only for extra cards, and
	/// ShowMoveNextCardPopup also returns early when the game is offline.
	/// </summary>
	private void OnCardExpired(Card cardExtra, Tile tile) {
		cardExtra.RemoveCardListening();

		if(cardExtra.IsExtra) {
			ShowMoveNextCardPopup();
		}
	}

	private void UpdateCardsCounter() {
		int count = 0;

		if (GameController.Instance.CurrentDeck != null) {
			// With no current deck the label shows 0.
			count = GameController.Instance.CurrentDeck.GetCardsFromBase().Count;
		}
		
		cardsCounterLabel.text = count.ToString();
	}

	private void ShowMoveNextCardPopup() {
		// Offline games return here, so the deck switch and the next-card display happen only
		// online.
		if (!GameController.IsOnlineGame()) {
			return;
		}
		switcher.SM_SwitchDeck();
		ShowNextCard();
	}
    #endregion
    
	private void ShowInfoPopup() {
		// A selected unit takes priority; the selected card is used only when no unit is selected.
		if (GameController.Instance.SelectedUnit) {
			ShowInfoPopup(GameController.Instance.SelectedUnit);
		}
		else if(GameController.Instance.SelectedCard){
			ShowInfoPopup(GameController.Instance.SelectedCard);
		}
	}

	/// <summary>
	/// Shows the info popup.
	/// </summary>
	/// <param name="unit">Unit.</param>
	public static void ShowInfoPopup(BaseUnit unit) {	
		if(HUD.Instance != null && unit != null) {
			GameObject popup;
			Camera cam = Camera.main;
			// The unit's world position goes through the main camera to a screen point. That point
			// is then converted into world space for the camera that renders layer 16, so the
			// popup opens over the unit.
			Vector3 vec = cam.WorldToScreenPoint(unit.transform.position);
			vec = NGUITools.FindCameraForLayer(16).ScreenToWorldPoint(vec);

			// Any Role other than "Unit" or "ExtraUnit" gets the boost popup filled from init
			// info. "ExtraUnit" gets the card popup, and "Unit" gets the unit popup filled from
			// the live unit.
			if(unit.info.Role != "Unit" && unit.info.Role != "ExtraUnit") {
				popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/BoostInfoPopup", typeof(GameObject)) as GameObject);
				popup.GetComponentInChildren<UnitInfoPopup>().SetCardInitInfo(unit.info);
			}
			else if(unit.info.Role == "ExtraUnit") {
				popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/CardInfoPopup", typeof(GameObject)) as GameObject);
				popup.GetComponentInChildren<UnitInfoPopup>().SetCardInitInfo(unit.info);
			}
			else {
				popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/UnitInfoPopup", typeof(GameObject)) as GameObject);
				popup.GetComponentInChildren<UnitInfoPopup>().SetUnitInfo(unit);
			}

			// While help is active, a hint is parented to the popup and anchored to its child
			// named "Popup", so that child must exist in every popup prefab used here.
			if(HelpController.isHelpActive) {
				GameObject helpHint = (GameObject)Instantiate(ResourcesHelper.Load("HUD/AlternativeHelpHint", typeof(GameObject)) as GameObject);
				helpHint.transform.parent = popup.transform;
				helpHint.GetComponent<UIAnchor>().container = popup.transform.Find("Popup").gameObject;
			}
			PopupStack.Instance.OpenPopup(popup, true, vec);
		}
	}

	/// <summary>
	/// Shows the info popup.
	/// </summary>
	/// <param name="card">Card.</param>
	public static void ShowInfoPopup(Card card) {
		if(HUD.Instance != null && card != null ) {
			// The card's view position is used as the anchor, so this overload needs a card that
			// already has a viewObj.
			ShowInfoPopup(card, card.viewObj.transform.position);
		}
	}

	public static void ShowInfoPopup(Card card, Vector3 vec) {
		if(HUD.Instance != null && card != null) {
			GameObject popup;

			// Only Role "Unit" uses the unit popup, through SetCardInfo. Every other role uses the
			// card popup, through SetCardInitInfo.
			if(card.info.Role == "Unit") {
				popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/UnitInfoPopup", typeof(GameObject)) as GameObject);
				popup.GetComponentInChildren<UnitInfoPopup>().SetCardInfo(card);
			}
			else {
				popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/CardInfoPopup", typeof(GameObject)) as GameObject);
				popup.GetComponentInChildren<UnitInfoPopup>().SetCardInitInfo(card);
			}

			if(HelpController.isHelpActive) {
				GameObject helpHint = (GameObject)Instantiate(ResourcesHelper.Load("HUD/AlternativeHelpHint", typeof(GameObject)) as GameObject);
				helpHint.transform.parent = popup.transform;
				helpHint.GetComponent<UIAnchor>().container = popup.transform.Find("Popup").gameObject;
			}
			PopupStack.Instance.OpenPopup(popup, true, vec);

		}
	}

	/// <summary>
	/// Shows the pause popup.
	/// </summary>
	public void SM_ShowPausePopup() {
		pausePopup.OpenPopup();
	}

	/// <summary>
	/// Hides the pause popup.
	/// </summary>
	public void SM_HidePausePopup() {
		pausePopup.SM_HidePopup();
	}

	#region also!
	public void OpenHelpPopup() {
		// Nothing is created while any popup is already open.
		if(!PopupController.isPopupOpen) {
			GameObject popupBase = Instantiate(popupBasePrefab) as GameObject;
			popupBase.GetComponent<PopupController>().ResizeFrame(new Vector2(584, 514),true);
			GameObject popup = Instantiate(contentPrefab) as GameObject;
			// The instance has no parent yet, so this local z of -1 is also its world z. Assigning
			// transform.parent afterwards keeps the world position, so the offset is not relative
			// to popupBase.
			popup.transform.localPosition = Vector3.forward * - 1;
			popup.transform.parent = popupBase.transform;
		}
	}
	#endregion

	#region also!
	private void SM_PlayMusic(bool state) {
    }
    #endregion

    #region also!
	private void SM_PlaySound(bool state) {
		
    }
    #endregion

	private void ShowInfoPopupOnDeath(BaseUnit unit) {

		// Only a VictoryUnit's death changes anything: its team's victory counter is set to the
		// team's current living count.
		if(unit is VictoryUnit) {
			UpdateVictoryCounter(unit.team, VictoryUnit.CountAlive(unit.team));
		}
		
	}

	private void InitInfoLabels() {
		// Both victory counters start from the live VictoryUnit counts.
		UpdateVictoryCounter(Team.TEAM_1, VictoryUnit.CountAlive(Team.TEAM_1));
		UpdateVictoryCounter(Team.TEAM_2, VictoryUnit.CountAlive(Team.TEAM_2));
		UpdateReplayControlsVisibility();
		SetupLabels();
		UpdateCardsCounter();
        // This shows the next card only online, for the same reason as in ShowMoveNextCardPopup.
        ShowMoveNextCardPopup();

		// The ranked flag is read from the network's current game first and then forced to false
		// in Tutorial and Challenge modes.
		versusIconsSwitcher.IsRanked = NetworkController.Instance.Current.isRanked;
		if(GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge) {
			versusIconsSwitcher.IsRanked = false;
		}
	}

	private void InitSlots() {
		for(int i = 0; i < slots.Length; i++) {
			// The integer overload of Random.Range excludes its maximum. Each slot is raised by 5
			// to 9 units and rotated by -3 to 2 degrees around z.
			slots[i].transform.position += new Vector3(0f, UnityEngine.Random.Range(5, 10), 0f);
			slots[i].transform.Rotate(new Vector3(0f, 0f, UnityEngine.Random.Range(-3, 3)));
		}
	}

    private void Update() {
        GameController gameController = GameController.Instance;
        // During an AI turn only the game state decides the button: Lost shows Next, waiting for
        // the next command shows a disabled commit, and anything else shows reset. The method then
        // returns before the main chain.
        if(gameController.IsAITurn) {
            if(gameController.CurrentGameState == GameState.Lost) {
                ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
                ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("replay");
                ScaleDownSubmitButton();
                SetButtonBlockTextAndActive(String.Empty,"const_Next");
            }
            else if(gameController.CurrentGameState == GameState.CheckForNextCommand) { // send request for next command is in progress
                ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(false);
                ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("commit");
                ScaleDownSubmitButton();
                ShowSubmitButtonSettings();
            }
            else {
                ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
                ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("reset");
                SetButtonBlockTextAndActive(String.Empty,"btn_MissionFailButton");
            }
            return;
        }
		// The first branch to match wins, so the order of these checks is the priority of button
		// modes. Replaying without real time, or actions still coming from the current command,
		// shows Skip unless IgnoreSkip is set.
		if ((gameController.IsReplaying() && !gameController.IsRealTimeReplaying || GameController.Instance.ActionsFromCurrentCommand()) && !IgnoreSkip) {
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("replay");
            SetButtonBlockTextAndActive(String.Empty, "const_Skip");
		}
		else if(gameController.CurrentGameState != GameState.CheckForNextCommand && GameController.IsOnlineGame() &&
				NetworkController.Instance.currentGame.winner == 0) {
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("replay");
            ScaleDownSubmitButton();
            SetButtonBlockTextAndActive(String.Empty, "const_Continue");
        }
		else if(IsRealTimeGameLoadingFinished() &&
				((gameController.GetMaxCountDoableActions() > 0 && GameController.gameMode != GameMode.Tutorial)
				|| (GameController.gameMode == GameMode.Tutorial && gameController.CurrentGameState == GameState.CheckForNextCommand && FTUEIndex == 0))) {
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("commit");
			// When the doable action count equals RealTimeCp, the label reads Submit Turn.
			// Otherwise ShowSubmitButtonSettings fills the button.
			if(gameController.GetMaxCountDoableActions() == GameSettings.instance.RealTimeCp) {
                SetButtonBlockTextAndActive(String.Empty, "const_SubmitTurn");
                ScaleDownSubmitButton();
			} else {
                ShowSubmitButtonSettings();
                ScaleDownSubmitButton();
            }
		}
		else if(gameController.CanGoToNextGame() && GameController.onlineGameMode == OnlineGameMode.None) {
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("next");
            SetButtonBlockTextAndActive(String.Empty, "const_NextGame");
		}
        else if(gameController.CurrentGameState == GameState.Won && (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)) {
			((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
			((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("replay");
            ScaleDownSubmitButton();
			SetButtonBlockTextAndActive(string.Empty, "const_Next");
		}
        else if(gameController.CurrentGameState == GameState.Lost && (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)) {
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
			((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("reset");
			SetButtonBlockTextAndActive(string.Empty,"btn_MissionFailButton");
		}
		else if(submitPointer.activeInHierarchy && (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)) {
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("commit");
            ScaleDownSubmitButton();
        }
        else if(GameController.IsOnlineGame() && GameController.onlineGameMode == OnlineGameMode.None &&
				!GameController.IsMyTurn() && !gameController.CanGoToNextGame() && !GameController.IsEmptyReplayList &&
				!gameController.IsReplaying() && !IsReplayAnimationPlaying && !SceneLoader.Instance.IsLoading &&
				!NetworkController.Instance.IsEnteringGame &&
				(!GameController.Instance.IsFirstChecking || NetworkController.Instance.IsWSAvailable && !gameController.IsFirstCheckingGamesList)) {
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(true);
            ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("leave");
            SetButtonBlockTextAndActive(String.Empty, "const_YourGames");
        } else if((GameController.IsEmptyReplayList && !IsRealTimeGameLoadingFinished() && !IsWaitingForNewGame()) ||
                        gameController.IsReplaying() || 
                        (!GameController.IsEmptyReplayList &&
                            (!GameController.Instance.IsFirstChecking || 
                            (NetworkController.Instance.IsWSAvailable && !gameController.IsFirstCheckingGamesList))) ||
                        (GameController.onlineGameMode == OnlineGameMode.Blitz || GameController.gameMode == GameMode.Tutorial))
                {
                    ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(false);
                    ((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("commit");
                    ScaleDownSubmitButton();
                    ShowSubmitButtonSettings();
        }
		else {
			((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Activate(false);
			((UIToggleButton) buttonSubmit.GetComponent<UIToggleButton>()).Set("spin");
            ScaleDownSubmitButton();
            ShowSubmitButtonSettings();
			if(timerLoopSound != null) {
				Destroy(timerLoopSound);
			}
		}
    }

    #region also!
    private void PlayerControllPanelHideInterface() {
        // Shortcuts work only with no popup and no chat open, and only while ReektMode is off.
        // Online, a second player gets the team mapping swapped, so each key opens the same side's
        // panel for either player.
        if(!PopupStack.popupsOpen && !ChatMessageReader.IsOpenedChat && !GameController.ReektMode()) {
			if (Input.GetKeyDown(KeyCode.S)) {
				if (GameController.IsOnlineGame() && !NetworkController.Instance.currentGame.isFirstPlayer) {
					OnShowTeam1ReinforsmentEvent();
				} else {
					OnShowTeam2ReinforsmentEvent();
				}
			}
            if(Input.GetKeyDown(KeyCode.R)) {
                if(GameController.IsOnlineGame() && !NetworkController.Instance.currentGame.isFirstPlayer) {
                    OnShowTeam2ReinforsmentEvent();
                } else {
                    OnShowTeam1ReinforsmentEvent();
                }
            }
            if(Input.GetKeyDown(KeyCode.O)) {
				if (GameController.IsOnlineGame() && !NetworkController.Instance.currentGame.isFirstPlayer) {
					ShowInfo(Team.TEAM_1, team1Label.transform.position);
				} else {
					ShowInfo(Team.TEAM_2, team2Label.transform.position);
				}
            }
			if(Input.GetKeyDown(KeyCode.I)) {
                if(GameController.Instance.SelectedUnit != null) {
					ShowInfoPopup(GameController.Instance.SelectedUnit);
				} else if(GameController.Instance.SelectedCard != null) {
					ShowInfoPopup(GameController.Instance.SelectedCard);
				}
            }

			if(Input.GetKeyDown(KeyCode.P)) {
				if (GameController.IsOnlineGame() && !NetworkController.Instance.currentGame.isFirstPlayer) {
					ShowInfo(Team.TEAM_2, team2Label.transform.position);
				} else {
					ShowInfo(Team.TEAM_1, team1Label.transform.position);
				}
            }
            // Return submits only while the submit button's collider is enabled. It is skipped
            // when any active UIInput under the HUD's parent is selected, so pressing Return in a
            // text field does not submit.
            if(Input.GetKeyDown(KeyCode.Return) && buttonSubmit.GetComponent<BoxCollider>().enabled == true) {
                UIInput[] controls = null;
                // Passing false leaves inactive inputs out. Array.Find returns null when no input
                // is selected.
                controls = Instance.transform.parent.gameObject.GetComponentsInChildren<UIInput>(false);
                if(controls == null || Array.Find(controls, s => s.isSelected == true) == null) {
                    SM_SubmitTurn();
                }
            }
        }
    }
    #endregion

    private void HideGameInterface() {
        // Hiding and showing the interface only toggles the pause flag.
        GameController.Instance.IsPause = true;
    }

    private void ShowGameInterface() {
        GameController.Instance.IsPause = false;
    }

    public void SM_ClickOnBlackScreen() {
        // The pause is cleared and the black screen hidden before the next-command check starts.
        GameController.Instance.IsPause = false;
        BlackScreen.SetActive(false);
        GameController.Instance.StartCheckForNewCommand();
    }

    public void EnableReplayControlsPointers() {
        if(undoPointer != null) {
            undoPointer.SetActive(true);
        }
    }

    public void DisableReplayControlsPointers() {
        if(undoPointer != null) {
            undoPointer.SetActive(false);
        }
    }

    public void ShowSpeechBoard(string _sentence) {
        speechBoard.SetActive(true);
        // The label starts fully transparent, and its text is localized from the given key.
        speechBoard.GetComponentInChildren<UILabel>().alpha = 0;
        speechBoard.GetComponentInChildren<UILabel>().text = Localization.Get(_sentence);
        // The board slides to y 362 over 0.2 s. When the tween finishes,
        // ShowNecromanceNotification is called through onFinished.
        TweenPosition.Begin(speechBoard, 0.2f, new Vector3(0, 362, -50));
        TweenPosition tweenPosition = speechBoard.GetComponent<TweenPosition>();
        tweenPosition.method = UITweener.Method.EaseOut;
        EventDelegate.Add(tweenPosition.onFinished, new EventDelegate.Callback(ShowNecromanceNotification));
    }
    public void TweenSpeechCallback() {
        // The board slides back to y 520. DeactivateSpeechBoard is called by name on this
        // GameObject when the tween finishes.
        UITweener tweener = TweenPosition.Begin(speechBoard, 0.2f, new Vector3(0, 520, -50));
        tweener.method = UITweener.Method.EaseIn;
        tweener.eventReceiver = this.gameObject;
        tweener.callWhenFinished = "DeactivateSpeechBoard";
    }
    public void DeactivateSpeechBoard() {

        // Deactivating the board ends the in-and-out sequence.
        speechBoard.SetActive(false);
    }

}
