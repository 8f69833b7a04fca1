/*
 * Drives a grid game character's on-screen behaviour through a finite state machine (the brain).
 * Gameplay requests such as move, attack, heal, stomp, stun, teleport, spawn and removal each
 * configure a state object with callbacks, often after a camera move and an optional turn toward
 * the target, and then queue it on the brain. The brain is ticked from Update, and animation
 * events (ApplyAction, SpecialAttacks, FireTargetHit) reach into whichever state is current.
 * Messenger events on turn submission, game state changes and replays keep the knockout death
 * counter and the win/lose pose in step with the match.
 */
using UnityEngine;
using System;


/// <summary>
/// Base character derived from BaseUnit.
/// </summary>
public class BaseCharacter : BaseUnit
{
	#region Public members
	
	/// <summary>
	/// Used to add and remove ability-specific clip overrides; if left empty in the inspector,
	/// Awake fills it from a CharacterAnimation on the same GameObject.
	/// </summary>
	public CharacterAnimation animationController = null;
	
	/// <summary>
	/// These state instances are created once per character and reconfigured by every request that
	/// uses them, so their fields always hold the latest call's targets and callbacks. Heal,
	/// rotate, teleport, stun and the win/lose poses build fresh state objects instead.
	/// </summary>
	[NonSerialized] public readonly StateBase stateAttack = new AttackState();
	[NonSerialized] public AttackState stateSpecialAttack = new AttackState();
	[NonSerialized] public readonly StateBase stateDie = new DieState();
	[NonSerialized] public readonly StateBase stateHit = new HitState();
	[NonSerialized] public readonly StateBase stateIdle = new IdleState();
	[NonSerialized] public readonly StateBase stateSpawn = new SpawnState();
	[NonSerialized] public readonly StateBase stateWalk = new WalkState();
	[NonSerialized] public readonly StateBase stateKnockBack = new KnockBackState();
	[NonSerialized] public readonly StateBase stateSpecialStomp = new SpecialStompState();
	
	public AudioClip spawnSound = null;
	
	public string spawnEffect = string.Empty;
	public float spawnDelay = 0.4f;
	public float spawnTweenTime = 0.2f;
	
	public float removeDelay = 0.0f;
	public float removeTweenTime = 1.0f;
	public bool useRemoveScaleEffect = false;
	
	#endregion
	
	#region Private members
	
	/// <summary>
	/// Owned per character and created in Awake, so CurrentState and every queueing call throw a
	/// NullReferenceException if reached before Awake has run.
	/// </summary>
	protected FiniteStateAutomaton brain;
	
	private bool queueStateBecauseSceneChange;
	
	#endregion
	
	#region Properties
	
	public StateBase CurrentState
	{
		get { return this.brain.State; }
	}
	
	#endregion
	
	#region Initialisation
	
	/// <summary>
	/// The component lookup only runs when the inspector reference is null.
	/// </summary>
	protected void Awake()
	{
        if (this.animationController == null)
        {
		    this.animationController = this.GetComponent<CharacterAnimation>();
        }
		this.brain = new FiniteStateAutomaton(this);
		
		base.Awake();
		
		this.IsSelectable = true;
	}
	
	#endregion

    #region Monobehaviour events
    
	// Use this for initialization
	protected void Start()
	{
		base.Start();
		
		// Set initial state
		if (this.brain.isStateChanged) 
		{
			// The idle state is queued only when the brain reports isStateChanged, so a state
			// already queued before Start is left alone.
			if (this.IsAlive || this.IsImmortal)
			{
				//we postpone since we want all our characters to spawn first and perform stat calculation.
				this.brain.QueueState(this.stateIdle);
			}
		}
		
		// In Challenge mode a dead unit whose logic is not cached starts with one knockout turn
		// already counted.
		if (GameMode.Challenge == GameController.gameMode &&
		    this.IsDead && 
		    this.IsNotCached(null))
		{
			this.knockoutDeathTurnCounter ++;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		if (this.IsAlive || this.IsImmortal)
		{
			if (this.queueStateBecauseSceneChange)
			{
				//we postpone since we want all our characters to spawn first and perform stat calculation.
				this.brain.QueueState(this.stateIdle);
			}
		}
		
		// Each listener added here is removed in OnDisable with the same event name and handler,
		// so a disabled character receives no turn or replay events.
		Messenger.AddListener("OnTurnReplayed", this.checkKnockoutDeathTurnCounter);
		Messenger.AddListener<GameState>("OnGameStateChanged", this.OnGameStateChanged);
		Messenger.AddListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", this.OnTurnSubmited);
		Messenger.AddListener("OnTurnInChallengeSubmited", this.checkKnockoutDeathTurnCounter);
		Messenger.AddListener("OnRealTimeReplayStarted", this.checkKnockoutDeathTurnCounter);
		Messenger.AddListener("OnOpponentRealTimeTurnEnd", this.OnOpponentRealTimeTurnEnd);
	}

    protected override void OnDisable()
    {
		base.OnDisable();
		
        Messenger.RemoveListener("OnTurnReplayed", this.checkKnockoutDeathTurnCounter);
		Messenger.RemoveListener<GameState>("OnGameStateChanged", this.OnGameStateChanged);
		Messenger.RemoveListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", this.OnTurnSubmited);
		Messenger.RemoveListener("OnTurnInChallengeSubmited", this.checkKnockoutDeathTurnCounter);
		Messenger.RemoveListener("OnRealTimeReplayStarted", this.checkKnockoutDeathTurnCounter);
		Messenger.RemoveListener("OnOpponentRealTimeTurnEnd", this.OnOpponentRealTimeTurnEnd);
    }
    
    /// <summary>
    /// Only removes the unit and never advances the counter, unlike checkKnockoutDeathTurnCounter.
    /// </summary>
    private void OnOpponentRealTimeTurnEnd()
    {
    	if(this.knockoutDeathTurnCounter >= BaseUnit.knockoutDeathThreshold)
		{
			this.MarkForRemovalAndRemoveFromGame(null);
		}
    }
    
    /// <summary>
    /// Removal is tested before the increment, so the increment that reaches the threshold is only
    /// acted on at a later event. Example with threshold 2: counter 1 is not removed and rises to
    /// 2, and the next call removes it.
    /// </summary>
    private void checkKnockoutDeathTurnCounter()
	{
		if( this.knockoutDeathTurnCounter >= BaseUnit.knockoutDeathThreshold)
		{
			this.MarkForRemovalAndRemoveFromGame(null);
		}
		
		if (this.IsDead && 
		    this.IsNotCached(null))
		{
			this.knockoutDeathTurnCounter ++;
		}
	}
	
	public override void MoveToTile(Tile aTile, bool aSave, Callback aAction)
	{
		this._MoveToTile(aTile, aSave, aAction);
	}
	
	/// <summary>
	/// Wires the walk in three stages: the camera follow runs first, then its callback turns the
	/// character if needed, and then the walk is queued. OnMoved, _OnMoved, the caller's callback
	/// and the camera finish run in that order once the destination tile is reached.
	/// </summary>
	private void _MoveToTile(Tile aTile, bool aSave, Callback aCallback)
	{
		int numStep;
		
		//need to compute before setting the actual position,
		numStep = this.GetTile().GetMoveCost(aTile);

        AchievementsController.Instance.RegisterCannoneerEvent(this, numStep);

		WalkState state = (WalkState)this.stateWalk;
		// The walk state's tween field is given this unit's walkSpeed.
		state.tween = this.walkSpeed;
		state.startTile = this.GetTile();
		state.destinationTile = aTile;
		state.onReachedTileCallback = new Callback(
			delegate()
			{
				this.Broadcast<BaseCharacter>("OnMoved", this);
				Messenger.Broadcast<BaseUnit, BaseUnit>("_OnMoved", this, this);
				aCallback();
				CameraFollow.CameraFollowMoveFinished(state, this);
			});
		state.save = aSave;

		Callback cameraActionAfterAnimation = delegate()
		{
			float rot = this.rotationToTile(state.GetDestinationPoint());
			// A one-degree dead zone avoids a rotate state for near-aligned targets. For example,
			// 0.5 degrees queues the walk at once, while 30 degrees queues a RotateState whose
			// nextState is the walk.
			if (Mathf.Abs(rot) > 1.0f)
			{
				this.Rotate(rot, state);
			}
			else
			{
				this.brain.QueueState(state);
			}
		};
		
		CameraFollow.CameraFollowMove(state, this, cameraActionAfterAnimation);
	}
	
	#endregion
	
	#region Public methods
	protected void Update ()
	{
		// While cached logic is replaying, neither base updates nor the brain tick, so states are
		// frozen until the replay ends.
		if (GameController.IsReplayingCachedLogic())
		    return;
		base.Update();
		
		this.brain.Update();
	}
	
	protected override void MarkForRemovalAndRemoveFromGameInternal(BaseUnit aOtherUnit)
	{
		// When the unit removing this one has autoStomp, every other dead character is also
		// removed, with this character passed in as the stomper.
		base.MarkForRemovalAndRemoveFromGameInternal(aOtherUnit);
	
		//check if unit died stomped by another
		if( aOtherUnit != null && aOtherUnit.autoStomp )
		{
			var units = BaseUnit.GetAllUnits();
			for (int i = 0; i < units.Count; i++) 
			{
				var unit = units[i];
				if( unit != this && unit is BaseCharacter && unit.IsDead )
				{
					unit.MarkForRemovalAndRemoveFromGame(this); //stomped
				}
			}
		}
	}
	
	protected override void OnReachedTileInternal(BaseUnit aMovingObject, Tile aOldTile, Tile aNewTile)
	{
		base.OnReachedTileInternal(aMovingObject, aOldTile, aNewTile);
		
		//check if unit died stomped by another
		if (aMovingObject == this)
		{
			if(GridManager.Instance != null)
			{
				var units = BaseUnit.GetAllUnits();
				for (int i = 0; i < units.Count; i++) 
				{
					var unit = units[i];
					if( unit is BaseCharacter && unit.IsDead )
					{
						unit.MarkForRemovalAndRemoveFromGame(this); //stomped
					}
				}
			}
		}
	}
	
	protected override void OnFacingFinalTileInternal(BaseUnit aMovingObject, Tile aOldTile, Tile aNewTile)
	{
		base.OnFacingFinalTileInternal(aMovingObject, aOldTile, aNewTile);
		
		//check if unit died stomped by another
		if (aMovingObject == this)
		{
			if(GridManager.Instance != null)
			{
				var units = BaseUnit.GetAllUnits();
				for (int i = 0; i < units.Count; i++) 
				{
					var unit = units[i];
					if(unit is BaseCharacter && unit.IsDead )
					{
						unit.MarkForRemovalAndRemoveFromGame(this); //stomped
					}
				}
			}
		}
	}
	
	protected override void OnStoppedAtTileInternal(BaseUnit aMovingObject, Tile aOldTile, Tile aNewTile)
	{
		base.OnStoppedAtTileInternal(aMovingObject, aOldTile, aNewTile);
		
		//check if unit died stomped by another
		if (aMovingObject == this)
		{
			if(GridManager.Instance != null)
			{
				var units = BaseUnit.GetAllUnits();
				for (int i = 0; i < units.Count; i++) 
				{
					var unit = units[i];
					if(unit is BaseCharacter && unit.IsDead )
					{
						unit.MarkForRemovalAndRemoveFromGame(this); //stomped
					}
				}
			}
		}
	}

    public override void ExecuteAttack(EffectTargets aTarget, AttackType aAttackType, Callback aAction)
    {
        this.ExecuteAttack(aTarget, aAttackType, this, aAction);
    }
    
    public override void ExecuteAttack(EffectTargets aTarget, AttackType aAttackType, BaseUnit aAttackingUnit, Callback aAction)
    {
        // A unit that cannot attack still runs the caller's callback at once, so the chain of
        // actions waiting on it keeps going.
        if (false == this.canAttack)
        {
        	if (null != aAction)
			{
				aAction();
			}
        	return;
        }

        AttackState state = (AttackState)this.stateAttack;
        // After the attack animation the brain returns to idle.
        state.nextState = this.stateIdle;
        state.attackTarget = aTarget.targetTile;
        state.AffectedObject = aTarget;
        // OnApply runs at the effect moment and carries the caller's callback; onCompletedCallback
        // later runs the base attack with a null callback so the caller's callback is not invoked
        // twice.
        state.OnApply = new Callback(
        	delegate()
			{
        		if (null != aAction)
        		{
					aAction();
        		}
        		CameraFollow.CameraFollowAttackFinished(state, aAttackingUnit as BaseCharacter);
			});
        state.onCompletedCallback = new Callback(
        	delegate()
			{
				base.ExecuteAttack(aTarget, aAttackType, aAttackingUnit, null);
			});

        //only rotate to the target if there is rotated beyond cone angle
        Callback cameraActionAfterWindup = delegate()
        	{
	        	float rot = this.rotationToTile(aTarget.targetTile);
	        	
			    if (Mathf.Abs(rot) > 1.0f)
			    {
					this.Rotate(rot, state);
				}
				else
				{
					this.brain.QueueState(state);
				}
			};        

        CameraFollow.CameraFollowAttack(state, aAttackingUnit as BaseCharacter, cameraActionAfterWindup);
    }

    //may overload by derived class to customize attack start animation
    public override void ExecuteSpecialAttack(EffectTargets aTarget, AttackType aAttackType, Callback aAction)
    {
        this.ExecuteSpecialAttack(aTarget, aAttackType, this, aAction);
    }
    
    //may overload by derived class to customize attack start animation
    public override void ExecuteSpecialAttack(EffectTargets aTarget, AttackType aAttackType, BaseUnit aAttackingUnit, Callback aAction)
    {
        if (false == this.canAttack)
        {
        	if (null != aAction)
			{
				aAction();
			}
        	return;
        }

        //NOTE: currently same as ExecuteAttack
        this.stateSpecialAttack.nextState = this.stateIdle;
        this.stateSpecialAttack.attackTarget = aTarget.targetTile;
        this.stateSpecialAttack.AffectedObject = aTarget;
        this.stateSpecialAttack.OnApply = new Callback(
        	delegate()
			{
        		if (null != aAction)
        		{
					aAction();
        		}
        		CameraFollow.CameraFollowAttackFinished(this.stateSpecialAttack, aAttackingUnit as BaseCharacter);
			});
        this.stateSpecialAttack.onCompletedCallback = new Callback(
        	delegate()
			{
				base.ExecuteSpecialAttack(aTarget, aAttackType, aAttackingUnit, null);
			});

        //only rotate to the target if there is rotated beyond cone angle
        Callback cameraActionAfterWindup = delegate()
        	{
	        	float rot = this.rotationToTile(aTarget.targetTile);
	        	
			    if (Mathf.Abs(rot) > 1.0f)
			    {
					this.Rotate(rot, this.stateSpecialAttack);
				}
				else
				{
					this.brain.QueueState(this.stateSpecialAttack);
				}
			};        

        CameraFollow.CameraFollowAttack(this.stateSpecialAttack, aAttackingUnit as BaseCharacter, cameraActionAfterWindup);
    }
    
    /// <summary>
    /// Unlike attack and heal there is no camera step; the turn-or-queue choice happens right away.
    /// </summary>
    public override void ExecuteStomp(EffectTargets aTarget, Callback aAction)
    {
    	SpecialStompState state = (SpecialStompState)this.stateSpecialStomp;
    	state.nextState = this.stateIdle;
	    state.attackTarget = aTarget.targetTile;
	    state.AffectedObject = aTarget;
	    state.OnApply = new Callback(
	    	delegate()
			{
	    		if (null != aAction)
	    		{
					aAction();
	    		}
			});
	    state.onCompletedCallback = new Callback(
	    	delegate()
			{
				// aAction already ran at the effect moment, so null is passed to the base stomp.
				base.ExecuteStomp(aTarget, null);
			});
		
		float rot = rotationToTile(aTarget.targetTile);
        if (Mathf.Abs(rot) > 1.0f)
        {
        	Rotate(rot, state);
		}
		else
		{
			this.brain.QueueState(state);
		}
    }
    /// <summary>
    /// A new HealState is made for every call, so heal callbacks never share a state object with
    /// another request.
    /// </summary>
    public override void ExecuteHeal(EffectTargets aTarget, ModifierOperation aModifierOperation, Callback aAction)
    {
    	HealState healState = new HealState();
		healState.nextState = this.stateIdle;
		healState.attackTarget = aTarget.targetTile;
		healState.AffectedObject = aTarget;
		healState.OnApply = new Callback(
			delegate()
			{
				if (null != aAction)
				{
					aAction();
				}
				CameraFollow.CameraFollowHealFinished(healState, this);
			} );
		healState.onCompletedCallback = new Callback(
			delegate()
			{
				base.ExecuteHeal(aTarget, aModifierOperation, null);
			} );
		
		Callback cameraActionAfterAnimation = delegate()
			{
				float rot = rotationToTile(aTarget.targetTile);
				if (Mathf.Abs(rot) > 1.0f)
				{
					Rotate(rot, healState);
				}
				else
				{
					this.brain.QueueState(healState);
				}
			};
		
		CameraFollow.CameraFollowHeal(healState, this, cameraActionAfterAnimation);
    }
    
    /// <summary>
    /// Calls straight into the base heal with the caller's callback, with no state, animation or
    /// camera step.
    /// </summary>
    public override void ExecuteSpecialHeal(EffectTargets aTarget, ModifierOperation aModifierOperation, Callback aAction)
    {
    	base.ExecuteHeal(aTarget, aModifierOperation, aAction);
    }

    //NOTE: only used for spawn ability where there is no attacker, since spawned
    public override void Fade(Callback aAction)
	{
		SpawnState state = (SpawnState)this.stateSpawn;
		state.onSpawnFinish = new Callback(
    		delegate()
			{
				base.Fade(aAction);
				
				CameraFollow.CameraFollowSpawnFinished((SpawnState)this.stateSpawn, this);
			});
		
		this.brain.QueueState(this.stateSpawn);
		
		CameraFollow.CameraFollowSpawn(state, this);
	}
	
	protected override void FadeRemoval(bool aWaitForAnimationToFinish)
	{
		DieState state = (DieState)this.stateDie;
		// When the caller does not want to wait for the animation, forceDead is set on the die
		// state.
		state.forceDead = !aWaitForAnimationToFinish;
		this.brain.QueueState(state);
	}

    protected override void OnDieInternal()
    {
        this.brain.QueueState(this.stateIdle);
    }
    
    protected override void OnTeleportedInternal(BaseUnit aMovingObject, RefVal aTeleportedReachedTile)
	{
		// Only a living unit plays the hit reaction on teleport; the base processing runs either
		// way, after the hit is queued.
		if (IsAlive)
		{
			this.brain.QueueState(this.stateHit);
		}
		
		base.OnTeleportedInternal(aMovingObject, aTeleportedReachedTile);
	}

	public void BecomeVictim(bool aSkipAnimation)
    {
        if (IsAlive)
        {
            // Without aSkipAnimation, a hit already in progress is not restarted; with it, a new
            // hit state is queued even during a hit.
            if (aSkipAnimation || !(this.brain.State is HitState))
            {
                this.brain.QueueState(this.stateHit);
            }
        }
    }

	public override void ExecuteWallKnockback(EffectTargets aTarget, Callback aAction)
	{
		// The knockback animation is only used when the brain reports a state change or is idle.
		// Otherwise the base knockback runs at once with the caller's callback and nothing is
		// queued.
		if( this.brain.isStateChanged || 
			this.brain.State == this.stateIdle)
		{
			KnockBackState state = (KnockBackState)this.stateKnockBack;
			state.nextState = this.stateIdle;
			state.OnApply = aAction;
			state.AffectedObject = aTarget;
			state.onCompletedCallback = new Callback(
				delegate()
				{
					// aAction has already been given as OnApply, so null is passed here
					// to avoid calling it a second time.
					base.ExecuteWallKnockback(aTarget, null);
				});
			this.brain.QueueState(this.stateKnockBack);
		}
		else
		{
			base.ExecuteWallKnockback(aTarget, aAction);
		}
	}

	private float rotationToTile(Tile aTile)
	{
		return this.rotationToTile(aTile.GetPosition());
	}

	/// <summary>
	/// Returns the signed yaw in degrees from the current facing to the target, between -180 and
	/// 180. Facing (0,0,1) with the target toward +x gives Angle 90 and a cross product y of +1, so
	/// +90; toward -x the y is -1, giving -90. Directly behind gives a y of 0, and Unity's
	/// Mathf.Sign(0) is 1, so the result is +180.
	/// </summary>
	private float rotationToTile(Vector3 aPos)
	{
		// A target at the character's own position returns 0, so no rotate state is queued.
		if( aPos == this.transform.position )
			return 0;
		
		Vector3 targetDir = aPos - this.transform.position;
		targetDir.Normalize();
        
        float angle = Vector3.Angle(targetDir, this.transform.forward);
        
        angle *= Mathf.Sign( Vector3.Cross(this.transform.forward, targetDir).y );
        
        return angle;
	}
	
	/// <summary>
	/// The rotate state is queued with the real action as its nextState; a speedRotate of zero or
	/// below leaves the RotateState default speed in place.
	/// </summary>
	private void Rotate(float aRot, StateBase aNextState)
	{
		RotateState state = new RotateState();
		if (0 < this.speedRotate)
		{
			state.DegreesPerSec = this.speedRotate;
		}
		state.nextState = aNextState;
		state.direction = aRot;
		
		this.brain.QueueState(state);
	}
	
	#endregion
	
	#region BaseCharacter static properties and methods
	
    /// <summary>
    /// Removes every local player's character whose knockout death counter reached the threshold.
    /// </summary>
    static public void checkAliveCharacterKnockoutDeathCounters()
	{
		// Walks from the last index down, so if removal shrinks the list, the indices not yet
		// visited stay valid.
		for (int i = unitsOwnedByLocalPlayer.Count - 1; i >= 0; i--)
		{
			BaseCharacter unit = unitsOwnedByLocalPlayer[i] as BaseCharacter;
			if (null != unit && unit.knockoutDeathTurnCounter >= BaseUnit.knockoutDeathThreshold)
				unit.MarkForRemovalAndRemoveFromGame(null);
		}
	}
    
    /// <summary>
    /// Get the count of knockoutedunit awaiting a decision.
    /// </summary>
    /// <returns>how many knockouted unit are awaiting a decision.</returns>
	static public int GetNumberOfKnockoutedUnitAwaitingDecision()
	{
		// The negated less-than is the same test as counter >= threshold, matching the removal
		// checks; entries that are not BaseCharacter are not counted.
		return BaseUnit.unitsOwnedByLocalPlayer.FindAll ((BaseUnit obj) => {
			return obj is BaseCharacter && 
			!((obj as BaseCharacter).knockoutDeathTurnCounter < BaseUnit.knockoutDeathThreshold);
		}).Count;
	}
	
	public void StopSpecialAction()
	{
		// Any ApplicableState is cut short here, while HandleSkipSpecialAction only acts on a
		// SpecialAttackState.
		if (brain.State is ApplicableState)
		{
			(brain.State as ApplicableState).FinishStateImmediate();
		}
	}
	
	public void HandleSkipSpecialAction(bool aToRestoreCooldown)
	{
		if (brain.State is SpecialAttackState)
		{
			(brain.State as SpecialAttackState).FinishStateImmediate();
		}
	}
	
	#endregion
	
	#region Implementation of BaseUnit
	
	public override void PlayAnimationStart(AbilityEffect aEffectAbility)
	{
		base.PlayAnimationStart(aEffectAbility);
		
		// Only entries with a clip name are registered; PlayAnimationEnd removes the same type and
		// name pairs, so both calls must receive the same ability to undo the overrides.
		foreach (AbilityEffectAnimation anim in aEffectAbility.animationList)
		{
			if (false == string.IsNullOrEmpty (anim.mAnimationClipName))
			{
				this.animationController.AddChangeableAnimation(anim.mAnimationType , anim.mAnimationClipName);
			}
		}
	}
	
	public override void PlayAnimationEnd(AbilityEffect aEffectAbility)
	{
		base.PlayAnimationEnd(aEffectAbility);
		
		foreach (AbilityEffectAnimation anim in aEffectAbility.animationList)
		{
			if (false == string.IsNullOrEmpty (anim.mAnimationClipName))
			{
				this.animationController.RemoveChangeableAnimation (anim.mAnimationType , anim.mAnimationClipName);
			}
		}
	}
	
	#endregion
	
	#region BaseCharacter private methods, if any
	
	private void OnTurnSubmited(GameSubmitState.SubmitStatus aStatus)
    {
        // A failed submission or a dead unit leaves the current state unchanged.
        if (aStatus != GameSubmitState.SubmitStatus.Success || IsDead)
        {
            return;
        }

        this.UpdateCurrentStateDuringTurnSubmit();
    }
    
    private void OnGameStateChanged(GameState aNewState)
    {
    	// In Challenge and Tutorial modes a living unit updates its pose on every game state
    	// change, then falls through to the general check below.
    	if (GameMode.Challenge == GameController.gameMode ||
            GameMode.Tutorial == GameController.gameMode)
    	{
    		if (!IsDead)
    		{
    			this.UpdateCurrentStateDuringTurnSubmit();
    		}
    	}
    	
    	// The general update only happens when no action has been performed or is playing this
    	// turn and the logic is not cached.
    	if (GameController.Instance.numberOfActionPerformedOrPlayingThisTurn != 0 ||
		    IsDead ||
		    GameController.Instance.isCachedGameLogic)
		{
			return;
		}
		
		this.UpdateCurrentStateDuringTurnSubmit();
    }
    
    /// <summary>
    /// Maps the game state to a pose: Playing gives idle. Lost is seen from the own team, so its
    /// characters lose and the others win, and Won is the reverse. Any other state changes nothing.
    /// </summary>
    private void UpdateCurrentStateDuringTurnSubmit()
    {
    	GameState newState = GameController.Instance.CurrentGameState;
    	StateBase stateToChangeTo = null;
    	
    	if (GameState.Playing == newState)
    	{
    		stateToChangeTo = this.stateIdle;
    	}
    	else if (GameState.Lost == newState)
    	{
    		if (GameController.Instance.OwnTeam == this.team)
    		{
    			stateToChangeTo = new LostState();
    		}
    		else
    		{
    			stateToChangeTo = new WinState();
    		}
    	}
    	else if (GameState.Won == newState)
    	{
    		if (GameController.Instance.OwnTeam != this.team)
    		{
    			stateToChangeTo = new LostState();
    		}
    		else
    		{
    			stateToChangeTo = new WinState();
    		}
    	}
    	
    	if (null != stateToChangeTo)
    	{
    		// A running applicable state is not interrupted; the pose becomes its nextState and
    		// plays when the action ends.
    		if (brain.State is ApplicableState)
    		{
    			(brain.State as ApplicableState).nextState = stateToChangeTo;
    		}
    		else
    		{
    			brain.QueueState(stateToChangeTo);
    		}
    	}
    }

    public override void TeleportToTile (Tile aMap, Callback aAction, TeleportState aTeleportTypeWithInternalState)
    {
		// The teleport is queued from the camera callback without any turn; OnApply runs the
		// OnTeleported handling with the caller's callback and then ends the camera follow.
		TeleportingState state = new TeleportingState ();
        state.targetTile = aMap;
        state.OnApply = new Callback(delegate()
        {
			this.CommonInternalToBeCallAtTeleportTo(ExecutionFrequency.OnTeleported, aAction);
			CameraFollow.CameraFollowTeleportFinished(state, this);
		});
		state.parameters = aTeleportTypeWithInternalState;
		
		Callback cameraActionAfterAnimation = delegate()
		{
			this.brain.QueueState(state);
		};
		
		CameraFollow.CameraFollowTeleport(state, this, cameraActionAfterAnimation);
    }
    
	public override void PlayAnimationStun (EffectTargets aTarget, Callback aAction, Callback<EffectTarget> aEffectCompletedCallback)
	{
		CustomActionState state = new CustomActionState();
		state.nextState = this.stateIdle;
		state.OnApply = new Callback(
			delegate()
			{
				if (null != aAction)
				{
					aAction();
				}
				CameraFollow.CameraFollowCustomActionFinished(state, this);
			});
		state.attackTarget = aTarget.targetTile;
		state.AffectedObject = aTarget;
		state.onCompletedCallback = new Callback(
			delegate()
			{
				// The caller's callback already ran in OnApply, so the base stun receives null for
				// it and only gets the effect-completed callback.
				base.PlayAnimationStun(aTarget, null, aEffectCompletedCallback);
			});
		
		Callback cameraActionAfterAnimation = delegate()
		{
			float rot = this.rotationToTile(aTarget.targetTile);
			if (Mathf.Abs(rot) > 1.0f)
			{
				this.Rotate(rot, state);
			}
			else
			{
				this.brain.QueueState(state);
			}
		};
		
		CameraFollow.CameraFollowCustomAction(state, this, cameraActionAfterAnimation);
	}

	/// <summary>
	/// Animation event at the hit frame: the running ability state applies its effects.
	/// </summary>
	public void ApplyAction()
	{
		// Outside an ApplicableState this animation event does nothing; the effects are applied
		// with false as their argument.
		if (CurrentState is ApplicableState)
		{
			(CurrentState as ApplicableState).ApplyEffects(false);
		}
	}

	/// <summary>
	/// Animation events around the special attack's hit: the special attack state is hitting while
	/// active is set.
	/// </summary>
	public void SpecialAttacks(bool active)
	{
		if (CurrentState is SpecialAttackState)
		{
			(CurrentState as SpecialAttackState).isHitting = active;
		}
	}

	/// <summary>
	/// Animation event when the attack lands: every character among the targets of the running
	/// ability state plays its hit.
	/// </summary>
	public void FireTargetHit(bool interrupt)
	{
		ApplicableState state = CurrentState as ApplicableState;
		if (state == null || state.AffectedObject == null)
		{
			return;
		}
		// Targets that are not characters are skipped; interrupt is passed on as BecomeVictim's
		// aSkipAnimation, forcing a new hit state even when one is already playing.
		for (int i = 0; i < state.AffectedObject.size; i++)
		{
			BaseCharacter target = state.AffectedObject[i].targetUnit as BaseCharacter;
			if (target != null)
			{
				target.BecomeVictim(interrupt);
			}
		}
	}

	/// <summary>
	/// How much a won game adds to the win stat (StatsController).
	/// </summary>
	public static int PlayerScoreType()
	{
		return 1;
	}

    #endregion
}
