/*
 * Animates the HUD through each turn and keeps its carousels of extra cards in step with the
 * current deck. MoveDeckOut and MoveDeckIn tween the deck, the slots and the carousel to and from
 * fixed offsets, and cardsPanelDown decides which tween carries the completion callback.
 * PopUpYourTurnSplash registers Messenger listeners that splashYourTurnPopDeactivate removes, with
 * IsForYourTurnSplash guarding the pair. Round, submit and game-over events rebuild the extra-card
 * items through RefreshExtraCards and ExtraRecalcComplex, which link each Card to its view through
 * viewObj and slot. Victory, resign and replay prompts go through PopupStack, some of them after a
 * delay set with Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Audio;

public partial class HUD : MonoBehaviour {

    // opponent extra decks code

    void OnClickOpponentLeftScroll()
    {
        // When opponentDiffDecksCounters is set, the opponent extra counters are recomputed before
        // the carousel moves, so the scroll shows current values.
        if (opponentDiffDecksCounters)
        {
            OpponentExtraRecalc();
        }
        opponentExtraCarousel.OnLeftButtonPressedEvent();
    }

    /// <summary>
    /// Does the same as the left-scroll handler but sends the right-button event.
    /// </summary>
    void OnClickOpponentRightScroll()
    {
        if (opponentDiffDecksCounters)
        {
            OpponentExtraRecalc();
        }
        opponentExtraCarousel.OnRightButtonPressedEvent();
    }

    /// <summary>
    /// Called with the drag distance of a selection; it recomputes counters when needed and then
    /// swaps which item is first selected.
    /// </summary>
    void opponentExtraCarousel_OnCardSelected(float dragDistance)
    {
        if (opponentDiffDecksCounters)
        {
            OpponentExtraRecalc();
        }
        // Runs before SetFirstSelectedItem, so it tweens the previously selected item back to its
        // local origin, not the new one.
        HideOpponentPlayableCounters();

        RoundItemController currentRoundItem = opponentExtraCarousel.GetLastSelectedItem(dragDistance);
        // Hooks OnOpponentExtraScrolled so the new item reports when the carousel repositions it.
        currentRoundItem.onReposition = OnOpponentExtraScrolled;
        opponentExtraCarousel.SetFirstSelectedItem(currentRoundItem);
    }

    void HideOpponentPlayableCounters()
    {
        // A 0.05 s tween to the local origin, fast enough to look like a snap.
        TweenPosition.Begin(opponentExtraCarousel.GetFirstSelectedItem().gameObject.gameObject, 0.05f, Vector3.zero);
    }

    void OpponentExtraCarousel_OnCardDeselected()
    {
        Audio.SoundManager.instance.Play(new Audio.Sound(opponentDeselectCardSound));
        // Same reset tween as HideOpponentPlayableCounters, played after the deselect sound.
        TweenPosition.Begin(opponentExtraCarousel.GetFirstSelectedItem().gameObject.gameObject, 0.05f, Vector3.zero);
    }

    void MoveOpponentDeckLeft()
    {
        Hashtable args = new Hashtable();
        args.Add("isLocal", true);
        // parent.InverseTransformPoint(parent.position) is the parent's own origin, so this
        // resolves to local x 88. No easetype is given, so iTween's default ease applies.
        args.Add("x", deck.transform.parent.InverseTransformPoint(deck.transform.parent.position).x + 88f);
        args.Add("time", 0.3f);
        iTween.MoveTo(opponentDecksSwitcher.gameObject, args);
    }

    void MoveOpponentDeckIn(string onCompleteCallback)
    {
        // Forgets the previous opponent extra items before the switcher slides back.
        OpponentPreviousExtraRoundItems.Clear();

        Hashtable args = new Hashtable();
        args.Add("isLocal", true);
        // Resolves to local x -200 by the same origin trick, i.e. 0 - 200.
        args.Add("x", deck.transform.parent.InverseTransformPoint(deck.transform.parent.position).x - 200f);
        args.Add("easetype", iTween.EaseType.easeOutBack);
        args.Add("time", 0.3f);
        if (!string.IsNullOrEmpty(onCompleteCallback))
        {
            // iTween sends the named message to this HUD's GameObject when the move ends. Renaming
            // the target method breaks this silently.
            args.Add("oncomplete", onCompleteCallback);
            args.Add("oncompletetarget", gameObject);
        }
        iTween.MoveTo(opponentDecksSwitcher.gameObject, args);
    }

    void Opponent30Cards()
    {
        opponentDecksSwitcher.SetFullDeck();
    }

    void Opponent18Cards()
    {
        opponentDecksSwitcher.SetBalanceDeck();
    }

    // end opponent extra decks code

    void MoveDeckOut(string onCompleteCallback)
    {
        Hashtable args = new Hashtable();
        args.Add("isLocal", true);
        // Resolves to local x -200, the same position MoveOpponentDeckIn uses.
        args.Add("x", deck.transform.parent.InverseTransformPoint(deck.transform.parent.position).x - 200f);
        args.Add("easetype", iTween.EaseType.easeOutBack);
        args.Add("time", 0.3f);
        // When cardsPanelDown is set the callback rides on the deck tween; otherwise it
        // goes on the slots tween below, so it fires once either way.
        if (cardsPanelDown && !string.IsNullOrEmpty(onCompleteCallback))
        {
            args.Add("oncomplete", onCompleteCallback);
            args.Add("oncompletetarget", gameObject);
        }
        iTween.MoveTo(deck, args);
        // With the panel up, the slots also drop 200 units below their saved Y, and they carry the
        // callback instead of the deck.
        if (!cardsPanelDown)
        {
            args = new Hashtable();
            args.Add("isLocal", true);
            args.Add("y", slotsObjectLocalY - 200f);
            args.Add("easetype", iTween.EaseType.easeOutQuad);
            args.Add("time", 0.3f);
            if (!string.IsNullOrEmpty(onCompleteCallback))
            {
                args.Add("oncomplete", onCompleteCallback);
                args.Add("oncompletetarget", gameObject);
            }
            iTween.MoveTo(slotsObject, args);
        }

        // The carousel's grandparent is the object that moves. Its parent is activated first so
        // the drop is visible.
        Transform carouselTf = carousel.transform.parent.parent;

        carousel.transform.parent.gameObject.SetActive(true);
        // Carousel drops 500 units below its saved Y; MoveDeckIn returns it to carouselLocalY, or
        // to 382 when HaveToSendWithThisOne is set.
        TweenPosition.Begin(carouselTf.gameObject, 0.3f, new Vector3(carouselTf.localPosition.x, carouselLocalY - 500, 0));
        // Set after Begin because Begin adds or reuses the TweenPosition component on that object.
        carouselTf.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
    }

    private void PopUpSkipPopup(string onCompleteCallback, string txt)
    {
        // Repositioned on every call, even when the popup is already showing.
        skipPopup.transform.localPosition = new Vector3(0, 50, 0);
        UILabel l = skipPopup.GetComponentInChildren<UILabel>();
        // Compares against the raw txt but stores the localized string; the label is rewritten
        // only when its text differs from txt.
        if (l.text != txt)
            skipPopup.GetComponentInChildren<UILabel>().text = Localization.Localize(txt);
        // A fully opaque label means the popup is already up, so the grow animation is not
        // restarted and onCompleteCallback is not attached or fired on this path.
        if (l.color.a == 1.0f)
            return;
        Color c = l.color;
        c.a = 1.0f;
        l.color = c;
        UIBalloon b = skipPopup.GetComponentInChildren<UIBalloon>();
        if (b != null)
        {
            c = b.color;
            c.a = 1.0f;
            b.color = c;
        }
        // Grows from 1% to full scale in 0.2 s. HideSkipPopup fades it back to alpha 0, which lets
        // the next call animate again.
        skipPopup.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        Hashtable args = new Hashtable();
        args.Add("scale",Vector3.one);
        args.Add("time", 0.2f);
        args.Add("easetype", iTween.EaseType.easeOutQuad);

        if (!string.IsNullOrEmpty(onCompleteCallback))
        {
            args.Add("oncomplete", onCompleteCallback);
            args.Add("oncompletetarget", gameObject);
        }

        iTween.ScaleTo(skipPopup, args);
    }


    private void PopUpYourTurnSplash(string txt, bool incorrectEndOfTurn)
    {
        // Nothing is shown in tutorial mode or when no splash object is assigned, and
        // IsForYourTurnSplash stays as it was.
        if (yourTurnSplash == null || GameController.gameMode == GameMode.Tutorial)
            return;
        IsForYourTurnSplash = true;

        var lbls = yourTurnSplash.GetComponentsInChildren<UILabel>();
        // Expects at least two labels: the first holds the localized heading, the second the round
        // number.
        lbls[0].text = Localization.Localize(txt);
        // The round counter is zero-based, so a counter of 0 displays as round 1.
        lbls[1].text = Localization.Localize("lbl_Round") + " " + (GameController.Instance.GetRoundCounter() + 1);


        foreach(UILabel l in lbls)
        {
            Color c = l.color;
            c.a = 1.0f;
            l.color = c;
        }
        UIBalloon b = yourTurnSplash.GetComponentInChildren<UIBalloon>();
        if (b != null)
        {
            Color c = b.color;
            c.a = 1.0f;
            b.color = c;
        }
        yourTurnSplash.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.one);
        args.Add("time", 0.2f);
        args.Add("easetype", iTween.EaseType.easeOutQuad);

        iTween.ScaleTo(yourTurnSplash, args);

        // The splash only takes clicks when incorrectEndOfTurn is true.
        yourTurnSplash.GetComponent<BoxCollider>().enabled = incorrectEndOfTurn;
        // These listeners stay registered until splashYourTurnPopDeactivate runs its full path,
        // which also clears IsForYourTurnSplash.
        Messenger.AddListener("OnUIClick", splashYourTurnPopDeactivate);
        Messenger.AddListener("OnTurnReplayStart", splashYourTurnPopDeactivate);
    }

    void MoveDeckIn(string onCompleteCallback)
    {
        Hashtable args = new Hashtable();
        args.Add("isLocal", true);
        // Resolves to local x 88, the inverse of the -200 that MoveDeckOut uses.
        args.Add("x", deck.transform.parent.InverseTransformPoint(deck.transform.parent.position).x + 88f);
        args.Add("time", 0.3f);
        if (cardsPanelDown && !string.IsNullOrEmpty(onCompleteCallback))
        {
            args.Add("oncomplete", onCompleteCallback);
            args.Add("oncompletetarget", gameObject);
        }
        iTween.MoveTo(deck, args);

        // Fades the skip popup, but only if it is currently fully shown.
        HideSkipPopup();

        if (!cardsPanelDown)
        {
            args = new Hashtable();
            args.Add("isLocal", true);
            // Returns the slots to their saved Y, undoing the 200-unit drop made by MoveDeckOut.
            args.Add("y", slotsObjectLocalY);
            args.Add("easetype", iTween.EaseType.easeOutBack);
            args.Add("time", 0.3f);
            if (!string.IsNullOrEmpty(onCompleteCallback))
            {
                args.Add("oncomplete", onCompleteCallback);
                args.Add("oncompletetarget", gameObject);
            }
            iTween.MoveTo(slotsObject, args);
        }

        Transform carouselTf = carousel.transform.parent.parent;

        carousel.transform.parent.gameObject.SetActive(true);

        // The target Y is 382 when cardsPanelDown is set and carouselLocalY otherwise. Either way
        // it lifts the carousel back from the 500-unit drop made by MoveDeckOut.
        TweenPosition.Begin(carouselTf.gameObject, 0.3f, new Vector3(carouselTf.localPosition.x, cardsPanelDown ? 382 : carouselLocalY, 0));
        carouselTf.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;

        // Refreshes the turn order before any splash appears.
        InitTurnOrderAndDisplay();

        // The splash is shown only in online games, while the opponent connection is fine, and
        // when the opponent is not being replayed after this player.
        if (GameController.IsOnlineGame() && !HasOpponentConnectionProblem() && !GameController.Instance.ReplayOpponentAfterMe)
            PopUpYourTurnSplash("lbl_YourTurn", false);
    }

    private void HideSkipPopup()
    {
        UIBalloon b = skipPopup.GetComponentInChildren<UIBalloon>();
        // Equivalent to returning when the balloon is missing or not fully opaque, so only a fully
        // shown popup fades. The label fade depends on the balloon check as well.
        if ((b != null && b.color.a != 1.0f) || b == null)
            return;
        Color c = b.color;
        c.a = 0f;
        // Both the balloon and the label fade to alpha 0 over 0.1 s; Play(true) runs the balloon
        // tween forward.
        TweenColor tc = TweenColor.Begin(b.gameObject, 0.1f, c);
        tc.Play(true);
        UILabel l = skipPopup.GetComponentInChildren<UILabel>();
        c = l.color;
        c.a = 0f;
        TweenColor.Begin(l.gameObject, 0.1f, c);
    }

    void splashYourTurnPopDeactivate()
    {
        // The flag keeps a Messenger event from hiding a splash that was never opened.
        if (!IsForYourTurnSplash || yourTurnSplash == null)
            return;
        // The flag is cleared before the balloon check. If the balloon is missing or not opaque,
        // the method returns with the collider and listeners unchanged.
        IsForYourTurnSplash = false;
        UIBalloon b = yourTurnSplash.GetComponentInChildren<UIBalloon>();
        if ((b != null && b.color.a != 1.0f) || b == null)
            return;
        
        // balloon hidden
        Color c = b.color;
        c.a = 0f;
        TweenColor tc = TweenColor.Begin(b.gameObject, 0.1f, c);
        tc.Play(true);

        UILabel[] lls = new UILabel[2];
        lls = yourTurnSplash.GetComponentsInChildren<UILabel>();

        foreach (UILabel l in lls)
        {
            // you turn label hidden
            c = l.color;
            c.a = 0f;
            TweenColor.Begin(l.gameObject, 0.1f, c);
        }
        // Disabling the collider and removing both listeners reverses PopUpYourTurnSplash, so the
        // splash ignores events until it is shown again.
        yourTurnSplash.GetComponent<BoxCollider>().enabled = false;
        Messenger.RemoveListener("OnUIClick", splashYourTurnPopDeactivate);
        Messenger.RemoveListener("OnTurnReplayStart", splashYourTurnPopDeactivate);
    }

    public void DeckOff()
    {
        deck.SetActive(false);
    }

    public void PlaySoundFX(AudioClip clip)
    {
        Audio.SoundManager.instance.Play(new Audio.Sound(clip));
    }

    void OnGameOver(GameState state)
    {
        // Outside hot seat, an empty carousel ends the game silently unless all turns were sent
        // manually.
        if (GameController.gameMode != GameMode.HotSeat)
        {
            //all cards discovered
            if (GameController.Instance.GetCurrentCarouselEntryCount() == 0 && !AllTurnsSentManually())
                return;

            // Otherwise a win queues the submit popup after 1 s. An online blitz game whose
            // carousel still holds GameSettings.MaxCards entries is excluded.
            if (!AllTurnsSentManually() && GameController.gameMode != GameMode.Challenge)
            {
                if (state == GameState.Won)
                {
                    //activate submit points popup
                    if (!(GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.IsOnlineGame() && GameController.Instance.GetCurrentCarouselEntryCount() == GameSettings.instance.MaxCards))
                    {
                        // Invoke finds the method by its name string, so renaming
                        // IM_ShowSubmitVictoryPopup stops the call without an error.
                        Invoke("IM_ShowSubmitVictoryPopup", 1.0f);
                    }
                }
            }
            else if (GameController.gameMode == GameMode.Challenge)
            {
                // Reached when all turns were sent manually or the mode is Challenge; it acts only
                // in Challenge mode, on a win outside the AI's turn.
                if (state == GameState.Won && GameController.Instance.IsAITurn == false)
                {
                    Invoke("IM_ShowSubmitVictoryPopup", 1.0f);
                }
            }
        }
        else // hot seat
        {
            //all cards discovered
            if (GameController.Instance.GetCurrentCarouselEntryCount() == 0 && !AllTurnsSentManually())
            {
                // In hot seat with the carousel empty, the message names the game's player as
                // winner for a loss with own team TEAM_1 or a win with TEAM_2. Otherwise it names
                // the opponent.
                if (state == GameState.Lost)
                {
                    if (GameController.Instance.OwnTeam == Team.TEAM_1)
                        PopupStack.Instance.OnShowMessage(HotSeatController.Instance.currentHotSeatData.gameName + " win " + HotSeatController.Instance.currentHotSeatData.opponentName + " lose.");
                    else if (GameController.Instance.OwnTeam == Team.TEAM_2)
                        PopupStack.Instance.OnShowMessage(HotSeatController.Instance.currentHotSeatData.opponentName + " win " + HotSeatController.Instance.currentHotSeatData.gameName + " lose.");
                }
                else if (state == GameState.Won)
                {
                    if (GameController.Instance.OwnTeam == Team.TEAM_2)
                        PopupStack.Instance.OnShowMessage(HotSeatController.Instance.currentHotSeatData.gameName + " win " + HotSeatController.Instance.currentHotSeatData.opponentName + " lose.");
                    else if (GameController.Instance.OwnTeam == Team.TEAM_1)
                        PopupStack.Instance.OnShowMessage(HotSeatController.Instance.currentHotSeatData.opponentName + " win " + HotSeatController.Instance.currentHotSeatData.gameName + " lose.");
                }
            }
            else
            {
                // A hot-seat win with cards left and turns not all sent manually queues the same
                // submit popup as the other modes.
                if (!AllTurnsSentManually() && state == GameState.Won)
                    Invoke("IM_ShowSubmitVictoryPopup", 1.0f);
            }
        }
    }

    private void IM_ShowSubmitVictoryPopup()
    {
        // Challenge and Tutorial modes open nothing here.
        if (GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
        {
            GameObject popup = Instantiate(ResourcesHelper.Load("HUD/SubmitVictoryPopup", typeof(GameObject)) as GameObject) as GameObject;
            ConfirmPopup p = popup.GetComponent<ConfirmPopup>();
            // Timing out and pressing the first choice both end the turn through OnEndTurnClick.
            // The popup's Lifetime is 6 s.
            p.onTimeOut = GameController.Instance.OnEndTurnClick;
            p.onChoice1 = GameController.Instance.OnEndTurnClick;
            p.timerText = Localization.Localize("const_Submit");
            p.Lifetime = 6.0f;
            PopupStack.Instance.OpenPopup(popup);
        }
    }

    private void ShowSubmitPointsPopupCallout()
    {
        GameObject popup = Instantiate(victoryScreenChallenges) as GameObject;
        popup.GetComponentInChildren<VictoryScreenChallenges>().SetSubmitPointsPopup(GameController.MapUID);
        popup.GetComponent<Popup>().onCancel = GameController.Instance.OnBack_ExitChallenge;
        PopupStack.Instance.OpenPopup(popup);
        // The in-game camera is switched off 0.8 s after the popup opens.
        Invoke("IM_DeactivateCamera", 0.8f);
    }

    void IM_DeactivateCamera()
    {
        // OnCameraDeactivated is broadcast only when a camera object was actually switched off.
        if (inGameCameraObj != null)
        {
            inGameCameraObj.SetActive(false);
            Messenger.Broadcast("OnCameraDeactivated");
        }
    }

    void OnRoundChanged()
    {
        // The extra items are rebuilt before the counters are recalculated.
        ExtraRecalcsmall();
        NeedToRecalcCounter();
    }

    void OnSendOperationComplete(GameSubmitState.SubmitStatus result)
    {
        // Only a successful submit rebuilds anything; other statuses leave the HUD as it is.
        if (result == GameSubmitState.SubmitStatus.Success)
        {
            ExtraRecalcComplex();
            if (GameController.gameMode != GameMode.HotSeat)
            {
                // The refresh is skipped only when blitz is enabled, the mode is Blitz and a
                // real-time replay is running.
                if (!(GameController.EnableBlitz() && GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.IsRealTimeReplaying))
                    RefreshExtraCards(true);
            }
            TestingIQPopup();
            if (GameController.gameMode != GameMode.HotSeat)
            {
                // A training evolution is sent only when the game ended Lost or Won, and never in
                // hot seat.
                if (GameController.Instance.CurrentGameState == GameState.Lost)
                {
                    // send evo
                    SendTrainingEvolution();
                }
                else if (GameController.Instance.CurrentGameState == GameState.Won)
                {
                    SendTrainingEvolution();
                }
            }
        }
    }

    public void NeedToSavePreviousRoundExtra()
    {
        // The previous round's extras are kept from round 2 on with FirstTurnsOptions and from
        // round 1 on without it. For example, round 1 with FirstTurnsOptions does nothing.
        if (((FirstTurnsOptions() && GameController.Instance.GetRoundCounter() > 1)
            || (!FirstTurnsOptions() && GameController.Instance.GetRoundCounter() > 0)))
        {
            RefreshExtraCards(false);
        }
    }

    public void ExtraRecalc()
    {
        if (GameController.Instance.CurrentDeck == null || GameController.Instance.CurrentDeck.cards == null)
            return;
        // The filter already requires viewObj == null, so every card found here gets a new item,
        // parented under its own slot.
        Card[] extraAvilable = GameController.Instance.CurrentDeck.cards.FindAll(card => card.InEditedDeck && (card.GainType == GameController.GainType.Extra || card.DiffDeck) && card.viewObj == null).ToArray();
        for (int c = 0; c < extraAvilable.Length; c++)
        {
            GameObject card = extraAvilable[c].viewObj;
            if (card == null)
            {
                GameObject roundItem = (GameObject)Instantiate(extraCardPrefab);
                roundItem.transform.parent = extraAvilable[c].slot.transform;
                roundItem.transform.localPosition = Vector3.zero;
                // Each created item is recorded in PreviousExtraRoundItems, which
                // RefreshExtraCards works from.
                PreviousExtraRoundItems.Add(roundItem);
                CardViewExtraController co = roundItem.GetComponentInChildren<CardViewExtraController>();
                co.transform.Find("Pointer").gameObject.SetActive(false);
                co.card = extraAvilable[c];
                // Linking the view to the card keeps the next recalc from creating a second item
                // for it.
                extraAvilable[c].viewObj = co.gameObject;
                
                UISprite ico = co.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                ico.spriteName = extraAvilable[c].spriteName;
                ico.material.SetColor("_TeamColor", TeamHelper.GetDarkColorFor(GameController.Instance.CurrentTeam));
            }
        }
        NeedToRecalcCounter();
    }

    public void ExtraRecalcComplex()
    {
        // Existing items are destroyed first (their cards let go of them), then every card is reset,
        // so the carousel is rebuilt from fresh counters each time.
        RefreshExtraCards(false);
        carousel.ClearCarousel();
        // Needs CurrentDeck and its cards to be set. DiffDeck cards are excluded here, unlike in
        // ExtraRecalc.
        Card[] actionCards = GameController.Instance.CurrentDeck.cards.FindAll(card => card.InEditedDeck && card.GainType == GameController.GainType.Extra && !card.DiffDeck).ToArray();
        int count = actionCards.Length;
        for (int i = count - 1; i >= 0; i--)
            actionCards[i].ResetCounter();
        GameObject roundItem = null;
        // Walks the cards from last to first, so the carousel receives them in reverse deck order.
        for (int i = count - 1; i >= 0; i--)
        {
            Card c = actionCards[i];
            // Only cards with no view and a positive counter get an item. For example, a card
            // whose reset counter is 2 is shown with Counter 2.
            if (c.viewObj == null && c.Counter > 0)
            {
                roundItem = (GameObject)Instantiate(extraCardPrefab);
                carousel.LoadCard(roundItem);
                roundItem.transform.localPosition = Vector3.zero;
                PreviousExtraRoundItems.Add(roundItem);
                CardViewExtraController co = roundItem.GetComponentInChildren<CardViewExtraController>();
                // Repositioning an item in the carousel acts as a click on its card.
                roundItem.GetComponent<RoundItemController>().onReposition = co.SM_OnCardClick;
                co.transform.Find("Pointer").gameObject.SetActive(false);
                co.card = c;
                co.Counter = c.Counter;
                c.viewObj = co.gameObject;
                c.slot = roundItem;

                UISprite ico = co.transform.Find("Icon").gameObject.GetComponent<UISprite>();
                ico.spriteName = c.spriteName;
                ico.material.SetColor("_TeamColor", TeamHelper.GetDarkColorFor(GameController.Instance.CurrentTeam));
            }
            // A card whose counter is still zero is reset once more after the pass.
            if (c.Counter == 0)
                c.ResetCounter();
        }
        // Called once, after all items are loaded.
        carousel.DispalyCardList();
    }

    public void ExtraRecalcsmall()
    {
        // The opening rounds are round 0, or rounds 0 and 1 with FirstTurnsOptions, and this
        // branch covers only modes other than Challenge, Tutorial and HotSeat. For example, round
        // 1 with FirstTurnsOptions online takes this branch.
        if (((!FirstTurnsOptions() && GameController.Instance.GetRoundCounter() == 0) || (FirstTurnsOptions() && (GameController.Instance.GetRoundCounter() == 1 || GameController.Instance.GetRoundCounter() == 0)))
            && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial && GameController.gameMode != GameMode.HotSeat)
        {
            // During a real-time replay the visible refresh is skipped and only the rebuild runs.
            if (!GameController.Instance.IsRealTimeReplaying)
                RefreshExtraCards(true);
            ExtraRecalcComplex();
        }
        else if (GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial && GameController.gameMode != GameMode.HotSeat)
        {
            RefreshExtraCards(false);
            ExtraRecalcComplex();
        }
        else if (GameController.gameMode == GameMode.Tutorial)
        {
            RefreshExtraCards(false);
            ExtraRecalcComplex();
            // In the tutorial, the forward control is enabled after a delay, but only on the
            // player's turn.
            if (!GameController.Instance.IsAITurn)
                StartCoroutine(ForwardOldSchool());
            InitTurnOrderAndDisplay();
        }
        else if (GameController.gameMode == GameMode.Challenge)
        {
            // Challenge refreshes and re-initializes the turn order but does not rebuild the
            // carousel.
            RefreshExtraCards(false);
            InitTurnOrderAndDisplay();
        }
        else if (GameController.gameMode == GameMode.HotSeat)
        {
            RefreshExtraCards(true);
        }
        // Runs after every branch.
        ExtraHUDUpdate();
    }

    IEnumerator ForwardOldSchool()
    {
        // Waits 0.4 s before broadcasting.
        yield return new WaitForSeconds(0.4f);
        Messenger.Broadcast("OnEnableForwardOldSchool");
    }

    void IM_ShowCards()
    {
        RefreshExtraCards(true);
    }

    private void SoftResign()
    {
        SM_HidePausePopup();
        GameObject backupConfirm = PopupStack.Instance.confirmSimple;
        // The alternate confirm prefab is swapped in just around this one OnConfirmMessage call
        // and restored right after, so other confirms keep the default prefab.
        PopupStack.Instance.confirmSimple = confirmRevers;
        PopupStack.Instance.OnConfirmMessage("const_DoYouWantToResign", "btn_Play", "btn_Resign", null, GameController.Instance.Surrender);
        PopupStack.Instance.confirmSimple = backupConfirm;
    }

    void SM_OnBtnReplayClick()
    {
        SM_HidePausePopup();
        // Replaying with cards in the carousel asks for confirmation unless
        // CheckForApplyModification returns true, in which case it replays at once.
        if (GameController.Instance.GetCurrentCarouselEntryCount() > 0 && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
        {
            if (!GameController.Instance.CheckForApplyModification())
                PopupStack.Instance.OnConfirmMessage("const_DoYouWantToReplay", null, DoReplay);
            else
                DoReplay();
        }
        else if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
        {
            // Challenge and Tutorial offer a reset through RestartChallenge instead of a turn
            // replay.
            PopupStack.Instance.OnConfirmMessage("const_DoYouWantToReset", null, GameController.Instance.RestartChallenge);
        }
        else
            DoReplay();
    }

    void DoReplay()
    {
        // The HUD is prepared before the revert request goes to GameController.
        PrepareReplay();
        GameController.Instance.RequestRevertTurn();
    }
}
