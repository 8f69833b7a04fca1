/*
 * Fills the HUD's two team sides with nicknames and avatars, and turns taps on the team labels
 * into either a player-info popup or a reinforcement (deck) view. It also handles the exit and
 * submit-turn buttons across hot-seat, challenge, tutorial and online modes. Online layouts depend
 * on the current game's isInvertedMirror flag, which decides which side shows the local player.
 * The label taps share the clicked counter with delayed Invoke callbacks, so a double tap within
 * 0.25 s can be told from a single tap. Submit and exit end in one of four actions: ending the
 * turn, a confirm popup, cancelling an online submit, or ConfirmShowModeChangePopup, which leads
 * to the main menu.
 */
using UnityEngine;
using Audio;
using System;

public partial class HUD : MonoBehaviour
{
    public void SetupLabels()
    {
        string myNick = NicknamesController.GetMainPlayerNickname();
        string opponentsNick = NicknamesController.GetOtherPlayerNickname();

        if (GameController.gameMode == GameMode.Online)
        {
            // In an inverted mirror game (the guest's) the local player is shown on the team 2 side,
            // so the two nicknames swap places.
            team1Label.text = NetworkController.Instance.currentGame.isInvertedMirror ? opponentsNick : myNick;
            team2Label.text = NetworkController.Instance.currentGame.isInvertedMirror ? myNick : opponentsNick;
        }
        else
        {
            // Offline the main player's nickname always goes on the team 2 label, which matches
            // the online inverted-mirror layout rather than the normal one.
            team1Label.text = opponentsNick;
            team2Label.text = myNick;
        }
    }

    /// <summary>
    /// Gives each avatar widget a texture and a tint through the shader property _TeamColor. In hot
    /// seat, challenge and tutorial, side 1 uses the current avatar and side 2 uses gameData2's
    /// ChosenAvatar when it is set; otherwise, if an online game exists, one side shows the
    /// opponent and the other the local player. A material is created from the widget's shader only
    /// when the widget has none, so later calls retint the same material.
    /// </summary>
    public void SetupAvatars()
    {
        if (GameController.gameMode == GameMode.HotSeat || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
        {
            avatar1.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
            if (avatar1.material == null)
            {
                Material mat = new Material(avatar1.shader);
                mat.mainTexture = avatar1.mainTexture;
                avatar1.material = mat;
            }
            avatar1.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));

            // For example, a ChosenAvatar of 3 picks the avatar with UID 3, while a missing
            // gameData2 or a value of -1 falls back to the current avatar already used for side 1.
            avatar2.mainTexture = (GameController.Instance.gameData2 != null && GameController.Instance.gameData2.ChosenAvatar != -1) ? AvatarsConfig.instance.GetAvatarByUID(GameController.Instance.gameData2.ChosenAvatar).SpriteLoader :
                AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
            if (avatar2.material == null)
            {
                Material mat = new Material(avatar2.shader);
                mat.mainTexture = avatar2.mainTexture;
                avatar2.material = mat;
            }
            avatar2.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_2));
        }
        else if (NetworkController.Instance.currentGame != null)
        {
            // The opponent's texture and host colour come from Current.toPlayer, while the local
            // side uses the current avatar and the colour of OwnTeam.
            Texture opponentsTexture = AvatarsConfig.instance.GetAvatarByUID(NetworkController.Instance.Current.toPlayer.avatarId).SpriteLoader;
            Texture mascotTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;

            Color avatar1Color = TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.toPlayer.colorHost);
            Color avatar2Color = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);

            if (avatar1 != null)
            {
                //0 - mascot, we need to set it to team color
                if (NetworkController.Instance.Current.toPlayer.colorHost == 0)
                    avatar1Color = TeamHelper.GetTeamColor(Team.TEAM_1);

                // When not inverted, side 1 gets the opponent's texture and colour and side 2 the
                // local ones; inverted swaps both the texture and the colour.
                avatar1.mainTexture = NetworkController.Instance.currentGame.isInvertedMirror ? mascotTexture : opponentsTexture;
                Color avatarColor = NetworkController.Instance.currentGame.isInvertedMirror ? avatar2Color : avatar1Color;
                if (avatar1.material == null)
                {
                    Material mat = new Material(avatar1.shader);
                    mat.mainTexture = avatar1.mainTexture;
                    avatar1.material = mat;
                }
                avatar1.material.SetColor("_TeamColor", avatarColor);
            }
            if (avatar2 != null)
            {
                //0 - mascot, we need to set it to team color
                if (NetworkController.Instance.Current.toPlayer.colorHost == 0)
                    avatar1Color = TeamHelper.GetTeamColor(Team.TEAM_2);

                avatar2.mainTexture = NetworkController.Instance.currentGame.isInvertedMirror ? opponentsTexture : mascotTexture;
                Color avatarColor = NetworkController.Instance.currentGame.isInvertedMirror ? avatar1Color : avatar2Color;
                if (avatar2.material == null)
                {
                    Material mat = new Material(avatar2.shader);
                    mat.mainTexture = avatar2.mainTexture;
                    avatar2.material = mat;
                }
                avatar2.material.SetColor("_TeamColor", avatarColor);
            }
        }
    }

    /// <summary>
    /// A tap only raises clicked and schedules IM_ShowTeam1Info 0.25 s later if no call is already
    /// pending. Further taps inside that window only add to the count, so the delayed call sees 2
    /// or more for a double tap.
    /// </summary>
    public void SM_Team1LabelClicked()
    {
        clicked++;

        if (!IsInvoking("IM_ShowTeam1Info"))
            Invoke("IM_ShowTeam1Info", 0.25f);
    }

    /// <summary>
    /// Counts taps the same way as the team 1 handler but for the team 2 label; both handlers share
    /// the one clicked counter.
    /// </summary>
    public void SM_Team2LabelClicked()
    {
        clicked++;

        if (!IsInvoking("IM_ShowTeam2Info"))
            Invoke("IM_ShowTeam2Info", 0.25f);
    }

    private void IM_ShowTeam1Info()
    {
        // Two or more taps open the reinforcement view, except in challenge and tutorial. A single
        // tap, or any count in those modes, opens the user info popup unless one is already on top
        // of the popup stack.
        if (clicked > 1 && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
        {
            ShowReinforcement(Team.TEAM_1);
            SoundManager.instance.PlaySound(new Sound(buttonGeneral));
        }
        else
        {
            if (PopupStack.CurrentPopupType != PopupIdentifier.PopupType.UserInfo)
            {
                ShowInfo(Team.TEAM_1, team1Label.transform.position);
                SoundManager.instance.PlaySound(new Sound(buttonGeneral));
            }
        }

        // Resetting the counter after each delayed call lets the next tap start a fresh count, and
        // setting UICamera.currentTouch to null drops the touch that triggered it.
        clicked = 0;
        UICamera.currentTouch = null;
    }

    private void IM_ShowTeam2Info()
    {
        if (clicked > 1 && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
        {
            ShowReinforcement(Team.TEAM_2);
            SoundManager.instance.PlaySound(new Sound(buttonGeneral));
        }
        else
        {
            if (PopupStack.CurrentPopupType != PopupIdentifier.PopupType.UserInfo)
            {
                ShowInfo(Team.TEAM_2, team2Label.transform.position);
                SoundManager.instance.PlaySound(new Sound(buttonGeneral));
            }
        }

        clicked = 0;
        UICamera.currentTouch = null;
    }

    /// <summary>
    /// These event entry points skip the tap counting and open the reinforcement view directly,
    /// except in challenge and tutorial modes.
    /// </summary>
    public void OnShowTeam1ReinforsmentEvent()
    {
        if (GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
            ShowReinforcement(Team.TEAM_1);
    }

    public void OnShowTeam2ReinforsmentEvent()
    {
        if (GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
            ShowReinforcement(Team.TEAM_2);
    }

    /// <summary>
    /// The deck view opens for the player's own team. For the opponent it opens only when the
    /// spyglass SKU plus the shop suffix is owned, or when the online game reports the Spyglass
    /// token card drop. In any other case a sliding popup describing the spyglass is built instead.
    /// </summary>
    public void ShowReinforcement(Team team)
    {
        if (team == GameController.Instance.OwnTeam
            || ShopController.Instance.AlreadyOwned("misc.spyglass" + ShopController.skuSuffix)
            || (NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.isCardDrop("token.Spyglass")))
        {
            GameObject clone = (GameObject)GameObject.Instantiate(((GameObject)ResourcesHelper.Load("HUD/ReinforcementContentPrefab", typeof(GameObject))));
            ReinforcementContentPrefab reinforcement = clone.GetComponentInChildren<ReinforcementContentPrefab>();
            reinforcement.Initialize(team);

            PopupStack.Instance.OpenPopup(clone);
        }
        else
        {
            //cards spyglass button
            BaseProductConfig config = new BaseProductConfig();
            config.sku = "misc.spyglass";
            config.localizationKey = "lbl_Spyglass";

            // The suffix is appended after the key is set, so the pool maps the suffixed SKU, the
            // same one AlreadyOwned checks above, to lbl_Spyglass.
            config.sku = config.sku + ShopController.skuSuffix;

            BaseProductConfig._localizationKeyPool[config.sku] = config.localizationKey;

            //mojika spyglass descr
            BaseProductConfig descrConfig = new BaseProductConfig()
            {
                sku = "token.Spyglass",
                localizationKey = "lbl_Spyglass",
            };
            // The token SKU is registered under the same localization key as the shop item, taken
            // from config.
            BaseProductConfig._localizationKeyPool[descrConfig.sku] = config.localizationKey;

            // The popup is cloned from the HUD's slidingPopup template and widened to 800. The
            // description content is parented into its slide panel before CalculatePopupFrame
            // runs, so the frame is computed with the content already in place.
            GameObject popupClone = (GameObject)GameObject.Instantiate(slidingPopup.gameObject);
            SlidingPopupForStack slidingCmp = popupClone.GetComponent<SlidingPopupForStack>();

            slidingCmp.width = 800;

            GameObject content = (GameObject)GameObject.Instantiate(((GameObject)ResourcesHelper.Load("HUD/SpyglassDescriptionSpecial", typeof(GameObject))));

            content.GetComponent<SpyglassDescriptionPopup>().SetCard(config, descrConfig);

            content.transform.parent = slidingCmp.slidePanel.transform;
            content.transform.localPosition = new Vector3(270, 0f, -1f);

            slidingCmp.CalculatePopupFrame();

            PopupStack.Instance.OpenPopup(popupClone);
        }
    }

    /// <summary>
    /// Passes CurrentOpponentData along with the team, and anchors the popup at the tapped label's
    /// world position.
    /// </summary>
    private void ShowInfo(Team team, Vector3 position)
    {
        GameObject clone = (GameObject)GameObject.Instantiate(((GameObject)ResourcesHelper.Load("HUD/UserInfoPopup", typeof(GameObject))));
        UserInfoPopup popup = clone.GetComponentInChildren<UserInfoPopup>();
        popup.Show(team, CurrentOpponentData);

        PopupStack.Instance.OpenPopup(clone, true, position);
    }

    /// <summary>
    /// Hides the pause popup first. During the local player's turn in a running game with actions
    /// still available, quitting asks for confirmation. While replaying an online game with a
    /// non-zero submitCounter, exit cancels that submit instead. In every other case the mode
    /// change runs at once.
    /// </summary>
    public void SM_Exit()
    {
        SM_HidePausePopup();
        
        if ( ( GameController.Instance.GetMaxCountDoableActions() > 0 &&
              GameController.IsMyTurn() &&
              !GameController.Instance.IsGameOver() ) )
        {
            PopupStack.Instance.OnConfirmMessage("const_DoYouWantToQuit", null, ConfirmShowModeChangePopup );
        }
        else if ( GameController.Instance.IsReplaying() && NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.submitCounter != 0 )
        {
            // Cancel submit:
            SM_CancelSubmitForOnlineGame();
        }
        else
        {
            ConfirmShowModeChangePopup();
        }
    }

    /// <summary>
    /// In challenge or tutorial, a won game with the player rather than the AI to act shows the
    /// victory popup and stops here. Otherwise tutorial and first-kind challenges save progress
    /// value 1 for the current map, and a challenge closes the popup stack. An online game with
    /// IsWSAvailable broadcasts OnLeaveGame, and in every case the main menu is loaded.
    /// </summary>
    public void ConfirmShowModeChangePopup()
    {
        if ( ( GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial ) )
        {
            if ( GameController.Instance.CurrentGameState == GameState.Won && !GameController.Instance.IsAITurn )
            {
                SM_ShowVictoryPopup();
                return;
            }
        }

        Challenge challenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID( GameController.MapUID );

        if ( GameController.gameMode == GameMode.Tutorial ||
            ( challenge != null && challenge.ChallengeType == Challenge.ChallengeTypeKind.First ) )
        {
            ChallengesConfigCacheManager.Instance.SaveChallengeProgress( GameController.MapUID, 1 );
        }

        if (GameController.gameMode == GameMode.Challenge )
        {
            PopupStack.Instance.OnClose();
        }
        else if ( GameController.gameMode == GameMode.Online && NetworkController.Instance.IsWSAvailable )
        {
            Messenger.Broadcast( "OnLeaveGame" );
        }

        SceneLoader.LoadMainMenu();
    }

    public void SM_SubmitTurn()
    {
        // Taps closer than 0.25 s apart are ignored, and the timestamp is refreshed even on an
        // ignored tap. So a tap at 1.0 s after one at 0.9 s is dropped, and taps every 0.2 s never
        // get through.
        float timeSinceLevLoad = Time.timeSinceLevelLoad;
        if (timeSinceLevLoad-lastSubmitTapTime < 0.25f)
        {
            lastSubmitTapTime = timeSinceLevLoad;
            return;
        }
        lastSubmitTapTime = timeSinceLevLoad;
        
        if (GameController.gameMode == GameMode.Tutorial)
        {
            SM_BlitzClockTimeStop();
        }

        // While replaying a game that is not won, a non-zero submitCounter makes the button cancel
        // that submit instead of ending the turn.
        if ( GameController.Instance.IsReplaying() && GameController.Instance.CurrentGameState != GameState.Won &&  NetworkController.Instance.currentGame.submitCounter != 0 )
        {
            SM_CancelSubmitForOnlineGame();
            return;
        }

        // Covers an online game that wasn't resumed, isn't over, isn't the local player's turn and
        // has no replay animation playing. There the button deactivates and resets to commit, the
        // pause popup and blitz clock stop, and the mode change runs, except in blitz games, which
        // ignore the tap.
        if ( GameController.gameMode == GameMode.Online && !GameController.WasResumed() && !GameController.IsMyTurn() && !GameController.Instance.IsGameOver() && !IsReplayAnimationPlaying )
        {
            if (GameController.onlineGameMode == OnlineGameMode.Blitz)
                return;

            buttonSubmit.GetComponent<UIToggleButton>().Activate( false );

            buttonSubmit.GetComponent<UIToggleButton>().Set( "commit" );

            SM_HidePausePopup();

            SM_BlitzClockTimeStop();

            ConfirmShowModeChangePopup();
        }
        else
        {
            // In tutorial and challenge a finished game is settled here. A win shows the victory
            // popup when the player is to act and ends the AI turn otherwise; a loss shows the
            // same popup on the AI's turn and ends the turn otherwise.
            if ( GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge )
            {
                if ( GameController.Instance.CurrentGameState == GameState.Won )
                {
                    if (!GameController.Instance.IsAITurn)
                        SM_ShowVictoryPopup();
                    else
                        GameController.Instance.OnEndTurnClick();

                    return;
                }
            }

            if ( GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge )
            {
                if (GameController.Instance.CurrentGameState == GameState.Lost)
                {
                    if (GameController.Instance.IsAITurn)
                        SM_ShowVictoryPopup();
                    else
                        GameController.Instance.OnEndTurnClick();
                    return;
                }
            }

            // Asks for confirmation only when idle cards remain and some but not all action points
            // are unused. For example, with a maximum of 3 it asks at 2 or 1 doable actions, and
            // ends the turn directly at 0 or 3.
            if ( GameController.Instance.AreThereCardsInDeckIdle() && GameController.Instance.GetMaxCountDoableActions() < GameSettings.instance.MaxActionPointsOnTurn &&  GameController.Instance.GetMaxCountDoableActions() != 0 )
            {
                PopupStack.Instance.OnConfirmMessage( "const_SubmitTurn", "const_YouHaveUnusedActionPoints", null, GameController.Instance.OnEndTurnClick );
            }
            else
            {
                GameController.Instance.OnEndTurnClick();
            }
        }
    }

    //###########################################################

    private void IM_SetTeamBarColor(Team team, float hpPercent)
    {
        // Only TEAM_1 and TEAM_2 map to a bar; any other team leaves bar null and nothing changes.
        // A value of 0.3 gets the low colour, 0.6 the medium and 0.9 the great one, while a value
        // above 1 sets the slider but keeps the previous colour.
        UISlider bar = null;
        switch (team)
        {
            case Team.TEAM_1: bar = team1HealthBar; break;
            case Team.TEAM_2: bar = team2HealthBar; break;
            default: break;
        }

        if (bar != null)
        {
            bar.value = hpPercent;

            if (hpPercent <= 0.5f)
                bar.foregroundWidget.color = GameSettings.instance.lowHPBarColor;
            else if (hpPercent <= 0.75f)
                bar.foregroundWidget.color = GameSettings.instance.mediumHPBarColor;
            else if (hpPercent <= 1)
                bar.foregroundWidget.color = GameSettings.instance.greatHPBarColor;
        }
    }

    private void SwitchingReserveButton()
    {

    }

    private void Reinforcement()
    {
        // Deck visibility is settled before the deck view is redrawn.
        CheckDeckOnEmpty();
        UpdateDeckView();
    }

    private void CheckDeckOnEmpty()
    {
        // Hides a showing deck when the drawable cards and throw pile are both empty outside
        // tutorial. It also hides the deck always in challenge, and on the AI's turn in tutorial.
        // In every other case a hidden deck is shown again.
        if ((GameController.Instance.CurrentDeck.GetDrawableCards().Count == 0
                && GameController.Instance.CurrentDeck.GetThrowPile() == 0
                && deck.activeInHierarchy
                && GameController.gameMode != GameMode.Tutorial
            ) || (GameController.gameMode == GameMode.Challenge ||
                  (GameController.gameMode == GameMode.Tutorial
                   && GameController.Instance.IsAITurn)))
        {
            deck.SetActive(false);
        }
        else if (!deck.activeInHierarchy)
        {
            deck.SetActive(true);
        }
    }

    private void CheckViewAllDeck()
    {
        // Outside replays, the card back sprite is compared with the own team's configured card
        // back name. Only on a mismatch does the switcher get that team's config, the colour
        // sprite get retinted and the timer refresh.
        if (!GameController.Instance.IsReplaying())
        {
            if (cardBack.GetComponent<UISprite>().spriteName != TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(GameController.Instance.OwnTeam)).TeamCardBackName)
            {
                switcher.SetTeamConfig(TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(GameController.Instance.OwnTeam)));
                currentTeamColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);
                UpdateTimerValue();
            }
        }
    }

    private void PutCardOnSlot()
    {
        // In tutorial the blitz clock stops first. The slots are then refreshed with
        // IM_RefreshSlots(false), and outside tutorial and challenge an automatic taunt is tried.
        if (GameController.gameMode == GameMode.Tutorial)
        {
            SM_BlitzClockTimeStop();
        }

        IM_RefreshSlots(false);

        if ( GameController.gameMode != GameMode.Tutorial && GameController.gameMode != GameMode.Challenge )
        {
            SM_TryPlayAutoTaunt();
        }
    }

    private GameObject FindFirstAvailableSlot()
    {
        // Hands out the first entry of cardSlots and removes it, so successive calls give slots in
        // list order; CreateListOfSlots builds that list.
        GameObject result = cardSlots[0];
        cardSlots.RemoveAt(0);

        return result;        
    }

    public void PutCardInTheStaic()
    {
        // Outside replays, old cards are destroyed, and in hot seat the game pauses behind
        // BlackScreen. BlackScreen then shows the other player's nickname when TEAM_2 is own, or
        // the main player's when TEAM_1 is. Slots are reset afterwards, and an active extra panel
        // switches back to the cards panel.
        if ( !GameController.Instance.IsReplaying() )
        {
            RemoveOldCards();

            //Spawn the "Blackscreen"
            if (GameController.gameMode == GameMode.HotSeat)
            {
                GameController.Instance.IsPause = true;

                BlackScreen.SetActive(true);

                if (GameController.Instance.OwnTeam == Team.TEAM_2)
                    BlackScreen.GetComponentInChildren<UILabel>().text = NicknamesController.GetOtherPlayerNickname();
                else if (GameController.Instance.OwnTeam == Team.TEAM_1)
                    BlackScreen.GetComponentInChildren<UILabel>().text = NicknamesController.GetMainPlayerNickname();
            }
        }

        ResetSlots();

        if ( switcher.IsExtraActive )
        {
            switcher.ShowCardsPanel();
        }
    }

    public void UpdateTimerValue()
    {
        // Updates only while replaying in a blitz online game. The times are formatted as mm:ss,
        // so 125 seconds shows 02:05. Only TimeSpan.Minutes is used, so hours are dropped: 3700
        // seconds shows 01:40.
        if ( !GameController.Instance.IsReplaying() )
        {
            return;
        }

        if ( GameController.onlineGameMode != OnlineGameMode.Blitz )
        {
            return;
        }

        TimeSpan t = TimeSpan.FromSeconds( GameController.Instance.GameTimeLeft );
        string textForFirstLabel = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);

        TimeSpan otherPlayersTime = TimeSpan.FromSeconds( NetworkController.Instance.currentGame.player2GameTimeLeft );
        string textForSecondLabel = string.Format( "{0:D2}:{1:D2}", otherPlayersTime.Minutes, otherPlayersTime.Seconds );

        // The inverted-mirror flag picks the clock icon: ClockRight shows when inverted and
        // ClockLeft otherwise.
        bool isPlayer1 = NetworkController.Instance.currentGame.isInvertedMirror;

        // On the local player's running turn with nothing submitted, taunts are cancelled and both
        // labels show times. The own time goes on the left when inverted and on the right
        // otherwise.
        if ( GameController.IsMyTurn() && GameController.Instance.IsTurnTimerStarted && NetworkController.Instance.currentGame.submitCounter == 0 )
        {
            tauntsRunning = false;

            CancelInvoke( "IM_ShowRandomTaunt" );
            CancelInvoke( "IM_HideTaunt" );

            ShowBlitzTimer( true, false );

            ClockLeft.SetActive( !isPlayer1 );
            ClockRight.SetActive( isPlayer1 );

            currentTeamColorSprite.color = TeamHelper.GetTeamColor( GameController.Instance.OwnTeam );

            if ( NetworkController.Instance.currentGame.isInvertedMirror )
            {
                if ( TimerLeft.activeSelf )
                    TimerLeft.GetComponentInChildren<UILabel>().text = textForFirstLabel;

                if ( TimerRight.activeSelf )
                    TimerRight.GetComponentInChildren<UILabel>().text = textForSecondLabel;
            }
            else
            {
                if ( TimerRight.activeSelf )
                    TimerRight.GetComponentInChildren<UILabel>().text = textForFirstLabel;

                if ( TimerLeft.activeSelf )
                    TimerLeft.GetComponentInChildren<UILabel>().text = textForSecondLabel;
            }
        }
        else if ( ( GameController.Instance.IsGameOver() || GameController.Instance.ReplayOpponentAfterMe ) && !GameController.Instance.IsRealTimeReplaying ) 
        {
            ShowBlitzTimer( false, false );
        }
        else if (NetworkController.Instance.currentGame.submitCounter == 0)
        {
            ShowBlitzTimer( true, true );
            ClockLeft.SetActive( !isPlayer1 );
            ClockRight.SetActive( isPlayer1 );

            currentTeamColorSprite.color = TeamHelper.GetTeamColor( GameController.Instance.OpponentsTeam );

            if ( NetworkController.Instance.currentGame.isInvertedMirror )
            {
                if ( TimerLeft.activeSelf )
                    TimerLeft.GetComponentInChildren<UILabel>().text = textForFirstLabel;

                if ( TimerRight.activeSelf && !spectatorClockShown && !tauntsRunning )
                    TimerRight.GetComponentInChildren<UILabel>().text = Localization.Localize( "const_Thinking" );
            }
            else
            {
                if ( TimerRight.activeSelf )
                    TimerRight.GetComponentInChildren<UILabel>().text = textForFirstLabel;

                if ( TimerLeft.activeSelf && !spectatorClockShown && !tauntsRunning )
                    TimerLeft.GetComponentInChildren<UILabel>().text = Localization.Localize( "const_Thinking" );
            }

            // Looks up the Foreground child under the blitz label's parent, and a fillAmount of 0
            // empties that fill sprite.
            Transform fillchild = labelBlitzTimer.transform.parent.transform.Find( "Foreground" );
            fillchild.GetComponent<UISprite>().fillAmount = 0;
        }
    }

    private void RemoveOldCards()
    {
        // Detaches and destroys every child of every slot. Detaching first removes the child from
        // the slot's hierarchy at once, because Destroy only takes effect at the end of the frame.
        for (int slotIndex = 0; slotIndex < slots.Length; slotIndex++)
        {                            
            for (int j = slots[slotIndex].transform.childCount - 1; j >= 0; --j)
            {
                foreach ( Transform t in slots[slotIndex].transform)
                {
                    t.parent = null;

                    UnityEngine.Object.Destroy(t.gameObject);
                }
            }
        }
    }

    private void CreateListOfSlots()
    {
        // Rebuilds cardSlots from all slots, then removes those already held by drawable cards,
        // leaving only free slots for FindFirstAvailableSlot.
        cardSlots = new BetterList<GameObject>();

        foreach(GameObject go in slots)
        {
            cardSlots.Add(go);
        }

        foreach(Card card in GameController.Instance.CurrentDeck.GetDrawableCards())
        {
            if ( card.slot != null){
                cardSlots.Remove(card.slot);
            }
        }
    }

    public void ResetSlots(){
        // Clears the slot reference on every card not in hand, so CreateListOfSlots later treats
        // those slots as free.
        foreach(Card card in GameController.Instance.CurrentDeck.cards){
            if (!card.IsInHand){
                card.slot = null;
            }
        }
    }

    public void SnapBackCardsToSlotsNow(){

        // Destroys only the first child of each slot that has one, and any other children stay.
        // Destroy is deferred to the end of the frame, so the child still counts in childCount
        // until then.
        foreach (GameObject slot in slots)
        {
            if ( slot.transform.childCount > 0 )
            {
                Transform gm = slot.transform.GetChild(0); //Just to check if there is a child, if its true it go inside and destroy
                if (gm != null && gm.gameObject != null)
                {
                    UnityEngine.Object.Destroy(gm.gameObject);
                }
            }
        }
      
    }
}
