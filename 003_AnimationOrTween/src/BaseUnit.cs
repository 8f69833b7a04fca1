/*
 * Models a unit on the hex grid: encoded base stats, team colouring, tile placement, health and
 * death, abilities and its HUD. Adding or removing an ability recomputes the unit's ranges, and
 * ability effects rebuild the ModifierData objects from which MaxHealth, Speed, AttackRange and
 * the damage values are derived. Health, tile, ability and knockout-counter changes are handed to
 * GameController.PerformCommand instead of being written directly. Units join the static AllUnits
 * list in OnEnable and leave it in OnDisable, and the static helpers walk that list for turn start
 * and end, lookup, saving and HUD toggling.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Audio;

public partial class BaseUnit : BaseMessenger
{
	/// <summary>
	/// Tinted with the team colour, and its parent object is what gets hidden when the unit is
	/// invisible to the opponent. When it is null, mainWidget is tinted instead and the visibility
	/// setter does nothing.
	/// </summary>
	public Renderer mainRenderer;
	public Renderer[] renderers;

	/// <summary>
	/// Only coloured when mainRenderer is null.
	/// </summary>
	public UIWidget mainWidget;

	public float walkSpeed = 2;
	
	public string identifier = "";

	public string selectedEffect = "";
	
	/// <summary>
	/// When present, its rebuilds re-apply the team colours (OnEnable subscribes to them), and
	/// AddEffect and RemoveEffect show or hide its sub-meshes by name.
	/// </summary>
	public SubMeshController subMeshController;

	/// <summary>
	/// Instantiated under HUDRoot in Start and kept above hudTextTarget. health then shows the +n,
	/// -n and 0 popups. Because it lives outside the unit's hierarchy, OnDestroy destroys it by
	/// hand.
	/// </summary>
	public GameObject hudTextPrefab;
	public Transform hudTextTarget;
	protected HUDText health;

	/// <summary>
	/// Instantiated in Start as a child of hudHealthbarTarget, or of the unit itself when that is
	/// null, so it goes away with the unit. Start sets this prefab field to null for an enemy unit
	/// that is not visible now.
	/// </summary>
	public GameObject hudHealthbarPrefab;
	public Transform hudHealthbarTarget;
	/// <summary>
	/// Null when no prefab was given; every use checks for null first.
	/// </summary>
	protected HUDHealthbar hudHealtbar;

	public AudioClip selectedSound;

	public int speedRotate;
	
	public GameObject BalloonPrefab;
	public Transform BalloonTarget;
	public UIAtlas BalloonAtlas;

	protected BalloonFiller mBalloon;

	public BalloonFiller MBalloon { get { return mBalloon; } }


	public UITexture shadow;

	
	public int helpPriority;
	
	/// <summary>
	/// Seconds the health bar stays shown after a health change before IM_HideMiniInfo hides it
	/// again.
	/// </summary>
	public static float miniInfoLifetime = 1.5f;

	private UnitPointerMeneger mUnitPointer;
	public UnitPointerMeneger UnitPointer { get { return mUnitPointer; } }
	
	/// <summary>
	/// An immortal unit is neither IsAlive nor IsDead, ignores damage and SetCurrentHealthBase
	/// entirely, and reports 100 in CurrentHealthPercents.
	/// </summary>
	public bool immortal;
	public UnitInfo info;
	
	public bool isObstacle = true;
	/// <summary>
	/// Upper bound for the stats computed by the two-argument GetModifierValue (MaxHealth, Speed,
	/// AttackRange, AttackRangeMin). The damage values use the scaled overload and are not capped
	/// by it.
	/// </summary>
	public int healthLimit = int.MaxValue;
		
	/// <summary>
	/// Every enabled unit, in enable order. OnEnable adds and OnDisable removes, and all the static
	/// helpers below iterate it.
	/// </summary>
	protected static List<BaseUnit> AllUnits = new List<BaseUnit>();

	/// <summary>
	/// Invoked by OnCreatedExec once the OnUnitCreated abilities have all completed.
	/// </summary>
	public Callback Started;

	/// <summary>
	/// Key for BaseUnitCacheManager in ApplyDefaultData, and written to saved data as unitUID. It
	/// is distinct from ID, the per-instance id.
	/// </summary>
	public int UID;

	/// <summary>
	/// Popup colours for health gained and lost. The 0 popup of a change that leaves health
	/// unchanged also uses damageColor.
	/// </summary>
	private Color32 healColor = new Color32(67, 255, 67, 255);
	private Color32 damageColor = new Color32(252, 54, 22, 255);

	public BetterList<AbilityEffectIcon> abilityEffectIcons = new BetterList<AbilityEffectIcon>();
	
	/// <summary>
	/// These backing fields hold encoded values. The properties below encode on write and decode on
	/// read, so reads and writes must go through the properties and not the fields.
	/// </summary>
	private int physicalDamageBase;
	private int magicalDamageBase;
	private int attackRangeBase;
	private int attackRangeBaseMin;
	private int speedBase;
	private int healthBase;
	private int specialRangeBase;
		
	public int PhysicalDamageBase
	{
		get { return physicalDamageBase.Decode(); }
		protected set { physicalDamageBase = value.Encode(); }
	}

	public int MagicalDamageBase
	{
		get { return magicalDamageBase.Decode(); }
		protected set { magicalDamageBase = value.Encode(); }
	}

	public int AttackRangeBase
	{
		get { return attackRangeBase.Decode(); }
		protected set { attackRangeBase = value.Encode(); }
	}

	public int AttackRangeBaseMin
	{
		get { return attackRangeBaseMin.Decode(); }
		protected set { attackRangeBaseMin = value.Encode(); }
	}

	public int SpeedBase
	{
		get { return speedBase.Decode(); }
		protected set { speedBase = value.Encode(); }
	}

	public int HealthBase
	{
		get { return healthBase.Decode(); }
		set { healthBase = value.Encode(); }
	}

	public int SpecialRangeBase
	{
		get { return specialRangeBase.Decode(); }
		protected set { specialRangeBase = value.Encode(); }
	}

	/// <summary>
	/// HealthBase passed through HealthModifier and clamped to 0..healthLimit.
	/// </summary>
	public int MaxHealth { get { return GetModifierValue(HealthBase, HealthModifier); } }

	public bool isEmpty;
	public bool ignoreTrigger;
	public bool preventLoss;
	public bool autoStomp;

	private int currentHealth;

	/// <summary>
	/// The setter stores the value without clamping and without events. SetCurrentHealthBase is the
	/// path that clamps and raises the resurrect, die and health-changed notifications.
	/// </summary>
	public int CurrentHealth
	{
		get { return currentHealth.Decode(); }
		protected set { currentHealth = value.Encode(); }
	}


	/// <summary>
	/// With CurrentHealth 30 and MaxHealth 40 this is 0.75. It feeds the health bar.
	/// </summary>
	public double CurrentHealthNormilized
	{
		get { return (double)CurrentHealth / (double)MaxHealth; }
	}

	/// <summary>
	/// Truncates, so 2 of 3 health gives 66.
	/// </summary>
	public int CurrentHealthPercents
	{
		get 
		{
			return immortal ? 100 : (int)(CurrentHealthNormilized * 100);
		}
	}
	#region Attributes
	
	/// <summary>
	/// Created in Awake and refilled by PrepareModifierParams from the unit's ability effects. The
	/// two defence modifiers are only read when this unit takes damage.
	/// </summary>
	public ModifierData PhysicalDamageModifier { get; protected set; }
	public ModifierData PhysicalDefenceModifier { get; protected set; }
	public ModifierData MagicalDamageModifier { get; protected set; }
	public ModifierData MagicalDefenceModifier { get; protected set; }
	public ModifierData AttackRangeModifier { get; protected set; }
	public ModifierData SpeedModifier { get; protected set; }
	public ModifierData HealthModifier { get; protected set; }
	
	#endregion
	
	/// <summary>
	/// Set only through AddTile, which also keeps the tile's own unit list in step.
	/// </summary>
	private Tile currentTile;

	private bool mIsVisibleForOpponent = true;
	/// <summary>
	/// Ignored for neutral units, own-team units and units without mainRenderer, so it can only
	/// hide or show units of other teams. It toggles the renderer's parent object and the shadow.
	/// </summary>
	public bool isVisibleForOpponent
	{
		set { 

			if (team == Team.NONE || team == GameController.Instance.OwnTeam || mainRenderer == null)
				return;

			mIsVisibleForOpponent = value;

			if (mainRenderer != null)
				mainRenderer.transform.parent.gameObject.SetActive(value);
			if (shadow != null)
				shadow.gameObject.SetActive(value);
		}
		get { return mIsVisibleForOpponent; }
	}

	/// <summary>
	/// Reduces to visible-or-own-team. A hidden unit of any other team, neutral included, is not
	/// visible now.
	/// </summary>
	public bool IsVisibleNow { 
		get { return isVisibleForOpponent || !isVisibleForOpponent && team == GameController.Instance.OwnTeam; }
	}

	

	public bool isKnockbackable = true;
	public bool isPullable = true;
	public int targetRank;
	
	public bool canAttack = true;
	public bool canBeUpgraded = true;
	private int attackerRank;

	/// <summary>
	/// SpeedBase (the larger Move or Teleport value) passed through SpeedModifier and clamped to
	/// 0..healthLimit.
	/// </summary>
	public int Speed { get { return GetModifierValue(SpeedBase, SpeedModifier); } }

	private int moveRange;

	/// <summary>
	/// Largest rangeMax among the Move abilities. ConsiderAbilityType recomputes it whenever a Move
	/// ability is added or removed.
	/// </summary>
	public int MoveRange {
		get { return moveRange; }
		protected set { moveRange = value; }
	}

	private int flyRange;

	/// <summary>
	/// Like MoveRange, but only Move abilities with skipPath count.
	/// </summary>
	public int FlyRange {
		get { return flyRange; }
		protected set { flyRange = value; }
	}

	/// <summary>
	/// Both range bounds use the same AttackRangeModifier, so a +1 modifier widens the minimum and
	/// the maximum alike.
	/// </summary>
	public int AttackRange { get { return GetModifierValue(AttackRangeBase, AttackRangeModifier); } }
	public int AttackRangeMin { get { return GetModifierValue(AttackRangeBaseMin, AttackRangeModifier); } }

	/// <summary>
	/// Not passed through any modifier.
	/// </summary>
	public int SpecialRange { get { return SpecialRangeBase; } }

	/// <summary>
	/// Uses the scaled overload with scale 1, so the result is rounded but not clamped to
	/// 0..healthLimit.
	/// </summary>
	public int PhysicalDamage { get { return GetModifierValue(PhysicalDamageBase, PhysicalDamageModifier, 1); } }
	public int MagicalDamage { get { return GetModifierValue(MagicalDamageBase, MagicalDamageModifier, 1); } }

	[HideInInspector]
	public List<Ability> abilities = new List<Ability>(0);
	
	/// <summary>
	/// Filled in ApplyDefaultData, each entry a registered clone of the data's handler.
	/// ClearEventHandlers unregisters them on destroy.
	/// </summary>
	public List<UnitEventHandler> eventHandlers = new List<UnitEventHandler>();
	
	private Team _team = Team.NONE;
	/// <summary>
	/// Changing the team recolours every renderer; assigning the team it already has does nothing.
	/// </summary>
	public Team team
	{
		get { return _team; }
		set
		{
			if (_team == value)
				return;

			_team = value;
			UpdateRenderersMaterials();
		}
	}

	/// <summary>
	/// Set false in Awake; CheckUnitSelectable reads it.
	/// </summary>
	public bool IsSelectable { get; protected set; }
	
	[HideInInspector]
	public string path = "";
	
	public EffectManager EffectManager { get; protected set; }
	
	private int _id = -1;
	
	/// <summary>
	/// Starts at -1. Reading it while the game is playing throws until a positive id has been set,
	/// and each change broadcasts OnUnitUIDChanged.
	/// </summary>
	public int ID 
	{
		get
		{
			if (_id <= 0 && Application.isPlaying)
				throw new Exception("Wrong UID.");
			return _id;
		}
		set
		{
			if (_id == value)
				return;
			
			_id = value;
			Messenger.Broadcast("OnUnitUIDChanged", this);
		}
	}

	private int _knockoutDeathTurnCounter = 0;

	/// <summary>
	/// Writes go through an IntPropertyChangeCommand whose setter is SetKnockoutDeathCounter;
	/// value1 holds the new value and value2 the previous one. Assigning the current value creates
	/// no command, so the assignment of 0 in Awake does nothing for a fresh unit.
	/// </summary>
	public int knockoutDeathTurnCounter
	{
		get { return _knockoutDeathTurnCounter; }
		set
		{
			if(_knockoutDeathTurnCounter == value)
				return;
			
			IntPropertyChangeCommand changeCommand = new IntPropertyChangeCommand();
			changeCommand.value2 = _knockoutDeathTurnCounter;
			changeCommand.value1 = value;
			changeCommand.SetValues(SetKnockoutDeathCounter);
			GameController.Instance.PerformCommand(changeCommand);
		}
	}

	private ObjectSocketSystem _objectSocketSystem;

	/// <summary>
	/// When set, heals done through this unit are reported to AchievementsController.
	/// </summary>
	private bool sendEventCommand;

	/// <summary>
	/// Set by OnVisible, so that Start does not run the OnUnitCreated abilities again.
	/// </summary>
	private bool loadParametersDone;

	public ObjectSocketSystem ObjectSocketSystem 
	{
		get { return _objectSocketSystem; }
		private set { _objectSocketSystem = value; }
	}

	/// <summary>
	/// True while one of the ApplyDefaultData overloads is copying data in.
	/// </summary>
	private bool isLoading = false;

	public bool IsLoading 
	{ 
		get { return isLoading; }
		protected set { isLoading = value; }
	}

	/// <summary>
	/// A rank of 0 from the data means it is derived: the larger of PhysicalDamage and
	/// MagicalDamage, so 12 and 8 give 12.
	/// </summary>
	public int AttackerRank
	{
		get
		{
			if (attackerRank == 0) 
			{
				return Mathf.Max (PhysicalDamage, MagicalDamage);
			}
			return attackerRank;
		}
	}

	private HighlightableObject highlightableComponent;

	public HighlightableObject HighlightableComponent
	{
		get { return highlightableComponent; }
		private set { highlightableComponent = value; }
	}
	#region Unity Messages
	
	/// <summary>
	/// Order matters here. The effect manager and the seven ModifierData objects must exist before
	/// ApplyDefaultData adds abilities, because the stat getters dereference the modifiers. The
	/// base stats are zeroed through their encoding setters first, while HealthBase and
	/// CurrentHealth are set by the forced default data.
	/// </summary>
	protected void Awake()
	{
		IsLoading = false;

		EffectManager = new EffectManager (this);

		ObjectSocketSystem = GetComponent<ObjectSocketSystem>();
		
		IsSelectable = false;

		knockoutDeathTurnCounter = 0;

		MoveRange = 0;
		FlyRange = 0;

		PhysicalDamageBase = 0;
		MagicalDamageBase = 0;
		AttackRangeBase = 0;
		AttackRangeBaseMin = 0;
		SpeedBase = 0;
		SpecialRangeBase = 0;

		PhysicalDamageModifier = new ModifierData();
		PhysicalDefenceModifier = new ModifierData();
		MagicalDamageModifier = new ModifierData();
		MagicalDefenceModifier = new ModifierData();
		AttackRangeModifier = new ModifierData();
		SpeedModifier = new ModifierData();
		HealthModifier = new ModifierData();

		ApplyDefaultData ();

		GridManager.Instance.AddChildToUnitContainer (this);

		mUnitPointer = new UnitPointerMeneger();
		// The highlight component is added at runtime; UpdateRenderersIfNeed reinitialises its
		// materials after a sub-mesh rebuild.
		HighlightableComponent = gameObject.AddComponent<HighlightableObject>();

		HighlightableComponent.OccluderOn();
	}
	
	/// <summary>
	/// Builds the HUD, hides the health bar, and runs the creation abilities unless OnVisible
	/// already did. Last, it hides a unit that is not visible now and destroys its health bar.
	/// </summary>
	protected void Start()
	{
		// The HUD text is only created when the HUD root exists; the health bar does not depend on
		// it.
		if (HUDRoot.go != null)
		{
			if (hudTextPrefab != null && hudTextTarget != null)
			{
				GameObject go = NGUITools.AddChild(HUDRoot.go, hudTextPrefab);
				health = go.GetComponentInChildren<HUDText>();
				go.AddComponent<UIFollowTarget>().target = hudTextTarget;
			}
		}

		if( hudHealthbarPrefab != null )
		{
			GameObject target = this.gameObject;
			if( hudHealthbarTarget != null )
				target = hudHealthbarTarget.gameObject;
				
			GameObject go = NGUITools.AddChild(target, hudHealthbarPrefab);
			hudHealtbar = go.GetComponentInChildren<HUDHealthbar>();
			hudHealtbar.Value = (float)CurrentHealthNormilized;
		}
		
		IM_HideMiniInfo();

		if (!loadParametersDone)
		{
			ExecuteAbilities(ExecutionFrequency.OnUnitCreated, OnCreatedExec);
		}

		// Runs after the health bar was created so that the bar can be destroyed for hidden units.
		// A neutral unit is never hidden here.
		if (team != Team.NONE && !IsVisibleNow && mainRenderer != null)
		{
			if (mainRenderer != null)
				mainRenderer.transform.parent.gameObject.SetActive(false);
			if (shadow != null)
				shadow.gameObject.SetActive(false);

			if (hudHealthbarPrefab != null)
			{	
				hudHealthbarPrefab = null;
				if (hudHealtbar != null)
				{
					Destroy(hudHealtbar.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Runs the OnUnitCreated abilities and marks them done. When this comes before Start, Start
	/// skips its own run.
	/// </summary>
	public void OnVisible()
	{
		ExecuteAbilities(ExecutionFrequency.OnUnitCreated, OnCreatedExec);
		loadParametersDone = true;
	}

	/// <summary>
	/// Completion callback for the OnUnitCreated abilities. The deploy broadcast is skipped once
	/// NotifyDeployed has been called, while Started fires in either case.
	/// </summary>
	private void OnCreatedExec()
	{
		if (!isNotifiedDeploy)
		{
			Messenger.Broadcast<BaseUnit, BaseUnit>("_OnUnitDeployed", null, this);
		}

		if (Started != null)
			Started();
	}

	/// <summary>
	/// Effects only advance while the game is not paused, by the frame's delta time.
	/// </summary>
	protected void Update()
	{
		if (GameController.IsGamePause())
		{
			return;
		}

		float dt = Time.deltaTime;
		EffectManager.Update(dt);
	}

	/// <summary>
	/// Tints mainRenderer, or mainWidget when there is no renderer, then every extra renderer in
	/// renderers.
	/// </summary>
	private void UpdateRenderersMaterials()
	{
		if (mainRenderer != null)
		{
			UpdateRendererMaterials(mainRenderer);
		}
		else if(mainWidget != null) {
			mainWidget.color = TeamHelper.GetTeamColor(team);
		}

		foreach (var ren in renderers)
		{
			UpdateRendererMaterials(ren);
		}
	}
	
	/// <summary>
	/// A material with a _TeamColor property gets the team colour but keeps its own alpha. Any
	/// other material has its main colour replaced outright.
	/// </summary>
	private void UpdateRendererMaterials(Renderer ren)
	{
		for (int i = 0; i < ren.materials.Length; i++)
		{
			Material mat = ren.materials[i];
			if (mat.HasProperty("_TeamColor"))
			{
				Color col = TeamHelper.GetTeamColor(team);
				col.a = mat.GetColor("_TeamColor").a;
				mat.SetColor("_TeamColor", col);
			}
			else
				mat.color = TeamHelper.GetTeamColor(team);
		}
	}
	
	/// <summary>
	/// Subscribes to sub-mesh rebuilds and to the tile and displacement messages filtered to this
	/// unit, joins AllUnits, recolours, and claims ownership of its abilities. If health is already
	/// 0 it restores the dead look. OnDisable undoes each step.
	/// </summary>
	protected virtual void OnEnable()
	{
		if (subMeshController != null)
		{
			subMeshController.OnRebuild += OnRebuildMeshes;
		}

		this.AddStaticFilteredCallback<BaseUnit>("OnTileChanged", OnTileChanged);
		this.AddStaticFilteredCallback<BaseUnit, Tile, Tile>("OnUnitKnockBacked", OnUnitKnockBacked);
		this.AddStaticFilteredCallback<BaseUnit, Tile, Tile>("OnUnitPulled", OnUnitPulled);
		this.AddStaticFilteredCallback<BaseUnit, Tile, Tile>("OnUnitCharged", OnUnitCharged);

		AllUnits.Add(this);
		
		UpdateRenderersMaterials();

		foreach (var ability in abilities)
		{
			ability.unitOwner = this;
		}

		if (IsDead)
		{
			SetVisualDeathState(true);
		}
	}
	
	/// <summary>
	/// Besides undoing OnEnable, it detaches the unit from its tile through AddTile(null), which
	/// raises OnTileChanged and OnUnitTileChanged, and removes the unit pointer.
	/// </summary>
	protected virtual void OnDisable()
	{
		if (subMeshController != null)
		{
			subMeshController.OnRebuild -= OnRebuildMeshes;
		}

		this.RemoveStaticFilteredCallback<BaseUnit>("OnTileChanged", OnTileChanged);
		this.RemoveStaticFilteredCallback<BaseUnit, Tile, Tile>("OnUnitKnockBacked", OnUnitKnockBacked);
		this.RemoveStaticFilteredCallback<BaseUnit, Tile, Tile>("OnUnitPulled", OnUnitPulled);
		this.RemoveStaticFilteredCallback<BaseUnit, Tile, Tile>("OnUnitCharged", OnUnitCharged);

		AllUnits.Remove(this);

		foreach (var ability in abilities)
		{
			ability.unitOwner = null;
		}

		AddTile(null);

		mUnitPointer.RemovePointer(this);
	}

	/// <summary>
	/// The HUD text was parented to HUDRoot, so it is destroyed here by hand. The health bar is a
	/// child of the unit and needs no extra step.
	/// </summary>
	private void OnDestroy()
	{
		if (health != null)
		{
			NGUITools.Destroy(health.gameObject);	
		}

		//clear handlers
		ClearEventHandlers();
	}
	#endregion
	
	/// <summary>
	/// Both are false for an immortal unit, so one check alone cannot tell whether a unit counts as
	/// living.
	/// </summary>
	public bool IsAlive { get { return !immortal && CurrentHealth > 0; } }
	public bool IsDead { get { return !immortal && !(CurrentHealth > 0); } }
	public bool IsImmortal { get { return immortal; } }
	
	#region Teams
	
	/// <summary>
	/// A null unit is compared against GameController.CurrentTeam, which makes this unit an ally
	/// when it belongs to the team whose turn it is. A neutral unit is never an ally of anything,
	/// and against a neutral unit the same current-team test is used.
	/// </summary>
	public bool IsAlly(BaseUnit unit)
	{
		if (unit == null)
			return team != Team.NONE && GameController.Instance.CurrentTeam == team;
		else
		{
			if (IsNeutral)
				return false;
			
			if (unit.IsNeutral)
				return GameController.Instance.CurrentTeam == team;
			
			return team == unit.team;
		}
	}
	
	/// <summary>
	/// Mirrors IsAlly, so a neutral unit is neither ally nor enemy: both return false when this
	/// unit is neutral.
	/// </summary>
	public bool IsEnemy(BaseUnit unit)
	{
		if (unit == null)
			return team != Team.NONE && GameController.Instance.CurrentTeam != team;
		else
		{
			if (IsNeutral)
				return false;
			
			if (unit.IsNeutral)
				return GameController.Instance.CurrentTeam != team;
			
			return team != unit.team;
		}
	}
	
	public bool IsNeutral { get { return team == Team.NONE; } }

	#endregion
	
	#region Abilities

	/// <summary>
	/// Adding the same ability object twice does nothing. A dead unit gets the ability inactive
	/// unless it runs on death. The list is kept stably sorted, so abilities that compare equal
	/// keep their insertion order. The range recalculation in SendAbilityStaticMessage runs last,
	/// after the owner is set.
	/// </summary>
	private void AddAbilityHandlerInternal(Ability ability)
	{
		if (ability == null)
			return;

		if (!abilities.Contains(ability))
		{
			if (IsDead && !ability.autoExecuteOnDie)
			{
				ability.IsActive = false;
			}

			abilities.Add(ability);
			abilities.StableSort();

			ability.Init();
			ability.unitOwner = this;
			StatsController.Instance.RegisterDamageTarget(ability);
			SendAbilityStaticMessage(ability);
		}
	}

	/// <summary>
	/// Removing an ability the unit does not hold does nothing. Otherwise ownership is cleared and
	/// the ranges for its type are recomputed.
	/// </summary>
	private void RemoveAbilityHandlerInternal(Ability ability)
	{
		if (ability == null)
			return;

		if (abilities.Contains(ability))
		{
			abilities.Remove(ability);
			ability.unitOwner = null;
			SendAbilityRemoveStaticMessage(ability);
		}
	}

	private void _RemoveAbilityByUID(int abilityUID)
	{
		RemoveAbilityHandlerInternal(GetAbilityByUID(abilityUID));
	}

	/// <summary>
	/// Both commands get the same add and remove pair. Which of the two they run is decided by the
	/// command class.
	/// </summary>
	public void AddAbilityHandler(Ability ability)
	{
		AddAbilityCommand command = new AddAbilityCommand();
		command.SetValues(AddAbilityHandlerInternal, RemoveAbilityHandlerInternal);
		command.unit = this;
		command.ability = ability;
		GameController.Instance.PerformCommand(command);
	}
	
	public void RemoveAbilityHandler(Ability ability)
	{
		RemoveAbilityCommand command = new RemoveAbilityCommand();
		command.SetValues(AddAbilityHandlerInternal, RemoveAbilityHandlerInternal);
		command.unit = this;
		command.ability = ability;
		GameController.Instance.PerformCommand(command);

	}
	
	/// <summary>
	/// Each handler is unregistered with RegisterEvent(null) before it is dropped, and the loop
	/// ends when the list is empty.
	/// </summary>
	private void ClearEventHandlers()
	{
		while (eventHandlers.Count > 0)
		{
			eventHandlers[0].RegisterEvent(null);
			eventHandlers.Remove(eventHandlers[0]);
		}
	}
	
	/// <summary>
	/// Each call removes element 0, so the loop drains the list.
	/// </summary>
	private void RemoveAbilities()
	{
		while (abilities.Count > 0)
		{
			RemoveAbilityHandlerInternal(abilities[0]);
		}
	}

	/// <summary>
	/// The added message goes both to static listeners and through Messenger; the removed message
	/// goes only to static listeners. Either way the ranges for the ability's type and the applied
	/// effects are recomputed.
	/// </summary>
	private void SendAbilityStaticMessage(Ability ability)
	{
		if (!string.IsNullOrEmpty(ability.name))
		{
			this.SendStaticMessage("On" + ability.name + "AbilityAdded", this);
			Messenger.Broadcast("On" + ability.name + "AbilityAdded", this);
		}

		ConsiderAbilityType(ability.abilityType);
		UpdateAppliedEffects(this);
	}

	private void SendAbilityRemoveStaticMessage(Ability ability)
	{
		if (!string.IsNullOrEmpty(ability.name))
			this.SendStaticMessage("On" + ability.name + "AbilityRemoved", this);

		ConsiderAbilityType(ability.abilityType);
		UpdateAppliedEffects(this);
	}

	/// <summary>
	/// Recomputes only the ranges tied to the changed ability's type. Example: walking Move
	/// abilities with rangeMax 3 and 4 plus a skipPath one with 2 give MoveRange 4 and FlyRange 2.
	/// </summary>
	private void ConsiderAbilityType(AbilityType type)
	{
		switch (type)
		{
			case AbilityType.Move:
				MoveRange = GetMaxAbilityRange(type);
				FlyRange = GetMaxAbilityRange(type, true);
				break;
			case AbilityType.Attack:
				AttackRangeBase = GetMaxAbilityRange(type);
				AttackRangeBaseMin = GetMinAbilityRange(type);
				break;
			case AbilityType.Special:
				SpecialRangeBase = GetMaxAbilityRange(type);
				break;
		}
	}

	private int GetMaxAbilityRange(AbilityType type, bool isFly=false)
	{
		int maxRange = 0;
		abilities.ForEach(item =>
		{
			if (type == item.abilityType)
			{
				// When isFly is true, only abilities that fly (skip the path) count, so a unit
				// that only walks has a FlyRange of 0.
				if (!isFly || item.skipPath)
					maxRange = Mathf.Max(maxRange, item.rangeMax);
			}
		});

		return maxRange;
	}

	/// <summary>
	/// Smallest rangeMin among abilities of the type. It returns 0 for a unit with no abilities,
	/// but int.MaxValue when abilities exist and none has this type.
	/// </summary>
	private int GetAnyMinAbilityRange(AbilityType type)
	{
		if (abilities.Count > 0)
		{
			int minRange = int.MaxValue;
			abilities.ForEach(item =>
			{
				if (type == item.abilityType)
					minRange = Mathf.Min(minRange, item.rangeMin);
			});
			return minRange;
		}
		else
			return 0;
	}

	/// <summary>
	/// Like GetAnyMinAbilityRange, but only abilities with at least one damage effect count. An
	/// Attack ability with rangeMin 2 that deals damage and one with rangeMin 1 that does not give
	/// 2.
	/// </summary>
	private int GetMinAbilityRange(AbilityType type)
	{
		if (abilities.Count > 0)
		{
			int minRange = int.MaxValue;
			abilities.ForEach(item =>
			{
				if (type == item.abilityType && item.effects.Find(IsDamageEffect) != null)
					minRange = Mathf.Min(minRange, item.rangeMin);
			});
			return minRange;
		}
		else
			return 0;
	}

	private static bool IsDamageEffect(AbilityEffect effect)
	{
		return effect.effectType == AbilityEffectType.MagicalDamage ||
			effect.effectType == AbilityEffectType.PhysicalDamage ||
			effect.effectType == AbilityEffectType.SpecialMagicalDamage ||
			effect.effectType == AbilityEffectType.SpecialPhysicalDamage;
	}
	
	public List<Ability> GetAbilitiesByType(AbilityType type)
	{
		return abilities.FindAll( item => item.abilityType == type );
	}

    /// <summary>
    /// Returns from the first used effect of the type in the sorted ability order, so later
    /// abilities are not considered. Move and Teleport report the owning ability's rangeMax rather
    /// than the effect's value, and nothing found gives 0.
    /// </summary>
    private int GetAbilityEffectValue(AbilityEffectType effectType)
    {
        foreach (var ability in abilities)
        {
            foreach (var effect in ability.effects)
            {
                if (effect.effectType == effectType && effect.isUse)
                {
                    if ((effectType == AbilityEffectType.Move) ||
                        (effectType == AbilityEffectType.Teleport))
                    {
                        return ability.rangeMax;
                    }
                    else
                    {
                        return effect.value.Value;
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Collects the matching effects of every ability, in ability order.
    /// </summary>
    public List<AbilityEffect> GetAbilityEffectList(AbilityEffectType effectType)
    {
        List<AbilityEffect> effectList = new List<AbilityEffect>();
        for (int ii = 0; ii < abilities.Count; ii++)
        {
            effectList.AddRange(abilities[ii].GetEffects(effectType));
        }
        return effectList;
    }

	/// <summary>
	/// Unused effects are skipped. Move and Teleport share SpeedBase, which takes the larger of the
	/// two, so Move 3 and Teleport 5 give 5.
	/// </summary>
	private void PrepareBaseParams(AbilityEffect abilityEffect)
	{
        if (!abilityEffect.isUse)
		{
			return;
		}

		if (abilityEffect.effectType == AbilityEffectType.PhysicalDamage)
		{
            PhysicalDamageBase = GetAbilityEffectValue(AbilityEffectType.PhysicalDamage);
		}

		else if (abilityEffect.effectType == AbilityEffectType.MagicalDamage)
		{
            MagicalDamageBase = GetAbilityEffectValue(AbilityEffectType.MagicalDamage);
		}
        else if ((abilityEffect.effectType == AbilityEffectType.Move) ||
            (abilityEffect.effectType == AbilityEffectType.Teleport) )
		{
            SpeedBase = Math.Max(GetAbilityEffectValue(AbilityEffectType.Move), GetAbilityEffectValue(AbilityEffectType.Teleport));
		}
	}

	/// <summary>
	/// Rebuilds the whole ModifierData for the effect's type from every ability's effects rather
	/// than adding only this one, so repeated calls do not stack. Multiply values are percentages:
	/// 150 and 50 multiply multiplyValue by 1.5 × 0.5 = 0.75. Any negative value sets
	/// usedDecodedValues. Types without a modifier log an error and change nothing.
	/// </summary>
	private void PrepareModifierParams(AbilityEffect abilityEffect)
	{
        if (!abilityEffect.isUpdateValue)
		{
			return;
		}
		
		ModifierData modifierData = null;
		
		switch(abilityEffect.effectType)
		{
			case AbilityEffectType.PhysicalDefenceModifier:
				modifierData = PhysicalDefenceModifier;
				break;
				
			case AbilityEffectType.PhysicalDamageModifier:
				modifierData = PhysicalDamageModifier;
				break;
				
			case AbilityEffectType.MagicalDefenceModifier:
				modifierData = MagicalDefenceModifier;
				break;
				
			case AbilityEffectType.MagicalDamageModifier:
				modifierData = MagicalDamageModifier;
				break;
				
			case AbilityEffectType.MoveRangeModifier:
				modifierData = SpeedModifier;
				break;
				
			case AbilityEffectType.HealthModifier:
				modifierData = HealthModifier;
				break;

			case AbilityEffectType.AttackRangeModifier:
				modifierData = AttackRangeModifier;
				break;

			default:
				DebugUtils.BeginError(
					"Modifier calculation of effect \"" + abilityEffect.effectType.ToString() + "\" is not implemented.");
				break;
		}
		
		if (modifierData != null)
		{
            List<AbilityEffect> modifierList = GetAbilityEffectList(abilityEffect.effectType);
			modifierData.Reset();
			modifierData.effects.AddRange(modifierList);
			for (int ii = 0; ii < modifierList.Count; ii++)
			{
				int value = modifierList[ii].value.Value;
				if (value < 0)
					modifierData.usedDecodedValues = true;
				switch(modifierList[ii].operation)
				{
					case ModifierOperation.AddToBaseAbs:
						modifierData.addAbsoluteBaseValue += value;
						break;
					case ModifierOperation.AddToBasePerc:
						modifierData.addPercentBaseValue += value;
						break;
					case ModifierOperation.Multiply:
						modifierData.multiplyValue *= value/100d;
						break;
					case ModifierOperation.AddToFinalAbs:
						modifierData.addAbsoluteValue += value;
						break;
					case ModifierOperation.AddToBaseAbsScaled:
						modifierData.addAbsoluteScaledBaseValue += value;
						break;
					case ModifierOperation.AddToBasePercScaled:
						modifierData.addPercentScaledBaseValue += value;
						break;
					case ModifierOperation.MultiplyScaled:
						modifierData.multiplyScaledValue *= value/100d;
						break;
					case ModifierOperation.AddToFinalAbsScaled:
						modifierData.addAbsoluteScaledValue += value;
						break;
				}
			}
			
			ApplyBaseUnitsModifiers(abilityEffect.effectType, modifierData);
		}
	}
	
	/// <summary>
	/// Only the Value of the cloned object is changed, and the scaled terms are multiplied by that
	/// value's own scale. Every BoostUnit that supplied an effect to this modifier is reported as
	/// consumed on each call, and DoAttack and DoMagicalAttack make one such call per hit.
	/// </summary>
	private ApplicationValue GetModifierValue(ApplicationValue baseValue, ModifierData modifierData)
	{
		ApplicationValue modifierValue = baseValue.Clone();
		int initValue = modifierValue.Value;
		modifierValue.Value =  (int)Math.Round(((initValue + modifierData.addAbsoluteBaseValue + modifierData.addAbsoluteScaledBaseValue * modifierValue.scale +
		                             initValue * (modifierData.addPercentBaseValue + modifierData.addPercentScaledBaseValue * modifierValue.scale)/100d) *
		                             modifierData.multiplyValue * ((modifierData.multiplyScaledValue!=1) ? modifierData.multiplyScaledValue * modifierValue.scale : 1) + 
		                             modifierData.addAbsoluteValue + modifierData.addAbsoluteScaledValue*modifierValue.scale));

		foreach(AbilityEffect effect in modifierData.effects)
		{
			if ((effect.sourceBaseUnit != null) &&
				(effect.sourceBaseUnit is BoostUnit))
			{
				StatsController.Instance.RegisterBoostConsumed(effect.sourceBaseUnit as BoostUnit);
			}
		}

		return modifierValue;
	}

	/// <summary>
	/// The value is (base + absBase + base × percBase / 100) × multiply + absFinal, rounded and
	/// clamped to 0..healthLimit. Example: base 10, absBase 2, percBase 50, multiply 1 and absFinal
	/// 3 give (12 + 5) × 1 + 3 = 20. Math.Round rounds halves to even, so 2.5 becomes 2. The scaled
	/// terms are ignored here.
	/// </summary>
	private int GetModifierValue(int baseValue, ModifierData modifierData)
	{
		return Mathf.Clamp((int)Math.Round((baseValue + modifierData.addAbsoluteBaseValue + 
		                        baseValue * modifierData.addPercentBaseValue/100d) * modifierData.multiplyValue +
		                                   modifierData.addAbsoluteValue), 0, healthLimit);
	}

	/// <summary>
	/// Adds the scaled terms, each multiplied by scale. multiplyScaledValue only applies when it
	/// differs from 1, and then as multiplyScaledValue × scale. The result is rounded but not
	/// clamped.
	/// </summary>
	private int GetModifierValue(int baseValue, ModifierData modifierData, double scale)
	{
		double calculateValue = 
			(baseValue + modifierData.addAbsoluteBaseValue + modifierData.addAbsoluteScaledBaseValue * scale +
			 baseValue * (modifierData.addPercentBaseValue + modifierData.addPercentScaledBaseValue * scale) / 100d)
				* modifierData.multiplyValue *	((modifierData.multiplyScaledValue != 1)
				? (modifierData.multiplyScaledValue * scale) : 1);

		
		return (int)Math.Round(calculateValue + modifierData.addAbsoluteValue + modifierData.addAbsoluteScaledValue * scale);
	}

	public bool ExecuteAbilities(Tile selectedTile)
	{
		return ExecuteAbilities(selectedTile, true);
	}

	/// <summary>
	/// In the tutorial only the tile the tutorial expects is accepted. With checkParams false the
	/// action is created without asking the abilities first. The action is passed to PerformAction
	/// and also executed here.
	/// </summary>
	public bool ExecuteAbilities(Tile selectedTile, bool checkParams)
	{
		if( GameController.gameMode == GameMode.Tutorial &&
		   !TutorialAI.Instance.IsThisTheTileToGo(selectedTile) ) {
			return false;
		}

		bool result = true;

		if (checkParams)
			result = CanExecuteAbilities(selectedTile);

		if(result)
		{
			GameAction action = new ApplyUnitAbilitiesAction(GetTile(), selectedTile);
			GameController.Instance.PerformAction(action);
			action.Execute();
		}
			
		return result;
	}

	/// <summary>
	/// haveAutoTargetAbilities is never set to true in this method. So the first PerOwnerAction
	/// ability whose IsValidTarget accepts the tile makes the result true, and HasSomeEffect is not
	/// consulted.
	/// </summary>
	public bool CanExecuteAbilities(Tile selectedTile)
	{
		bool result = false;
		
		bool haveAutoTargetAbilities = false;
		int count = abilities.Count;

		for (int i = 0; i < count; i++)
		{
			Ability item = abilities[i];
			
			if ( item.execution == ExecutionFrequency.PerOwnerAction && item.IsValidTarget(selectedTile))
			{
				if (!haveAutoTargetAbilities || 
					item.HasSomeEffect(selectedTile))
				{
					result = true;
					break;
				}
			}
		}
		
		return result;
	}

	public Tile GetTile()
	{
		return currentTile;
	}

	/// <summary>
	/// Passing the current tile does nothing, and null only detaches. The old tile drops the unit
	/// before the new one takes it, then the field changes and both tile messages are sent.
	/// </summary>
	public void AddTile(Tile tile)
	{
		if (tile == currentTile)
			return;

		if (currentTile != null)
		{
			currentTile.RemoveUnit(this);
		}
		
		if (tile != null)
		{
			tile.AddUnit(this);
		}
		
		currentTile = tile;
		
		this.SendStaticMessage("OnTileChanged", this);
		Messenger.Broadcast("OnUnitTileChanged", this);
	}

	/// <summary>
	/// Damage to an immortal or already dead unit is dropped. OnBeforeReceiveDamage hands
	/// realDamage to the abilities as their refValue, so the new health is computed from the value
	/// as it stands after those abilities.
	/// </summary>
	private void OnDamageConsequence(BaseUnit sender, RefVal realDamage)
	{
		if( immortal || CurrentHealth == 0 ) {
			return;
		}

		int oldHealth = CurrentHealth;
		OnBeforeReceiveDamage(sender, realDamage);


		IntPropertyChangeCommand changeCommand = new IntPropertyChangeCommand();
		changeCommand.value2 = oldHealth;
		changeCommand.value1 = oldHealth - (int)realDamage.value;
		changeCommand.SetValues(SetCurrentHealth);
		GameController.Instance.PerformCommand(changeCommand);

		// Stats get the requested damage and the health actually lost; achievements get the health
		// lost and the overkill. Example: 5 health hit for 8 reports 5 lost and 3 overkill.
		StatsController.Instance.RegisterReceivedDamage(sender, this, (int)realDamage.value, oldHealth - CurrentHealth);
		AchievementsController.Instance.RegisterDeathEvent(sender, this, oldHealth - CurrentHealth, (int)realDamage.value - (oldHealth - CurrentHealth));
		OnAfterReceiveDamage(sender, realDamage);
	}

	protected virtual void OnBeforeReceiveDamage(BaseUnit sender, RefVal realDamage)
	{
		ExecuteAbilities(ExecutionFrequency.OnBeforeReceiveDamage, realDamage, null);
	}

	protected virtual void OnAfterReceiveDamage(BaseUnit sender, RefVal realDamage)
	{
		ExecuteAbilities(ExecutionFrequency.PerDamage, sender, realDamage, null);
	}

	/// <summary>
	/// When the clamped value equals the current health, as with a fully absorbed hit, a 0 popup is
	/// shown in offline games that are not skipping replay. The unclamped value is passed on, since
	/// SetCurrentHealthBase clamps it itself.
	/// </summary>
	public void SetCurrentHealth(int value)
	{
		int clampValue = Mathf.Clamp(value, 0, MaxHealth);
		if( clampValue == CurrentHealth && health != null && !GameController.IsOnlineGame() && !GameController.Instance.SkipReplay ) {
				health.Add("0", damageColor, 0f);
		}
		SetCurrentHealthBase(value);
	}
	
	/// <summary>
	/// A value that is unchanged after clamping returns before any message. Going from 0 to a
	/// positive value resurrects the unit, and going from positive to 0 or below kills it. Example:
	/// 10 health set to -3 ends at 0, sends OnDie and shows the popup -10.
	/// </summary>
	public void SetCurrentHealthBase(int value)
	{
		if (immortal)
			return;

		int oldHealth = CurrentHealth;
		
		// A VictoryUnit's health has a lower bound supplied by GameController.GetBottomLimitForLimitingHealthMode and is
		// not clamped to zero. Whether it can die therefore depends on that value.
		if (this is VictoryUnit)
			CurrentHealth = Mathf.Clamp(value, GameController.Instance.GetBottomLimitForLimitingHealthMode(CurrentHealth), MaxHealth);
		else
			CurrentHealth = Mathf.Clamp(value, 0, MaxHealth);
		
		if (oldHealth == CurrentHealth)
		{
			return;
		}

		if (oldHealth == 0 && value > 0)
		{
			this.SendStaticMessage("OnResurrect", this);
			Messenger.Broadcast("OnResurrect", this);
			Resurrected();
		}

		if ( oldHealth > 0 && CurrentHealth <= 0)
		{
			// A VictoryUnit's lower bound may have left health below zero; a death always stores
			// exactly 0.
			CurrentHealth = 0;

			this.SendStaticMessage("OnDie", this);
			Messenger.Broadcast("OnUnitDie", this);
			OnDieInternal();

			SetVisualDeathState(false);
		}
		Messenger.Broadcast("OnUnitHealthChanged", this);

		if( health != null && !GameController.IsOnlineGame() && !GameController.Instance.SkipReplay) {
			if (CurrentHealth > oldHealth)
				health.Add("+" + (CurrentHealth - oldHealth), healColor, 0f);
			else if (CurrentHealth < oldHealth)
				health.Add("-" + (oldHealth - CurrentHealth), damageColor, 0f);
		}
		
		// The bar is refreshed on every change. For a surviving unit outside online games and
		// replay skipping, it is also shown and scheduled to hide after miniInfoLifetime. Invoke
		// finds the method by its name string, so IM_HideMiniInfo must keep that name.
		if (hudHealtbar != null)
		{
			hudHealtbar.Value = (float)CurrentHealthNormilized;

			if( CurrentHealth > 0 && !GameController.IsOnlineGame() && !GameController.Instance.SkipReplay ) {
				ShowMiniInfo();

				this.Invoke("IM_HideMiniInfo", miniInfoLifetime);
			}
		}
	}

	/// <summary>
	/// The hit is 2 × damage minus the damage passed through the physical defence modifier, capped
	/// at current health. Example: damage 10 with a defence of +3 gives 20 − 13 = 7, and with 5
	/// health left the hit is 5. A defence that lowers the modified value raises the hit.
	/// </summary>
	public void DoAttack(BaseUnit sender, ApplicationValue realDamage)
	{
		if ( immortal || CurrentHealth == 0 )
			return;

		RefVal damageAfterDefence = new RefVal();
		                          
		damageAfterDefence.value = CurrentHealth - Math.Max (CurrentHealth - (2 * realDamage.Value - GetModifierValue(realDamage, PhysicalDefenceModifier).Value),0);
		damageAfterDefence.effectType = AbilityEffectType.PhysicalDamage;

		OnDamageConsequence(sender, damageAfterDefence);
	}

	/// <summary>
	/// Same formula as DoAttack, using MagicalDefenceModifier.
	/// </summary>
	public void DoMagicalAttack (BaseUnit sender, ApplicationValue realDamage)
	{
		if (immortal || CurrentHealth == 0)
			return;

		RefVal damageAfterDefence = new RefVal();
		
		damageAfterDefence.value = CurrentHealth - Math.Max (CurrentHealth - (2 * realDamage.Value - GetModifierValue (realDamage, MagicalDefenceModifier).Value), 0);
		damageAfterDefence.effectType = AbilityEffectType.MagicalDamage;
		
		OnDamageConsequence(sender, damageAfterDefence);
	}

	/// <summary>
	/// Hits the target, then reports the hit with sender as attacker and target as victim. The
	/// static message is sent from this unit.
	/// </summary>
	private void DoAttack (BaseUnit target, ApplicationValue realDamage, BaseUnit sender)
	{
		target.DoAttack (sender, realDamage);
		this.SendStaticMessage<BaseUnit, BaseUnit>("OnDealDamage", sender, target);
		Messenger.Broadcast<BaseUnit, BaseUnit>("_OnDealDamage", sender, target);
	}

	private void DoMagicalAttack (BaseUnit target, ApplicationValue realDamage, BaseUnit sender)
	{
		target.DoMagicalAttack (sender, realDamage);
		this.SendStaticMessage<BaseUnit, BaseUnit>("OnDealDamage", sender, target);
		Messenger.Broadcast<BaseUnit, BaseUnit>("_OnDealDamage", sender, target);
	}
	
	protected virtual void OnTileChanged(BaseUnit sender)
	{
	}
	
	protected virtual void OnUnitKnockBacked(BaseUnit knockedBackUnit, Tile fromTile, Tile tile)
	{
	}

	protected virtual void OnUnitPulled(BaseUnit pulledUnit, Tile fromTile, Tile toTile)
	{
	}
	
	protected virtual void OnUnitCharged(BaseUnit pulledUnit, Tile fromTile, Tile toTile)
	{
	}
	
	/// <summary>
	/// Always forces BaseUnitData.DEFAULT first, then layers the cached data for UID on top. The
	/// cached pass only copies fields that differ from the default, so the result is the default
	/// with the cache's differences applied.
	/// </summary>
	private void ApplyDefaultData()
	{
		BaseUnitCache cache = BaseUnitCacheManager.Instance.GetBaseUnitCacheByUID(UID);
		
		if (cache != null && cache.data != null)
		{
			ApplyDefaultData(BaseUnitData.DEFAULT, true);
			ApplyDefaultData(cache.data);
		}
		else
		{
			ApplyDefaultData(BaseUnitData.DEFAULT, true);
		}
	}

	public void ApplyDefaultData(BaseUnitData data)
	{
		ApplyDefaultData(data, false);
	}

	/// <summary>
	/// force copies every field. Otherwise only fields that differ from BaseUnitData.DEFAULT are
	/// copied, so a value equal to the default leaves the current one alone. Event handlers and
	/// abilities are appended on every call, never replaced.
	/// </summary>
	private void ApplyDefaultData(BaseUnitData data, bool force)
	{
		if (data == null)
		{
			return;
		}
		
		IsLoading = true;

		BaseUnitData defaultData = BaseUnitData.DEFAULT;

		//parameters
		
		if (force || data.immortal != defaultData.immortal)
		{
			immortal = data.immortal;
		}

		if (force || data.health != defaultData.health)
		{
			HealthBase = data.health;
			CurrentHealth = HealthBase;
		}

		// A negative currentHealth means none was stored, while zero or more replaces the full
		// health set above. It is applied again after the abilities are added, so adding them
		// cannot leave a different value.
		if (data.currentHealth >= 0)
				CurrentHealth = data.currentHealth;

		if (force || data.walkSpeed != defaultData.walkSpeed)
		{
			walkSpeed = data.walkSpeed;
		}

		if (force || data.identifier != defaultData.identifier)
		{
			identifier = data.identifier;
		}

		if (force || data.speedRotate != defaultData.speedRotate)
		{
			speedRotate = data.speedRotate;
		}

		if (force || data.isObstacle != defaultData.isObstacle)
		{
			isObstacle = data.isObstacle;
		}

		if (force || data.isKnockbackable != defaultData.isKnockbackable)
		{
			isKnockbackable = data.isKnockbackable;
		}

		if (force || data.isPullable != defaultData.isPullable)
		{
			isPullable = data.isPullable;
		}

		if (force || data.isEmpty != defaultData.isEmpty)
		{
			isEmpty = data.isEmpty;
		}

		if (force || data.ignoreTrigger != defaultData.ignoreTrigger)
		{
			ignoreTrigger = data.ignoreTrigger;
		}

		if (force || data.preventLoss != defaultData.preventLoss)
		{
			preventLoss = data.preventLoss;
		}

		if (force || data.isVisibleForOpponent != defaultData.isVisibleForOpponent)
		{
			mIsVisibleForOpponent = data.isVisibleForOpponent;
		}

		if (force || data.autoStomp != defaultData.autoStomp)
		{
			autoStomp = data.autoStomp;
		}

		if (force || data.healthLimit != defaultData.healthLimit)
		{
			healthLimit = data.healthLimit;
		}
		
		if (force || data.targetRank != defaultData.targetRank)
		{
			targetRank = data.targetRank;
		}

		if (force || data.attackerRank != defaultData.attackerRank)
		{
			attackerRank = data.attackerRank;
		}

		if (force || data.canBeUpgraded != defaultData.canBeUpgraded)
		{
			canBeUpgraded = data.canBeUpgraded;
		}

		for (int i = 0; i < data.eventHandlers.Count; i++)
		{
			UnitEventHandler eventHandler = data.eventHandlers[i].Clone();
			eventHandlers.Add(eventHandler);
			eventHandler.RegisterEvent(this);
		}

		// Abilities are skipped while the grid is loading from the network.
		if (!GridManager.Instance.Grid.IsNetworkLoading)
		{
			for (int i = 0; i < data.abilities.Count; i++)
			{
				Ability abilityInside = data.abilities[i];

				AbilityData abilityData = new AbilityData();
				abilityData.UID = abilityInside.UID;
				
				// The ability is rebuilt from its UID alone. Only in tutorial and challenge modes
				// does an unknown positive UID fall back to a clone of the stored ability.
				Ability ability = Ability.GetFromAbilityData(abilityData);
				if (ability == null && abilityInside.UID > 0)  
				{
					if (GameController.gameMode == GameMode.Tutorial ||
						GameController.gameMode == GameMode.Challenge)
					{
						ability = abilityInside.Clone();
					}
				}
				// In tutorial and challenge modes, a non-default durationMax or effect useLimit on
				// the stored ability is copied onto the rebuilt one. Any ability with that UID
				// already on the unit is then removed, so the adjusted copy takes its place.
				if (data.applyAbilityParamsOnCreate)
				{
					if (GameController.gameMode == GameMode.Challenge ||
						GameController.gameMode == GameMode.Tutorial)
					{
						bool haveChanges = false;
						if (abilityInside.durationMax != Ability.DEFAULT.durationMax)
						{
							haveChanges = true;
							ability.durationMax = abilityInside.durationMax;
						}
						for (int j = 0, _count = abilityInside.effects.Count; j < _count; j++)
						{
							if (abilityInside.effects[j].useLimit != AbilityEffect.DEFAULT.useLimit)
							{
								haveChanges = true;
								ability.effects[j].useLimit = abilityInside.effects[j].useLimit;
							}
						}
						if (haveChanges)
						{
							_RemoveAbilityByUID(abilityInside.UID);
						}
					}
				}

				AddAbilityHandlerInternal(ability);
			}
		}

		if (data.currentHealth >= 0)
			CurrentHealth = data.currentHealth;

		// info is only taken when forced or when its name differs from the default's.
		if (force || data.info.name != defaultData.info.name)
		{
			info = data.info;
		}

		IsLoading = false;

		// A unit loaded with 0 health gets the dead look and inactive abilities.
		if (IsDead)
		{
			SetVisualDeathState(true);
		}
	}

	/// <summary>
	/// Suppresses the _OnUnitDeployed broadcast in OnCreatedExec.
	/// </summary>
	public void NotifyDeployed()
	{
		isNotifiedDeploy = true;	
	}

	/// <summary>
	/// Restores a saved unit, overwriting every field regardless of defaults. Setting the team
	/// recolours, setting ID broadcasts, and the knockout counter goes through its command. The
	/// unit moves onto the saved tile, all abilities are removed and rebuilt from the saved ability
	/// data, and CurrentHealth is set again afterwards so the re-added abilities cannot change it.
	/// GetUnitData produces this data.
	/// </summary>
	public void ApplyDefaultData(HexGridItemData data)
	{
		IsLoading = true;
		
		//parameters
		immortal = data.immortal;
		HealthBase = data.health;
		CurrentHealth = data.currentHealth;
		isObstacle = data.isObstacle;
		// Writes the backing field directly, as the default data does: the setter does nothing while
		// the team (set below) is still neutral. Start hides an enemy unit that is not visible.
		mIsVisibleForOpponent = data.isVisibleForOpponent;
		isKnockbackable = data.isKnockbackable;
		isPullable = data.isPullable;
		isEmpty = data.isEmpty;
		ignoreTrigger = data.ignoreTrigger;
		preventLoss = data.preventLoss;
		team = data.team;
		ID = data.UID;
		knockoutDeathTurnCounter = data.knockoutDeathTurnCounter;
		autoStomp = data.autoStomp;
		healthLimit = data.healthLimit;
		canBeUpgraded = data.canBeUpgraded;

		AddTile(GridManager.Instance.Grid.GetTile(data.tileInfo));
		this.SetRotation(data.rotation);

		RemoveAbilities();

		for (int i = 0, _count = data.abilities.Count; i < _count; i++)
		{
			AddAbilityHandlerInternal(Ability.GetFromAbilityData(data.abilities[i]));
		}

		CurrentHealth = data.currentHealth;
		
		IsLoading = false;

		if (IsDead)
		{
			SetVisualDeathState(true);
		}
	}
	
	/// <summary>
	/// Only the knockout counter is refreshed from the data.
	/// </summary>
	public void Update(HexGridItemData data)
	{
		knockoutDeathTurnCounter = data.knockoutDeathTurnCounter;
	}

	/// <summary>
	/// startWithDeath is true when a unit is loaded or enabled already dead and false when it dies
	/// in play. Abilities marked autoExecuteOnDie stay active.
	/// </summary>
	private void SetVisualDeathState(bool startWithDeath)
	{
		foreach (var ability in abilities)
		{
			if (!ability.autoExecuteOnDie)
			{
				ability.IsActive = false;
			}
		}

		VisualDeathState(startWithDeath);
	}

	/// <summary>
	/// The base version ignores startWithDeath and squashes the unit to 0.1 of its height.
	/// </summary>
	protected virtual void VisualDeathState(bool startWithDeath)
	{
		transform.localScale = new Vector3(transform.localScale.x, 0.1f, transform.localScale.z);
	}

	/// <summary>
	/// Reverses SetVisualDeathState and resets the knockout counter through its command.
	/// </summary>
	private void Resurrected()
	{
		knockoutDeathTurnCounter = 0;

		foreach (var ability in abilities)
		{
			if (!ability.autoExecuteOnDie)
			{
				ability.IsActive = true;
			}
		}

		VisualAliveState();
	}

	protected virtual void VisualAliveState()
	{
		transform.localScale = new Vector3(transform.localScale.x, 1, transform.localScale.z);
	}

	/// <summary>
	/// Matches on the ability's name, not its UID.
	/// </summary>
	public Ability GetAbilityByUIDFromBaseUnitData(string identifier)
	{
		return abilities.Find( item => item.name == identifier );
	}
	
	public Ability GetAbilityByUIDFromBaseUnitData(string identifier, BaseUnit targetUnit)
	{
		return abilities.Find( item => item.name == identifier && item.ownerUnit == targetUnit);		
	}

	public Ability GetAbilityByUID(int uid)
	{
		return abilities.Find( obj => obj.UID == uid );
	}
	
	/// <summary>
	/// Returns every enabled unit that holds an ability of that name whose ownerUnit is sender.
	/// </summary>
	public static List<BaseUnit> GetSceneUnitByIdentifier(BaseUnit sender, string ruleCheckerIdentifier)
	{
		List<BaseUnit> units = new List<BaseUnit>();

		for (int i = 0; i < AllUnits.Count; i++)
		{
			Ability ability = AllUnits[i].GetAbilityByUIDFromBaseUnitData(ruleCheckerIdentifier);
			if (ability != null && ability.ownerUnit == sender)
				units.Add(AllUnits[i]);
		}
		
		return units;
	}
	
	/// <summary>
	/// Removal is handed to a RemoveUnit command; nothing is destroyed here.
	/// </summary>
	public void RemoveSelf()
	{
		RemoveUnit removeUnitCommand = new RemoveUnit();
		removeUnitCommand.unit = this;
		GameController.Instance.PerformCommand(removeUnitCommand);
	}

	public void StaticRemoveSelf()
	{
		this.SendStaticMessage("OnUnitRemove", this);
		RemoveSelf ();
	}

	/// <summary>
	/// This unit is the one removed. Stats record it as a chest opened by unit, and the broadcast
	/// passes this unit as both of its arguments.
	/// </summary>
	public void Stomp(BaseUnit unit)
	{
		StatsController.Instance.RegisterChestOpen(this, unit);
		AchievementsController.Instance.RegisterSpecialKillEvent(unit, this);
		this.SendStaticMessage("OnUnitStomp", this);
		Messenger.Broadcast<BaseUnit, BaseUnit>("_OnUnitsStomped", this, this);
		RemoveSelf();
	}

	public static bool CheckUnitSelectable(BaseUnit unit)
	{
		return unit.IsSelectable;
	}
	
	public void AddEffect(string effectName, bool onlyIfNotExists)
	{
		if (subMeshController != null)
		{
			subMeshController.ShowSubMesh(effectName, onlyIfNotExists);
		}
	}
	
	public void RemoveEffect(string effectName, bool onlyIfExists)
	{
		if (subMeshController != null)
		{
			subMeshController.HideSubMesh(effectName, onlyIfExists);
		}
	}
	
	private void OnRebuildMeshes()
	{
		UpdateRenderersMaterials();
	}
	
	private bool isSelected = false;
	/// <summary>
	/// Only a real change notifies. Selecting and deselecting both send OnUnitSelected, while the
	/// sound and the named effect from the EffectsContainer play only on selecting.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			if (value != isSelected)
			{
				isSelected = value;
				this.SendStaticMessage("OnUnitSelected", this);
				Messenger.Broadcast("OnUnitSelected", this);
				if (value)
				{
					if (selectedSound != null)
					{
						SoundManager.instance.PlaySound(new Sound(selectedSound));
					}
					if (!string.IsNullOrEmpty(selectedEffect) && GetComponent<EffectsContainer>() != null)
					{
						EffectData effect = GetComponent<EffectsContainer>().GetEffectByName(selectedEffect);
						if(effect != null) {
							EffectManager.StartEffect(effect);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the Y angle is read and written; X and Z are kept.
	/// </summary>
	public float Rotation
	{
		get { return transform.eulerAngles.y; }
		set
		{
			Vector3 eulerAngles = transform.eulerAngles;
			transform.eulerAngles = new Vector3(eulerAngles.x, value, eulerAngles.z);
		}
	}

	public void SetRotation(float rotation)
	{
		Rotation = rotation;
	}

	/// <summary>
	/// Reads each unit's ID, which throws during play for any unit whose ID is not yet positive.
	/// </summary>
	public static BaseUnit GetBaseUnitByID(int ID)
	{
		return AllUnits.Find( item => item.ID == ID );
	}

	/// <summary>
	/// Passes this unit as the sender to the overload that takes one.
	/// </summary>
	public virtual void ExecuteAttack(EffectTargets effectUnits, AttackType attackType, Callback callback)
	{
		ExecuteAttack(effectUnits, attackType, this, callback);
	}

	public virtual void ExecuteSpecialAttack(EffectTargets effectUnits, AttackType attackType, Callback callback)
	{
		ExecuteSpecialAttack(effectUnits, attackType, this, callback);
	}
	
	public virtual void ExecuteStomp(EffectTargets effectUnits, Callback callback)
	{
		Stomp(effectUnits, callback);
	}
	
	public void ChangeCurrentTile(Tile tile)
	{
		TilePropertyChangeCommand changeCommand = new TilePropertyChangeCommand();
		changeCommand.value2 = GetTile();
		changeCommand.value1 = tile;
		changeCommand.SetValues(AddTile);
		GameController.Instance.PerformCommand(changeCommand);
	}

	/// <summary>
	/// The move is instant. The facing hook runs while the old tile is still current, the tile
	/// changes through a command, and then the stop hook, the move messages and the callback all
	/// run within this same call.
	/// </summary>
	public virtual void MoveToTile(Tile tile, bool save, Callback callback)
	{
		Tile oldTile = GetTile();
		OnFacingFinalTileInternal(this, oldTile, tile);
		ChangeCurrentTile(tile);
		OnStoppedAtTileInternal(this, oldTile, tile);

		this.SendStaticMessage("OnMoved", this);
		Messenger.Broadcast<BaseUnit, BaseUnit>("_OnMoved", this, this);

		if (callback != null)
			callback();
	}

	/// <summary>
	/// Moves through the same tile command as a walk, then runs the OnTeleported abilities and the
	/// callback via CommonInternalToBeCallAtTeleportTo.
	/// </summary>
	public virtual void TeleportToTile(Tile tile, Callback callback, TeleportState state)
	{
		ChangeCurrentTile(tile);
		CommonInternalToBeCallAtTeleportTo(ExecutionFrequency.OnTeleported, callback);
	}
	
	/// <summary>
	/// AddToBasePerc and Multiply treat the value as a percentage of HealthBase, so 25 with
	/// HealthBase 40 gives 10, truncated. The result is adjusted by the value's scale and added to
	/// current health through a command. A negative value therefore lowers health without passing
	/// through defence.
	/// </summary>
	public void ChangeAbilityHealthBase(ModifierOperation operation, ApplicationValue value)
	{
		int newValue = value.Value;
		
		if (operation == ModifierOperation.AddToBasePerc ||
		    operation == ModifierOperation.Multiply)
		{
			newValue = (int)(HealthBase*newValue/100d);
		}
		
		newValue = value.GetValueConsideringScale(newValue);

		IntPropertyChangeCommand changeCommand = new IntPropertyChangeCommand();
		changeCommand.value2 = CurrentHealth;
		changeCommand.value1 = CurrentHealth + newValue;
		changeCommand.SetValues(SetCurrentHealthBase);
		GameController.Instance.PerformCommand(changeCommand);
	}

	/// <summary>
	/// Health gained is measured after the command, so clamping at MaxHealth shows in the reported
	/// heal.
	/// </summary>
	private void ChangeAbilityHealthBase(EffectTarget effectTarget, ModifierOperation operation)
	{
		if (effectTarget.targetUnit != null)
		{
			int oldHealth = effectTarget.targetUnit.CurrentHealth;
			effectTarget.targetUnit.ChangeAbilityHealthBase(operation, (ApplicationValue)effectTarget.effectData);

			if (sendEventCommand)
			{
				AchievementsController.Instance.RegisterHealEvent(this, effectTarget.targetUnit.CurrentHealth - oldHealth);

			}
		}
	}

	/// <summary>
	/// Heals each target in order, then calls the callback in the same call.
	/// </summary>
	public virtual void ExecuteHeal(EffectTargets units, ModifierOperation operation, Callback callback)
	{
		for (int i = 0; i < units.size; i++)
		{
			ChangeAbilityHealthBase(units[i], operation);
		}
		if (callback != null)
			callback();
	}

	/// <summary>
	/// fromTile is captured before the command moves the unit. knockBackDelegate runs after the
	/// move and before OnUnitKnockBacked is sent.
	/// </summary>
	public virtual void KnockBack(Tile tile)
	{
		if (!isKnockbackable)
			return;

		Tile fromTile = GetTile();

		TilePropertyChangeCommand changeCommand = new TilePropertyChangeCommand();
		changeCommand.value2 = GetTile();
		changeCommand.value1 = tile;
		changeCommand.SetValues(AddTile);
		GameController.Instance.PerformCommand(changeCommand);
		if (knockBackDelegate != null)
		{
			knockBackDelegate.Invoke();
		}

		this.SendStaticMessage("OnUnitKnockBacked", this, fromTile, tile);
	}

	public virtual void ExecuteWallKnockback(EffectTargets units, Callback callback)
	{
		ChangePosition(units, callback);
	}

	/// <summary>
	/// IsVisibleForOpponent goes through the property setter and its guards, while the other flags
	/// are written directly. Other UnitProperty values are ignored.
	/// </summary>
	public void ActivateUnitProperty(UnitProperty unitProperty, bool value)
	{
		switch(unitProperty)
		{
		case UnitProperty.IsKnockbackable:
			isKnockbackable = value;
			break;
			
		case UnitProperty.CanAttack:
			canAttack = value;
			break;

		case UnitProperty.IsVisibleForOpponent:
			isVisibleForOpponent = value;
			break;

		case UnitProperty.CanBeUpgraded:
			canBeUpgraded = value;
			break;
		}
	}

	/// <summary>
	/// True only with info present and a localised name.
	/// </summary>
	public bool HasInfo()
	{
		return info != null && info.HasLocalizedName();
	}

	#endregion

	#region Executions

	protected void ExecuteAbilities(ExecutionFrequency freq, Callback callback)
	{
		ExecuteAbilities(freq, (RefVal)null, callback);
	}

	protected void ExecuteAbilities(ExecutionFrequency freq, RefVal arg, Callback callback)
	{
		ExecuteAbilities(freq, null, arg, callback);
	}

	/// <summary>
	/// Works on a snapshot of the matching abilities, so abilities added or removed during the run
	/// do not change it. With no match the callback runs at once. Example: three matches with one
	/// inactive start count at 3, which drops to 2 immediately; the callback fires once both active
	/// abilities have called final. The same RefVal goes to every active ability.
	/// </summary>
	protected void ExecuteAbilities(ExecutionFrequency freq, BaseUnit sender, RefVal arg, Callback callback)
	{
		List<Ability> execAbilities = abilities.FindAll( item => item.execution == freq );
		
		if (execAbilities.Count == 0)
		{
			if (callback != null)
				callback();
			
			return;
		}

		int count = execAbilities.Count;
		// Counts down once per ability that completes. The callback runs after the last one, but
		// only if every active ability calls final. Abilities that are switched off are skipped
		// and count down at once.
		Callback final = delegate
		{
			count--;
			if (count == 0 && callback != null)
			{
				callback();
			}
		};

		foreach (var execAbility in execAbilities)
		{
			if (execAbility.IsActive)
			{
				execAbility.refValue = arg;
				execAbility.ApplyAbility(sender, this, final);
			}
			else
				final();
		}

	}

	/// <summary>
	/// Runs the OnUnitSpawned abilities, which are separate from the OnUnitCreated ones run by
	/// Start and OnVisible.
	/// </summary>
	public virtual void OnCreated(Callback callback)
	{
		ExecuteAbilities(ExecutionFrequency.OnUnitSpawned, callback);
	}

	/// <summary>
	/// Only health modifiers need any follow-up. If a lower MaxHealth leaves current health above
	/// it, the same value is resubmitted through SetCurrentHealthBase, which clamps it: 12 health
	/// under a new maximum of 10 becomes 10 and shows -2.
	/// </summary>
	private void ApplyBaseUnitsModifiers(AbilityEffectType effect, ModifierData modifierData)
	{
		if (effect == AbilityEffectType.HealthModifier)
		{
			if( CurrentHealth > MaxHealth ) 
			{
				IntPropertyChangeCommand changeCommand = new IntPropertyChangeCommand();
				changeCommand.value2 = CurrentHealth;
				changeCommand.value1 = CurrentHealth;
				changeCommand.SetValues(SetCurrentHealthBase);
				GameController.Instance.PerformCommand(changeCommand);
			}
			
			if (hudHealtbar != null)
			{
				hudHealtbar.Value = (float)CurrentHealthNormilized;
			}
		}
	}

	#endregion
	#region Indicators

	/// <summary>
	/// true shows every unit's health bar and false hides them all.
	/// </summary>
	public static void ShowAllUnitsMiniInfo(bool validate)
	{
		if (validate)
		{
			foreach (BaseUnit unit in AllUnits)
			{
				unit.ShowMiniInfo();
			}
		}
		else {
			foreach (BaseUnit unit in AllUnits)
			{
				unit.IM_HideMiniInfo();
			}
		}
	}

	public static void ShowAllUnitsBalloons(bool validate)
	{
		if (validate) {
			foreach( BaseUnit unit in AllUnits ) {
				unit.ShowBalump();
			}
		} else {
			foreach( BaseUnit unit in AllUnits ) {
				unit.HideBalump();
			}
		}
	}

	/// <summary>
	/// Cancels a pending timed hide, so the bar stays up until it is hidden explicitly.
	/// </summary>
	public void ShowMiniInfo()
	{
		if (hudHealtbar != null)
		{
			CancelInvoke("IM_HideMiniInfo");
			hudHealtbar.gameObject.SetActive(true);
		}
	}

	public void ShowBalump()
	{
		if( mBalloon != null ) {
			mBalloon.gameObject.SetActive(true);
		}
	}

	public void HideBalump()
	{
		if( mBalloon != null ) {
			mBalloon.gameObject.SetActive(false);
		}
	}

	public void IM_HideMiniInfo()
	{
		if (hudHealtbar != null)
		{
			hudHealtbar.gameObject.SetActive(false);
		}
	}

	#endregion

	/// <summary>
	/// True while any living unit of the team has preventLoss. Immortal units are not IsAlive, so
	/// they never count.
	/// </summary>
	public static bool AreUnitsMarkedAsPreventLoss(Team team)
	{
		foreach (BaseUnit unit in AllUnits)
			if (unit.preventLoss && unit.team == team && unit.IsAlive)
				return true;
		
		return false;
	}
	
	public static bool CheckUnitIsNotEmpty(BaseUnit unit)
	{
		return !unit.isEmpty;
	}

	public void SetSendEventCommand(bool value)
	{
		sendEventCommand = value;
	}

	protected void StartWait(Callback callback, float waitTime)
	{
		StartCoroutine(WaitStart(callback, waitTime));
	}

	/// <summary>
	/// Waits in game time (Time.time), checking once per frame. Switching SkipReplay on ends the
	/// wait early, and the callback then runs at once.
	/// </summary>
	protected IEnumerator WaitStart(Callback callback, float waitTime)
	{
		float targetTime = Time.time+waitTime;
		while(Time.time < targetTime && !GameController.Instance.SkipReplay)
		{
			yield return null;
		}
		if(callback != null)
			callback();
	}

	protected void StartWait<T>(Callback<T> callback, float waitTime, T arg)
	{
		StartCoroutine(WaitStart(callback, waitTime, arg));
	}
	
	protected IEnumerator WaitStart<T>(Callback<T> callback, float waitTime, T arg)
	{
		float targetTime = Time.time+waitTime;
		while(Time.time < targetTime && !GameController.Instance.SkipReplay)
		{
			yield return null;
		}
		if(callback != null)
			callback(arg);
	}
	
	protected void StartWait<T1, T2>(Callback<T1, T2> callback, float waitTime, T1 arg1, T2 arg2)
	{
		StartCoroutine(WaitStart(callback, waitTime, arg1, arg2));
	}
	
	protected IEnumerator WaitStart<T1, T2>(Callback<T1, T2> callback, float waitTime, T1 arg1, T2 arg2)
	{
		float targetTime = Time.time+waitTime;
		while(Time.time < targetTime && !GameController.Instance.SkipReplay)
		{
			yield return null;
		}
		if(callback != null)
			callback(arg1, arg2);
	}
	
	protected void StartWait<T1, T2, T3>(Callback<T1, T2, T3> callback, float waitTime, T1 arg1, T2 arg2, T3 arg3)
	{
		StartCoroutine(WaitStart(callback, waitTime, arg1, arg2, arg3));
	}
	
	protected IEnumerator WaitStart<T1, T2, T3>(Callback<T1, T2, T3> callback, float waitTime, T1 arg1, T2 arg2, T3 arg3)
	{
		float targetTime = Time.time+waitTime;
		while(Time.time < targetTime && !GameController.Instance.SkipReplay)
		{
			yield return null;
		}
		if(callback != null)
			callback(arg1, arg2, arg3);
	}

	
	/// <summary>
	/// Adds the unit to the static removedUnits list or takes it off, without duplicates. The unit
	/// stays in the scene until DestroyRemovedUnits runs.
	/// </summary>
	public bool IsMarkedAsRemoved
	{
		get { return removedUnits.Contains(this); }
		set
		{
			if (value && !removedUnits.Contains(this))
			{
				removedUnits.Add(this);
			}
			else if (!value)
			{
				removedUnits.Remove(this);
			}
		}
	}
	
	/// <summary>
	/// Each entry is taken off the list before its GameObject is destroyed. An entry whose object
	/// is already destroyed compares equal to null and is skipped.
	/// </summary>
	public static void DestroyRemovedUnits()
	{
		while (removedUnits.Count > 0)
		{
			BaseUnit baseUnit = removedUnits[0];
			removedUnits.RemoveAt(0);
			if (baseUnit != null) {
				Destroy(baseUnit.gameObject);
			}
		}
	}
	
	/// <summary>
	/// GetTile() must not be null here. Rotation is truncated to an int, so 89.6 degrees is saved
	/// as 89. Abilities are stored as cloned ability data.
	/// </summary>
	public HexGridItemData GetUnitData()
	{
		HexGridItemData data = new HexGridItemData();
		data.UID = ID;
		data.tileInfo = GetTile().GetUID();
		data.rotation = (int)Rotation;
		data.immortal = immortal;
		data.health = HealthBase;
		data.currentHealth = CurrentHealth;
		data.isObstacle = isObstacle;
		data.isVisibleForOpponent = isVisibleForOpponent;
		data.isKnockbackable = isKnockbackable;
		data.isPullable = isPullable;
		data.isEmpty = isEmpty;
		data.ignoreTrigger = ignoreTrigger;
		data.preventLoss = preventLoss;
		data.team = team;
		data.autoStomp = autoStomp;
		data.healthLimit = healthLimit;
		data.canBeUpgraded = canBeUpgraded;

		data.abilities.Clear();
		foreach (Ability ability in abilities)
		{
			data.abilities.Add(ability.CloneAbilityData());
		}

		data.unitUID = UID;
		
		data.knockoutDeathTurnCounter = knockoutDeathTurnCounter;
		
		return data;
	}
	
	public static List<HexGridItemData> GetUnitsData()
	{
		List<HexGridItemData> gridData = new List<HexGridItemData>();

		foreach (BaseUnit unit in AllUnits)
		{
			gridData.Add(unit.GetUnitData());
		}

		return gridData;
	}

	/// <summary>
	/// Empties the list and the two static counters; the units themselves are untouched.
	/// </summary>
	public static void ClearAllUnits()
	{
		AllUnits.Clear();

		lastUID = 0;
		uidCounter = 0;
	}

	/// <summary>
	/// Setter used by the knockout counter's command. It writes the field without creating another
	/// command.
	/// </summary>
	private void SetKnockoutDeathCounter(int value)
	{
		_knockoutDeathTurnCounter = value;
	}

	/// <summary>
	/// Deactivates the units one by one. Each SetActive(false) runs OnDisable, which removes the
	/// unit from AllUnits, so index 0 reaches the next unit until the list is empty.
	/// </summary>
	public static void ActivateAllUnitGameObjects()
	{
		while (AllUnits.Count > 0)
		{
			AllUnits[0].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the live list itself, so changes made through it affect the registry.
	/// </summary>
	public static List<BaseUnit> GetAllUnits()
	{
		return AllUnits;
	}

	public static int knockoutDeathThreshold = 1;
	
	public static int lastUID = 0;
	
	public static int uidCounter = 0;
	
	private static List<BaseUnit> removedUnits = new List<BaseUnit>();

	/// <summary>
	/// Iterates backwards so that a unit removed from AllUnits by its own abilities does not shift
	/// the units still to be visited. The PerTurnStart abilities are started for every unit before
	/// any PerTurn ones.
	/// </summary>
	public static void ExecuteUnitsTurnStart()
	{
		for (int i=AllUnits.Count-1; i>=0; i--)
		{
			AllUnits[i].ExecuteAbilities(ExecutionFrequency.PerTurnStart, null);
		}

		for (int i=AllUnits.Count-1; i>=0; i--)
		{
			AllUnits[i].ExecuteAbilities(ExecutionFrequency.PerTurn, null);
		}
	}

	
	/// <summary>
	/// The same callback goes to every unit. It runs once per unit when that unit's PerTurnEnd
	/// abilities complete, and at once for a unit without any. The bounds check skips indexes that
	/// earlier abilities emptied. PerTurn abilities then run again, so they run at both turn start
	/// and turn end.
	/// </summary>
	public static void ExecuteUnitsTurnEnd(Callback callback)
	{
		for (int i=AllUnits.Count-1; i>=0; i--)
		{
			if(Utils.inBounds(i, 0, AllUnits.Count - 1)) {
				AllUnits[i].ExecuteAbilities(ExecutionFrequency.PerTurnEnd, callback);
			}
		}
		for (int i=AllUnits.Count-1; i>=0; i--)
		{
			AllUnits[i].ExecuteAbilities(ExecutionFrequency.PerTurn, null);
		}
	}

	private bool isNotifiedDeploy = false;
	
	
	/// <summary>
	/// Rebuilds only when the controller reports needRebuild, and reinitialises the highlight
	/// materials right after.
	/// </summary>
	public static void UpdateRenderersIfNeed(BaseUnit unit)
	{
		if (unit != null && unit.subMeshController != null && unit.subMeshController.needRebuild)
		{
			unit.subMeshController.Rebuild();
			unit.HighlightableComponent.ReinitMaterials();
		}
	}

	public static void UpdateRenderersIfNeed()
	{
		foreach (BaseUnit unit in AllUnits)
		{
			UpdateRenderersIfNeed(unit);
		}
	}

	/// <summary>
	/// Calls the callback for every ordered pair of units, including each unit paired with itself,
	/// so N units give N² calls. The callback can update lastSender and lastTarget by reference,
	/// and their final values are written back to sender and target.
	/// </summary>
	public static void GetUnitsByAbilityIdentifier(Callback<BaseUnit, BaseUnit, BaseUnit, BaseUnit> callback, 
	                                       ref BaseUnit sender, ref BaseUnit target)
	{
		BaseUnit lastSender = null;
		BaseUnit lastTarget = null;
		
		foreach (BaseUnit caster in AllUnits)
		{
			foreach (BaseUnit unit in AllUnits)
			{
				callback(ref lastSender, caster, ref lastTarget, unit);
			}
		}
		sender = lastSender;
		target = lastTarget;
	}

    public bool CanExecuteAnyAttackAbility(Tile selectedTile)
    {
        return CanExecuteAnyAttackAbility(selectedTile, true);
    }

    /// <summary>
    /// Attack and Special abilities count. checkTarget is passed inverted as IsValidTarget's second
    /// argument, and an accepted ability must also have some effect on the tile.
    /// </summary>
    public bool CanExecuteAnyAttackAbility(Tile selectedTile, bool checkTarget)
    {
        bool result = false;

		int count = abilities.Count;

        for (int i = 0; i < count; i++)
        {
            Ability item = abilities[i];

            if ((item.abilityType == AbilityType.Attack || item.abilityType == AbilityType.Special) && item.IsValidTarget(selectedTile, !checkTarget))
            {
                if (item.HasSomeEffect(selectedTile))
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }
	
	/// <summary>
	/// Passes true as IsValidTarget's second argument, the same as CanExecuteAnyAttackAbility with
	/// checkTarget false.
	/// </summary>
	public bool CanExecuteAnyMoveAbility(Tile selectedTile)
	{
		bool result = false;
		
		int count = abilities.Count;
		
		for (int i = 0; i < count; i++)
		{
			Ability item = abilities[i];
			
			if ( item.abilityType == AbilityType.Move && item.IsValidTarget(selectedTile, true))
			{
				if (item.HasSomeEffect(selectedTile))
				{
					result = true;
					break;
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Invoked by KnockBack after a knockback move, when set.
	/// </summary>
	public delegate void OnKnockBackDelegate();
	public OnKnockBackDelegate knockBackDelegate;
}
