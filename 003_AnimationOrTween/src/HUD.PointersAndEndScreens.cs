/*
 * Drives the in-game HUD overlays for results and guidance. It slides the win/lose label in and
 * out with NGUI TweenPosition, and toggles pointer objects on help, submit and switcher controls,
 * carousel cards and team health bars. It opens trophy and victory popups through PopupStack,
 * pulses or resets the submit and switcher buttons, and raises or lowers the card tray. Two fields
 * hold shared state across calls: cardsPanelDown pairs ShowHideLockedCards with
 * ShowHideUnlockedCards, and timerLoopSound is created by UpdateBlitzTimer and destroyed by
 * UpdateClock. Most methods read GameController.Instance and
 * NetworkController.Instance.currentGame, so they expect a game to be loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Behave.Runtime;

public partial class HUD : MonoBehaviour
{

    public void ShowGameStateLabel()
    {
        // Countdowns and taunts are stopped first so neither keeps running over the result label;
        // CancelInvoke with a method name drops pending Invoke calls of that name on this
        // MonoBehaviour.
        StopSoundCountdown();
        StopGameCountdown();
        IM_HideTaunt();
        CancelInvoke("IM_ShowRandomTaunt");
        CancelInvoke("IM_HideTaunt");
        if (!gameStateLabel.activeInHierarchy)
        {
            gameStateLabel.SetActive(true);
        }
        // The label is worded from the local player's side. In Challenge mode with IsAITurn true,
        // Won shows Defeat and Lost shows Victory; in every other case the state maps directly.
        // Example: Challenge, Won, IsAITurn true gives "const_Defeat" in the defeat color with
        // Rays hidden. A state that is neither Won nor Lost keeps the previous text and still
        // slides in.
        if (GameController.Instance.CurrentGameState == GameState.Won)
        {
            if (GameController.gameMode != GameMode.Challenge ||
                (GameController.gameMode == GameMode.Challenge &&
                !GameController.Instance.IsAITurn))
            {
                gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("const_Victory");
                gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.instance.VictoryNormalText;
                gameStateLabel.transform.Find("Rays").gameObject.SetActive(true);
            }
            else
            {
                gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("const_Defeat");
                gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.instance.DefeatNormalText;
                gameStateLabel.transform.Find("Rays").gameObject.SetActive(false);
            }
        }
        else if (GameController.Instance.CurrentGameState == GameState.Lost)
        {
            if (GameController.gameMode != GameMode.Challenge ||
                (GameController.gameMode == GameMode.Challenge &&
                !GameController.Instance.IsAITurn))
            {
                gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("const_Defeat");
                gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.instance.DefeatNormalText;
                gameStateLabel.transform.Find("Rays").gameObject.SetActive(false);
            }
            else
            {
                gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("const_Victory");
                gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.instance.VictoryNormalText;
                gameStateLabel.transform.Find("Rays").gameObject.SetActive(true);
            }
        }
        // Slides from wherever the label is to y=227 over 0.5 s; HideGameStateLabel sends it back
        // to y=435.
        TweenPosition.Begin(gameStateLabel, 0.5f, new Vector3(0f, 227f, 0f));
    }

    public void HideGameStateLabel()
    {
        // The label is deactivated only when the slide ends, through callWhenFinished. That string
        // must match the private DeactivateGameStateLabel, which is called by name rather than
        // through a reference.
        TweenPosition tp = TweenPosition.Begin(gameStateLabel, 0.5f, new Vector3(0f, 435f, 0f));
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "DeactivateGameStateLabel";
    }

    private void DeactivateGameStateLabel()
    {
        // Runs as the tween's finish callback, so the label stays active and visible while it
        // moves off screen.
        gameStateLabel.SetActive(false);
    }

    public void ShowHelpPointer()
    {
        // Each pointer reference is optional; when it is unassigned, this method and the other
        // pointer Show/Hide pairs do nothing.
        if (helpPointer != null)
        {
            helpPointer.SetActive(true);
        }
    }

    public void HideHelpPointer()
    {
        if (helpPointer != null)
        {
            helpPointer.SetActive(false);
        }
    }

    public void ShowSubmitPointer()
    {
        if (submitPointer != null)
        {
            submitPointer.SetActive(true);
        }
    }

    public void HideSubmitPointer()
    {
        if (submitPointer != null)
        {
            submitPointer.SetActive(false);
        }
    }

    public void ShowSwitcherPointer()
    {
        if (switcherPointer != null)
        {
            switcherPointer.SetActive(true);
        }
    }

    public void HideSwitcherPointer()
    {
        if (switcherPointer != null)
        {
            switcherPointer.SetActive(false);
        }
    }

    public void ShowArrowPointerToCarouselCard(int uid)
    {
        // UID 0 is a special case: the pointer goes on the first card from GetInitialCards without
        // the hand or extra-card filter and without a viewObj check.
        if (uid == 0)
        {
            GameController.Instance.CurrentDeck.GetInitialCards()[0].viewObj.transform.Find("Pointer").gameObject.SetActive(true);
            return;
        }

        foreach (Card card in GameController.Instance.CurrentDeck.cards)
        {
            // Candidates are cards in hand, plus extra cards that are in the deck or the swap
            // area.
            if (card.IsInHand || ((card.IsInDeck || card.IsInSwap) && card.IsExtra))
            {
                if (card.GetUID() == uid && card.viewObj != null)
                {
                    card.viewObj.transform.Find("Pointer").gameObject.SetActive(true);
                    // The pointer is turned 90 degrees about z for searched cards; the UID 0
                    // branch leaves its rotation alone.
                    card.viewObj.transform.Find("Pointer").gameObject.transform.rotation = Quaternion.Euler(0, 0, 90);
                    
                    // If the card's parent holds a RoundItemController, CallNextCallback is
                    // cleared before the carousel is told to focus it. Without that component only
                    // the pointer appears.
                    var rrichcScript = card.viewObj.transform.parent.gameObject.GetComponent<RoundItemController>();
                    if (rrichcScript != null)
                    {
                        rrichcScript.CallNextCallback = false;
                        rrichcScript.carousel.SetFocusedCard(rrichcScript);
                    }
                    
                    // Stops at the first match, so at most one card gets a pointer per call.
                    return;
                }
            }
        }
    }

    public void HideArrowPointeToCarouselCard(int uid)
    {
        // Mirrors ShowArrowPointerToCarouselCard with the same UID 0 rule and filter, but it only
        // hides the pointer and leaves its rotation as set.
        if (uid == 0)
        {
            GameController.Instance.CurrentDeck.GetInitialCards()[0].viewObj.transform.Find("Pointer").gameObject.SetActive(false);
            return;
        }
        foreach (Card card in GameController.Instance.CurrentDeck.cards)
        {
            if (card.IsInHand || ((card.IsInDeck || card.IsInSwap) && card.IsExtra))
            {
                if (card.GetUID() == uid && card.viewObj != null)
                {
                    card.viewObj.transform.Find("Pointer").gameObject.SetActive(false);
                    return;
                }
            }
        }
    }
    
    public void ShowTrophies(Callback cancelHandler)
    {
        // More than one trophy opens the list popup; otherwise the single-trophy popup reads
        // trophyDetails[0], so this path expects at least one entry. The cancel handler is set on
        // both the inner component and the Popup.
        if (NetworkController.Instance.currentGame.trophyDetails.Length > 1)
        {
            GameObject trophiesGO = (GameObject)Instantiate(trophiesPopup);
            trophiesGO.GetComponentInChildren<TrophiesPopup>().onCancel = cancelHandler;
            trophiesGO.GetComponentInChildren<TrophiesPopup>().ReplenishTrophies();    
            trophiesGO.GetComponent<Popup>().onCancel = cancelHandler;
            PopupStack.Instance.OpenPopup(trophiesGO);
        }
        else
        {
            GameObject trophiesGO = (GameObject)Instantiate(oneTrophyPopup);
            trophiesGO.GetComponentInChildren<ProfileTrophyInfo>().onCancel = cancelHandler;
            trophiesGO.GetComponentInChildren<ProfileTrophyInfo>().InitData(NetworkController.Instance.currentGame.trophyDetails[0]);
            trophiesGO.GetComponent<Popup>().onCancel = cancelHandler;
            PopupStack.Instance.OpenPopup(trophiesGO);
        }

        // A "ClaimReward" event is sent for every trophy code after the popup opens, whichever
        // popup type was used.
        foreach (TrophyDetails td in NetworkController.Instance.currentGame.trophyDetails)
        {
           KontagentEventTracker.Instance.SendEvent("ClaimReward",new object[] {td.code});
        }
    }

	/// <summary>
	/// Unlike the public overload, this one takes its trophies from the given response, sets no
	/// cancel handler and sends no tracking events. A null game or an empty array opens nothing.
	/// </summary>
	private void ShowTrophies(GameResponse game)
    {
        if (game == null)
            return;

		if (game.trophyDetails.Length > 1)
        {
            GameObject trophiesGO = (GameObject)Instantiate(trophiesPopup);
            trophiesGO.GetComponentInChildren<TrophiesPopup>().ReplenishTrophies(game.trophyDetails);
            PopupStack.Instance.OpenPopup(trophiesGO);
        }
        else if (game.trophyDetails.Length == 1)
        {
			GameObject trophiesGO = (GameObject)Instantiate(oneTrophyPopup);
            trophiesGO.GetComponentInChildren<ProfileTrophyInfo>().InitData(game.trophyDetails[0]);
            PopupStack.Instance.OpenPopup(trophiesGO);
        }
    }

    public void ShowVictoryScreen(Callback cancelHandler)
    {
        // Unseen-game state for the current game is cleaned up before the screen is built; the
        // caller's handler runs when the popup is cancelled.
        NetworkController.Instance.CleanUpUnseenGame(NetworkController.Instance.Current);
        GameObject vsScreen = (GameObject)Instantiate(victoryScreen);
        vsScreen.GetComponentInChildren<VictoryScreen1>().ShowVictoryScreen();    
        vsScreen.GetComponent<Popup>().onCancel = cancelHandler;
        PopupStack.Instance.OpenPopup(vsScreen);
    }

    /// <summary>
    /// In an online Blitz game this overload also deletes the saved "TurnTimerValue" preference. It
    /// schedules IM_DeactivateCamera 0.8 s later and sets no cancel handler.
    /// </summary>
    private void ShowVictoryScreen()
    {
        NetworkController.Instance.CleanUpUnseenGame(NetworkController.Instance.Current);
        if (GameController.IsOnlineGame() && GameController.onlineGameMode == OnlineGameMode.Blitz)
        {
            PlayerPrefsExt.DeleteKey("TurnTimerValue");
            PlayerPrefsExt.Save();
        }
        GameObject vsScreen = (GameObject)Instantiate(victoryScreen);
        vsScreen.GetComponentInChildren<VictoryScreen1>().ShowVictoryScreen();
            Invoke ("IM_DeactivateCamera", 0.8f);
        PopupStack.Instance.OpenPopup(vsScreen);
    }

	public void UpdateMovementPointerForTeam(Team team){
		// Only TEAM_1 and TEAM_2 have health pointers; any other team value changes nothing.
		// DeactivateMvmntPointForTeam undoes this.
		if (team == Team.TEAM_1) {
            team1HelthPointer.SetActive (true);
		} else if (team == Team.TEAM_2) {
            team2HelthPointer.SetActive (true);
		}
	}

	public void DeactivateMvmntPointForTeam(Team team){
		if (team == Team.TEAM_1) {
			team1HelthPointer.SetActive (false);
		} else if (team == Team.TEAM_2) {
			team2HelthPointer.SetActive (false);
		}
	}

    public void ScaleUpSubmitButton()
    {
        if (submitContainer == null)
            return;

        // An enabled TweenScale means the pulse is already running, so a repeat call returns
        // instead of restarting it.
        if (submitContainer.GetComponent<TweenScale>() != null)
            if (submitContainer.GetComponent<TweenScale>().enabled)
                return;

        // TweenScale.Begin reuses or adds the component and scales toward 1.15 over 0.5 s;
        // PingPong then makes it swing between start and target until disabled.
        TweenScale.Begin(submitContainer.gameObject, 0.5f, new Vector3(1.15f, 1.15f, 1f));
        submitContainer.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
    }

    public void ScaleDownSubmitButton()
    {
        if (submitContainer == null)
            return;

        // Scale is set back to 1 before the tween is disabled so the button does not freeze at a
        // mid-pulse size. A button that never pulsed has no TweenScale and is left untouched.
        if (submitContainer.GetComponent<TweenScale>() != null)
        {
            submitContainer.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            submitContainer.GetComponent<TweenScale>().enabled = false;
        }
    }

    public void ScaleUpSwitcherButton()
    {
        if (switcherButton == null)
            return;

        // Same guard as the submit button: a running pulse is left as is.
        if (switcherButton.GetComponent<TweenScale>() != null)
            if (switcherButton.GetComponent<TweenScale>().enabled)
                return;

        TweenScale.Begin(switcherButton.gameObject, 0.5f, new Vector3(1.15f, 1.15f, 1f));
        switcherButton.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
    }

    public void ScaleDownSwitcherButton()
    {
        if (switcherButton == null)
            return;

        // Same reset as ScaleDownSubmitButton, applied to the switcher button.
        if (switcherButton.GetComponent<TweenScale>() != null)
        {
            switcherButton.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            switcherButton.GetComponent<TweenScale>().enabled = false;
        }
    }

    public void ShowCameraHelpPopup()
    {
        GameObject helpPanel = (GameObject)Instantiate(ResourcesHelper.Load("HUD/CameraControlsHelp_MOB", typeof(GameObject)) as GameObject);
        Popup popup = helpPanel.GetComponent<Popup>();
        // An empty delegate gives the popup a non-null cancel handler, so cancelling just closes
        // it.
        popup.onCancel = delegate { };
        PopupStack.Instance.OpenPopup(helpPanel);
    }

    public void UpdateChatButton(bool state)
    {
        // Sprites fade to half alpha when disabled and return to full alpha when enabled, keeping
        // their RGB. The UIButton's tweenTarget is skipped because the button tweens that sprite's
        // color itself.
        foreach (UISprite sprite in chatButton.GetComponentsInChildren<UISprite>()){
            if (sprite.gameObject!=chatButton.GetComponent<UIButton>().tweenTarget)
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, state?1:0.5f);
        }

        foreach (UISprite sprite in helpButton.GetComponentsInChildren<UISprite>())
        {
            if(sprite.gameObject != helpButton.GetComponent<UIButton>().tweenTarget)
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, state ? 1 : 0.5f);
        }

        // Disabling both the collider and the UIButton stops clicks as well as hover and press
        // effects.
        chatButton.GetComponent<BoxCollider>().enabled = state;
        helpButton.GetComponent<BoxCollider>().enabled = state;
        chatButton.GetComponent<UIButton>().enabled = state;
        helpButton.GetComponent<UIButton>().enabled = state;
    }

    public void UpdateReinforcementButtons(bool state)
    {
        // In online games the two buttons swap roles by seat. The first player gets view-cards on
        // button 1 and spyglass on button 2, the second player the reverse, and each help config
        // follows its icon. Offline games keep whatever icons are already set.
        if (GameController.IsOnlineGame())
        {
            reinforcment1Button.spriteName = NetworkController.Instance.currentGame.isFirstPlayer ? "ea_button_icon_view_cards" : "ea_button_icon_spyglass2";
            reinforcment2Button.spriteName = NetworkController.Instance.currentGame.isFirstPlayer ? "ea_button_icon_spyglass2" : "ea_button_icon_view_cards";

            // MakePixelPerfect resizes each sprite to the native size of its newly assigned atlas
            // sprite.
            reinforcment1Button.MakePixelPerfect();
            reinforcment2Button.MakePixelPerfect();

            reinforcment1Button.GetComponentInParent<ControllInfo>().controlConfig = NetworkController.Instance.currentGame.isFirstPlayer ? userReinforsmentHelp : spyglassReinforsmentHelp;
            reinforcment2Button.GetComponentInParent<ControllInfo>().controlConfig = NetworkController.Instance.currentGame.isFirstPlayer ? spyglassReinforsmentHelp : userReinforsmentHelp;
        }

        // Visibility is applied to the buttons' parent containers in every mode.
        reinforcment1Button.transform.parent.gameObject.SetActive(state);
        reinforcment2Button.transform.parent.gameObject.SetActive(state);
    }

    public void ShowHideLockedCards()
    {
        // cardsPanelDown records whether the locked tray is already shown, so
        // repeated calls return early. During a real-time replay the flag is ignored and the call
        // freezes the replay instead.
        if (cardsPanelDown && !GameController.Instance.IsRealTimeReplaying)
            return;
        if (!GameController.Instance.IsRealTimeReplaying)
        {
            cardsPanelDown = true;
        
            // The tray is the carousel's grandparent. It tweens to y=382 over 0.3 s, keeping its
            // current x, and ShowHideUnlockedCards sends it to -382.
            GameObject cards = carousel.transform.parent.parent.gameObject;
            carousel.transform.parent.gameObject.SetActive(true);
            TweenPosition.Begin(cards, 0.3f, new Vector3(cards.transform.localPosition.x, 382f, 0f));
            // The easing is set after Begin because Begin may add the TweenPosition component that
            // is being configured.
            cards.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;

            Hashtable iTweenArgs = new Hashtable();
            iTweenArgs.Add("isLocal", true);
            // Slots move 200 units below slotsObjectLocalY while the tray is
            // raised. ShowHideUnlockedCards moves them back to exactly that value, so both offsets
            // must stay paired.
            iTweenArgs.Add("y", slotsObjectLocalY - 200);
            iTweenArgs.Add("easetype", iTween.EaseType.easeOutQuad);
            iTweenArgs.Add("time", 0.3f);
            iTween.MoveTo(slotsObject,iTweenArgs);
        }
        else
        {
            FreezRealTimeReplay();
        }
    }

    private void UpdateExtraCardsSwitcher()
    {
        // The list holds every card of the current deck; the filter keeps extra cards that are not
        // destroyed.
        List<Card> extraCards = GameController.Instance.CurrentDeck.cards;
        Card[] foundCards = extraCards.FindAll(delegate(Card card)
        {
            return card.IsExtra && !card.IsInDestroyed;
        }).ToArray();

        int totalExtraCards = foundCards.Length;

        if (totalExtraCards > 0)
        {
            switcher.ShowSwitcher();
        }
        else
        {
            switcher.HideSwitcher();
        }

        // The blocker slides to the origin and covers the extra cards if any of four conditions
        // holds: the use count has reached maxUseCount, the game version is below 5233,
        // extraCardsTime is 0, or there are no extra cards. Example: maxUseCount 2 and
        // countUsedExtraCard 2 block the cards even with time left. Otherwise it parks at y=-120.
        if (GameController.Instance.countUsedExtraCard >= NetworkController.Instance.currentGame.maxUseCount || NetworkController.Instance.currentGame.version < 5233 || NetworkController.Instance.currentGame.extraCardsTime == 0 || totalExtraCards == 0)
        {
            TweenPosition.Begin(extraCardBlocker.transform.parent.gameObject, 0.2f, Vector3.zero);
        }
        else
        {
            TweenPosition.Begin(extraCardBlocker.transform.parent.gameObject, 0.2f, new Vector3(0, -120, 0));
        }

        // The text is changed only while the blocker is active in the hierarchy. The no-cards
        // message is assigned last and so wins: with extraCardsTime 0 and no extra cards the label
        // reads "lbl_NoPowerCards".
        if (extraCardBlocker.gameObject.activeInHierarchy)
        {
            if (NetworkController.Instance.currentGame.extraCardsTime == 0)
            {
                extraCardBlocker.text = Localization.Localize("lbl_BlockExtraCardsOnGame");
            }
            else
            {
                extraCardBlocker.text = Localization.Localize("lbl_BlockExtraCardsOnTurn");
            }

            if (totalExtraCards == 0)
            {
                extraCardBlocker.text = Localization.Localize("lbl_NoPowerCards");
            }
        }
    }

    public void ShowHideUnlockedCards()
    {
        // Returns when the tray is already lowered, except during a real-time replay, where the
        // call unfreezes the replay instead.
        if (!cardsPanelDown && !GameController.Instance.IsRealTimeReplaying)
            return;
        if (!GameController.Instance.IsRealTimeReplaying)
        {
            cardsPanelDown = false;
            GameObject cards = carousel.transform.parent.parent.gameObject;
            carousel.transform.parent.gameObject.SetActive(true);
            TweenPosition.Begin(cards, 0.3f, new Vector3(cards.transform.localPosition.x, -382f, 0f));
            cards.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
            Hashtable iTweenArgs = new Hashtable();
            iTweenArgs.Add("isLocal", true);
            // Restores the slots to exactly slotsObjectLocalY, undoing the 200-unit drop made by
            // ShowHideLockedCards.
            iTweenArgs.Add("y", slotsObjectLocalY);
            iTweenArgs.Add("easetype", iTween.EaseType.easeOutQuad);
            iTweenArgs.Add("time", 0.3f);
            iTween.MoveTo(slotsObject, iTweenArgs);
        }
        else
        {
            UnFreezRealTimeReplay(null);
        }
    }

    public void SetOpponentData(PreferencesResponse opponentData)
    {
        // Keeps the opponent's preferences for later HUD use; nothing else is updated here.
        CurrentOpponentData = opponentData;
    }

    private void UpdateBlitzTimer(int seconds)
    {
        // Runs only for online games with a set mode. The label is revealed only once the turn
        // timer has started and seconds is within Utils.InRange of 1 and turnTime.
        if (GameController.IsOnlineGame() && GameController.onlineGameMode != OnlineGameMode.None && GameController.Instance != null)
        {
            if (Utils.InRange(seconds, 1, NetworkController.Instance.currentGame.turnTime) && GameController.Instance.IsTurnTimerStarted)
            {
                ReplayCameraSprite.SetActive(false);
                SpinnerWaitingBlitz.SetActive(false);
                labelBlitzTimer.gameObject.SetActive(true);
            }

            // If any part of the label, Foreground chain is missing, the update stops before the
            // fill, text and color are touched.
            if (labelBlitzTimer == null
                || labelBlitzTimer.transform.parent.gameObject == null
                || labelBlitzTimer.transform.parent.Find("Foreground") == null
                || labelBlitzTimer.transform.parent.Find("Foreground").GetComponent<UISprite>() == null)
                return;

            UISprite foreground = labelBlitzTimer.transform.parent.Find("Foreground").GetComponent<UISprite>();
            // The fill is TurnTimer divided by turnTime, so 15 of 30 seconds fills half the ring.
            // A seconds value of 0 forces an empty ring whatever TurnTimer holds.
            foreground.fillAmount = seconds == 0 ? 0f : GameController.Instance.TurnTimer / NetworkController.Instance.currentGame.turnTime;
            labelBlitzTimer.text = seconds.ToString();
            UpdateBlitzTimerColor();

            // The looping warning sound starts once, when the timer first drops to
            // timerWarningSeconds on the local player's turn. The null check on the
            // stored handle keeps later ticks from stacking a second loop, and a zero timer never
            // starts it.
            if (GameController.Instance.TurnTimer <= timerWarningSeconds && timerLoopSound == null
                && GameController.Instance.TurnTimer != 0f && GameController.IsMyTurn())
            {
                Audio.Sound sound = new Audio.Sound(timerSound);
                sound.loop = true;
                // The handle returned by Play is kept in timerLoopSound, which the start condition
                // above checks and UpdateClock destroys.
                timerLoopSound = Audio.SoundManager.instance.Play(sound, (float)timerWarningSeconds);
            }
        }
    }

    private void UpdateClock(bool stopSound)
    {
        // With stopSound set, the looping timer sound is destroyed. Otherwise the sound countdown
        // starts only on the local player's turn, in a game that is not over, with no loop already
        // stored.
        if (stopSound && timerLoopSound != null)
        {
            Destroy(timerLoopSound);
        }
        else if (!stopSound && timerLoopSound == null && GameController.IsMyTurn() && !GameController.Instance.IsGameOver())
        {
            StartSoundCountdown();
        }
    }

    private void StopCountdown()
    {
        // Forwards to StopGameCountdown; it does not stop the sound countdown that
        // ShowGameStateLabel also stops.
        StopGameCountdown();
    }

    private void LeaveGameAtBlitz()
    {
        // Leaving through the Blitz timer applies only to online Blitz games; every other case
        // returns without action.
        if (!GameController.IsOnlineGame() || (GameController.IsOnlineGame() && GameController.onlineGameMode != OnlineGameMode.Blitz))
        {
            return;
        }
        LeaveAtBlitzTimer(false, false);
    }

}
