/*
 * Drives a scripted tutorial on top of the game loop by matching each sub-turn of the current turn
 * to a TutorialAction in the game data and then either guiding the player to it or playing it for
 * the AI side. Messenger events about actions, cards, units and panels feed into handlers that
 * show or clear tile pointers, card arrows and HUD hints, and then call ExecuteAICommands. That
 * method starts a coroutine which waits for the game and for messages, then acts for the AI or
 * shows the player where to act. Message arrays are linked into a chain and shown one at a time,
 * and IsMessageShowing stays true until the chain ends. The isActing flag keeps these coroutines
 * from overlapping, and Update restarts them when the team changes or the AI still has actions
 * left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialAI : MonoBehaviour 
{
	/// <summary>
	/// Set to false when help is activated for a unit-info step and back to true when the unit info
	/// is shown.
	/// </summary>
	public bool canDeactivateHelp = true;

	// The instance of the class
	private static TutorialAI instance;

	// The game data from the GameController
	private GameData2 gameData2;

	/// <summary>
	/// Stays false until the welcome message closes, and until then Update does nothing, so the
	/// tutorial cannot start early.
	/// </summary>
	private bool welcomeMessageClosed = false;

	// Whether or not an action is in execution
	private bool isActing = false;

	// Callback to be called when the next action is canceled
	private Callback showNextMessageAction = null;
	/// <summary>
	/// Set while a switcher message waits, and run once then cleared when the extra cards panel is
	/// shown; it continues the message chain.
	/// </summary>
	private Callback showNextMessageSwitcher = null;
	/// <summary>
	/// Armed by OnActivateHelp and run once then cleared by OnUnitInfoShowed, which completes the
	/// unit-info step.
	/// </summary>
	private Callback showNextMessageHealtBarPointer = null;

	// Whether or not a tutorial message is showing
	private bool isMessageShowing = false;

	/// <summary>
	/// Starts at NONE, so the first team seen in Update always counts as a change and starts the
	/// first step.
	/// </summary>
	private Team lastTeam = Team.NONE;

	// The instance of this class (singleton pattern)
	public static TutorialAI Instance
	{
		get { return instance; }
	}

	public bool IsMessageShowing
	{
		get { return isMessageShowing; }
		private set { isMessageShowing = value;}
	}

	public bool WelcomeMessageClosed
	{
		get { return welcomeMessageClosed; }
	}

	/**
     * This method is called from the Unity scene when the object is initialized, at the begining of the scene execution (even before Start).
     */ 
	private void Awake()
	{
		// A later copy destroys only this component and keeps the first instance and its game
		// data.
		if( instance == null )
		{
			instance = this;
			gameData2 = GameController.Instance.gameData2;
		}
		else Destroy(this);
	}

	/**
     * This method is called from the Unity scene when the object is initialized and ready to work, after it has been created (Awake method) or after it has been reactivated. 
     */ 
	private void Start()
	{
		// Called through Instance, so the reset uses the singleton's gameData2 even on a copy
		// whose Awake skipped setting it.
		Instance.ResetActionsUseCount();
	}
	
	/**
     * This method registers the events when the object is enabled in the Unity scene. 
     */ 
	private void OnEnable()
	{
		// Each listener added here is removed one for one in OnDisable; OnShowCardsPanel and
		// OnShowExtraCardsPanel share the same handler.
		Messenger.AddListener<GameAction>("OnActionExecuting", OnActionExecuting);
		Messenger.AddListener<GameAction>("OnActionExecuted", OnActionExecuted);
		Messenger.AddListener("OnActionCanceling", OnActionCanceling);
		Messenger.AddListener("OnActionCanceled", OnActionCanceled);
		Messenger.AddListener<Card>("OnCardSelected", OnCardSelected);
		Messenger.AddListener<Card>("OnCardDeselected", OnCardDeselected);
		Messenger.AddListener<BaseUnit>("OnUnitSelected", OnUnitSelected);
		Messenger.AddListener("OnUndoCommands", OnUndoCommands);
		Messenger.AddListener("OnTurnSubmiting", OnTurnSubmiting);
		Messenger.AddListener("OnWelcomeMessageClosed", OnWelcomeMessageClosed);
		Messenger.AddListener("OnShowExtraCardsPanel", OnShowExtraCardsPanel);
		Messenger.AddListener("OnShowCardsPanel", OnShowExtraCardsPanel);
		Messenger.AddListener("OnUnitInfoShowed", OnUnitInfoShowed);
		Messenger.AddListener("OnActivateHelp", OnActivateHelp);
	}
	
	/**
     * This method removes the events when the object is disabled in the Unity scene. 
     */ 
	private void OnDisable()
	{
		Messenger.RemoveListener<GameAction>("OnActionExecuting", OnActionExecuting);
		Messenger.RemoveListener<GameAction>("OnActionExecuted", OnActionExecuted);
		Messenger.RemoveListener("OnActionCanceling", OnActionCanceling);
		Messenger.RemoveListener("OnActionCanceled", OnActionCanceled);
		Messenger.RemoveListener<Card>("OnCardSelected", OnCardSelected);
		Messenger.RemoveListener<Card>("OnCardDeselected", OnCardDeselected);
		Messenger.RemoveListener<BaseUnit>("OnUnitSelected", OnUnitSelected);
		Messenger.RemoveListener("OnUndoCommands", OnUndoCommands);
		Messenger.RemoveListener("OnTurnSubmiting", OnTurnSubmiting);
		Messenger.RemoveListener("OnWelcomeMessageClosed", OnWelcomeMessageClosed);
		Messenger.RemoveListener("OnShowExtraCardsPanel", OnShowExtraCardsPanel);
		Messenger.RemoveListener("OnShowCardsPanel", OnShowExtraCardsPanel);
		Messenger.RemoveListener("OnUnitInfoShowed", OnUnitInfoShowed);
		Messenger.RemoveListener("OnActivateHelp", OnActivateHelp);
	}

	public TutorialTurn CurrentTurn
	{
		get 
		{ 
			return null;
		}
	}

	public TutorialAction CurrentAction
	{
		// Maps the number of actions already done in this sub-turn to the tutorial step that is
		// expected next, or gives null outside the data.
		get 
		{ 
			if( GameController.Instance == null || GameController.Instance.CurrentTurn == null )
				return null;
			
			int i = GameController.Instance.CurrentTurn.UndoableActionsCount;
			if( GameController.Instance.IsActionAnimationPlaying() )
			{
				// While an action plays, it is already counted, so the index is one lower. At
				// sub-turn 0 this gives -1, and no action is returned.
				i -= 1;	
			}

			int j = GameController.Instance.CurrentTurnNumber();
			
			// Both indexes must be inside the data, but i is checked against the length of the
			// whole array, while the scan below counts only actions that can be done.
			if( Utils.IsValueBetween(j, 0, gameData2.tutorialTurns.Length-1) )
			{
				if( Utils.IsValueBetween(i, 0, gameData2.tutorialTurns[j].Actions.Length-1) )
				{
					TutorialTurn tTurn = gameData2.tutorialTurns[j];

					TutorialAction currentAction = null;
					int actionCountIterator = 0;
					// Returns the i-th action among those with canBeDone set. For actions [A
					// done-able, B not, C done-able] and i = 1, A is count 0, B is skipped and C
					// is returned. With only two done-able actions and i = 2, the loop ends and
					// null is returned.
					for( int k = 0, count = tTurn.Actions.Length; k < count; k += 1 )
					{
						currentAction = tTurn.Actions[k];
						if( currentAction.canBeDone )
						{
							if( actionCountIterator == i )
								return currentAction;
							actionCountIterator += 1;
						}
						
					}
				}
			}
			
			return null; 
			
		}
	}

	public bool CanUseAnyCard
	{
		// A card step needs UID 3 and a positive card uid.
		get { return ( CurrentAction != null && CurrentAction.UID == 3 && CurrentAction.cardUID > 0 ); }
	}

	/// <summary>
	/// False whenever the current step is not a card step, so any card then fails, whatever its
	/// uid.
	/// </summary>
	public bool CanUseThisCard(int p_cardUID)
	{
		if( CanUseAnyCard == false )
			return false;
		return ( CurrentAction.cardUID == p_cardUID );
	}

	public bool CanUseAnyUnit
	{
		// A unit step has UID 1 and a source point; the destination may still be null.
		get { return ( CurrentAction != null && CurrentAction.UID == 1 && !object.ReferenceEquals(CurrentAction.from, null) ); }
	}

	public bool IsActing
	{
		get { return isActing; }
	}

	/// <summary>
	/// True only for the tile at the step's source point, where the unit to select stands.
	/// </summary>
	public bool IsThisTheTileToUnity( Tile p_tile )
	{
		if( CurrentAction == null || object.ReferenceEquals(CurrentAction.from, null) )
			return false;

		return ( Point.IsEqual( CurrentAction.from, p_tile.PositionOnGrid ) );
	}

	public bool IsThisTheTileToGo( Tile p_tile )
	{		
		if( CurrentAction == null || object.ReferenceEquals(CurrentAction.to, null) )
			return false;
		return ( Point.IsEqual( CurrentAction.to, p_tile.PositionOnGrid ) );
	}

	public bool CanSwitchCards
	{
		// Set true when a switcher message activates the switcher and false by
		// UpdateContinueAction.
		get { return canSwitchCards; }
		private set { canSwitchCards = value; }
	}

	private bool canSwitchCards = false;

	/*---------  GameView Events Reactions  ---------*/
	
	private void OnActionExecuted(GameAction p_finishedAction)
	{		
		// AI actions and per-turn actions do not advance the tutorial here; the AI side is driven
		// by Update.
		if( GameController.Instance.IsAITurn || p_finishedAction is PerTurnAction )
			return;
		
		ExecuteAICommands();
	}

	private void OnActionExecuting(GameAction p_action)
	{ 	
		if( GameController.Instance.IsAITurn || p_action is PerTurnAction )
			return;
		
		if( ((p_action is UseCardAction) || (p_action is ApplyUnitAbilitiesAction)) )
		{			
			// For card and unit actions the pointer on the target tile is no longer needed once
			// the action is running.
			DestroyDestinationPointer(CurrentAction.to);
		}
		
		CurrentAction.ExecuteUIMessages(p_action);

		// Hooks the action's completion and cancel to the current step, so the step learns the
		// result when the action ends.
		p_action.onExecuted = new Callback<GameAction>(CurrentAction.HandleActionCompleted);
		p_action.onCancel = new Callback<GameAction>(CurrentAction.HandleActionCanceled);
		
		// Counts each use of the step; Start resets these counts for all steps.
		CurrentAction.nbActionUse += 1;	
	}

	private void OnActionCanceling()
	{
		if( GameController.Instance.IsAITurn )
			return;

		// Adds one to the count of undoable actions before scanning the step list, so the pointers
		// cleared below belong to the step at nextIndex.
		int nextIndex = GameController.Instance.CurrentTurn.UndoableActionsCount + 1;
		int currentTurn = GameController.Instance.CurrentTurnNumber();
		if( Utils.IsValueBetween(currentTurn, 0, gameData2.tutorialTurns.Length-1) && Utils.IsValueBetween(nextIndex, 0, gameData2.tutorialTurns[currentTurn].Actions.Length-1) )
		{	
			// The bound is re-read on every pass, so each skipped action stretches the scan by
			// one. With a sub-turn index of 0, nextIndex starts at 1; if action 0 has
			// UID 1 it becomes 2, and the scan then also checks index 2. The clamp keeps
			// it at the last action.
			for(int i = 0; i <= nextIndex; i += 1)
			{
				if( gameData2.tutorialTurns[currentTurn].Actions[i].UID == 1 )
				{
					nextIndex = Mathf.Clamp(nextIndex+1, 0, (gameData2.tutorialTurns[currentTurn].Actions.Length-1));
				}
			}

			// nextIndex is clamped above, so this read stays inside the array.
			TutorialAction nextAction = gameData2.tutorialTurns[currentTurn].Actions[nextIndex];	
		
			// Clear possible pointer
			DestroySourceAndTargetPointer(nextAction.cardUID);
			DestroyDestinationPointer(nextAction.to);
			DestroyDestinationPointer(nextAction.from);
		}

	}

	private void OnActionCanceled()
	{
	}

	/**
     * This method is called when a card is selected with the Unity component Card from the scene. 
     */ 
	private void OnCardSelected(Card p_card)
	{
		// Only the card that the current step asks for starts its messages; other cards are
		// ignored.
		if( GameController.Instance.IsAITurn || !CanUseThisCard(p_card.uid) )
			return;
		
		ShowMessages(CurrentAction.PreMessages);
		// The arrow to the card is replaced by a pointer on the tile where the card must be
		// played.
		DestroySourceAndTargetPointer(CurrentAction.cardUID);
		ShowDestinationPointer(CurrentAction.to);
	}
	
	// Called when a card is deselected
	private void OnCardDeselected(Card p_card)
	{
		if( GameController.Instance.IsAITurn || !CanUseThisCard(p_card.uid))
			return;
		
		// Going back through ExecuteAICommands shows the card arrow again, as long as the game is
		// not busy.
		if( GameController.Instance.IsAITurn == false && GameController.Instance.IsBusy() == false )
			ExecuteAICommands();
	}
	
	// Called when a unit is selected
	private void OnUnitSelected(BaseUnit p_unit)
	{
		// Only a unit standing on the step's source tile counts.
		if( GameController.Instance.IsAITurn == false && IsThisTheTileToUnity(p_unit.GetTile()) )
		{
			if( p_unit.IsSelected )
			{
				// Selecting it moves the pointer from the unit's tile to the destination;
				// deselecting it runs the routine again to show the source pointer.
				ShowMessages(CurrentAction.PreMessages);
				DestroyDestinationPointer(CurrentAction.from);
				ShowDestinationPointer(CurrentAction.to);				
			}
			else if( GameController.Instance.IsBusy() == false )
				ExecuteAICommands();
		}
	}	

	// Raised before the last gameAction being processed is canceled.
	// Happens if the player decides to cancel an action inside the game flow,
	// and not an undo at the end of a turn. 
	private void OnUndoCommands()
	{
		if( GameController.Instance.IsAITurn )
			return;

		// Forcing the last commands to be cancelled, from outside the game flow
		if (showNextMessageAction != null)
		{
			showNextMessageAction();
			
			showNextMessageAction = null;
		}

		// The HUD hints are cleared before the routine runs, so it starts from a clean HUD.
		UpdateContinueAction();	
		ExecuteAICommands();
	}

	private void OnUnitInfoShowed()
	{
		// Reacts only during a unit-info step; other steps ignore the event.
		if( CurrentAction != null && CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID )
		{
			if( GameController.Instance.IsAITurn )
				return;

			canDeactivateHelp = true;

			if (showNextMessageHealtBarPointer != null)
			{
				// Runs UseActivateHelpAction, which broadcasts OnDeActivateHelp and completes the
				// step.
				showNextMessageHealtBarPointer();
				
				showNextMessageHealtBarPointer = null;
			}

			UpdateContinueAction();	
			ExecuteAICommands();
		}
	}

	/// <summary>
	/// Only on a unit-info step: shows the help pointer and messages and arms the callback that
	/// OnUnitInfoShowed will run.
	/// </summary>
	private void OnActivateHelp()
	{
		if( CurrentAction != null && CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID )
		{
			CheckUnitHelpActivationPanel();

			canDeactivateHelp = false;

			ShowMessages(CurrentAction.PreMessages);
			ShowDestinationPointer(CurrentAction.to);

			showNextMessageHealtBarPointer = new Callback(UseActivateHelpAction);
			CurrentAction.nbActionUse += 1;	
		}
	}

	// The player has clicked the submit button, 
	// i.e. the turn is cancelled.
	private void OnTurnSubmiting()
	{
		// Submitting clears every tutorial hint before the speech board is tweened.
		UpdateContinueAction();
		if( HUD.Instance != null )
		{
			HUD.Instance.TweenSpeechCallback();
		}
	}

	private void OnShowExtraCardsPanel()
	{
		// UpdateContinueAction turns off the switcher first, and only then is the paused message
		// chain resumed.
		UpdateContinueAction();

		if (showNextMessageSwitcher != null)
		{
			showNextMessageSwitcher();
			
			showNextMessageSwitcher = null;
		}
	}

	private void OnWelcomeMessageClosed( )
	{
		// Unlocks Update; before this no step is started.
		welcomeMessageClosed = true;

		if( GameController.Instance.IsAITurn )
		{
			HUD.Instance.TweenSpeechCallback();
		}
	}

	/*---------  Private Methods and Utilities  ---------*/
	
	private void ExecuteAICommands()
	{
		// Not done at the same time
		if (!isActing && GameController.Instance.CurrentGameState == GameState.Playing)	
		{
			StartCoroutine(ExecuteAICmmdsRoutine());
		}
	}
	
	/// <summary>
	/// Runs one tutorial step. It waits for the game and for messages, clears old hints, pauses,
	/// shows the unit messages, then plays the step for the AI or shows the player a hint. isActing
	/// is held for the whole run.
	/// </summary>
	private IEnumerator ExecuteAICmmdsRoutine()
	{
		// Wait while the current player is stunned
		while ( GameController.Instance.IsBusy() )
			yield return null;

		// Not done at the same time
		if( isActing )
			yield break;

		isActing = true;
		
		if ( CurrentAction == null )
		{
			isActing = false;
			yield break;
		}

		// Showing commands dialog message
		if( (CurrentAction != null) && (CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID) )
		{
			// The step type chooses which HUD hint comes first: the switcher button for unit-info
			// and the help pointer for undo.
			CheckExtraCardsPanelActivation();
		}
		else if( (CurrentAction != null) && (CurrentAction.UID == GameActionData.UNDO_ACTION_UID) )
		{
			CheckMessageHelp();
		}

		// Waits until the chain started by ShowMessages ends, since only OnMessageDone or the
		// switcher callbacks clear the flag.
		while( isMessageShowing )
			yield return null;
		
		// Hide pointers
		DestroySourceAndTargetPointer(CurrentAction.cardUID);
		DestroyDestinationPointer(CurrentAction.to);
		DestroyDestinationPointer(CurrentAction.from);

		HideHealthBarPointer();

		// The player gets a short pause of 0.2 seconds and the AI a full second, so its moves can
		// be followed.
		if( GameController.Instance.IsAITurn == false )
		{
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(1.0f);
		}

		ShowMessages(CurrentAction.UnitPreMessages);
		
		while( isMessageShowing )
		{
			yield return null;
		}

		if( GameController.Instance.IsAITurn  )
		{
			GameAction gameAction = null;
			// The AI plays the step itself: a card step uses the card with that uid from the
			// drawable cards on the target tile, and a unit step acts from source to destination.
			if (CanUseAnyCard)
			{
				Card card = CardUtils.GetWithUID(GameController.Instance.CurrentDeck.GetDrawableCards(), CurrentAction.cardUID);
				Tile targetTile = GridManager.Instance.Grid.GetCell(CurrentAction.to);
				gameAction = new UseCardAction(card, targetTile);
			}
			else if (CanUseAnyUnit)
			{
				gameAction = new ApplyUnitAbilitiesAction(GridManager.Instance.Grid.GetCell(CurrentAction.from),
					GridManager.Instance.Grid.GetCell(CurrentAction.to));
			}
			
			if( gameAction != null )
			{
				GameController.Instance.PerformAction(gameAction);
				gameAction.Execute();						
			}
		}
		else
		{
			if (CanUseAnyCard)
			{
				ShowSourcePointer(CurrentAction.cardUID);
			}
			else if (CanUseAnyUnit)
			{
				// The source pointer is shown only if no pointer sits on the destination yet,
				// which would mean the unit was already selected.
				if( IsTileContainingPointer(CurrentAction.to) == false )
					ShowDestinationPointer(CurrentAction.from);
			}
			else if( (CurrentAction != null) && (CurrentAction.UID == GameActionData.UNDO_ACTION_UID) )
			{					
				CurrentAction.ExecuteUIMessages(null);	
				// The lambda reads CurrentAction when it runs, not now, so OnUndoCommands
				// completes whichever step is current at that time.
				showNextMessageAction = () => CurrentAction.HandleActionCompleted(null);
				CurrentAction.nbActionUse += 1;	
			}
			else if( (CurrentAction != null) && (CurrentAction.UID == GameActionData.SUBMIT_MESSAGE_UID) )
			{
				// Hides the submit pointer and makes the submit button larger before the submit
				// step's messages run.
				CheckSubmitMessageDeactivationPanel();

				CurrentAction.ExecuteUIMessages(null);	
				showNextMessageAction = () => CurrentAction.HandleActionCompleted(null);
				CurrentAction.nbActionUse += 1;	
			}
			else if( (CurrentAction != null) && (CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID) )
			{
				CurrentAction.ExecuteUIMessages(null);	
			}
		}
		isActing = false;
	}

	private void ExecuteAICmmdsPipe()
	{
		if( GameController.Instance.IsAITurn == false )
			return;
		
		// Not done at the same time
		if (isActing == false)	
		{
			StartCoroutine(ExecuteAICmmdsPipeRoutine());
		}
	}

	private IEnumerator ExecuteAICmmdsPipeRoutine()
	{
		// Checked again inside the routine, since the turn may have changed after the coroutine
		// was started.
		if( GameController.Instance.IsAITurn == false )
			yield break;

		// Not done at the same time
		if( isActing )
			yield break;

		// Held during the one-second wait, so ExecuteAICommands cannot start a step in that time.
		isActing = true;

		yield return new WaitForSeconds(1.0f);
		if (GameController.Instance.IsAITurn && GameController.Instance.IsBusy() == false )
		{
			// Ends the AI turn when no step is left or no action can be done.
			if( CurrentAction == null || GameController.Instance.GetMaxCountDoableActions() == 0 )
				GameController.Instance.OnEndTurnClick();
		}
		isActing = false;
	}

	/// <summary>
	/// Links each message to the next one, with the last linked to null, and shows the first; a
	/// null or empty array shows nothing and leaves IsMessageShowing as it was.
	/// </summary>
	public void ShowMessages(TutorialMessage[] p_messages)
	{
		if( p_messages != null && p_messages.Length > 0 )
		{
			for (int i = 0; i < p_messages.Length; i+= 1)
			{
				TutorialMessage currentMessage = p_messages[i];	
				
				TutorialMessage nextMessage = null;
				if( i+1 < p_messages.Length )
					nextMessage = p_messages[i+1];
				
				currentMessage.nextMessage = nextMessage;
			}
			
			ShowMessage(p_messages[0]);
		}		
	}

	private void ShowMessage(TutorialMessage p_message)
	{	
		// Reached at the end of a chain, where it clears the flag that the routines wait on.
		if (p_message == null)
		{
			IsMessageShowing = false;
			return;
		}
		IsMessageShowing = true;

		// Speech text does not wait for the player: the next message follows at once.
		if( p_message.Type == TutorialMessage.TutorialMessageType.SPEECH )
		{
			if ( (string.IsNullOrEmpty(p_message.messageText) == false) && (HUD.Instance != null) ) 
			{
				HUD.Instance.ShowSpeechBoard(p_message.messageText);
			}
			OnMessageDone(p_message);
		}
		else if( p_message.Type == TutorialMessage.TutorialMessageType.SWITCHER )
		{
			// A switcher message waits only when the extra panel is active and there is text;
			// otherwise it is skipped and the chain goes on.
			if ( (string.IsNullOrEmpty(p_message.messageText) == false) && (HUD.Instance != null) && HUD.Instance.IsExtraPanelActivated ) 
			{
				HUD.Instance.ShowSpeechBoard(p_message.messageText);

				// Activate the switcher for this message
				CheckCardSwitcherActivation();
				
				// Two ways out: an undo clears the flags and ends the chain, and showing the extra
				// panel resumes the chain at the next message.
				showNextMessageAction = () => { IsMessageShowing = false; isActing = false; };
				showNextMessageSwitcher = () => OnMessageDone(p_message);
			}
			else
			{
				OnMessageDone(p_message);
			}
		}
		else if( p_message.Type == TutorialMessage.TutorialMessageType.SWITCHEREXTRA )
		{
			// Same as the switcher case, but it waits only while the extra panel is not active.
			if ( (string.IsNullOrEmpty(p_message.messageText) == false) && (HUD.Instance != null) && HUD.Instance.IsExtraPanelActivated == false )	
			{
				HUD.Instance.ShowSpeechBoard(p_message.messageText);

				// Activate the switcher for this message
				CheckCardSwitcherActivation();
				
				showNextMessageAction = () => { IsMessageShowing = false; isActing = false; };
				showNextMessageSwitcher = () => OnMessageDone(p_message);
			}
			else
			{
				OnMessageDone(p_message);
			}
		}
		else if( p_message.Type == TutorialMessage.TutorialMessageType.MESSAGE )
		{
			// A dialog message resumes the chain through callwhenhide when it is hidden.
			p_message.callwhenhide = OnMessageDone;

			if( HUD.Instance != null )
			{
				HUD.Instance.TweenSpeechCallback();
			}

			GameController.Instance.ShowTutorialMessage(p_message);
		}
		else if( p_message.Type == TutorialMessage.TutorialMessageType.HEALTHBARPOINTER )
		{
			// Like a dialog message, but the health bar pointer is shown as well;
			// HideHealthBarPointer removes it later.
			p_message.callwhenhide = OnMessageDone;

			if( HUD.Instance != null )
			{
				HUD.Instance.TweenSpeechCallback();
			}

			ShowHealthBarPointer();

			GameController.Instance.ShowTutorialMessage(p_message);
		}
	}
	
	private void OnMessageDone( TutorialMessage p_message )
	{
		// Moves the chain one step forward; at the end, or on null, it clears IsMessageShowing.
		if( p_message != null && p_message.nextMessage != null )
		{
			ShowMessage(p_message.nextMessage);
		}	
		else 
		{			
			IsMessageShowing = false;
		}
	}

	private void ShowSourcePointer(int p_playerUIDToUse)
	{
		// A uid of zero or less means the step has no card, so there is no arrow to show.
		if( p_playerUIDToUse <= 0 )
			return;
		
		HUD.Instance.ShowArrowPointerToCarouselCard(p_playerUIDToUse);
	}

	private void ShowDestinationPointer( Point p_point )
	{	
		if( object.ReferenceEquals(p_point, null) )
			return;
		
		// The tile pointer is spawned through the command queue, so it may not exist yet when this
		// returns.
		CreateUnitCommand cmd = new CreateUnitCommand();
		cmd.identifier = "Tiles/TilePointer";
		// The pointer is placed on the tile at the given grid point.
		cmd.tile = GridManager.Instance.Grid.GetCell(p_point);
		
		GameController.Instance.PerformCommand(cmd);
	}

	private void DestroySourceAndTargetPointer( int p_playerUIDToUse )
	{
		// Same rule as ShowSourcePointer: a uid of zero or less is ignored.
		if( p_playerUIDToUse <= 0 )
			return;
		
		HUD.Instance.HideArrowPointeToCarouselCard(p_playerUIDToUse);		
	}
	
	private void DestroyDestinationPointer( Point p_point )
	{
		if( object.ReferenceEquals(p_point, null) )
			return;

		// Only units that match the pointer predicate and are UnitPointer instances are destroyed;
		// other units on the tile stay.
		List<BaseUnit> _units = GridManager.Instance.Grid.GetCell(p_point).GetAllUnits(UnitPointer.Predicate);
		foreach( BaseUnit obj in _units)
		{
			if( obj is UnitPointer )
				Destroy(obj.gameObject);
		}
	}

	/// <summary>
	/// True if any pointer unit is on the tile; a null point gives false.
	/// </summary>
	private bool IsTileContainingPointer(Point targetPoint)
	{
		bool result = false;

		if( object.ReferenceEquals(targetPoint, null) )
			return result;
		
		List<BaseUnit> _units = GridManager.Instance.Grid.GetCell(targetPoint).GetAllUnits(UnitPointer.Predicate);

		foreach( BaseUnit obj in _units)
		{
			if( obj is UnitPointer )
			{
				result = true;
			}
		}

		return result;
	}

	/// <summary>
	/// Each of these HUD helpers does nothing when there is no HUD.
	/// </summary>
	private void CheckMessageHelp()
	{
		if (HUD.Instance != null)
			HUD.Instance.ShowHelpPointer();
	}
	
	private void CheckExtraCardsPanelDeactivation()
	{
		if (HUD.Instance != null)
			HUD.Instance.ScaleDownSwitcherButton();
	}
	
	private void CheckExtraCardsPanelActivation()
	{
		if (HUD.Instance != null)
			HUD.Instance.ScaleUpSwitcherButton();
	}

	private void CheckUnitHelpActivationPanel()
	{
		if (HUD.Instance != null)
			HUD.Instance.ShowHelpPointer();
	}

	/// <summary>
	/// Used when the submit step starts: the pointer goes away and the button is made larger.
	/// </summary>
	private void CheckSubmitMessageDeactivationPanel()
	{
		if (HUD.Instance != null)
		{
			HUD.Instance.HideSubmitPointer();
			HUD.Instance.ScaleUpSubmitButton();
		}
	}

	private void CheckUnitHelpDeactivationPanel()
	{
		if (HUD.Instance != null)
			HUD.Instance.HideHelpPointer();
	}

	// The cards are switching
	private void CheckCardSwitcherActivation()
	{
		// The flag is set before the HUD is updated, so it holds even when there is no HUD.
		CanSwitchCards = true;
		if (HUD.Instance != null)
		{
			HUD.Instance.ScaleUpSwitcherButton();
			HUD.Instance.ShowSwitcherPointer();
		}
	}

	// The cards aren't switching anymore
	private void CheckCardSwitcherDeactivation()
	{
		CanSwitchCards = false;
		if (HUD.Instance != null)
		{
			HUD.Instance.ScaleDownSwitcherButton();
			HUD.Instance.HideSwitcherPointer();
		}
	}

	/// <summary>
	/// Clears every tutorial hint at once: help pointer, switcher button, switcher and health bar
	/// pointer.
	/// </summary>
	private void UpdateContinueAction()
	{
		CheckUnitHelpDeactivationPanel();
		CheckExtraCardsPanelDeactivation();
		CheckCardSwitcherDeactivation();
		HideHealthBarPointer();
	}

	private void ShowHealthBarPointer()
	{
		// The health bar pointer is always shown for TEAM_2.
		if ( HUD.Instance != null )
			HUD.Instance.UpdateMovementPointerForTeam(Team.TEAM_2);
	}

	private void HideHealthBarPointer()
	{
		if ( HUD.Instance != null )
		{
			HUD.Instance.DeactivateMvmntPointForTeam(Team.TEAM_2);
		}
	}

	/// <summary>
	/// Checked each frame: nothing runs until the welcome message closes, while the game is not
	/// Playing, while it is busy, or without a current turn.
	/// </summary>
	private void Update()
	{
		if( !welcomeMessageClosed ) return;
		if( !Application.isPlaying || GameController.Instance.CurrentGameState != GameState.Playing ) return;

		if( GameController.Instance.IsBusy() ) return;
		if( GameController.Instance.CurrentTurn == null ) return;

		if( GameController.Instance.GetMaxCountDoableActions() > 0 )
		{	
			// A change of team starts the first step of that turn once.
			if( lastTeam != GameController.Instance.CurrentTeam )
			{
				lastTeam = GameController.Instance.CurrentTeam;
				ExecuteAICommands();
			}
			else if( GameController.Instance.IsAITurn && GameController.Instance.IsBusy() == false && GameController.Instance.GetMaxCountDoableActions() > 0 )
			{
				ExecuteAICommands();
			}
		}
		else
		{
			// When the AI has no actions left, the pipe routine ends its turn after a delay.
			if( GameController.Instance.IsAITurn && GameController.Instance.GetMaxCountDoableActions() == 0 )
			{
				ExecuteAICmmdsPipe();
			}
		}
	}

	private void ResetActionsUseCount()
	{
		// Sets the use count of every action in every turn to zero.
		for( int i = 0; i < gameData2.tutorialTurns.Length; i+=1 )
		{
			for( int j = 0; j < gameData2.tutorialTurns[i].Actions.Length; j+=1 )
			{
				gameData2.tutorialTurns[i].Actions[j].nbActionUse = 0;
			}

		}
	}

	private void UseActivateHelpAction()
	{
		// Broadcasts OnDeActivateHelp first, then completes the step that is current at that time.
		Messenger.Broadcast("OnDeActivateHelp");
		CurrentAction.HandleActionCompleted(null);
	}
}
